// Stand-in for Microsoft SQL Server, used only to run and test the library here (it is not SQL Server).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SqlServerStandIn
{
    /// <summary>
    /// A stand-in for Microsoft SQL Server, for running and testing the library on machines without it: a small
    /// TDS 7.4 server on 127.0.0.1 that System.Data.SqlClient connects to, handing the SQL to SQLite. Each
    /// Initial Catalog is its own in-memory database, kept for the life of this server.
    /// </summary>
    public sealed class TdsServer : IDisposable
    {
        private readonly Dictionary<string, Catalog> catalogs = new Dictionary<string, Catalog>(StringComparer.OrdinalIgnoreCase);
        private readonly HashSet<TdsSession> sessions = new HashSet<TdsSession>();
        private TcpListener listener;
        private Thread acceptThread;
        private int nextSpid = 50;
        private volatile bool disposed;

        /// <summary>The port actually bound.</summary>
        public int Port { get; private set; }

        /// <summary>Listens on 127.0.0.1:<paramref name="port"/> (0 = any free port); returns once listening.</summary>
        public void Start(int port)
        {
            if (listener != null) throw new InvalidOperationException("The server is already started.");
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            acceptThread = new Thread(Accept) { IsBackground = true, Name = "SQL Server stand-in listener" };
            acceptThread.Start();
        }

        private void Accept()
        {
            while (!disposed)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return;
                }
                var session = new TdsSession(this, client, Interlocked.Increment(ref nextSpid));
                lock (sessions)
                {
                    if (disposed)
                    {
                        client.Close();
                        return;
                    }
                    sessions.Add(session);
                }
                new Thread(session.Run) { IsBackground = true, Name = "SQL Server stand-in session" }.Start();
            }
        }

        internal Catalog GetCatalog(string name)
        {
            lock (catalogs)
            {
                if (disposed) throw new ObjectDisposedException(nameof(TdsServer));
                if (!catalogs.TryGetValue(name, out Catalog catalog)) catalogs[name] = catalog = new Catalog(name);
                return catalog;
            }
        }

        internal void Remove(TdsSession session)
        {
            lock (sessions) sessions.Remove(session);
        }

        /// <summary>Stops listening, closes the sessions and drops every catalog.</summary>
        public void Dispose()
        {
            if (disposed) return;
            disposed = true;
            listener?.Stop();
            acceptThread?.Join(TimeSpan.FromSeconds(5));
            TdsSession[] open;
            lock (sessions) open = sessions.ToArray();
            foreach (TdsSession s in open) s.Close();
            lock (catalogs)
            {
                foreach (Catalog c in catalogs.Values)
                    lock (c.Gate) c.Dispose();
                catalogs.Clear();
            }
        }
    }
}
