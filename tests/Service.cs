using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DataDownloadCS.Tests
{
    /// <summary>
    /// Starts the stand-in for the customer data service on a free local port, with a copy of its
    /// sample data, and points the built DataDownloadCS.exe at it through its config file.
    /// </summary>
    static class Service
    {
        public const string UserName = "tester";
        public const string Password = "secret";
        public static readonly string DataFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
        public static readonly string Url;

        static Service()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string prefix = "http://localhost:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            new CustomerDataServiceStandIn.CustomerDataServiceStandIn(prefix, UserName, Password, DataFolder).Start();
            Url = prefix + "CustomerDataService.asmx";
            File.WriteAllText(Client.ExePath + ".config", "<configuration><appSettings><add key=\"DataDownloadCS.DownloadService.CustomerDataService\" value=\"" + Url + "\" /></appSettings></configuration>");
        }

        public static Client.Result Download(params string[] options)
        {
            string[] account = { "/userName", UserName, "/password", Password, "/environment", "Staging" };
            return Client.Run(account.Concat(options).ToArray());
        }
    }
}
