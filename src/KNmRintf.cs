/*
 * Exposes a WCF session service to COM clients. Each public method, from IKNmRintf and
 * Midas.IAppServer, converts its variant-style arguments to the object[] shapes of the service
 * contract, calls the shared channel in com, and turns failures into COMException. Set_Appserver
 * must run first to build the channel, and ProgramLogin stores its input so InicializaServer can
 * rebuild the channel and log in again. Some methods then retry their call once after a
 * CommunicationException (AS_GetRecords and EjecutarSQL also do so after a TimeoutException),
 * while the rest only report the failure. Dispose closes the channel at the end.
 */
using System;
using System.ServiceModel;
using System.Runtime.InteropServices;
using System.ServiceModel.Description;
using System.ServiceModel.Channels;
using KactusDiscovery;

namespace KNmRintfBD
{
    /// <summary>
    /// AutoDual makes COM generate a dual interface for the class itself, so the Midas.IAppServer
    /// methods are callable too, and the ProgId lets late-bound clients create it by name.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("BE08EB91-6D36-4EE1-A1F9-5980A2DC6C7B")]
    [ProgId("KNmRintfBD.KNmRintf")]
    public class KNmRintf : IKNmRintf, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Built by Set_Appserver and replaced by a new channel, the old one aborted, each time
        /// InicializaServer reconnects.
        /// </summary>
        ServiceReference.IKNmRintfWCF com = null;
        /// <summary>
        /// Last input passed to ProgramLogin, kept so InicializaServer can send the same login
        /// again after a reconnect.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// These receive the outputs of the replayed login; g_Txterror becomes the COMException
        /// text when that login returns 1.
        /// </summary>
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Endpoint values from the last Set_Appserver call, reused by InicializaServer.
        /// </summary>
        private string g_servidor;
        private string g_servicio;
        /// <summary>
        /// Appended right after an exception's type name for communication and timeout failures, so
        /// the COM message reads as the type name followed by this text.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// COM creation needs this public parameterless constructor. com stays null until
        /// Set_Appserver, so a service call made earlier raises NullReferenceException inside its
        /// try and surfaces through the general catch as a COMException.
        /// </summary>
        public KNmRintf()
        {
        }

