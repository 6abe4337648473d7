// Stand-in for Microsoft SQL Server, used only to run and test the library here (it is not SQL Server).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;

namespace SqlServerStandIn
{
    /// <summary>
    /// One client connection: PRELOGIN (no encryption), LOGIN7, then SQL batches, sp_executesql RPCs and
    /// attention requests, each answered with one TDS response.
    /// </summary>
    internal sealed class TdsSession
    {
        private const byte SqlBatch = 0x01, Rpc = 0x03, Attention = 0x06, TransactionManager = 0x0E, Login7 = 0x10, PreLogin = 0x12;
        private const byte StatusEndOfMessage = 0x01, StatusResetConnection = 0x08, StatusResetSkipTransaction = 0x10;

        private readonly TdsServer server;
        private readonly TcpClient client;
        private readonly NetworkStream stream;
        private readonly int spid;
        private readonly SessionState state = new SessionState();
        private int packetSize = 4096;
        private Catalog catalog;

        public TdsSession(TdsServer server, TcpClient client, int spid)
        {
            this.server = server;
            this.client = client;
            this.spid = spid;
            client.NoDelay = true;
            stream = client.GetStream();
        }

        public void Run()
        {
            try
            {
                while (ReadMessage(out byte type, out byte status, out byte[] payload))
                {
                    var response = new TdsResponse();
                    if ((status & (StatusResetConnection | StatusResetSkipTransaction)) != 0)
                    {
                        state.Reset();
                        response.EnvChange(18, Array.Empty<byte>(), Array.Empty<byte>());
                    }
                    switch (type)
                    {
                        case PreLogin: WritePreLogin(response); break;
                        case Login7: Login(payload, response); break;
                        case SqlBatch:
                        {
                            var reader = new TdsRequestReader(payload);
                            reader.SkipAllHeaders();
                            Execute(reader.Unicode((payload.Length - reader.Position) / 2), new Dictionary<string, Variable>(), response, false);
                            break;
                        }
                        case Rpc: Call(payload, response); break;
                        case Attention: response.Done(TdsResponse.DoneToken, TdsResponse.DoneAttention, 0, 0); break;
                        case TransactionManager:
                            // Transaction manager requests always fail here with error 50000,
                            // where SQL Server begins, commits and rolls back transactions.
                            response.Message(true, 50000, 16, "The SQL Server stand-in does not support transactions.", "localhost", 1);
                            response.Done(TdsResponse.DoneToken, TdsResponse.DoneError, 0, 0);
                            break;
                        default: return;
                    }
                    response.Send(stream, packetSize, spid);
                }
            }
            catch (Exception e)
            {
                // the client went away or the server is stopping; anything else is reported and ends this connection only
                if (!(e is IOException || e is SocketException || e is ObjectDisposedException || e is InvalidOperationException))
                    Console.Error.WriteLine("SQL Server stand-in: connection " + spid + " closed after an error: " + e);
            }
            finally
            {
                Close();
                server.Remove(this);
            }
        }

        public void Close() => client.Close();

        /// <summary>Reads packets up to the end-of-message one; gives the message type, first status and the joined data.</summary>
        private bool ReadMessage(out byte type, out byte status, out byte[] payload)
        {
            type = status = 0;
            payload = null;
            var data = new MemoryStream();
            var header = new byte[8];
            for (bool first = true; ; first = false)
            {
                if (!ReadExactly(header)) return false;
                int length = (header[2] << 8) | header[3];
                var body = new byte[Math.Max(0, length - 8)];
                if (!ReadExactly(body)) return false;
                if (first)
                {
                    type = header[0];
                    status = header[1];
                }
                data.Write(body, 0, body.Length);
                if ((header[1] & StatusEndOfMessage) != 0) break;
            }
            payload = data.ToArray();
            return true;
        }

        private bool ReadExactly(byte[] buffer) => stream.ReadAtLeast(buffer, buffer.Length, throwOnEndOfStream: false) == buffer.Length;

        /// <summary>PRELOGIN answer: version, ENCRYPT_NOT_SUP, no instance, no thread id, MARS off.</summary>
        private static void WritePreLogin(TdsResponse response)
        {
            // Encryption is always refused (the second option), so logins and data are never
            // encrypted, where SQL Server can offer or require TLS.
            byte[][] options = { new byte[] { 16, 0, 0x0F, 0xA0, 0, 0 }, new byte[] { 0x02 }, new byte[] { 0x00 }, new byte[0], new byte[] { 0x00 } };
            int offset = options.Length * 5 + 1;
            for (int i = 0; i < options.Length; i++)
            {
                response.Bytes(new[] { (byte)i, (byte)(offset >> 8), (byte)offset, (byte)(options[i].Length >> 8), (byte)options[i].Length });
                offset += options[i].Length;
            }
            response.Byte(0xFF);
            foreach (byte[] option in options) response.Bytes(option);
        }

