/*
 * Logs in through KBpMapre with a user and password, sets the company, prints the server date,
 * optionally appends rows to a provider, then prints the provider's records. A failed login or a
 * COMException prints its message and returns 1.
 */
namespace Example
{
    using KBpMapreBD;
    using System;
    using System.Linq;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Plays the COM client's part: Example SERVER SERVICE USER PASSWORD COMPANY PROVIDER [ROW ...].
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Indexes up to args[5] are read without a length check, so at least six arguments are
            // needed.
            KBpMapre cliente = new KBpMapre();
            try
            {
                cliente.Set_Appserver(args[0], args[1]);
                object dataOut;
                string error;
                // Login counts as failed on a return of 1 or on any non-empty error text; the
                // finally block still disposes the client on this early return.
                if ((cliente.ProgramLogin(new object[] { args[2], args[3] }, out dataOut, out error) == 1) || !string.IsNullOrEmpty(error))
                {
                    Console.WriteLine(error);
                    return 1;
                }
                cliente.AsignaEmpresa(new object[] { args[4] });
                Console.WriteLine("Fecha del servidor: " + cliente.BuscarFechaServidor());
                object owner = null;
                if (args.Length > 6)
                {
                    int errores;
                    // Each argument after the provider becomes one delta line, e.g. "1 Ana" "2
                    // Luis" give "1 Ana\n2 Luis", with MaxErrors 0.
                    cliente.AS_ApplyUpdates(args[5], string.Join("\n", args.Skip(6)), 0, out errores, ref owner);
                }
                int recs;
                object parametros = DBNull.Value;
                Console.WriteLine(cliente.AS_GetRecords(args[5], -1, out recs, 0, "", ref parametros, ref owner));
                return 0;
            }
            catch (COMException exception)
            {
                Console.WriteLine(exception.Message);
                return 1;
            }
            finally
            {
                cliente.Dispose();
            }
        }
    }
}
