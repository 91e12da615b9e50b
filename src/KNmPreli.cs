/*
 * Exposes a session-based WCF service to COM clients. Each public method forwards its call to the
 * channel held in com and turns WCF failures into a COMException. Set_Appserver must run before
 * any other call, because it builds that channel. ProgramLogin records the login input so that
 * InicializaServer can rebuild the channel and log in again. Several methods use this to reconnect
 * and resend once after a CommunicationException; the others report the inactivity message
 * instead. Untyped object arguments are cast to object[] before sending, and Dispose closes or
 * aborts the channel.
 */
using System;
using Midas;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.InteropServices;
using KNmPreliBD.ServiceReference;
using ValreviaDiscovery;

namespace KNmPreliBD
{
    [System.Runtime.InteropServices.ProgId("KNmPreliBD.KNmPreli")]
    [ComVisible(true), System.Runtime.InteropServices.GuidAttribute("D495680D-42C6-4A1C-A88A-3202AB1CD18F"), ClassInterface(ClassInterfaceType.AutoDual)]
    public class KNmPreli : IKNmPreli, IAppServer, IDisposable
    {
        /// <summary>
        /// Channel proxy for the session-mode service. It stays null until Set_Appserver runs, so a
        /// call that uses it earlier throws a NullReferenceException inside its try block, which
        /// the general handler rethrows as a COMException.
        /// </summary>
        IKNmPreliWCF com;
        /// <summary>
        /// Appended to the exception type name in the COMException thrown for timeouts, and in some
        /// methods for communication errors. The AS_ methods and Generic add no separator; the
        /// later methods put two spaces in between.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        public KNmPreli()
        {
        }

        #region IAppServer Members

        // Datos de la sesión guardados para poder volver a conectarse
        object g_data_in;
        /// <summary>
        /// Receive the output of the repeated login in InicializaServer. When that login returns 1,
        /// g_Txterror becomes the COMException message.
        /// </summary>
        object g_data_out;
        string g_Txterror;

        /// <summary>
        /// The last server and service names passed to Set_Appserver, reused by InicializaServer to
        /// rebuild the channel.
        /// </summary>
        string g_server;
        string g_service;

        /// <summary>
        /// Rebuilds the channel from the stored names and repeats the stored login. Only a login
        /// result of 1 counts as a failure. Any other value, including the 0 that ProgramLogin
        /// returns after its own communication error or timeout, lets the caller go on and resend
        /// on the new channel.
        /// </summary>
        private void InicializaServer()
        {
            // Inicialización de Item
            Set_Appserver(g_server, g_service);

            // Inicialización de la Sesión
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }
        /// <summary>
        /// Aborts the previous channel and replaces it on every call. The service
        /// requires sessions, so any server-side session state tied to the old channel is not
        /// carried over.
        /// </summary>
        public void Set_Appserver(string server, string service)
        {
            g_server = server;
            g_service = service;
            if (com != null)
            {
                ((IClientChannel)com).Abort();
            }
            com = new ValreviaDiscovery.ServiceWrapper<IKNmPreliWCF>(server, service).Channel;
        }

        /// <summary>
        /// Sends a delta to the provider and returns DBNull.Value instead of null, so COM callers
        /// always get a value. After a communication error it reconnects and resends once. An
        /// exception from that second call is not caught by the sibling handlers, so it reaches the
        /// caller unwrapped.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object Data;

