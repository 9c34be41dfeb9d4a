// Plain stand-in for the WCF application server behind ServiceReference.IKBpMapreWCF, which can't
// be had here. It serves the contract over net.tcp with no database: one instance a session, and
// one store of providers (name to rows, kept as strings) shared by all sessions while it runs.
namespace KBpMapreWCF
{
    using KBpMapreBD.ServiceReference;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel;
    using System.Threading;

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class Servidor : IKBpMapreWCF
    {
        private static readonly Dictionary<string, List<string>> proveedores = new Dictionary<string, List<string>>();
        private string usuario;
        private string empresa = "";
        private string salida = "";

        /// <summary>
        /// Opens the host on net.tcp://localhost:{port}/KBpMapreWCF. Used by Main and by the tests.
        /// </summary>
        public static ServiceHost Abrir(int port)
        {
            ServiceHost host = new ServiceHost(typeof(Servidor));
            host.AddServiceEndpoint(typeof(IKBpMapreWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + port + "/KBpMapreWCF");
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            int port = (args.Length > 0) ? int.Parse(args[0]) : 8090;
            Console.WriteLine("Servidor escuchando en " + Abrir(port).Description.Endpoints[0].Address);
            Thread.Sleep(Timeout.Infinite);
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = new object[0];
            if ((pDataIN.Length < 2) || string.IsNullOrEmpty(pDataIN[0] as string) || string.IsNullOrEmpty(pDataIN[1] as string))
            {
                pStError = "Usuario o clave vacíos";
                return 1;
            }
            this.usuario = (string)pDataIN[0];
            pDataOUT = new object[] { this.usuario };
            pStError = "";
            return 0;
        }

        /// <summary>
        /// Faults unless this session has logged in.
        /// </summary>
        private void Sesion()
        {
            if (this.usuario == null)
            {
                throw new FaultException("La sesión no ha iniciado: llame primero a ProgramLogin");
            }
        }

        /// <summary>
        /// The rows of a provider; callers hold the store's lock. An unknown provider faults unless
        /// crear.
        /// </summary>
        private List<string> Filas(string ProviderName, bool crear)
        {
            this.Sesion();
            List<string> filas;
            if (!proveedores.TryGetValue(ProviderName, out filas))
            {
                if (!crear)
                {
                    throw new FaultException("Proveedor desconocido: " + ProviderName);
                }
                filas = new List<string>();
                proveedores[ProviderName] = filas;
            }
            return filas;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            ErrorCount = 0;
            lock (proveedores)
            {
                List<string> filas = this.Filas(ProviderName, true);
                foreach (string linea in ((string)Delta).Split('\n'))
                {
                    if (linea.Trim().Length == 0)
                    {
                        ErrorCount++;
                        if ((MaxErrors != -1) && (ErrorCount > MaxErrors))
                        {
                            break;
                        }
                    }
                    else
                    {
                        filas.Add(linea);
                    }
                }
            }
            return null;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            lock (proveedores)
            {
                return string.Join("\n", this.Filas(ProviderName, false).Where(f => Data.Any(d => f.StartsWith(Convert.ToString(d)))));
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            lock (proveedores)
            {
                OwnerData = this.Filas(ProviderName, false).RemoveAll(f => f.Contains(CommandText));
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            lock (proveedores)
            {
                return this.Filas(ProviderName, false).Count;
            }
        }

        public object AS_GetProviderNames()
        {
            this.Sesion();
            lock (proveedores)
            {
                return string.Join("\n", proveedores.Keys);
            }
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            lock (proveedores)
            {
                IEnumerable<string> filas = this.Filas(ProviderName, false).Where(f => f.Contains(CommandText));
                string[] leidas = ((Count == -1) ? filas : filas.Take(Count)).ToArray();
                RecsOut = leidas.Length;
                return string.Join("\n", leidas);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            lock (proveedores)
            {
                return this.Filas(ProviderName, false).FirstOrDefault(f => f.StartsWith(Convert.ToString(Row)));
            }
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            this.Sesion();
            if ((pDataIN.Length == 0) || string.IsNullOrEmpty(Convert.ToString(pDataIN[0])))
            {
                throw new FaultException("Empresa vacía");
            }
            this.empresa = Convert.ToString(pDataIN[0]);
        }

        public DateTime BuscarFechaServidor()
        {
            this.Sesion();
            return DateTime.Now;
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            this.Sesion();
            pDataOUT = pArrPrograma.Select(p => (object)(p + ".exe " + pStParams)).ToArray();
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            this.Sesion();
            this.salida = pStCodProg;
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            this.Sesion();
            pDataOUT = new object[0];
            string sql = (pDataIN.Length > 0) ? Convert.ToString(pDataIN[0]) : "";
            if (sql.Trim().Length == 0)
            {
                pStError = "Sentencia SQL vacía";
                return 1;
            }
            pDataOUT = new object[] { sql, this.usuario, this.empresa };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            this.Sesion();
            pDataOUT = new object[] { this.usuario, this.empresa, this.salida }.Concat(pDataIN).ToArray();
            return pDataIN.Length;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            this.Sesion();
            return pDataIN.Length;
        }
    }
}
