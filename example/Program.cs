// Hace la parte del cliente COM de Kactus: crea KRlParam, se conecta, ingresa y hace unas llamadas.
using System;
using System.Runtime.InteropServices;
using KRlParamBD;

namespace KRlParamExample
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Host, port and user come from the first three arguments; any missing one defaults to
            // localhost, 8523 and the current user name of the operating system.
            string wHost = args.Length > 0 ? args[0] : "localhost";
            string wPuerto = args.Length > 1 ? args[1] : "8523";
            string wUsuario = args.Length > 2 ? args[2] : Environment.UserName;
            KRlParam wParam = new KRlParam();
            try
            {
                wParam.Set_Appserver(wHost, wPuerto);
                object wDataOut;
                string wError;
                // A code of 0 means login succeeded; wDataOut then holds an object array, which
                // the next line casts to print it.
                int wRetorno = wParam.ProgramLogin(new object[] { wUsuario }, out wDataOut, out wError);
                Console.WriteLine("ProgramLogin: " + wRetorno + " datos=" + string.Join(",", (object[])wDataOut) + " error=" + wError);
                // The calls below run only after a successful login; when login fails the program
                // still ends with 0.
                if (wRetorno == 0)
                {
                    Console.WriteLine("BuscarFechaServidor: " + wParam.BuscarFechaServidor());
                    int wRecsOut;
                    // A single value is accepted as Params; the tests show it sent to the server
                    // as a one-element array.
                    object wParams = "NIT";
                    object wOwnerData = null;
                    object wRegistros = wParam.AS_GetRecords("dspEmpleados", 10, out wRecsOut, 0, "SELECT * FROM EMPLEADOS", ref wParams, ref wOwnerData);
                    Console.WriteLine("AS_GetRecords: " + wRegistros + " registros=" + wRecsOut);
                    int wCantidad = wParam.Generic(new object[] { "CONSULTA", wUsuario }, out wDataOut);
                    Console.WriteLine("Generic: " + wCantidad + " datos=" + string.Join(",", (object[])wDataOut));
                }
                // Dispose is skipped when a COMException leaves the try block.
                wParam.Dispose();
                return 0;
            }
            catch (COMException e)
            {
                Console.WriteLine("COMException: " + e.Message);
                return 1;
            }
        }
    }
}