            try
            {
                Data = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (Data == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return Data;
                }
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                InicializaServer();
                Data = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (Data == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return Data;
                }
            }
            catch (System.TimeoutException e)
            {
                // The server may already have applied the delta, so a timeout is reported with the
                // inactivity message and not resent.
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Normalizes inputs before sending. A null CommandText becomes an empty string, and Params
        /// is wrapped into the object[] the contract needs. For example, Params = 5 is sent as { 5
        /// }. DBNull is first replaced by "", so it is sent as { "" }. An existing object[] is sent
        /// as it is.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
            {
                CommandText = "";
            }

            if (Params is DBNull)
            {
                Params = "";
            }
            object[] q;
            if (Params is object[] && !(Params is DBNull))
            {
                q = (object[])Params;
            }
            else
            {
                q = new object[1];
                q[0] = Params;
            }

            try
            {
                object Data = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref q, ref OwnerData);
                // The caller's Params is reset to an empty string. Anything the service returns
                // through q is not copied back.
                Params = "";
                return Data;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                InicializaServer();
                object Data = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref q, ref OwnerData);
                Params = "";
                return Data;
            }
            catch (System.TimeoutException e)
            {
                InicializaServer();
                object Data = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref q, ref OwnerData);
                Params = "";
                return Data;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }

        }

        /// <summary>
        /// Data must be DBNull or an object[], and DBNull is sent as { "" }. Any other type fails
        /// the cast before the try block, so the COM caller sees an InvalidCastException rather
        /// than a COMException.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] p;

            if (!(Data is DBNull))
            {
                p = (object[])Data;
            }
            else
            {
                p = new object[1];
                p[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, p);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, p);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }

        }

        /// <summary>
        /// Reconnects and asks once more after a communication error. Timeouts are not retried.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }

        }

        /// <summary>
        /// OwnerData is passed by reference to the service, both on the first call and on the retry
        /// after reconnecting.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }

        }

        /// <summary>
        /// Row is forwarded as an object without any cast. Like the methods above, it retries once
        /// after reconnecting when a communication error occurs.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);

            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// The only AS_ method that does not reconnect. A communication error is rethrown carrying
        /// only the WCF message, with no type name.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }

        }

        #endregion

        /// <summary>
        /// Unlike the other methods, a communication error or timeout does not throw. It returns 0,
        /// with 0 in p_data_out and the exception message in p_txtError. The cast of p_data_in runs
        /// after the input is stored, so an input that is not an array is still kept for the next
        /// reconnect.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Guardando los datos de ingreso para reconectar

                g_data_in = p_data_in;


                object[] q = (object[])p_data_in;
                object[] datos_retorna_login;

                int ret = com.ProgramLogin(q, out datos_retorna_login, out p_txtError);

                p_data_out = datos_retorna_login;

                return ret;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                p_data_out = 0;
                p_txtError = e.Message;
                return 0;
            }
            catch (System.TimeoutException e)
            {
                p_data_out = 0;
                p_txtError = e.Message;
                return 0;
            }
            catch (Exception e)
            {
                throw new COMException(e.Message);
            }

        }

        /// <summary>
        /// DBNull input is sent as { "" }. Any other value must be an object[], and a failed cast
        /// escapes as InvalidCastException because it runs before the try block. Communication
        /// errors and timeouts are not retried; both are reported with the inactivity message.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] q;

            if (pDataIN is DBNull)
            {
                q = new object[1];
                q[0] = "";
            }
            else
            {
                q = (object[])pDataIN;
            }

            try
            {
                object[] ret;

                int h = com.Generic(q, out ret);

                pDataOUT = ret;

                return h;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        #region Prestaciones Uniformes

        /// <summary>
        /// No reconnect is tried in this region. Communication errors and timeouts both yield the
        /// type name, two spaces and the inactivity message.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// pStCodProg is forwarded as given, and the service's return is void, so success shows
        /// only as the absence of an exception.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// pArrPrograma must be an object[]. The cast runs inside the try block, so any other type
        /// reaches the caller as a COMException built from the InvalidCastException.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] q = (object[])pArrPrograma;
                object[] pathDataout;
                com.BuscarPathProgramaArreglo(q, pStParams, pStTipUsua, pStCodUsua, out pathDataout);
                pDataOUT = pathDataout;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        #endregion

        #region Remuneraciones Negativas

        /// <summary>
        /// Returns the service's integer result unchanged. A cast or channel failure becomes a
        /// COMException, and nothing is resent.
        /// </summary>
        public int GenerarRMT(Object pDataIN)
        {
            try
            {
                object[] q = (object[])pDataIN;

                return com.GenerarRMT(q);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        #endregion

        #region Varios

        /// <summary>
        /// Same error mapping as GenerarRMT, with nothing returned. Callers learn of a failure only
        /// through the COMException.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] q = (object[])pDataIN;
                com.AsignaEmpresa(q);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// Reconnects once on a communication error and resends the same SQL request. A timeout is
        /// reported with the inactivity message.
        /// </summary>
        public int EjecutarSQL(Object pDataIN, out Object pDataOUT, out string pStError)
        {
            try
            {
                object[] q = (object[])pDataIN;
                object[] pathDataout;
                int h = com.EjecutarSQL(q, out pathDataout, out pStError);
                pDataOUT = pathDataout;
                return h;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                // The retry repeats the cast and sends a new out array. If the repeated login in
                // InicializaServer fails, its COMException reaches the caller instead of the
                // original error.
                InicializaServer();
                object[] q = (object[])pDataIN;
                object[] pathDataout;
                int h = com.EjecutarSQL(q, out pathDataout, out pStError);
                pDataOUT = pathDataout;
                return h;
            }
            catch (System.TimeoutException e)
            {
                // The server may already have run the request, so it is not resent.
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        #endregion

        #region PROGRESO AUTOMATICO
        /// <summary>
        /// Handles errors like ProgramLogin. Communication errors and timeouts return 0, with 0 in
        /// pDataOut and the message in pStError, so the failure shows only through those values and
        /// not as an exception.
        /// </summary>
        public int Procesar(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] q = (object[])pDataIn;
                object[] pathDataout;
                int ret = com.Procesar(q, out pathDataout, out pStError);
                pDataOut = pathDataout;
                return ret;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                pDataOut = 0;
                pStError = e.Message;
                return 0;
            }
            catch (System.TimeoutException e)
            {
                pDataOut = 0;
                pStError = e.Message;
                return 0;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }


        /// <summary>
        /// Reconnects and resends once on both communication errors and timeouts, like
        /// AS_GetRecords. An exception from the resend is not caught and reaches the caller
        /// unwrapped.
        /// </summary>
        public int Progreso(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] q = (object[])pDataIn;
                object[] pathDataout;
                int ret = com.Progreso(q, out pathDataout, out pStError);
                pDataOut = pathDataout;
                return ret;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                InicializaServer();
                object[] q = (object[])pDataIn;
                object[] pathDataout;
                int ret = com.Progreso(q, out pathDataout, out pStError);
                pDataOut = pathDataout;
                return ret;
            }
            catch (System.TimeoutException e)
            {
                InicializaServer();
                object[] q = (object[])pDataIn;
                object[] pathDataout;
                int ret = com.Progreso(q, out pathDataout, out pStError);
                pDataOut = pathDataout;
                return ret;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        #endregion

        private void OnChannelFaulted(object sender, EventArgs e)
        {

        }

        #region IDisposable Members

        /// <summary>
        /// A faulted channel is aborted, because Close on a faulted WCF channel throws. Otherwise
        /// Close lets the session end normally. Nothing happens if Set_Appserver was never called.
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

        #endregion
    }
}
