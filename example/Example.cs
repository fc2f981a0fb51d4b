// Does the desktop client's part: creates KNmRpoyc, connects, logs in and runs one SQL text.
// Example <host> <port> <user> <password> <sql>
using System;
using System.Runtime.InteropServices;
using KNmRpoycBD;

public static class Example
{
    public static void Main(string[] args)
    {
        // Mono has no COM activation by ProgId; the ProgId names this class.
        var server = new KNmRpoyc();
        try
        {
            server.Set_Appserver(args[0], args[1]);
            object dataOut;
            string error;
            int login = server.ProgramLogin(new object[] { args[2], args[3] }, out dataOut, out error);
            Console.WriteLine("Login: " + login + " " + error);
            if (login == 0)
            {
                Console.WriteLine("Server date: " + server.BuscarFechaServidor());
                server.EjecutarSQL(new object[] { args[4] }, out dataOut, out error);
                Console.WriteLine("EjecutarSQL: " + ((object[])dataOut)[0] + error);
            }
        }
        catch (COMException ex)
        {
            Console.WriteLine(ex.Message);
        }
        server.Dispose();
    }
}
