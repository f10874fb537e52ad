// Stand-in for the remote application service of the contract IKNmRintfWCF, which can't be had
// here: it keeps providers' rows in memory and computes each answer from what it receives.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading;
using KNmRintfBD.ServiceReference;

namespace AppServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class AppServer : IKNmRintfWCF
    {
        /// <summary>
        /// Rows per provider name, shared by all sessions for the life of the process.
        /// </summary>
        static Dictionary<string, List<string>> proveedores = new Dictionary<string, List<string>>();
        private string usuario;

        /// <summary>
        /// Opens the service at net.tcp://localhost:{port}/KNmRintfWCF.
        /// </summary>
        public static ServiceHost Abrir(int port)
        {
            ServiceHost host = new ServiceHost(typeof(AppServer));
            host.AddServiceEndpoint(typeof(IKNmRintfWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + port + "/KNmRintfWCF");
            host.Description.Behaviors.Find<ServiceDebugBehavior>().IncludeExceptionDetailInFaults = true;
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            using (Abrir(int.Parse(args[0])))
            {
                Console.WriteLine("Escuchando en net.tcp://localhost:" + args[0] + "/KNmRintfWCF");
                Thread.Sleep(Timeout.Infinite);
            }
        }

        /// <summary>
        /// Prints the call, and refuses it in a session that has not logged in.
        /// </summary>
        private void Registrar(string operacion, params object[] args)
        {
            Console.WriteLine(operacion + "(" + string.Join(", ", args.Select(Texto)) + ")");
            if (usuario == null && operacion != "ProgramLogin")
            {
                throw new FaultException("Sesión no iniciada");
            }
        }

        private static string Texto(object valor)
        {
            return valor is object[] ? "{" + string.Join(", ", ((object[])valor).Select(Texto)) + "}" : Convert.ToString(valor);
        }

        private static List<string> Filas(string ProviderName)
        {
            List<string> filas;
            if (!proveedores.TryGetValue(ProviderName, out filas))
            {
                filas = proveedores[ProviderName] = new List<string>();
            }
            return filas;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Registrar("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            lock (proveedores)
            {
                Filas(ProviderName).Add(Convert.ToString(Delta));
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Registrar("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            lock (proveedores)
            {
                List<string> filas = Filas(ProviderName);
                List<string> leidas = Count == -1 ? filas : filas.Take(Count).ToList();
                RecsOut = leidas.Count;
                return string.Join("\n", leidas);
            }
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Registrar("AS_DataRequest", ProviderName, Data);
            return string.Join(",", Data);
        }

        public object AS_GetProviderNames()
        {
            Registrar("AS_GetProviderNames");
            lock (proveedores)
            {
                return string.Join(",", proveedores.Where(p => p.Value.Count > 0).Select(p => p.Key));
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Registrar("AS_GetParams", ProviderName, OwnerData);
            lock (proveedores)
            {
                return Filas(ProviderName).Count;
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Registrar("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            lock (proveedores)
            {
                return Filas(ProviderName)[Convert.ToInt32(Row)];
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Registrar("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            if (CommandText != "DELETE")
            {
                throw new FaultException("Comando no soportado: " + CommandText);
            }
            lock (proveedores)
            {
                Filas(ProviderName).Clear();
            }
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Registrar("ProgramLogin", pDataIN);
            string user = Convert.ToString(pDataIN[0]);
            pDataOUT = null;
            if (user == "" || Convert.ToString(pDataIN[1]) == "")
            {
                pStError = "Usuario o clave no válidos";
                return 1;
            }
            usuario = user;
            pDataOUT = new object[] { user, DateTime.Now };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Registrar("Generic", pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Registrar("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Registrar("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Registrar("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma.Select(p => (object)(p + ".exe " + pStParams)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Registrar("GenerarRMT", pDataIN);
            if (pDataIN.Length == 0)
            {
                throw new FaultException("No hay datos para generar el RMT");
            }
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Registrar("AsignaEmpresa", pDataIN);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Registrar("EjecutarSQL", pDataIN);
            pDataOUT = null;
            if (Convert.ToString(pDataIN[0]) == "")
            {
                pStError = "Sentencia vacía";
                return 1;
            }
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }
    }
}
