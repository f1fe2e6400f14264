/*
 * Exposes a COM-visible object that passes the Midas IAppServer data-provider calls and the
 * IKNmItcti operations to a WCF channel held in com, turning COM variants into object arrays on
 * the way. Set_Appserver must run first, because it stores the server and service and builds the
 * channel. ProgramLogin keeps its input so that InicializaServer can rebuild the channel and
 * replay the login after a connection loss. Some methods then retry the call once, and others only
 * report the failure. Failures reach COM callers as COMException, except where a login or process
 * result code carries the error text instead.
 */
using System;
using System.ServiceModel;
using System.Runtime.InteropServices;
using Midas;

namespace KNmItctiBD
{
    /// <summary>
    /// COM interface for the operations beyond IAppServer; the class implements each one by calling
    /// the WCF method of the same name on com.
    /// </summary>
    [Guid("05D89554-434C-4DE4-914A-B811D972A53F")]
    [ComVisible(true)]
    public interface IKNmItcti
    {
        void Set_Appserver(string server, string service);
        int ProgramLogin(Object p_data_in, out Object p_data_out, out string p_txtError);
        int Generic(Object pDataIN, out Object pDataOUT);
        System.DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(Object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out Object pDataOUT);
        int GenerarRMT(Object pDataIN);
        void AsignaEmpresa(Object pDataIN);
        int EjecutarSQL(Object pDataIN, out Object pDataOUT, out string pStError);
        int Procesar(Object pDataIn, out Object pDataOut, out string pStError);
        int Progreso(Object pDataIn, out Object pDataOut, out string pStError);
    }

    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("CC3F2567-799E-4416-ADC1-5499A33559A8"), ProgId("KNmItctiBD.KNmItcti")]
    public class KNmItcti : Midas.IAppServer, IKNmItcti, IDisposable
    {
        /// <summary>
        /// Null until Set_Appserver runs, and replaced on every later call to it. A call made while
        /// it is null raises a NullReferenceException, which the catch-all handlers report as a
        /// COMException.
        /// </summary>
        private ServiceReference.IKNmItctiWCF com;
        /// <summary>
        /// Holds the last login input so that InicializaServer can replay it; g_data_out and
        /// g_Txterror only receive the outputs of that replay.
        /// </summary>
        private Object g_data_in;
        private Object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Endpoint arguments from the last Set_Appserver, reused when reconnecting.
        /// </summary>
        private string g_server;
        private string g_service;
        /// <summary>
        /// Session-expired text, appended to the exception type name when a connection or timeout
        /// failure is reported to COM.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// A null result from the service is returned as DBNull.Value, so the COM caller receives a
        /// variant rather than a null reference. A timeout reconnects but never resends the delta.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object tmp = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return (tmp == null) ? DBNull.Value : tmp;
            }
            catch (FaultException ex) { throw new COMException(ex.Message); }
            catch (CommunicationException ex)
            {
                // The retry sits inside a catch block, so a second failure is not caught by the
                // sibling handlers and escapes as the raw WCF exception rather than a
                // COMException. Only a channel that had already faulted proves the delta unsent;
                // after any other failure it may have been applied, so it is not sent again.
                InicializaServer();
                if (!(ex is CommunicationObjectFaultedException)) throw new COMException(ex.GetType().FullName + Message);
                object tmp = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return (tmp == null) ? DBNull.Value : tmp;
            }
            catch (TimeoutException ex)
            {
                InicializaServer();
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + ex.Message); }
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // The service contract takes an object array. DBNull becomes "" and any non-array
            // value is wrapped, so Params = 5 is sent as { 5 } and DBNull as { "" }.
            if (CommandText == null) CommandText = "";
            if (Params is DBNull) Params = "";
            object[] arr;
            if (Params is object[]) arr = (object[])Params;
            else { arr = new object[1]; arr[0] = Params; }
            try
            {
                object returnValue = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arr, ref OwnerData);
                // Params is reset to "" on return, so the COM caller never sees array contents
                // that the service sent back through ref arr.
                Params = "";
                return returnValue;
            }
            catch (FaultException ex) { throw new COMException(ex.Message); }
            catch (CommunicationException ex)
            {
                // Both connection and timeout failures reconnect and repeat the read once, reusing
                // arr and the already normalized CommandText. A second failure escapes the sibling
                // handlers as the raw exception.
                InicializaServer();
                object returnValue = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arr, ref OwnerData);
                Params = "";
                return returnValue;
            }
            catch (TimeoutException ex)
            {
                InicializaServer();
                object returnValue = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arr, ref OwnerData);
                Params = "";
                return returnValue;
            }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + ex.Message); }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            // Declared outside the try so that the retry after reconnecting sends the same array.
            // A Data that is neither DBNull nor an array fails the cast, and the catch-all reports
            // it as a COMException.
            object[] arr = null;
            try
            {
                if (!(Data is DBNull)) arr = (object[])Data;
                else { arr = new object[1]; arr[0] = ""; }
                return com.AS_DataRequest(ProviderName, arr);
            }
            catch (FaultException ex) { throw new COMException(ex.Message); }
            catch (CommunicationException ex)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, arr);
            }
            catch (TimeoutException ex) { throw new COMException(ex.GetType().FullName + Message); }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + ex.Message); }
        }

        public object AS_GetProviderNames()
        {
            // Read-only calls like this one reconnect and retry once after a connection loss, but
            // a timeout only reports the session text and leaves the channel as it is.
            try { return com.AS_GetProviderNames(); }
            catch (FaultException ex) { throw new COMException(ex.Message); }
            catch (CommunicationException ex)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException ex) { throw new COMException(ex.GetType().FullName + Message); }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + ex.Message); }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            // Same reconnect-and-retry-once pattern; OwnerData passes through by ref to the
            // service both times.
            try { return com.AS_GetParams(ProviderName, ref OwnerData); }
            catch (FaultException ex) { throw new COMException(ex.Message); }
            catch (CommunicationException ex)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException ex) { throw new COMException(ex.GetType().FullName + Message); }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + ex.Message); }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            // Same pattern as AS_GetParams; Row is passed through unconverted.
            try { return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData); }
            catch (FaultException ex) { throw new COMException(ex.Message); }
            catch (CommunicationException ex)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException ex) { throw new COMException(ex.GetType().FullName + Message); }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + ex.Message); }
        }

        /// <summary>
        /// Never retried. Connection failures report only the WCF message and do not reconnect, so
        /// the next call still uses the same channel.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try { com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData); }
            catch (FaultException ex) { throw new COMException(ex.Message); }
            catch (CommunicationException ex) { throw new COMException(ex.Message); }
            catch (TimeoutException ex) { throw new COMException(ex.GetType().FullName + Message); }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + ex.Message); }
        }

        /// <summary>
        /// g_data_in is stored before the call, even if the call then fails, so InicializaServer
        /// replays the most recent input. Connection and timeout failures return 1 with the message
        /// in p_txtError and a boxed 0 in p_data_out, which InicializaServer treats as a failed
        /// login.
        /// </summary>
        public int ProgramLogin(Object p_data_in, out Object p_data_out, out string p_txtError)
        {
            try
            {
                g_data_in = p_data_in;
                object[] arr_values = (object[])p_data_in;
                object[] arr_out;
                int result = com.ProgramLogin(arr_values, out arr_out, out p_txtError);
                p_data_out = arr_out;
                return result;
            }
            catch (FaultException ex) { throw new COMException(ex.Message); }
            catch (CommunicationException ex) { p_data_out = 0; p_txtError = ex.Message; return 1; }
            catch (TimeoutException ex) { p_data_out = 0; p_txtError = ex.Message; return 1; }
            catch (Exception ex) { throw new COMException(ex.Message); }
        }

        public int Generic(Object pDataIN, out Object pDataOUT)
        {
            // The conversion happens before the try, so a non-array, non-DBNull input raises
            // InvalidCastException directly rather than a COMException. DBNull is sent as { "" }.
            object[] arr_values = pDataIN is DBNull ? new object[1] { "" } : (object[])pDataIN;
            try
            {
                object[] arr_out;
                int result = com.Generic(arr_values, out arr_out);
                pDataOUT = arr_out;
                return result;
            }
            catch (FaultException ex) { throw new COMException(ex.Message); }
            catch (CommunicationException ex) { throw new COMException(ex.GetType().FullName + Message); }
            catch (TimeoutException ex) { throw new COMException(ex.GetType().FullName + Message); }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + ex.Message); }
        }

        /// <summary>
        /// From here through AsignaEmpresa nothing reconnects. Connection and timeout failures
        /// become a COMException made of the type name, two spaces and the session text.
        /// </summary>
        public System.DateTime BuscarFechaServidor()
        {
            try { return com.BuscarFechaServidor(); }
            catch (FaultException ex) { throw new COMException(ex.Message); }
            catch (CommunicationException ex) { throw new COMException(ex.GetType().FullName + "  " + Message); }
            catch (TimeoutException ex) { throw new COMException(ex.GetType().FullName + "  " + Message); }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + "  " + ex.Message); }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try { com.ActualizarSalidas(pStCodProg); }
            catch (FaultException ex) { throw new COMException(ex.Message); }
            catch (CommunicationException ex) { throw new COMException(ex.GetType().FullName + "  " + Message); }
            catch (TimeoutException ex) { throw new COMException(ex.GetType().FullName + "  " + Message); }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + "  " + ex.Message); }
        }

        public void BuscarPathProgramaArreglo(Object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out Object pDataOUT)
        {
            try
            {
                // The cast sits inside the try, so non-array input reaches the caller as a
                // COMException carrying the type name.
                object[] arr_values = (object[])pArrPrograma;
                object[] arr_out;
                com.BuscarPathProgramaArreglo(arr_values, pStParams, pStTipUsua, pStCodUsua, out arr_out);
                pDataOUT = arr_out;
            }
            catch (FaultException ex) { throw new COMException(ex.Message); }
            catch (CommunicationException ex) { throw new COMException(ex.GetType().FullName + "  " + Message); }
            catch (TimeoutException ex) { throw new COMException(ex.GetType().FullName + "  " + Message); }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + "  " + ex.Message); }
        }

        /// <summary>
        /// The service's integer result is returned unchanged to the COM caller.
        /// </summary>
        public int GenerarRMT(Object pDataIN)
        {
            try
            {
                object[] arr_values = (object[])pDataIN;
                return com.GenerarRMT(arr_values);
            }
            catch (FaultException ex) { throw new COMException(ex.Message); }
            catch (CommunicationException ex) { throw new COMException(ex.GetType().FullName + "  " + Message); }
            catch (TimeoutException ex) { throw new COMException(ex.GetType().FullName + "  " + Message); }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + "  " + ex.Message); }
        }

        public void AsignaEmpresa(Object pDataIN)
        {
            try
            {
                // Same cast-inside-try conversion as GenerarRMT; no result is returned.
                object[] arr_values = (object[])pDataIN;
                com.AsignaEmpresa(arr_values);
            }
            catch (FaultException ex) { throw new COMException(ex.Message); }
            catch (CommunicationException ex) { throw new COMException(ex.GetType().FullName + "  " + Message); }
            catch (TimeoutException ex) { throw new COMException(ex.GetType().FullName + "  " + Message); }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + "  " + ex.Message); }
        }

        public int EjecutarSQL(Object pDataIN, out Object pDataOUT, out string pStError)
        {
            // EjecutarSQL reconnects after a lost connection, but replays the statement only when
            // the channel had already faulted, so that it never reached the server; after any other
            // failure it may have run there, and the failure goes back to the caller.
            try { object[] arr_values = (object[])pDataIN; object[] arr_out; int result = com.EjecutarSQL(arr_values, out arr_out, out pStError); pDataOUT = arr_out; return result; }
            catch (FaultException ex) { throw new COMException(ex.Message); }
            catch (CommunicationException ex)
            {
                InicializaServer();
                if (!(ex is CommunicationObjectFaultedException)) throw new COMException(ex.GetType().FullName + "  " + Message);
                // The replay repeats the cast and the call from the start. Because it runs inside
                // the catch, its own exceptions escape as raw exceptions.
                object[] arr_values = (object[])pDataIN; object[] arr_out; int result = com.EjecutarSQL(arr_values, out arr_out, out pStError); pDataOUT = arr_out; return result;
            }
            catch (TimeoutException ex)
            {
                // The reconnect gives the next call a fresh session, and the timeout is still
                // reported to the caller.
                InicializaServer();
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + "  " + ex.Message); }
        }

        /// <summary>
        /// Connection and timeout failures return 0 rather than throwing, with the message in
        /// pStError and a boxed 0 in pDataOut. A 0 result alone therefore does not show whether the
        /// call reached the service.
        /// </summary>
        public int Procesar(Object pDataIn, out Object pDataOut, out string pStError)
        {
            try
            {
                object[] arr_values = (object[])pDataIn;
                object[] arr_out;
                int result = com.Procesar(arr_values, out arr_out, out pStError);
                pDataOut = arr_out;
                return result;
            }
            catch (FaultException ex) { throw new COMException(ex.Message); }
            catch (CommunicationException ex) { pDataOut = 0; pStError = ex.Message; return 0; }
            catch (TimeoutException ex) { pDataOut = 0; pStError = ex.Message; return 0; }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + "  " + ex.Message); }
        }

        public int Progreso(Object pDataIn, out Object pDataOut, out string pStError)
        {
            try { object[] arr_values = (object[])pDataIn; object[] arr_out; int result = com.Progreso(arr_values, out arr_out, out pStError); pDataOut = arr_out; return result; }
            catch (FaultException ex) { throw new COMException(ex.Message); }
            catch (CommunicationException ex)
            {
                // Unlike EjecutarSQL, this resends the request after any connection failure, and
                // after a timeout as well; a failure of the resend escapes as the raw exception.
                InicializaServer();
                object[] arr_values = (object[])pDataIn; object[] arr_out; int result = com.Progreso(arr_values, out arr_out, out pStError); pDataOut = arr_out; return result;
            }
            catch (TimeoutException ex)
            {
                InicializaServer();
                object[] arr_values = (object[])pDataIn; object[] arr_out; int result = com.Progreso(arr_values, out arr_out, out pStError); pDataOut = arr_out; return result;
            }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + "  " + ex.Message); }
        }

        private void InicializaServer()
        {
            // The service contract requires a session, so a new channel has no login until
            // ProgramLogin is replayed on it below.
            Set_Appserver(g_server, g_service);
            // Any result other than 1 from the replayed login counts as success; a 1 surfaces the
            // server's error text, or that of a relogin that cannot reach the server, to the COM
            // caller.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1) throw new COMException(g_Txterror);
        }

        /// <summary>
        /// The new channel is built before the old one is aborted, so if construction throws, com
        /// still holds the previous channel.
        /// </summary>
        public void Set_Appserver(string server, string service)
        {
            g_server = server; g_service = service;
            var previous = com;
            com = new KactusDiscovery.ServiceWrapper<ServiceReference.IKNmItctiWCF>(server, service).Channel;
            // Abort is used rather than Close because the old channel may be faulted, and Close
            // would throw on it.
            if (previous != null) ((IClientChannel)previous).Abort();
        }

        void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        public void Dispose()
        {
            if (com != null)
            {
                // Close on a faulted channel throws, so a faulted channel is aborted instead,
                // while any other state gets an orderly Close.
                if (((IClientChannel)com).State == CommunicationState.Faulted) ((IClientChannel)com).Abort();
                else ((IClientChannel)com).Close();
            }
        }
    }
}
