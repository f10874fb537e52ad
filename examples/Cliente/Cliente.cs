using System;
using KNmRintfBD;

namespace Cliente
{
    /// <summary>
    /// Does a COM client's part: logs in at the server of args[0] with the user and password of
    /// args[1] and args[2], writes a row, reads it back and asks for the server's date.
    /// </summary>
    class Cliente
    {
        static void Main(string[] args)
        {
            KNmRintf server = new KNmRintf();
            server.Set_Appserver(args[0], "KNmRintfWCF");
            object datos;
            string error;
            int codigo = server.ProgramLogin(new object[] { args[1], args[2] }, out datos, out error);
            Console.WriteLine("Login: " + codigo + " " + (datos is object[] ? ((object[])datos)[0] : "") + " " + error);
            if (codigo == 0)
            {
                int errores, registros;
                object owner = "", parametros = DBNull.Value;
                Console.WriteLine("AS_ApplyUpdates: " + server.AS_ApplyUpdates("Clientes", "fila de " + args[1], 0, out errores, ref owner) + " errores " + errores);
                Console.WriteLine("AS_GetRecords: " + server.AS_GetRecords("Clientes", -1, out registros, 0, null, ref parametros, ref owner) + " (" + registros + ")");
                Console.WriteLine("BuscarFechaServidor: " + server.BuscarFechaServidor());
            }
            server.Dispose();
        }
    }
}
