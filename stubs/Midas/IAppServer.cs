// Stand-in for the IAppServer interface of the Midas type library, which a COM client (a MIDAS
// client program) calls and which can't be had here. It holds only the seven AS_ members that
// KBpMapre implements, in its signatures.
namespace Midas
{
    using System.Runtime.InteropServices;

    [ComVisible(true)]
    public interface IAppServer
    {
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);
        object AS_DataRequest(string ProviderName, object Data);
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);
        object AS_GetParams(string ProviderName, ref object OwnerData);
        object AS_GetProviderNames();
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData);
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);
    }
}
