/*
 * Runs KNmPreli once against a server and prints each answer, as a COM client would. Up to three
 * positional arguments choose the server, service and user, each with a default. The object is
 * pointed at the server and logged in, and then both its IKNmPreli and IAppServer interfaces are
 * called. A COMException from any call ends the sequence and is printed. The object is disposed in
 * finally either way.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using KNmPreliBD;
using Midas;

namespace KNmPreliExample
{
    /// <summary>
    /// Does a COM client's part: a COM client creates KNmPreliBD.KNmPreli by its ProgID; there is
    /// no COM here, so the class is created directly and called through its interfaces.
    /// Arguments: [server] [service] [user].
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            string server = args.Length > 0 ? args[0] : "localhost:8733";
            string service = args.Length > 1 ? args[1] : "KNmPreli";
            string user = args.Length > 2 ? args[2] : "demo";

            // One object serves both interfaces, so the single Dispose at the end closes the
            // channel behind both.
            KNmPreli preli = new KNmPreli();
            IKNmPreli client = preli;
            IAppServer appServer = preli;
            try
            {
                // This must come first; the tests expect any call made before Set_Appserver to
                // throw a COMException.
                client.Set_Appserver(server, service);
                object data;
                string error;
                int ret = client.ProgramLogin(new object[] { user, "secret" }, out data, out error);
                Console.WriteLine("ProgramLogin: " + ret + " error: '" + error + "'");

                Console.WriteLine("BuscarFechaServidor: " + client.BuscarFechaServidor());

                ret = client.Generic(new object[] { "GENERIC", 1, 2 }, out data);
                Console.WriteLine("Generic: " + ret + " data: " + string.Join(", ", (object[])data));

                int errorCount;
                object ownerData = "";
                object result = appServer.AS_ApplyUpdates("dspEmpleados", Encoding.ASCII.GetBytes("PACKET"), 0, out errorCount, ref ownerData);
                Console.WriteLine("AS_ApplyUpdates: " + (result is DBNull ? "DBNull" : result) + " ErrorCount: " + errorCount);

                int recsOut;
                object parameters = DBNull.Value;
                // This reads back the packet that the AS_ApplyUpdates above stored under the same
                // provider name, so it prints PACKET with RecsOut 1; that is why the two calls run
                // in this order.
                result = appServer.AS_GetRecords("dspEmpleados", -1, out recsOut, 0, null, ref parameters, ref ownerData);
                Console.WriteLine("AS_GetRecords: " + Encoding.ASCII.GetString((byte[])result) + " RecsOut: " + recsOut);
            }
            catch (COMException e)
            {
                Console.WriteLine("COM error: " + e.Message);
            }
            finally
            {
                preli.Dispose();
            }
        }
    }
}
