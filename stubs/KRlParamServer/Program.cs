// Sustituto (stand-in) del servidor de aplicaciones Kactus: aloja el contrato IKRlParamWCF de Reference.cs en
// net.tcp://localhost:{puerto}/IKRlParamWCF y responde con los argumentos de cada llamada, su sesion y su reloj.
// No es el servidor real (no hay base de datos): solo deja que KRlParam funcione.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KRlParamBD.ServiceReference;

namespace KRlParamServer
{
    // Mono solo envia el texto de una FaultException con IncludeExceptionDetailInFaults
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KRlParamService : IKRlParamWCF
    {
        private string g_usuario;
        private readonly List<string> g_proveedores = new List<string>();

        public static void Main(string[] args)
        {
            string wPuerto = args.Length > 0 ? args[0] : "8523";
            ServiceHost wHost = new ServiceHost(typeof(KRlParamService));
            wHost.AddServiceEndpoint(typeof(IKRlParamWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + wPuerto + "/IKRlParamWCF");
            wHost.Open();
            Console.WriteLine("KRlParamServer escuchando en net.tcp://localhost:" + wPuerto + "/IKRlParamWCF");
            // Corre hasta que lo detengan, tambien sin entrada estandar
            Thread.Sleep(Timeout.Infinite);
        }

        // Imprime la llamada y exige la sesion iniciada
        private void Registrar(string pStOperacion, params object[] pArgs)
        {
            Console.WriteLine(pStOperacion + "(" + Texto(pArgs) + ") usuario=" + g_usuario);
            if (g_usuario == null)
                throw new FaultException("Sesion sin login: llame primero a ProgramLogin");
        }

        private void Proveedor(string pStProveedor)
        {
            if (!g_proveedores.Contains(pStProveedor))
                g_proveedores.Add(pStProveedor);
        }

        private static string Texto(object[] pArgs)
        {
            // Cada elemento entre corchetes: [""] no se confunde con un arreglo vacio ni con [null]
            return pArgs == null ? "null" : string.Concat(pArgs.Select(x => "[" + (x == null ? "null" : x is object[] ? Texto((object[])x) : Convert.ToString(x)) + "]"));
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string wUsuario = pDataIN != null && pDataIN.Length > 0 ? Convert.ToString(pDataIN[0]) : "";
            Console.WriteLine("ProgramLogin(" + Texto(pDataIN) + ") usuario=" + wUsuario);
            pDataOUT = new object[0];
            if (wUsuario == "")
            {
                pStError = "Se requiere un usuario para ingresar";
                return 1;
            }
            g_usuario = wUsuario;
            pDataOUT = new object[] { wUsuario };
            pStError = "";
            return 0;
        }

        public DateTime BuscarFechaServidor()
        {
            Registrar("BuscarFechaServidor");
            return DateTime.Now;
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Registrar("EjecutarSQL", pDataIN);
            pDataOUT = pDataIN;
            pStError = "";
            if (pDataIN == null || pDataIN.Length == 0 || Convert.ToString(pDataIN[0]) == "")
            {
                pStError = "No hay sentencia SQL";
                return 1;
            }
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Registrar("Generic", pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Registrar("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma.Concat(new object[] { pStParams, pStTipUsua, pStCodUsua }).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Registrar("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Registrar("AsignaEmpresa", pDataIN);
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Registrar("ActualizarSalidas", pStCodProg);
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Registrar("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            Proveedor(ProviderName);
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Registrar("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            Proveedor(ProviderName);
            RecsOut = Count;
            return Texto(new object[] { ProviderName, CommandText, Params });
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Registrar("AS_DataRequest", ProviderName, Data);
            Proveedor(ProviderName);
            return Texto(Data);
        }

        public object AS_GetProviderNames()
        {
            Registrar("AS_GetProviderNames");
            return string.Join(",", g_proveedores);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Registrar("AS_GetParams", ProviderName, OwnerData);
            Proveedor(ProviderName);
            return ProviderName;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Registrar("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            Proveedor(ProviderName);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Registrar("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            Proveedor(ProviderName);
        }
    }
}
