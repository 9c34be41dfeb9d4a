namespace KactusDiscovery
{
    using System.ServiceModel;

    /// <summary>
    /// Opens a WCF session channel of contract T to the application server at
    /// net.tcp://{valueA}/{valueB}, valueA being the server's host:port and valueB the service's
    /// path. The binding has no security, so the server must use SecurityMode.None too. A
    /// sessionful channel connects at once, so a server that is not listening fails here.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public ServiceWrapper(string valueA, string valueB)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://" + valueA + "/" + valueB));
            this.Channel = factory.CreateChannel();
        }

        /// <summary>
        /// The channel created by the factory. It can be cast to IClientChannel.
        /// </summary>
        public T Channel { get; private set; }
    }
}
