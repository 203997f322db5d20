using System;
using System.ServiceModel;
using System.Threading;

namespace Quarebex.Servicio.Core
{
    /// <summary>
    /// Hosts ServicioCore with the endpoint of App.config and runs until the process is stopped.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            using (ServiceHost host = new ServiceHost(typeof(ServicioCore)))
            {
                host.Open();
                foreach (var endpoint in host.Description.Endpoints)
                {
                    Console.WriteLine("ServicioCore listening on " + endpoint.Address);
                }
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