        /// <summary>
        /// Reconnects and logs in again using state saved by earlier Set_Appserver and ProgramLogin
        /// calls. Only a return of 1 counts as a failed login. When the replayed login itself hits
        /// a communication or timeout error, ProgramLogin returns 0, so nothing is thrown here and
        /// the caller's retry goes on over the new channel.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_servidor, g_servicio);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
            }
        }

        /// <summary>
        /// Each call replaces the channel; the two values are saved first so InicializaServer can
        /// reconnect to the same endpoint.
        /// </summary>
        public void Set_Appserver(string servidor, string servicio)
        {
            g_servidor = servidor;
            g_servicio = servicio;
            // The previous channel is aborted, so a reconnect does not leave it open.
            if (com != null) ((IClientChannel)com).Abort();
            // The channel comes from a ServiceWrapper built from the two values; any call made
            // before this line runs finds com null.
            com = (new ServiceWrapper<ServiceReference.IKNmRintfWCF>(servidor, servicio)).Channel;
        }

        /// <summary>
        /// Forwards a delta to the service; after a CommunicationException it reconnects and sends
        /// it once more.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object res;
            try
            {
                res = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is returned as DBNull so COM sees a Null variant rather than an
                // empty one.
                if (res == null) res = System.DBNull.Value;
                return res;
            }
            catch (System.ServiceModel.FaultException fex)
            {
                // Service faults keep only their message, without the type name the other branches
                // put in front.
                throw new System.Runtime.InteropServices.COMException(fex.Message);
            }
            catch (CommunicationException ex1)
            {
                // The retry runs inside the catch, so an exception from it is not caught by the
                // sibling clauses and reaches the COM caller unwrapped.
                InicializaServer();
                res = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (res == null) res = System.DBNull.Value;
                return res;
            }
            catch (TimeoutException timeout)
            {
                // Timeouts are not retried: the service may already have applied the delta. The
                // caller gets the message asking the user to log in again.
                throw new System.Runtime.InteropServices.COMException(timeout.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                // The type name and the message are joined with no separator.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }

        }



        /// <summary>
        /// Normalizes the arguments before calling: a null CommandText becomes empty, and a Params
        /// that is not an array is wrapped into a one-element array. Example: Params = 5 gives {5};
        /// Params = DBNull first becomes "" and then gives {""}.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null) CommandText = "";
            if (Params is System.DBNull) Params = "";

            object[] _Params;
            if ((Params is object[]) && !(Params is System.DBNull))
            {
                _Params = (object[])Params;
            }
            else
            {
                _Params = new object[1];
                _Params[0] = Params;
            }

            object _Retorno;
            try
            {

                _Retorno = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref _Params, ref OwnerData);
                // The caller's Params always comes back as an empty string; whatever the service
                // returned through _Params is not copied back.
                Params = "";
                return _Retorno;
            }
            catch (FaultException fex)
            {
                throw new System.Runtime.InteropServices.COMException(fex.Message);
            }
            catch (CommunicationException ex1)
            {
                InicializaServer();
                _Retorno = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref _Params, ref OwnerData);
                Params = "";
                return _Retorno;
            }
            catch (TimeoutException timeout)
            {
                // Unlike most AS_ methods, a timeout here also reconnects and repeats the read.
                InicializaServer();
                _Retorno = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref _Params, ref OwnerData);
                Params = "";
                return _Retorno;
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }



        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] _data;
            // The cast runs before the try, so Data that is neither DBNull nor an object[] raises
            // InvalidCastException straight to the caller.
            if (!(Data is System.DBNull))
            {
                _data = (object[])Data;
            }
            else
            {
                // DBNull is sent as a one-element array holding an empty string.
                _data = new object[1];
                _data[0] = "";
            }
            try
            {
                return com.AS_DataRequest(ProviderName, _data);
            }
            catch (FaultException fex)
            {
                throw new System.Runtime.InteropServices.COMException(fex.Message);
            }
            catch (CommunicationException ex1)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, _data);
            }
            catch (TimeoutException timeout)
            {
                throw new System.Runtime.InteropServices.COMException(timeout.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }

        }



        /// <summary>
        /// Takes no arguments, so only the channel state matters; a broken channel is rebuilt and
        /// the call made once more.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException fex)
            {
                throw new System.Runtime.InteropServices.COMException(fex.Message);
            }
            catch (CommunicationException ex1)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException timeout)
            {
                throw new System.Runtime.InteropServices.COMException(timeout.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }



        /// <summary>
        /// OwnerData goes to the service by reference, both in the first call and in the retry
        /// after a reconnect.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException fex)
            {
                throw new System.Runtime.InteropServices.COMException(fex.Message);
            }
            catch (CommunicationException ex1)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException timeout)
            {
                throw new System.Runtime.InteropServices.COMException(timeout.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }



        /// <summary>
        /// Row passes through as sent; the retry after a reconnect reuses the same Row and
        /// OwnerData.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException fex)
            {
                throw new System.Runtime.InteropServices.COMException(fex.Message);
            }
            catch (CommunicationException ex1)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException timeout)
            {
                throw new System.Runtime.InteropServices.COMException(timeout.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }

        }



        /// <summary>
        /// Unlike the other AS_ methods, a CommunicationException is not retried here; it becomes a
        /// COMException carrying only its message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException fex)
            {
                throw new System.Runtime.InteropServices.COMException(fex.Message);
            }
            catch (CommunicationException ex1)
            {
                throw new System.Runtime.InteropServices.COMException(ex1.Message);
            }
            catch (TimeoutException timeout)
            {
                throw new System.Runtime.InteropServices.COMException(timeout.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// Stores the input before calling, so later reconnects replay it even when this login
        /// fails. Communication and timeout errors do not throw: they return 0, set p_data_out to 0
        /// and put the error text in p_txtError, which lets InicializaServer carry on.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                g_data_in = p_data_in;
                // A non-array input fails this cast inside the try and ends as a COMException with
                // only the message.
                object[] pDataIN = (object[])p_data_in;
                object[] pDataOUT;
                int Retorno = com.ProgramLogin(pDataIN, out pDataOUT, out p_txtError);
                p_data_out = pDataOUT;

                return Retorno;

            }
            catch (System.ServiceModel.FaultException exc)
            {
                throw new System.Runtime.InteropServices.COMException(exc.Message);
            }
            catch (System.ServiceModel.CommunicationException cex)
            {
                p_data_out = 0;
                p_txtError = cex.Message;
                return 0;
            }
            catch (System.TimeoutException tex)
            {
                p_data_out = 0;
                p_txtError = tex.Message;
                return 0;
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }

        }

        /// <summary>
        /// Sends DBNull as {""}; any other input must be an object[], cast before the try. Failures
        /// are never retried: communication and timeout errors become the type name followed by
        /// Message.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] _pDataIN;
            if (pDataIN is System.DBNull)
            {
                _pDataIN = new object[1];
                _pDataIN[0] = "";
            }
            else
            {
                _pDataIN = (object[])pDataIN;
            }
            try
            {
                object[] _pDataOUT;
                int Retorno = com.Generic(_pDataIN, out _pDataOUT);
                pDataOUT = _pDataOUT;
                return Retorno;
            }
            catch (System.ServiceModel.FaultException exc)
            {
                throw new System.Runtime.InteropServices.COMException(exc.Message);
            }
            catch (CommunicationException cex)
            {
                throw new System.Runtime.InteropServices.COMException(cex.GetType().FullName + Message);
            }
            catch (TimeoutException tex)
            {
                throw new System.Runtime.InteropServices.COMException(tex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException exc)
            {
                throw new System.Runtime.InteropServices.COMException(exc.Message);
            }
            catch (CommunicationException cex)
            {
                // From this method on, the type name and the text are separated by two spaces.
                throw new System.Runtime.InteropServices.COMException(cex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException tex)
            {
                throw new System.Runtime.InteropServices.COMException(tex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException exc)
            {
                throw new System.Runtime.InteropServices.COMException(exc.Message);
            }
            catch (CommunicationException cex)
            {
                throw new System.Runtime.InteropServices.COMException(cex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException tex)
            {
                throw new System.Runtime.InteropServices.COMException(tex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Only pArrPrograma is converted; the three strings pass straight through, and the output
        /// array is handed back as the out object.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] _pArrPrograma = (object[])pArrPrograma;
                object[] _pDataOUT;
                com.BuscarPathProgramaArreglo(_pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out _pDataOUT);
                pDataOUT = _pDataOUT;
            }
            catch (System.ServiceModel.FaultException exc)
            {
                throw new System.Runtime.InteropServices.COMException(exc.Message);
            }
            catch (CommunicationException cex)
            {
                throw new System.Runtime.InteropServices.COMException(cex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException tex)
            {
                throw new System.Runtime.InteropServices.COMException(tex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// The service's int result is returned as is; no reconnect is tried on any failure.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] _pDataIN = (object[])pDataIN;
                return com.GenerarRMT(_pDataIN);
            }
            catch (System.ServiceModel.FaultException exc)
            {
                throw new System.Runtime.InteropServices.COMException(exc.Message);
            }
            catch (CommunicationException cex)
            {
                throw new System.Runtime.InteropServices.COMException(cex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException tex)
            {
                throw new System.Runtime.InteropServices.COMException(tex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// The array is sent as given and nothing comes back; as in GenerarRMT, no reconnect is
        /// attempted.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] _pDataIN = (object[])pDataIN;
                com.AsignaEmpresa(_pDataIN);
            }
            catch (System.ServiceModel.FaultException exc)
            {
                throw new System.Runtime.InteropServices.COMException(exc.Message);
            }
            catch (CommunicationException cex)
            {
                throw new System.Runtime.InteropServices.COMException(cex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException tex)
            {
                throw new System.Runtime.InteropServices.COMException(tex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Retries once after both communication and timeout errors, reconnecting first; pDataIN is
        /// cast again for each retry.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] _pDataIN = (object[])pDataIN;
                object[] _pDataOUT;
                int _result = com.EjecutarSQL(_pDataIN, out _pDataOUT, out pStError);
                pDataOUT = _pDataOUT;
                return _result;
            }
            catch (System.ServiceModel.FaultException exc)
            {
                throw new System.Runtime.InteropServices.COMException(exc.Message);
            }
            catch (CommunicationException cex)
            {
                InicializaServer();
                object[] _pDataIN1 = (object[])pDataIN;
                object[] _pDataOUT1;
                int _result1 = com.EjecutarSQL(_pDataIN1, out _pDataOUT1, out pStError);
                pDataOUT = _pDataOUT1;
                return _result1;
            }
            catch (TimeoutException tex)
            {
                InicializaServer();
                object[] _pDataIN2 = (object[])pDataIN;
                object[] _pDataOUT2;
                int _result2 = com.EjecutarSQL(_pDataIN2, out _pDataOUT2, out pStError);
                pDataOUT = _pDataOUT2;
                return _result2;
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// A faulted channel is aborted because Close on it would throw; otherwise Close ends the
        /// session normally.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else
                {
                    ((IClientChannel)com).Close();
                }
            }
        }

    }
}
