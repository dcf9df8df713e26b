using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using SollaVia.DataAccess.DataService;
using Stone.Common;
using Stone.User;
using Xunit;

namespace Stone.User.Tests
{
    /// <summary>
    /// Starts the SQL Server stand-in on a free port with a fresh database, points the settings
    /// at it, and stops it after the tests.
    /// </summary>
    public class Database : IDisposable
    {
        private readonly Process server;
        private readonly string file = Path.Combine(Path.GetTempPath(), "stone-user-" + Guid.NewGuid().ToString("N") + ".db");

        public Database()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "stubs", "sqlserver.py"))) root = Path.GetDirectoryName(root);

            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            ProcessStartInfo start = new ProcessStartInfo("python3", "\"" + Path.Combine(root, "stubs", "sqlserver.py") + "\" SampleWmsDb --port " + port + " --file \"" + file + "\"");
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            server = Process.Start(start);
            server.StandardOutput.ReadLine();

            MyAppconfig.WriteValue("SqlServer", "127.0.0.1," + port);
            // As the sign-in dialog does when it loads.
            LocalDBService.m_conn = UserInfo.sqlconnstring();
        }

        public void Dispose()
        {
            server.Kill();
            server.WaitForExit();
            File.Delete(file);
        }
    }

    [CollectionDefinition("Database")]
    public class DatabaseCollection : ICollectionFixture<Database>
    {
    }
}