        /// <summary>LOGIN7: any user and password; the database (Initial Catalog) picks the catalog.</summary>
        private void Login(byte[] payload, TdsResponse response)
        {
            string Field(int at) => Encoding.Unicode.GetString(payload, BitConverter.ToUInt16(payload, at), 2 * BitConverter.ToUInt16(payload, at + 2));
            int requested = BitConverter.ToInt32(payload, 8);
            string database = Field(68);
            if (database.Length == 0) database = "master";
            catalog = server.GetCatalog(database);
            int oldSize = packetSize;
            packetSize = requested >= 512 && requested <= 32767 ? requested : 4096;
            response.EnvChange(1, database, "master");
            response.Message(false, 5701, 0, "Changed database context to '" + database + "'.", "localhost", 1);
            response.EnvChangeCollation();
            // The language is always us_english here, where SQL Server uses the login's language.
            response.EnvChange(2, "us_english", "");
            response.EnvChange(4, packetSize.ToString(), oldSize.ToString());
            response.LoginAck("Microsoft SQL Server");
            response.Done(TdsResponse.DoneToken, 0, 0, 0);
        }

        private void Execute(string sql, Dictionary<string, Variable> parameters, TdsResponse response, bool inProc)
        {
            if (catalog == null) throw new IOException("request before login");
            // All batches on one catalog run one at a time under its lock, so sessions never run
            // in parallel as they can in SQL Server.
            lock (catalog.Gate) new BatchExecutor(catalog, state, response, inProc).Run(sql, parameters);
        }

        /// <summary>RPC: sp_executesql (by id 10 or by name) with @stmt, @params and the typed parameter values.</summary>
        private void Call(byte[] payload, TdsResponse response)
        {
            var r = new TdsRequestReader(payload);
            r.SkipAllHeaders();
            int nameLength = r.UShort();
            string procedure = nameLength == 0xFFFF ? (r.UShort() == 10 ? "sp_executesql" : "procedure id") : r.Unicode(nameLength);
            r.UShort();  // option flags
            var values = new List<(string name, byte status, SqlType type, object value)>();
            try
            {
                while (!r.AtEnd && r.Peek() != 0x80 && r.Peek() != 0xFF)
                {
                    string name = r.BVarChar();
                    byte status = r.Byte();
                    object value = r.TypedValue(out SqlType type);
                    values.Add((name, status, type, value));
                }
                // Only one RPC per request is accepted here, where SQL Server runs several RPCs
                // batched in one request.
                if (!r.AtEnd) throw TsqlException.NotSupported("several RPCs in one request");
                // Any procedure other than sp_executesql gives error 2812 here, where SQL Server
                // runs every stored procedure that exists.
                if (!string.Equals(procedure.Split('.').Last().Trim('[', ']'), "sp_executesql", StringComparison.OrdinalIgnoreCase))
                    throw new TsqlException(2812, "Could not find stored procedure '" + procedure + "'.");
                if (values.Count == 0 || !(values[0].value is string statement))
                    throw new TsqlException(214, "Procedure expects parameter '@statement' of type 'ntext/nchar/nvarchar'.");
                var parameters = new Dictionary<string, Variable>(StringComparer.OrdinalIgnoreCase);
                foreach (var v in values.Skip(2))
                {
                    if ((v.status & 0x02) != 0)   // sent as "default": the client had no value for it
                        throw new TsqlException(8178, "The parameterized query '(" + (values[1].value as string) + ")" + statement
                            + "' expects the parameter '" + v.name + "', which was not supplied.");
                    if (parameters.ContainsKey(v.name))   // @params declares it twice
                        throw new TsqlException(134, "The variable name '" + v.name + "' has already been declared. Variable names must be unique within a query batch or stored procedure.");
                    parameters[v.name] = new Variable(v.type, SqlConvert.ToSqlite(v.value));
                }
                Execute(statement, parameters, response, true);
            }
            catch (Exception ex) when (!(ex is IOException))
            {
                TsqlException e = ex as TsqlException ?? new TsqlException(50000, "The SQL Server stand-in could not read the RPC request: " + ex.Message);
                response.Message(true, e.Number, e.Class, e.Message, "localhost", 1);
                response.Done(TdsResponse.DoneProcToken, TdsResponse.DoneError, 0xE0, 0);
            }
        }
    }
}
