// Stand-in for the application server behind IKNmItctiWCF: it answers each operation from the
// request and the session, keeps MIDAS data in memory and runs no SQL.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KNmItctiBD.ServiceReference;

namespace KNmItctiWCF
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class StandInService : IKNmItctiWCF
    {
        static readonly object sync = new object();
        static readonly Dictionary<string, object> data = new Dictionary<string, object>();
        static readonly Dictionary<string, int> updates = new Dictionary<string, int>();
        static readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        static readonly Dictionary<int, int> processes = new Dictionary<int, int>();
        static int lastProcess;

        string user, company;
        readonly List<string> closedPrograms = new List<string>();

        public static ServiceHost Start(string server, string service)
        {
            var host = new ServiceHost(typeof(StandInService));
            host.AddServiceEndpoint(typeof(IKNmItctiWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://" + server + "/" + service);
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            Start(args[0], args[1]);
            Console.WriteLine("KNmItctiWCF stand-in listening on net.tcp://" + args[0] + "/" + args[1]);
            Thread.Sleep(Timeout.Infinite);
        }

        void RequireSession()
        {
            if (user == null) throw new FaultException("No hay sesión: ingrese primero con ProgramLogin");
        }

        static string First(object[] values)
        {
            return values == null || values.Length == 0 ? "" : Convert.ToString(values[0]);
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = null;
            pStError = "";
            string name = First(pDataIN);
            if (name == "") { pStError = "Se requiere un usuario"; return 1; }
            user = name;
            pDataOUT = new object[] { user };
            return 0;
        }

        public void AsignaEmpresa(object[] pDataIN) { RequireSession(); company = First(pDataIN); }

        public DateTime BuscarFechaServidor() { RequireSession(); return DateTime.Now; }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            RequireSession();
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            RequireSession();
            if (string.IsNullOrEmpty(pStCodProg)) throw new FaultException("Se requiere el código del programa");
            closedPrograms.Add(pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            RequireSession();
            pDataOUT = pArrPrograma.Select(code => (object)(code + ".exe " + pStParams)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN) { RequireSession(); return pDataIN.Length; }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            RequireSession();
            pDataOUT = null;
            pStError = "";
            string statement = First(pDataIN);
            if (statement == "") { pStError = "Se requiere una sentencia SQL"; return 1; }
            pDataOUT = new object[] { statement, company };
            return 0;
        }

        public int Procesar(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            RequireSession();
            pDataOut = null;
            pStError = "";
            if (First(pDataIn) == "") { pStError = "Se requiere el nombre del proceso"; return 1; }
            lock (sync)
            {
                processes[++lastProcess] = 0;
                pDataOut = new object[] { lastProcess };
            }
            return 0;
        }

        public int Progreso(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            RequireSession();
            pDataOut = null;
            pStError = "";
            string requested = First(pDataIn);
            lock (sync)
            {
                if (!int.TryParse(requested, out int number) || !processes.ContainsKey(number)) { pStError = "Proceso desconocido: " + requested; return 1; }
                processes[number] = Math.Min(100, processes[number] + 25);
                pDataOut = new object[] { number, processes[number] };
            }
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            RequireSession();
            lock (sync)
            {
                data[ProviderName] = Delta;
                updates[ProviderName] = (updates.TryGetValue(ProviderName, out int count) ? count : 0) + 1;
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            RequireSession();
            lock (sync)
            {
                updates.TryGetValue(ProviderName, out RecsOut);
                return data.TryGetValue(ProviderName, out object records) ? records : null;
            }
        }

        public object AS_GetProviderNames()
        {
            RequireSession();
            lock (sync) return string.Join(",", data.Keys);
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            RequireSession();
            lock (sync) parameters[ProviderName] = Params;
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            RequireSession();
            lock (sync) return parameters.TryGetValue(ProviderName, out object values) ? values : null;
        }

        public object AS_DataRequest(string ProviderName, object[] Data) { RequireSession(); return string.Join(",", Data); }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData) { RequireSession(); return Row; }
    }
}
