// Stands in for the print automation service: a TCP listener that takes one <nice_commands>
// document per connection (read until the sender closes), prints each label's print job with its
// variables to the console and sends no reply, as the connector reads none.
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace NiceLabelListener
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var listener = new TcpListener(IPAddress.Loopback, args.Length > 0 ? int.Parse(args[0]) : 6000);
            listener.Start();
            Console.WriteLine("Print automation stand-in listening on " + listener.LocalEndpoint);
            while (true)
            {
                var client = listener.AcceptTcpClient();
                Task.Run(() => Receive(client));
            }
        }

        private static void Receive(TcpClient client)
        {
            try
            {
                using (client)
                {
                    var commands = XDocument.Load(client.GetStream()).Root;
                    foreach (var label in commands.Elements("label"))
                    {
                        foreach (var job in label.Elements("print_job"))
                        {
                            var variables = job.Elements("variable").Select(v => (string)v.Attribute("name") + "=" + v.Value);
                            Console.WriteLine($"Print {(string)job.Attribute("quantity")} x {(string)label.Attribute("name")} on {(string)job.Attribute("printer")} ({(string)job.Attribute("job_name")}): {string.Join(", ", variables)}");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Rejected commands: " + ex.Message);
            }
        }
    }
}
