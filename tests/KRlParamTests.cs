/*
 * Runs each public KRlParam operation over net.tcp against the server process that ServidorFixture
 * starts once for the class and shares among all its tests. Most tests get a logged-in client
 * through Conectar, call one group of operations and check either the returned values, which the
 * server builds by echoing its arguments, or the lines the server printed, through Imprimio. Tests
 * that call Reiniciar kill and relaunch the server on the same port, which drops every session, to
 * check which operations log in again by themselves and which raise COMException.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;

namespace KRlParamBD.Tests
{
    /// <summary>
    ///     Una prueba por trabajo: KRlParam como lo usa su cliente COM, contra el servidor sustituto
    /// </summary>
    public class KRlParamTests : IClassFixture<ServidorFixture>
    {
        /// <summary>
        /// Text the COMException message must contain when a call that does not log in again finds
        /// its session gone after a restart.
        /// </summary>
        private const string Inactividad = "El tiempo de inactividad ha sido superado";
        private readonly ServidorFixture g_servidor;

        public KRlParamTests(ServidorFixture pServidor)
        {
            g_servidor = pServidor;
        }

        /// <summary>
        /// Returns a client already logged in as the given user, and the caller disposes it; the
        /// assertion stops the test if login fails, since the server refuses every other call on a
        /// session without login.
        /// </summary>
        private KRlParam Conectar(string pStUsuario)
        {
            KRlParam wParam = new KRlParam();
            wParam.Set_Appserver("localhost", g_servidor.Puerto);
            object wDataOut;
            string wError;
            Assert.Equal(0, wParam.ProgramLogin(new object[] { pStUsuario }, out wDataOut, out wError));
            return wParam;
        }

        [Fact]
        public void SetAppserver_ConectaAlHostYPuertoDados()
        {
            KRlParam wParam = new KRlParam();
            // PuertoLibre returns a port nobody listens on, so this expects Set_Appserver to fail
            // when it cannot reach the server, and then to succeed on the same object with the
            // right port.
            Assert.ThrowsAny<Exception>(() => wParam.Set_Appserver("localhost", ServidorFixture.PuertoLibre()));
            wParam.Set_Appserver("localhost", g_servidor.Puerto);
            wParam.Dispose();
        }

        [Fact]
        public void ProgramLogin_DevuelveCodigoDatosYError()
        {
            KRlParam wParam = new KRlParam();
            wParam.Set_Appserver("localhost", g_servidor.Puerto);
            object wDataOut;
            string wError;
            // An empty user makes the server answer code 1 with an error that mentions usuario,
            // not a fault.
            Assert.Equal(1, wParam.ProgramLogin(new object[] { "" }, out wDataOut, out wError));
            Assert.Contains("usuario", wError);
            Assert.Equal(0, wParam.ProgramLogin(new object[] { "ana" }, out wDataOut, out wError));
            Assert.Equal(new object[] { "ana" }, (object[])wDataOut);
            Assert.Equal("", wError);
            // Un error de comunicacion al ingresar no es un ingreso exitoso
            g_servidor.Reiniciar();
            Assert.Equal(1, wParam.ProgramLogin(new object[] { "ana" }, out wDataOut, out wError));
        }

        [Fact]
        public void LecturasDelProveedor()
        {
            KRlParam wParam = Conectar("luis");
            object wParams = new object[] { "a", "b" };
            object wOwner = "dueno";
            int wRecs;
            // The server returns ProviderName, CommandText and the Params array, each in brackets,
            // so dspA, SELECT 1 and {a, b} give [dspA][SELECT 1][[a][b]]; RecsOut echoes Count, 5.
            Assert.Equal("[dspA][SELECT 1][[a][b]]", wParam.AS_GetRecords("dspA", 5, out wRecs, 0, "SELECT 1", ref wParams, ref wOwner));
            Assert.Equal(5, wRecs);
            // After the call the client leaves wParams as an empty string, while OwnerData keeps
            // dueno.
            Assert.Equal("", wParams);
            Assert.Equal("dueno", wOwner);
            Assert.Equal("dspB", wParam.AS_GetParams("dspB", ref wOwner));
            Assert.Equal("[x][y]", wParam.AS_DataRequest("dspC", new object[] { "x", "y" }));
            Assert.Equal("fila", wParam.AS_RowRequest("dspD", "fila", 1, ref wOwner));
            // The server lists each provider once, in first-use order within the session, so the
            // four calls above give this order.
            Assert.Equal("dspA,dspB,dspC,dspD", wParam.AS_GetProviderNames());
            wParam.Dispose();
        }

        [Fact]
        public void AS_GetRecords_ParamsDBNullOUnValorVanComoArregloYCommandTextNuloComoVacio()
        {
            KRlParam wParam = Conectar("luis");
            object wParams = DBNull.Value;
            object wOwner = null;
            int wRecs;
            // DBNull for Params travels as a one-element array holding an empty string, printed
            // [[]], and a null CommandText as an empty string, printed [].
            Assert.Equal("[dspA][][[]]", wParam.AS_GetRecords("dspA", 1, out wRecs, 0, null, ref wParams, ref wOwner));
            Assert.Equal("", wParams);
            wParams = 7;
            // A single value, 7, travels as the array {7}, printed [[7]].
            Assert.Equal("[dspA][X][[7]]", wParam.AS_GetRecords("dspA", 1, out wRecs, 0, "X", ref wParams, ref wOwner));
            Assert.Equal("", wParams);
            wParam.Dispose();
        }

        [Fact]
        public void DataRequestYGeneric_DBNullVaComoArregloConVacio()
        {
            KRlParam wParam = Conectar("luis");
            // DBNull becomes the array {""}, which the server prints as [].
            Assert.Equal("[]", wParam.AS_DataRequest("dspA", DBNull.Value));
            object wDataOut;
            // Generic returns the array length, 1 for {""}, and echoes the array back.
            Assert.Equal(1, wParam.Generic(DBNull.Value, out wDataOut));
            Assert.Equal(new object[] { "" }, (object[])wDataOut);
            wParam.Dispose();
        }

        [Fact]
        public void EscriturasDelProveedor()
        {
            KRlParam wParam = Conectar("marta");
            object wOwner = "dueno";
            object wParams = "p1";
            int wErrores;
            // The server returns null, and the test expects the client to hand it back as
            // DBNull.Value.
            Assert.Equal(DBNull.Value, wParam.AS_ApplyUpdates("dspE", "delta", 0, out wErrores, ref wOwner));
            Assert.Equal(0, wErrores);
            wParam.AS_Execute("dspE", "UPDATE T", ref wParams, ref wOwner);
            // AS_Execute returns nothing, so the test checks the server log instead; usuario=marta
            // shows the call ran on the session Conectar opened.
            Assert.True(g_servidor.Imprimio("AS_Execute([dspE][UPDATE T][p1][dueno]) usuario=marta"));
            wParam.Dispose();
        }

        [Fact]
        public void Generic()
        {
            KRlParam wParam = Conectar("luis");
            object wDataOut;
            Assert.Equal(2, wParam.Generic(new object[] { "a", "b" }, out wDataOut));
            Assert.Equal(new object[] { "a", "b" }, (object[])wDataOut);
            wParam.Dispose();
        }

        [Fact]
        public void BuscarFechaServidor()
        {
            KRlParam wParam = Conectar("luis");
            // One minute either side allows for the call's delay; server and test run on the same
            // machine.
            Assert.InRange(wParam.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            wParam.Dispose();
        }

        [Fact]
        public void ActualizarSalidasYAsignaEmpresaLleganAlServidor()
        {
            KRlParam wParam = Conectar("pedro");
            wParam.ActualizarSalidas("PRG07");
            wParam.AsignaEmpresa(new object[] { "EMP10" });
            // Both operations return void, so only the server log shows they arrived, with their
            // arguments and user.
            Assert.True(g_servidor.Imprimio("ActualizarSalidas([PRG07]) usuario=pedro"));
            Assert.True(g_servidor.Imprimio("AsignaEmpresa([EMP10]) usuario=pedro"));
            wParam.Dispose();
        }

        [Fact]
        public void BuscarPathProgramaArreglo()
        {
            KRlParam wParam = Conectar("luis");
            object wDataOut;
            wParam.BuscarPathProgramaArreglo(new object[] { "P1", "P2" }, "par", "A", "luis", out wDataOut);
            // The server appends the three strings to the program array, giving five elements in
            // this order.
            Assert.Equal(new object[] { "P1", "P2", "par", "A", "luis" }, (object[])wDataOut);
            wParam.Dispose();
        }

        [Fact]
        public void GenerarRMT()
        {
            KRlParam wParam = Conectar("luis");
            // GenerarRMT returns the length of the input array, here 3.
            Assert.Equal(3, wParam.GenerarRMT(new object[] { "a", "b", "c" }));
            wParam.Dispose();
        }

        [Fact]
        public void EjecutarSQL()
        {
            KRlParam wParam = Conectar("luis");
            object wDataOut;
            string wError;
            Assert.Equal(0, wParam.EjecutarSQL(new object[] { "SELECT 1" }, out wDataOut, out wError));
            // EjecutarSQL echoes its input and returns 0 when the first element is a nonempty
            // text.
            Assert.Equal(new object[] { "SELECT 1" }, (object[])wDataOut);
            wParam.Dispose();
        }

        [Fact]
        public void TrasReiniciarElServidor_LasLecturasVuelvenAIngresar()
        {
            KRlParam wParam = Conectar("rosa");
            g_servidor.Reiniciar();
            object wParams = "v";
            object wOwner = null;
            int wRecs;
            Assert.Equal("[dspA][Q][[v]]", wParam.AS_GetRecords("dspA", 1, out wRecs, 0, "Q", ref wParams, ref wOwner));
            Assert.True(g_servidor.Imprimio("AS_GetRecords([dspA][1][0][Q][[v]][null]) usuario=rosa"));
        }

        [Fact]
        public void TrasReiniciarElServidor_EjecutarSQLVuelveAIngresar()
        {
            KRlParam wParam = Conectar("rosa");
            g_servidor.Reiniciar();
            object wDataOut;
            string wError;
            // Code 0 shows EjecutarSQL also logs in again after the restart.
            Assert.Equal(0, wParam.EjecutarSQL(new object[] { "SELECT 2" }, out wDataOut, out wError));
        }

        [Fact]
        public void TrasReiniciarElServidor_GenericYASExecuteNoReintentan()
        {
            KRlParam wParam = Conectar("rosa");
            g_servidor.Reiniciar();
            object wDataOut;
            // Generic, instead, raises a COMException carrying the inactivity text.
            Assert.Contains(Inactividad, Assert.Throws<COMException>(() => wParam.Generic(new object[] { "a" }, out wDataOut)).Message);
            // A fresh logged-in client and another restart, to check AS_Execute the same way.
            wParam = Conectar("rosa");
            g_servidor.Reiniciar();
            object wParams = "p";
            object wOwner = null;
            Assert.Throws<COMException>(() => wParam.AS_Execute("dspA", "UPDATE T", ref wParams, ref wOwner));
        }

        [Fact]
        public void UnaFallaDelServidorLlegaComoCOMException()
        {
            KRlParam wParam = new KRlParam();
            wParam.Set_Appserver("localhost", g_servidor.Puerto);
            // Without ProgramLogin the server raises a fault; its text is expected unchanged as
            // the COMException message.
            Assert.Equal("Sesion sin login: llame primero a ProgramLogin", Assert.Throws<COMException>(() => wParam.BuscarFechaServidor()).Message);
        }

        [Fact]
        public void DisposeCierraElCanal()
        {
            KRlParam wParam = Conectar("luis");
            wParam.Dispose();
            object wDataOut;
            // After Dispose a call can no longer reach the server and is reported as COMException.
            Assert.Throws<COMException>(() => wParam.Generic(new object[] { "a" }, out wDataOut));
        }
    }
}
