/*
 * Runs WCF services in a console process: Main builds the hosts, CreateHosting attaches
 * console-logging handlers, OpenHosting opens them, and a key press triggers CloseHosting. The
 * static OpenedHosts list is shared state holding only hosts whose Open succeeded, so shutdown and
 * rollback touch just those. Any exception is printed, then the console waits for Enter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Jalvodor.Wcf.Services;

namespace Jalvodor.Wcf.Hosting
{
    internal class Program
    {
        /// <summary>
        /// Filled by OpenHosting; read at shutdown and on open failure to close exactly the hosts
        /// that started.
        /// </summary>
        private static readonly List<ServiceHost> OpenedHosts = new List<ServiceHost>();

        private static void Main(string[] args)
        {
            try
            {
                var hosts = new List<ServiceHost>
                                {
                                    new ServiceHost(typeof (AccountService))
                                };
                // Runs before OpenHosting so the Opened event already has its handler.
                CreateHosting(hosts);
                OpenHosting(hosts);
                Console.WriteLine("按任意键关闭服务。");
                Console.ReadKey();
                // Closes OpenedHosts rather than hosts, so a host that never opened is not closed
                // here.
                CloseHosting(OpenedHosts);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                Console.ReadLine();
            }
        }

        private static void OpenHosting(IEnumerable<ServiceHost> hosts)
        {
            foreach (var host in hosts)
            {
                try
                {
                    host.Open();
                    // Keeps a host listed once if the same host is passed twice.
                    if (!OpenedHosts.Contains(host))
                    {
                        OpenedHosts.Add(host);
                    }
                }
                catch (Exception)
                {
                    // Rollback: with hosts A and B, if B fails to open, A is closed and B's
                    // exception is rethrown to Main.
                    foreach (ServiceHost serviceHost in OpenedHosts)
                    {
                        serviceHost.Close();
                    }
                    throw;
                }
            }
        }

        private static void CreateHosting(IEnumerable<ServiceHost> hosts)
        {
            hosts.ToList().ForEach(host =>
                                       {
                                           host.Opened += host_Opened;
                                           host.Closed += host_Closed;
                                           host.UnknownMessageReceived += host_UnknownMessageReceived;
                                       });
        }

        private static void CloseHosting(IEnumerable<ServiceHost> hosts)
        {
            hosts.ToList().ForEach(host => host.Close());
        }

        private static void host_UnknownMessageReceived(object sender, UnknownMessageReceivedEventArgs e)
        {
            var host = (ServiceHost) sender;
            Console.WriteLine("{0}收到未知消息。", host.Description.ConfigurationName);
        }

        private static void host_Closed(object sender, EventArgs e)
        {
            var host = (ServiceHost) sender;
            Console.WriteLine("{0}已成功关闭。", host.Description.ConfigurationName);
        }

        private static void host_Opened(object sender, EventArgs e)
        {
            var host = (ServiceHost) sender;
            // Reports only the first endpoint's listen address, even when a service has several.
            Console.WriteLine("{0}服务启动完毕\n监听地址：{1}", host.Description.ConfigurationName,
                              host.Description.Endpoints.First().ListenUri);
        }
    }
}
