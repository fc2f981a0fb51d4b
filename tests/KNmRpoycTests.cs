using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KNmRpoycBD;
using Xunit;

// Every test opens the stand-in server on the same port.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class KNmRpoycTests : IDisposable
{
    private const int Port = 8611;
    /// <summary>
    /// The host is opened by this initializer, so constructing the class starts listening on Port.
    /// The field isn't readonly because Restart replaces it.
    /// </summary>
    private ServiceHost host = AppServer.Program.Open(Port);
    private readonly KNmRpoyc server = new KNmRpoyc();
    private object dataOut;
    private string error;

    /// <summary>
    /// Abort doesn't wait for open sessions, and it also returns quietly for a host that a test has
    /// already closed.
    /// </summary>
    public void Dispose()
    {
        host.Abort();
    }

    private int Login(string password)
    {
        server.Set_Appserver("localhost", Port.ToString());
        return server.ProgramLogin(new object[] { "ana", password }, out dataOut, out error);
    }

    /// <summary>Closes the host and opens it again, which breaks the client's channel.</summary>
    private void Restart()
    {
        host.Close();
        host = AppServer.Program.Open(Port);
    }

    [Fact]
    public void CallBeforeSetAppserverFailsAsComAndDisposeDoesNothing()
    {
        // Without Set_Appserver there is no channel, yet the call must still fail as a
        // COMException, and the Dispose that follows must not throw.
        Assert.Throws<COMException>(() => server.BuscarFechaServidor());
        server.Dispose();
    }

    [Fact]
    public void FaultBeforeLoginCarriesItsTextAndLoginRefusesOrKeepsUser()
    {
        server.Set_Appserver("localhost", Port.ToString());
        Assert.Contains("has not logged in", Assert.Throws<COMException>(() => server.Generic(DBNull.Value, out dataOut)).Message);
        Assert.Equal(1, Login(""));
        Assert.Equal("User and password are required", error);
        Assert.Equal(0, Login("pw"));
        Assert.Equal(new object[] { "ana" }, (object[])dataOut);
    }

    [Fact]
    public void GetRecordsSendsEmptyCommandTextAndWrappedParamsAndClearsParams()
    {
        Login("pw");
        int recsOut;
        object parameters = DBNull.Value, owner = null;
        Assert.Equal("AS_GetRecords user='ana' company=null: 'prov', 5, 0, '', {''}, null",
            server.AS_GetRecords("prov", 5, out recsOut, 0, null, ref parameters, ref owner));
        Assert.Equal(5, recsOut);
        // After the call the ref Params holds empty text instead of DBNull.
        Assert.Equal("", parameters);
    }

    [Fact]
    public void ApplyUpdatesReturnsDBNullForNoErrors()
    {
        Login("pw");
        int errors;
        object owner = "o";
        Assert.Equal(DBNull.Value, server.AS_ApplyUpdates("prov", "delta", 0, out errors, ref owner));
        Assert.Equal(0, errors);
        Assert.Equal("AS_ApplyUpdates user='ana' company=null: 'prov', 'delta', 0, 'o'", owner);
    }

    [Fact]
    public void DataRequestAndGenericSendDBNullAsEmptyText()
    {
        Login("pw");
        Assert.Equal("AS_DataRequest user='ana' company=null: 'prov', {''}", server.AS_DataRequest("prov", DBNull.Value));
        Assert.Equal(1, server.Generic(DBNull.Value, out dataOut));
        Assert.Equal("Generic user='ana' company=null: {''}", ((object[])dataOut)[0]);
    }

    [Fact]
    public void ProviderCallsReachTheServerForTheAssignedCompany()
    {
        Login("pw");
        server.AsignaEmpresa(new object[] { "acme" });
        // AsignaEmpresa stored 'acme' in the session, so every later echo shows it. With no
        // arguments, the echo ends right after the colon.
        Assert.Equal("AS_GetProviderNames user='ana' company='acme': ", server.AS_GetProviderNames());
        object owner = "o", parameters = "p";
        Assert.Equal("AS_GetParams user='ana' company='acme': 'prov', 'o'", server.AS_GetParams("prov", ref owner));
        Assert.Equal("AS_RowRequest user='ana' company='acme': 'prov', 'row', 2, 'o'", server.AS_RowRequest("prov", "row", 2, ref owner));
        server.AS_Execute("prov", "cmd", ref parameters, ref owner);
        Assert.Equal("AS_Execute user='ana' company='acme': 'prov', 'cmd', 'p', 'o'", owner);
    }

    [Fact]
    public void ProgramCallsReachTheServerAndANonArrayProgramListFails()
    {
        Login("pw");
        Assert.InRange(server.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        server.ActualizarSalidas("P1");
        Assert.Equal(2, server.GenerarRMT(new object[] { "a", 1 }));
        server.BuscarPathProgramaArreglo(new object[] { "P1" }, "x", "t", "u", out dataOut);
        Assert.Equal("BuscarPathProgramaArreglo user='ana' company=null: {'P1'}, 'x', 't', 'u'", ((object[])dataOut)[0]);
        Assert.Equal(1, server.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
        Assert.Equal("EjecutarSQL user='ana' company=null: {'select 1'}", ((object[])dataOut)[0]);
        // A program list given as a plain string instead of an array fails as a COMException.
        Assert.Throws<COMException>(() => server.BuscarPathProgramaArreglo("P1", "x", "t", "u", out dataOut));
    }

    [Fact]
    public void LostChannelLogsInAgainAndRetries()
    {
        Login("pw");
        Restart();
        // The restarted host has a new session with no user, so the echo showing user='ana' proves
        // the client logged in again before retrying.
        Assert.Equal(1, server.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
        Assert.Equal("EjecutarSQL user='ana' company=null: {'select 1'}", ((object[])dataOut)[0]);
        Restart();
        int count;
        object parameters = "p", owner = null;
        Assert.Equal("AS_GetRecords user='ana' company=null: 'prov', 1, 0, 'c', {'p'}, null",
            server.AS_GetRecords("prov", 1, out count, 0, "c", ref parameters, ref owner));
        Restart();
        Assert.Equal(DBNull.Value, server.AS_ApplyUpdates("prov", "delta", 0, out count, ref owner));
        Assert.Equal("AS_ApplyUpdates user='ana' company=null: 'prov', 'delta', 0, null", owner);
    }

    [Fact]
    public void LostChannelFailsGenericAndDateWithTheMessageText()
    {
        // Generic and BuscarFechaServidor don't retry. Their message must begin with a System
        // exception type name, followed by the fixed text in this pattern.
        const string Text = @"^System\.[\w.]+Exception *El tiempo de inactividad ha sido superado";
        Login("pw");
        Restart();
        Assert.Matches(Text, Assert.Throws<COMException>(() => server.Generic(DBNull.Value, out dataOut)).Message);
        // Logging in again gives the client a working channel before the second restart.
        Login("pw");
        Restart();
        Assert.Matches(Text, Assert.Throws<COMException>(() => server.BuscarFechaServidor()).Message);
    }

    [Fact]
    public void LostChannelWithRefusedLoginFailsWithTheLoginText()
    {
        Login("");
        Restart();
        // Logging in again after the restart is refused once more, and that refusal text becomes
        // the entire COMException message.
        Assert.Equal("User and password are required",
            Assert.Throws<COMException>(() => server.EjecutarSQL(new object[] { "x" }, out dataOut, out error)).Message);
    }

    [Fact]
    public void DisposeClosesTheChannelAndAbortsAFaultedOne()
    {
        Login("pw");
        server.Dispose();
        // After Dispose closes the channel, calls fail as COMException until the next Login.
        Assert.Throws<COMException>(() => server.Generic(DBNull.Value, out dataOut));
        Login("pw");
        host.Close();
        Assert.Throws<COMException>(() => server.Generic(DBNull.Value, out dataOut));
        // Closing the host faults the client's channel, and Dispose must still return without
        // throwing.
        server.Dispose();
    }
}
