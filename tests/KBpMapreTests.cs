namespace KBpMapreBD.Tests
{
    using System;
    using System.Runtime.InteropServices;
    using System.ServiceModel;
    using Xunit;

    /// <summary>
    /// Drives KBpMapre as a COM client does, against the stand-in server of stubs/KBpMapreWCF,
    /// opened anew for each test on the tests' own port. The stand-in's providers are shared by all
    /// tests, so each test writes to a provider of its own.
    /// </summary>
    public class KBpMapreTests : IDisposable
    {
        /// <summary>
        /// Port + 1 is assumed to have no listener, which SetAppserverFallaSinServidor relies on.
        /// </summary>
        private const int Port = 9301;
        /// <summary>
        /// Field initializers run before the constructor, so the host is already listening when
        /// Set_Appserver connects; xUnit builds a new instance, and so a new host, for every test.
        /// </summary>
        private ServiceHost host = KBpMapreWCF.Servidor.Abrir(Port);
        private readonly KBpMapre cliente = new KBpMapre();
        /// <summary>
        /// Shared OwnerData passed by ref; AS_Execute leaves the number of removed rows in it.
        /// </summary>
        private object owner = null;

        public KBpMapreTests()
        {
            this.cliente.Set_Appserver("localhost:" + Port, "KBpMapreWCF");
        }

        public void Dispose()
        {
            this.cliente.Dispose();
            // Abort rather than Close, which would wait for open sessions to end.
            this.host.Abort();
        }

        private int Login(string usuario, string clave, out object dataOut, out string error)
        {
            return this.cliente.ProgramLogin(new object[] { usuario, clave }, out dataOut, out error);
        }

        private void Login()
        {
            object dataOut;
            string error;
            Assert.Equal(0, this.Login("ana", "secreto", out dataOut, out error));
        }

        private int Aplicar(string proveedor, string delta, int maxErrores)
        {
            int errores;
            Assert.Equal(DBNull.Value, this.cliente.AS_ApplyUpdates(proveedor, delta, maxErrores, out errores, ref this.owner));
            return errores;
        }

        private string Leer(string proveedor, int count, string texto, ref object parametros, out int recs)
        {
            return (string)this.cliente.AS_GetRecords(proveedor, count, out recs, 0, texto, ref parametros, ref this.owner);
        }

        private void Reiniciar()
        {
            // The provider store is static, so rows survive the restart; only sessions, and with
            // them the logged-in user, are lost.
            this.host.Abort();
            this.host = KBpMapreWCF.Servidor.Abrir(Port);
        }

        [Fact]
        public void SetAppserverFallaSinServidor()
        {
            Assert.ThrowsAny<System.Net.Sockets.SocketException>(() => new KBpMapre().Set_Appserver("localhost:" + (Port + 1), "KBpMapreWCF"));
        }

        [Fact]
        public void ProgramLoginDevuelveDatosOError()
        {
            object dataOut;
            string error;
            Assert.Equal(1, this.Login("ana", "", out dataOut, out error));
            Assert.NotEmpty(error);
            Assert.Equal(0, this.Login("ana", "secreto", out dataOut, out error));
            Assert.Equal(new object[] { "ana" }, dataOut);
            Assert.Equal("", error);
        }

        [Fact]
        public void AsignaEmpresaYSalidasLleganAlServidor()
        {
            this.Login();
            this.cliente.AsignaEmpresa(new object[] { "01" });
            this.cliente.ActualizarSalidas("NOM100");
            object dataOut;
            // Generic returns the length of the array that arrived and appends its items, so the 1
            // and the trailing "" mean DBNull.Value reaches the server as one element read as "".
            Assert.Equal(1, this.cliente.Generic(DBNull.Value, out dataOut));
            Assert.Equal(new object[] { "ana", "01", "NOM100", "" }, dataOut);
        }

        [Fact]
        public void BuscarFechaServidor()
        {
            this.Login();
            Assert.True(Math.Abs((this.cliente.BuscarFechaServidor() - DateTime.Now).TotalMinutes) < 1);
        }

        [Fact]
        public void LeeYEscribePorProveedor()
        {
            this.Login();
            // The lines are "1 Ana", "", "2 Luis" and "3 Eva"; the blank line is error 1, which
            // exceeds MaxErrors 0 and stops the loop, so only "1 Ana" is stored.
            Assert.Equal(1, this.Aplicar("empleados", "1 Ana\n\n2 Luis\n3 Eva", 0));
            Assert.Contains("empleados", ((string)this.cliente.AS_GetProviderNames()).Split('\n'));
            int recs;
            object parametros = DBNull.Value;
            Assert.Equal("1 Ana", this.Leer("empleados", -1, "", ref parametros, out recs));
            Assert.Equal(1, recs);
            // A DBNull.Value Params is expected back as an empty string.
            Assert.Equal("", parametros);
            // MaxErrors -1 sets no limit, so both blank lines count, giving 2, and "2 Luis" and "3
            // Eva" are added, for three rows in all.
            Assert.Equal(2, this.Aplicar("empleados", "\n2 Luis\n\n3 Eva", -1));
            parametros = 5;
            // Of the three rows, only "2 Luis" contains "i"; Count 1 would also cut off any
            // further match.
            Assert.Equal("2 Luis", this.Leer("empleados", 1, "i", ref parametros, out recs));
            Assert.Equal(3, this.cliente.AS_GetParams("empleados", ref this.owner));
            // Every row is expected back, so each must start with what DBNull.Value becomes on the
            // server; an empty Data array would match no row.
            Assert.Equal("1 Ana\n2 Luis\n3 Eva", this.cliente.AS_DataRequest("empleados", DBNull.Value));
            // Only "3 Eva" starts with "3" or "9".
            Assert.Equal("3 Eva", this.cliente.AS_DataRequest("empleados", new object[] { "3", "9" }));
            Assert.Equal("2 Luis", this.cliente.AS_RowRequest("empleados", "2", 0, ref this.owner));
            // Removes the rows containing "a", "1 Ana" and "3 Eva", puts the count 2 into owner
            // and leaves one row.
            this.cliente.AS_Execute("empleados", "a", ref parametros, ref this.owner);
            Assert.Equal(2, this.owner);
            Assert.Equal(1, this.cliente.AS_GetParams("empleados", ref this.owner));
        }

        [Fact]
        public void EjecutarSQL()
        {
            this.Login();
            object dataOut;
            string error;
            Assert.Equal(1, this.cliente.EjecutarSQL(new object[] { " " }, out dataOut, out error));
            Assert.NotEmpty(error);
            this.cliente.AsignaEmpresa(new object[] { "02" });
            Assert.Equal(0, this.cliente.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
            Assert.Equal(new object[] { "select 1", "ana", "02" }, dataOut);
        }

        [Fact]
        public void ProgramasYRMT()
        {
            this.Login();
            object dataOut;
            this.cliente.BuscarPathProgramaArreglo(new object[] { "NOM100", "NOM200" }, "/p", "A", "ana", out dataOut);
            Assert.Equal(new object[] { "NOM100.exe /p", "NOM200.exe /p" }, dataOut);
            Assert.Equal(3, this.cliente.GenerarRMT(new object[] { 1, 2, 3 }));
        }

        [Fact]
        public void FallaDelServidorLlegaComoCOMException()
        {
            Assert.Contains("ProgramLogin", Assert.Throws<COMException>(() => this.cliente.BuscarFechaServidor()).Message);
            this.Login();
            Assert.Contains("Empresa", Assert.Throws<COMException>(() => this.cliente.AsignaEmpresa(new object[] { "" })).Message);
            int recs;
            object parametros = DBNull.Value;
            // Reading does not create a provider: an unknown one faults, unlike AS_ApplyUpdates,
            // which creates it.
            Assert.Contains("desconocido", Assert.Throws<COMException>(() => this.Leer("nadie", -1, "", ref parametros, out recs)).Message);
        }

        [Fact]
        public void ReconectaConElLoginGuardado()
        {
            this.Login();
            this.Aplicar("reconexion", "1 Ana", 0);
            this.Reiniciar();
            int recs;
            object parametros = DBNull.Value;
            // The restart dropped the session, so this read succeeds only if the client logs in
            // again with the stored user and password.
            Assert.Equal("1 Ana", this.Leer("reconexion", -1, "", ref parametros, out recs));
            object dataOut;
            string error;
            // After this failed attempt, the next reconnection is expected to replay it and report
            // its error text as the COMException message.
            Assert.Equal(1, this.Login("ana", "", out dataOut, out error));
            this.Reiniciar();
            Assert.Equal(error, Assert.Throws<COMException>(() => this.Leer("reconexion", -1, "", ref parametros, out recs)).Message);
        }

        [Fact]
        public void SinServidorLlegaElMensajeDeInactividad()
        {
            this.Login();
            this.host.Abort();
            // With the host gone, the message is expected to contain "inactividad".
            Assert.Contains("inactividad", Assert.Throws<COMException>(() => this.cliente.BuscarFechaServidor()).Message);
        }

        [Fact]
        public void DisposeCierraElCanal()
        {
            this.Login();
            // Calls after Dispose are expected to fail as COMException, not as a WCF exception.
            this.cliente.Dispose();
            Assert.Throws<COMException>(() => this.cliente.BuscarFechaServidor());
        }
    }
}
