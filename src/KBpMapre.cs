/*
 * Exposes a WCF service to COM callers. Each service operation is forwarded to the channel in com,
 * and most failures are rethrown as COMException. Set_Appserver has to run first to create the
 * channel, and both it and ProgramLogin save their inputs in fields. InicializaServer replays
 * those saved inputs to rebuild the channel and log in again. Some methods do this once after a
 * lost connection, a few also after a timeout, and then repeat the call. A service fault passes
 * its own message through, while other errors report the exception type name plus the exception
 * message or the Message text.
 */
namespace KBpMapreBD
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// AutoDual exposes every public method through a class interface with a fixed layout, so
    /// adding, removing or reordering public members changes what COM clients built against it see.
    /// The fixed Guid and ProgId let clients find the class by identity or by name.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual), Guid("4033352E-5936-436A-AEF5-FC4EB78B69BB"), ProgId("KBpMapreBD.KBpMapre"), ComVisible(true)]
    public class KBpMapre : IKBpMapre, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Null until Set_Appserver runs. Every forwarding method calls through it, and
        /// Set_Appserver replaces it, including when InicializaServer calls Set_Appserver during a
        /// reconnect.
        /// </summary>
        private ServiceReference.IKBpMapreWCF com;
        /// <summary>
        /// Last payload given to ProgramLogin, replayed by InicializaServer on reconnect;
        /// g_data_out and g_Txterror only receive the outputs of that replayed login.
        /// </summary>
        private object g_data_in;
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Values from the latest Set_Appserver call, reused by InicializaServer to build a
        /// replacement channel.
        /// </summary>
        private string g_valueA;
        private string g_valueB;
        /// <summary>
        /// Text placed after the exception type name for timeouts and, in some methods, lost
        /// connections: either directly, as "System.TimeoutException" followed by this text, or
        /// with two spaces between in the methods that add them.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// Retries once after reconnecting on either a lost connection or a timeout. The retry runs
        /// inside the catch block, so if it fails again the WCF exception reaches the caller
        /// without being converted to COMException.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object result;
            try
            {
                result = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is returned as DBNull.Value, so the COM caller receives a null
                // variant instead of an empty reference.
                if (result == null)
                {
                    return DBNull.Value;
                }
                return result;
            }
            catch (System.ServiceModel.FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                this.InicializaServer();
                result = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (result == null)
                {
                    return DBNull.Value;
                }
                return result;
            }
            catch (System.TimeoutException)
            {
                this.InicializaServer();
                result = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (result == null)
                {
                    return DBNull.Value;
                }
                return result;
            }
            catch (Exception exception2)
            {
                // Any other failure becomes a COMException whose text is the type name joined
                // directly to the message. This includes the NullReferenceException raised when
                // Set_Appserver has not yet created the channel, which gives
                // "System.NullReferenceException" followed by its message.
                throw new COMException(exception2.GetType().FullName + exception2.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] data;
            // A DBNull argument becomes a one-element array holding an empty string. Anything else
            // is cast to object[] before the try, so a non-array value throws InvalidCastException
            // without passing through the COMException handlers below.
            if (!(Data is DBNull))
            {
                data = (object[])Data;
            }
            else
            {
                data = new object[] { "" };
            }
            try
            {
                return this.com.AS_DataRequest(ProviderName, data);
            }
            catch (System.ServiceModel.FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                this.InicializaServer();
                return this.com.AS_DataRequest(ProviderName, data);
            }
            catch (System.TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + exception4.Message);
            }
        }

        /// <summary>
        /// Has no reconnect path: a lost connection is reported only as a COMException carrying the
        /// WCF message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                this.com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (System.ServiceModel.CommunicationException exception2)
            {
                throw new COMException(exception2.Message);
            }
            catch (System.TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + exception4.Message);
            }
        }

        /// <summary>
        /// Reconnects and retries once on a lost connection, but not on a timeout, as
        /// AS_DataRequest does.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                this.InicializaServer();
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException exception2)
            {
                throw new COMException(exception2.GetType().FullName + this.Message);
            }
            catch (Exception exception3)
            {
                throw new COMException(exception3.GetType().FullName + exception3.Message);
            }
        }

        public object AS_GetProviderNames()
        {
            try
            {
                return this.com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                this.InicializaServer();
                return this.com.AS_GetProviderNames();
            }
            catch (System.TimeoutException exception2)
            {
                throw new COMException(exception2.GetType().FullName + this.Message);
            }
            catch (Exception exception3)
            {
                throw new COMException(exception3.GetType().FullName + exception3.Message);
            }
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // A null CommandText is sent as an empty string.
            if (CommandText == null)
            {
                CommandText = "";
            }
            if (Params is DBNull)
            {
                Params = "";
            }
            // Wraps any non-array Params in a one-element array. DBNull was already turned into ""
            // above, so it travels as { "" }; 5 becomes { 5 }; null becomes { null }; an object[]
            // { 1, 2 } is passed as is.
            object[] vIn = ((Params is object[]) && !(Params is DBNull)) ? ((object[])Params) : new object[] { Params };
            object result;
            try
            {
                result = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref vIn, ref OwnerData);
                // Params is reset to an empty string after the call, so whatever the service wrote
                // back into vIn is never returned to the COM caller.
                Params = "";
                return result;
            }
            catch (System.ServiceModel.FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                this.InicializaServer();
                result = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref vIn, ref OwnerData);
                Params = "";
                return result;
            }
            catch (System.TimeoutException)
            {
                this.InicializaServer();
                result = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref vIn, ref OwnerData);
                Params = "";
                return result;
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + exception4.Message);
            }
        }

        /// <summary>
        /// Row and OwnerData are passed straight through; only a lost connection is retried.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                this.InicializaServer();
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + exception4.Message);
            }
        }

        /// <summary>
        /// Never reconnects, like the methods after it except EjecutarSQL. The cast sits inside the
        /// try, so a non-array pDataIN surfaces as a COMException starting with
        /// System.InvalidCastException followed by two spaces.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] vIn = (object[])pDataIN;
                this.com.AsignaEmpresa(vIn);
            }
            catch (System.ServiceModel.FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (System.ServiceModel.CommunicationException exception2)
            {
                // A lost connection and a timeout give the same text: the type name, two spaces,
                // then Message rather than the WCF message.
                throw new COMException(exception2.GetType().FullName + "  " + this.Message);
            }
            catch (System.TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + "  " + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + "  " + exception4.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] vIn = (object[])pArrPrograma;
                object[] vOut;
                this.com.BuscarPathProgramaArreglo(vIn, pStParams, pStTipUsua, pStCodUsua, out vOut);
                // The service fills vOut as object[], which is handed back to COM as a plain
                // object.
                pDataOUT = vOut;
            }
            catch (System.ServiceModel.FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (System.ServiceModel.CommunicationException exception2)
            {
                throw new COMException(exception2.GetType().FullName + "  " + this.Message);
            }
            catch (System.TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + "  " + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + "  " + exception4.Message);
            }
        }

        /// <summary>
        /// The DateTime comes from the service; failures use the same two-space format as
        /// AsignaEmpresa.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return this.com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (System.ServiceModel.CommunicationException exception2)
            {
                throw new COMException(exception2.GetType().FullName + "  " + this.Message);
            }
            catch (System.TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + "  " + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + "  " + exception4.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                this.com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (System.ServiceModel.CommunicationException exception2)
            {
                throw new COMException(exception2.GetType().FullName + "  " + this.Message);
            }
            catch (System.TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + "  " + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + "  " + exception4.Message);
            }
        }

        /// <summary>
        /// Releases the channel without setting com to null, so only a new Set_Appserver call gives
        /// the object a fresh channel.
        /// </summary>
        public void Dispose()
        {
            if (this.com != null)
            {
                // Closing a faulted WCF channel throws, so a faulted channel is aborted instead,
                // and a channel in any other state gets a graceful Close.
                if (((System.ServiceModel.IClientChannel)this.com).State == System.ServiceModel.CommunicationState.Faulted)
                {
                    ((System.ServiceModel.IClientChannel)this.com).Abort();
                }
                else
                {
                    ((System.ServiceModel.IClientChannel)this.com).Close();
                }
            }
        }

        /// <summary>
        /// Retries once after reconnecting on a lost connection or a timeout. The pDataIN cast is
        /// repeated in each attempt, and pStError is filled by the service itself.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            object[] vOut;
            int result;
            try
            {
                result = this.com.EjecutarSQL((object[])pDataIN, out vOut, out pStError);
                pDataOUT = vOut;
                return result;
            }
            catch (System.ServiceModel.FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                this.InicializaServer();
                result = this.com.EjecutarSQL((object[])pDataIN, out vOut, out pStError);
                pDataOUT = vOut;
                return result;
            }
            catch (System.TimeoutException)
            {
                this.InicializaServer();
                result = this.com.EjecutarSQL((object[])pDataIN, out vOut, out pStError);
                pDataOUT = vOut;
                return result;
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + "  " + exception4.Message);
            }
        }

        /// <summary>
        /// A DBNull pDataIN becomes { "" } before the try. No reconnect is attempted, and both
        /// timeouts and lost connections report the type name followed directly by Message.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] vOut;
            object[] data = (pDataIN is DBNull) ? new object[] { "" } : ((object[])pDataIN);
            try
            {
                int result = this.com.Generic(data, out vOut);
                pDataOUT = vOut;
                return result;
            }
            catch (System.ServiceModel.FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (System.ServiceModel.CommunicationException exception2)
            {
                throw new COMException(exception2.GetType().FullName + this.Message);
            }
            catch (System.TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + exception4.Message);
            }
        }

        /// <summary>
        /// Returns the service's integer result unchanged; failures use the two-space format of
        /// AsignaEmpresa.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                return this.com.GenerarRMT((object[])pDataIN);
            }
            catch (System.ServiceModel.FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (System.ServiceModel.CommunicationException exception2)
            {
                throw new COMException(exception2.GetType().FullName + "  " + this.Message);
            }
            catch (System.TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + "  " + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + "  " + exception4.Message);
            }
        }

        /// <summary>
        /// Rebuilds the channel from the saved values and replays the last login payload on the new
        /// session. ProgramLogin also returns 1 when the service cannot be reached, so a reconnect
        /// that fails ends here, with a COMException carrying the error text instead of a retried
        /// call.
        /// </summary>
        private void InicializaServer()
        {
            this.Set_Appserver(this.g_valueA, this.g_valueB);
            if (this.ProgramLogin(this.g_data_in, out this.g_data_out, out this.g_Txterror) == 1)
            {
                throw new COMException(this.g_Txterror);
            }
        }

        /// <summary>
        /// The payload is saved before the call, so a reconnect reuses it even when this login
        /// fails. A lost connection or a timeout returns 1, the failed-login result, with the
        /// exception text in p_txtError instead of throwing.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                object[] vOut;
                this.g_data_in = p_data_in;
                object[] vIn = (object[])p_data_in;
                int result = this.com.ProgramLogin(vIn, out vOut, out p_txtError);
                p_data_out = vOut;
                return result;
            }
            catch (System.ServiceModel.FaultException exception)
            {
                // A service fault is still thrown, unlike a lost connection or a timeout.
                throw new COMException(exception.Message);
            }
            catch (System.ServiceModel.CommunicationException exception2)
            {
                // p_data_out is set to the integer 0, not an array, so only the return value tells
                // the caller the login failed.
                p_data_out = 0;
                p_txtError = exception2.Message;
                return 1;
            }
            catch (System.TimeoutException exception3)
            {
                p_data_out = 0;
                p_txtError = exception3.Message;
                return 1;
            }
            catch (Exception exception4)
            {
                // Other errors, such as a null channel or a non-array p_data_in, are thrown with
                // the message only, without the type name the other methods add. g_data_in has
                // already been overwritten by then.
                throw new COMException(exception4.Message);
            }
        }

        /// <summary>
        /// Saves the two discovery values for reconnects. It then aborts the old channel and opens a
        /// new one.
        /// </summary>
        public void Set_Appserver(string valueA, string valueB)
        {
            this.g_valueA = valueA;
            this.g_valueB = valueB;
            // The old channel is aborted rather than closed, so teardown does not wait on a
            // channel that may be faulted.
            if (this.com != null)
            {
                ((System.ServiceModel.IClientChannel)this.com).Abort();
            }
            // The service contract requires a session, so this new channel starts a new one; that
            // is why InicializaServer logs in again right after calling this method.
            this.com = new KactusDiscovery.ServiceWrapper<ServiceReference.IKBpMapreWCF>(valueA, valueB).Channel;
        }
    }
}
