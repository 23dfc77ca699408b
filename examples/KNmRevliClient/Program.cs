// Plays the COM host's part: what the Delphi client of Kactus does with KNmRevliBD.KNmRevli.
// Usage: KNmRevliClient.exe HOST PORT USER PASSWORD PROVIDER COMMANDTEXT
using System;
using KNmRevliBD;

namespace KNmRevliClient
{
    public static class Program
    {
        private static string Spell(object value)
        {
            object[] array = value as object[];
            if (array != null)
            {
                return "{ " + string.Join(", ", Array.ConvertAll(array, Spell)) + " }";
            }
            return value is string ? "\"" + value + "\"" : Convert.ToString(value);
        }

        public static void Main(string[] args)
        {
            // Disposing the server at the end of this block ends its use: any later call on it
            // throws a COMException.
            using (KNmRevli server = new KNmRevli())
            {
                server.Set_Appserver(args[0], args[1]);
                object dataOut;
                string error;
                // User and password go in as a two-element object array, which is the shape that
                // ProgramLogin reads them from.
                int login = server.ProgramLogin(new object[] { args[2], args[3] }, out dataOut, out error);
                Console.WriteLine("ProgramLogin: " + login);
                // A result of 1 means the login failed, and error then holds the reason, so the
                // program prints it and stops before any data call.
                if (login == 1)
                {
                    Console.WriteLine(error);
                    return;
                }
                int recsOut;
                // DBNull.Value stands for an empty parameter list; the server side receives it as
                // an array holding one empty string.
                object parameters = DBNull.Value;
                object ownerData = null;
                object records = server.AS_GetRecords(args[4], -1, out recsOut, 0, args[5], ref parameters, ref ownerData);
                Console.WriteLine("AS_GetRecords: " + Spell(records) + ", RecsOut " + recsOut);
                Console.WriteLine("BuscarFechaServidor: " + server.BuscarFechaServidor());
            }
        }
    }
}
