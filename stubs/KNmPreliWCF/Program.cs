// Stand-in for the application server: hosts KNmPreliWCFService on
// net.tcp://localhost:PORT/KNmPreli until the process is stopped.
using System;
using System.ServiceModel;
using System.Threading;
using KNmPreliBD.ServiceReference;

namespace KNmPreliWCF
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string port = args.Length > 0 ? args[0] : "8733";
            ServiceHost host = Start(int.Parse(port));
            Console.WriteLine("KNmPreliWCF listening on " + host.BaseAddresses[0] + "KNmPreli");
            // Runs until stopped, also in the background with no input.
            Thread.Sleep(Timeout.Infinite);
        }

        public static ServiceHost Start(int port)
        {
            ServiceHost host = new ServiceHost(typeof(KNmPreliWCFService), new Uri("net.tcp://localhost:" + port + "/"));
            host.AddServiceEndpoint(typeof(IKNmPreliWCF), new NetTcpBinding(SecurityMode.None), "KNmPreli");
            host.Open();
            return host;
        }
    }
}
