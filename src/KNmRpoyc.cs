/*
 * Exposes a COM-visible server object that forwards each call to a sessionful WCF service channel
 * and turns most failures it catches into a COMException for the COM caller. Set_Appserver must
 * run first to build the channel, then ProgramLogin. Both store their inputs in fields so that
 * InicializaServer can rebuild the channel and log in again. Several data methods catch a lost
 * connection, call InicializaServer and repeat the call once, while the rest only report the
 * failure. ProgramLogin instead reports a lost connection as a return value of 1, and Dispose
 * closes or aborts the current channel.
 */
using System;

using System.Runtime.InteropServices;
using KactusDiscovery;
using System.ServiceModel;

namespace KNmRpoycBD
{
    /// <summary>
    /// The fixed Guid, the AutoDual class interface and the ProgId let COM clients create the
    /// object by ProgId and call its members through early or late binding.
    /// </summary>
    [ComVisible(true),Guid("9A58C1C1-0A66-4C65-95EF-E22BF118B2D5"),
        System.Runtime.InteropServices.ClassInterfaceAttribute(ClassInterfaceType.AutoDual),
        ProgId("KNmRpoycBD.KNmRpoyc")]
    public class KNmRpoyc : IKNmRpoyc, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// The service channel is null until Set_Appserver runs and is replaced on each reconnect.
        /// </summary>
        private ServiceReference.IKNmRpoycWCF com;
        /// <summary>
        /// Holds the input of the latest ProgramLogin call, which InicializaServer replays to log
        /// in again on a new channel.
        /// </summary>
        private object g_data_in;
        private object g_data_out;
        /// <summary>
        /// Holds the error text of the replayed login, used as the message of the COMException when
        /// that login fails.
        /// </summary>
        private string g_Txterror;
        /// <summary>
        /// Host and port come from the last Set_Appserver call, so a reconnect targets the same
        /// server.
        /// </summary>
        private string g_host;
        private string g_port;

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                // A null result is returned as DBNull.Value, and any other result is returned as
                // it is.
                var ret = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return ret == null ? DBNull.Value : ret;
            }
            catch (FaultException fex)
            {
                // FaultException is caught before CommunicationException, its base type, so an
                // error reported by the service is passed on with its message and never triggers a
                // reconnect.
                throw new COMException(fex.Message);
            }
            catch (CommunicationException)
            {
                // A broken channel or a timeout leads to one reconnect and login through
                // InicializaServer and one repeat of the call. An exception from that repeat is
                // not caught by the sibling handlers and reaches the caller unwrapped.
                InicializaServer();
                var ret = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return ret == null ? DBNull.Value : ret;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                var ret = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return ret == null ? DBNull.Value : ret;
            }
            catch (Exception ex)
            {
                // Any other exception becomes a COMException whose text is the full type name
                // followed directly by the message, with no separator.
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // A null CommandText is sent as an empty string.
            if (CommandText == null)
                CommandText = "";

            // DBNull becomes "", which is not an array, so the next step wraps it. The service
            // then receives the one-element array {""}.
            if (Params is DBNull)
                Params = "";

            object[] @params;

            // An object[] is passed unchanged, and any other value is wrapped, so a scalar 5 is
            // sent as {5}.
            if ((Params is object[]) && (!(Params is DBNull)))
                @params = (object[])Params;
            else
            {
                @params = new object[1];
                @params[0] = Params;
            }

            try
            {
               
                var ret = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref @params, ref OwnerData);
                // On success the caller's Params is reset to "", so values the service returns
                // through @params are not handed back.
                Params = "";
                return ret;
            }
            catch (FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (CommunicationException)
            {
                // This is the same single retry as in AS_ApplyUpdates, and it reuses the already
                // normalized CommandText and @params.
                InicializaServer();
                var ret = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref @params, ref OwnerData);
                Params = "";
                return ret;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                var ret = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref @params, ref OwnerData);
                Params = "";
                return ret;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] data;

            // Any value other than DBNull is cast to object[] before the try, so a non-array
            // raises InvalidCastException without being turned into a COMException. A null Data
            // passes the cast and is sent as null.
            if (!(Data is DBNull))
                data = (object[])Data;
            else
            {
                data = new object[1];
                data[0] = "";
            }
            try
            {
                return com.AS_DataRequest(ProviderName, data);
            }
            catch (FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (CommunicationException)
            {
                // A broken channel is retried once after InicializaServer, but a timeout is not:
                // it is reported as the type name joined directly to the fixed Message text.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, data);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// AS_GetProviderNames, AS_GetParams and AS_RowRequest follow AS_DataRequest's handling: a
        /// single retry for a broken channel and none for a timeout.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException fex)
            {
                throw new COMException(fex.Message);
            }

            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (CommunicationException cex)
            {
                // No reconnect is attempted here. A broken channel becomes a COMException with
                // that exception's own message, and a timeout becomes one with the fixed Message
                // text.
                throw new COMException(cex.Message);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Fixed text shown after the exception type name for timeouts and broken channels that are
        /// not retried, in most methods. As an instance field it is set before any method runs.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";  

        #region Constructores
        /// <summary>
        /// The constructor opens nothing, so a COM client must call Set_Appserver first. Otherwise
        /// the call on the null channel fails and is reported as a COMException.
        /// </summary>
        public KNmRpoyc()
        {
        }

        #endregion

        /// <summary>
        /// Rebuilds the channel from the stored host and port, then logs in again with the stored
        /// login input; a login returning 1 is thrown as a COMException carrying its error text.
        /// Because ProgramLogin turns a lost connection into a return of 1, an unreachable server
        /// surfaces here as that COMException.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_host, g_port);

            if (ProgramLogin(g_data_in,out g_data_out,out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }

        public void Set_Appserver(string host, string port)
        {
            // These values are stored so that InicializaServer can rebuild the channel against the
            // same server later.
            g_host = host;
            g_port = port;

            // The previous channel is aborted before it is replaced, so its connection is released.
            // Abort, not Close, because after a lost channel the previous one is already broken.
            if (com != null)
                ((IClientChannel)com).Abort();
            com = new ServiceWrapper<ServiceReference.IKNmRpoycWCF>(host, port).Channel;
           
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
            
        }

        #region IKNmRpoyc Members

        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // The input is stored before the call, so it is kept for InicializaServer even
                // when this login fails.
                g_data_in = p_data_in;
                object[] r_data_out;
                // p_data_in must be an object[]. Any other value fails the cast and is reported by
                // the last catch as a COMException carrying only the exception's message, without
                // its type name.
                var ret = com.ProgramLogin((object[])p_data_in, out r_data_out, out p_txtError);
                p_data_out = r_data_out;
                return ret;
            }
            catch (FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (CommunicationException cex)
            {
                // Here a communication failure or timeout does not throw. It returns 1, a failed
                // login, with the exception text in p_txtError, and p_data_out is set to the boxed
                // integer 0.
                p_data_out = 0;
                p_txtError = cex.Message;
                return 1;
            }
            catch (TimeoutException tex)
            {
                p_data_out = 0;
                p_txtError = tex.Message;
                return 1;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }
        }

        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] v_DataIn;

            // A DBNull input is sent as the one-element array {""}. Any other value is cast to
            // object[] outside the try, so a non-array raises InvalidCastException directly.
            if (pDataIN is DBNull)
            {
                v_DataIn = new object[1];
                v_DataIn[0] = "";
            }
            else
                v_DataIn = (object[])pDataIN;

            try
            {
                object[] v_DataOut;
                int value = com.Generic(v_DataIn, out v_DataOut);
                pDataOUT = v_DataOut;

                return value;
            }
            catch (FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (CommunicationException cex)
            {
                // Neither a broken channel nor a timeout is retried here. Both are reported as the
                // exception's type name joined directly to Message.
                throw new COMException(cex.GetType().FullName + Message);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }

        /// <summary>
        /// Like ActualizarSalidas, BuscarPathProgramaArreglo, GenerarRMT and AsignaEmpresa, this
        /// forwards a single call without retry. Broken channels and timeouts are reported as the
        /// type name, two spaces and Message, and other errors as the type name, two spaces and the
        /// exception's own message.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (CommunicationException cex)
            {
                throw new COMException(cex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (CommunicationException cex)
            {
                throw new COMException(cex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] r_DataOUT;
                // pArrPrograma is cast inside the try, so a non-array is reported through the last
                // catch. pDataOUT receives the service's array only on success, since every
                // failure path throws.
                com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out r_DataOUT);
                pDataOUT = r_DataOUT;
            }
            catch (FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (CommunicationException cex)
            {
                throw new COMException(cex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                // The service's integer result is returned unchanged, and a non-array input fails
                // the cast inside the try.
                return com.GenerarRMT((object[])pDataIN);
            }
            catch (FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (CommunicationException cex)
            {
                throw new COMException(cex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                 com.AsignaEmpresa((object[])pDataIN);
            }
            catch (FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (CommunicationException cex)
            {
                throw new COMException(cex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int EjecutarSQL(object pDataIN,out object pDataOUT,out string pStError)
        {
            try
            {
                object[] r_DataOUT;
                // The return value, output array and error text from the service are passed
                // straight to the caller.
                int value = com.EjecutarSQL((object[])pDataIN, out r_DataOUT, out pStError);
                pDataOUT = r_DataOUT;
                return value;
            }
            catch (FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (CommunicationException)
            {
                // A broken channel or a timeout causes InicializaServer and one repeat with the
                // same input. A failure of that repeat propagates without being converted to a
                // COMException.
                InicializaServer();
                object[] r_DataOUT;
                var value = com.EjecutarSQL((object[])pDataIN, out r_DataOUT, out pStError);
                pDataOUT = r_DataOUT;
                return value;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object[] r_DataOUT;
                var value = com.EjecutarSQL((object[])pDataIN, out r_DataOUT, out pStError);
                pDataOUT = r_DataOUT;
                return value;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        #endregion

        public void Dispose()
        {
            // With clean-up if a fault should occur.
            if (com != null)
            {
                // A faulted WCF channel cannot be closed in an orderly way, because Close on it
                // throws, so it is aborted. Any other state gets an orderly Close.
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                    ((IClientChannel)com).Abort();
                else
                    ((IClientChannel)com).Close();
            }
        }
    }
}
