// A stand-in for Microsoft SQL Server for Serf's development and tests.
// TdsSession: one client connection. It answers the pre-login (no encryption), the login (the
// database named there picks the SQLite file), then SQL batches and RPC calls (sp_executesql,
// sp_reset_connection), each answered with COLMETADATA/ROW/DONE tokens or ERROR tokens.
// A reader thread takes the client's packets, so that an attention (cancel) can interrupt the
// statement that runs; the session's own thread runs the requests in order and answers each
// attention with a DONE token that carries the attention bit.

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SerfStubs.SqlServer
{
    public sealed class TdsSession
    {
        const string ServerName = "SerfSqlServerStub";
        static int nextSpid = 51;

        readonly Socket socket;
        readonly NetworkStream stream;
        readonly string dataFolder;
        readonly bool verbose;
        readonly int spid;
        readonly object writeLock = new object();
        readonly BlockingCollection<TdsMessage> queue = new BlockingCollection<TdsMessage>();
        static readonly TdsMessage AttentionMarker = new TdsMessage { Type = Tds.PacketAttention };

        int packetSize = 4096;
        byte packetId;
        int pendingAttentions;
        volatile bool closed;
        SqlExecutor executor;

        public TdsSession(Socket socket, string dataFolder, bool verbose)
        {
            this.socket = socket;
            this.dataFolder = dataFolder;
            this.verbose = verbose;
            socket.NoDelay = true;
            stream = new NetworkStream(socket, true);
            // Session ids here start at 52 and count up without reuse, unlike SQL Server, which
            // reuses session ids.
            spid = Interlocked.Increment(ref nextSpid);
        }

        public void Run()
        {
            try
            {
                TdsMessage m = ReadMessage();
                if (m == null) return;
                if (m.Type == Tds.PacketPrelogin)
                {
                    AnswerPrelogin(m);
                    m = ReadMessage();
                    if (m == null) return;
                }
                if (m.Type != Tds.PacketLogin7)
                {
                    SqlExecutor.Log("spid " + spid + ": expected a login, got packet type " + m.Type);
                    return;
                }
                if (!Login(m)) return;

                Thread reader = new Thread(ReadLoop) { IsBackground = true, Name = "tds-reader-" + spid };
                reader.Start();

                foreach (TdsMessage request in queue.GetConsumingEnumerable())
                {
                    if (ReferenceEquals(request, AttentionMarker))
                    {
                        TdsWriter w = new TdsWriter();
                        w.Done(Tds.TokenDone, Tds.DoneAttention, 0, 0);
                        Send(w);
                        Interlocked.Decrement(ref pendingAttentions);
                        continue;
                    }
                    if (Volatile.Read(ref pendingAttentions) > 0)
                    {
                        continue;   // cancelled before it started
                    }
                    Handle(request);
                }
            }
            catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException)
            {
                // the client went away
            }
            catch (Exception e)
            {
                SqlExecutor.Log("spid " + spid + ": " + e);
            }
            finally
            {
                try { socket.Shutdown(SocketShutdown.Both); } catch { }
                stream.Dispose();
                if (executor != null) executor.Dispose();
                if (verbose) SqlExecutor.Log("spid " + spid + ": closed");
            }
        }

        // ---------------------------------------------------------------- packets

        static void ReadExactly(Stream s, byte[] buf, int count)
        {
            int got = 0;
            while (got < count)
            {
                int n = s.Read(buf, got, count - got);
                if (n <= 0) throw new EndOfStreamException();
                got += n;
            }
        }

        /// <summary>Reads one packet; null at the end of the stream.</summary>
        bool ReadPacket(out byte type, out byte status, out byte[] body)
        {
            byte[] header = new byte[8];
            type = 0; status = 0; body = null;
            try
            {
                ReadExactly(stream, header, 8);
            }
            catch (EndOfStreamException)
            {
                return false;
            }
            type = header[0];
            status = header[1];
            int length = (header[2] << 8) | header[3];
            if (length < 8) throw new TdsProtocolException("bad packet length " + length);
            body = new byte[length - 8];
            ReadExactly(stream, body, body.Length);
            return true;
        }

        /// <summary>Reads the packets of one message up to end-of-message.</summary>
        TdsMessage ReadMessage()
        {
            MemoryStream data = new MemoryStream();
            TdsMessage m = null;
            while (true)
            {
                byte type, status;
                byte[] body;
                if (!ReadPacket(out type, out status, out body)) return null;
                if (type == Tds.PacketAttention)
                {
                    return new TdsMessage { Type = type, Status = status, Data = body };
                }
                if (m == null) m = new TdsMessage { Type = type, Status = status };
                data.Write(body, 0, body.Length);
                if ((status & Tds.StatusEom) != 0)
                {
                    if ((status & Tds.StatusIgnore) != 0)
                    {
                        // The client dropped this message part-way: read the next one.
                        data.SetLength(0);
                        m = null;
                        continue;
                    }
                    m.Data = data.ToArray();
                    return m;
                }
            }
        }

        void ReadLoop()
        {
            try
            {
                while (true)
                {
                    TdsMessage m = ReadMessage();
                    if (m == null) break;
                    if (m.Type == Tds.PacketAttention)
                    {
                        Interlocked.Increment(ref pendingAttentions);
                        executor.Interrupt();
                        queue.Add(AttentionMarker);
                        if (verbose) SqlExecutor.Log("spid " + spid + ": attention");
                        continue;
                    }
                    queue.Add(m);
                }
            }
            catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException)
            {
            }
            catch (Exception e)
            {
                SqlExecutor.Log("spid " + spid + ": " + e.Message);
            }
            finally
            {
                // The client is gone: stop what runs for it.
                closed = true;
                executor.Interrupt();
                queue.CompleteAdding();
            }
        }

        /// <summary>Sends a token stream as reply packets of the negotiated size.</summary>
        void Send(TdsWriter w)
        {
            byte[] data = w.ToArray();
            int room = packetSize - 8;
            lock (writeLock)
            {
                int offset = 0;
                do
                {
                    int n = Math.Min(room, data.Length - offset);
                    bool last = offset + n >= data.Length;
                    byte[] packet = new byte[n + 8];
                    packet[0] = Tds.PacketReply;
                    packet[1] = last ? Tds.StatusEom : (byte)0;
                    packet[2] = (byte)((n + 8) >> 8);
                    packet[3] = (byte)(n + 8);
                    packet[4] = (byte)(spid >> 8);
                    packet[5] = (byte)spid;
                    packet[6] = ++packetId;
                    packet[7] = 0;
                    Array.Copy(data, offset, packet, 8, n);
                    stream.Write(packet, 0, packet.Length);
                    offset += n;
                } while (offset < data.Length);
                stream.Flush();
            }
        }

        // ---------------------------------------------------------------- pre-login and login

        void AnswerPrelogin(TdsMessage request)
        {
            // Options: VERSION, ENCRYPTION (2: not supported, so the client does not start
            // TLS), INSTOPT (0: the instance matches), THREADID (none), MARS (0: off).
            byte[][] values =
            {
                new byte[] { 15, 0, 0x07, 0xD0, 0, 0 },   // 15.0.2000
                new byte[] { 0x02 },
                new byte[] { 0x00 },
                new byte[0],
                new byte[] { 0x00 },
            };
            // The client's pre-login options in the request are never read, so every client gets
            // this same reply. SQL Server answers according to what the client asks for, such as
            // encryption or MARS.
            byte[] tokens = { 0x00, 0x01, 0x02, 0x03, 0x04 };
            TdsWriter w = new TdsWriter();
            int offset = tokens.Length * 5 + 1;
            for (int i = 0; i < tokens.Length; i++)
            {
                w.Byte(tokens[i]);
                w.UShortBE(offset);
                w.UShortBE(values[i].Length);
                offset += values[i].Length;
            }
            w.Byte(0xFF);
            foreach (byte[] v in values) w.Bytes(v);
            Send(w);
        }

        bool Login(TdsMessage m)
        {
            TdsReader r = new TdsReader(m.Data);
            r.Int();                              // length
            uint tdsVersion = r.UInt();
            int requestedPacketSize = r.Int();
            // Offsets (from the start of the record) and lengths (in characters).
            r.Pos = 36;
            ushort hostAt = r.UShort(), hostLen = r.UShort();
            ushort userAt = r.UShort(), userLen = r.UShort();
            r.Pos = 48;
            ushort appAt = r.UShort(), appLen = r.UShort();
            r.Pos = 68;
            ushort dbAt = r.UShort(), dbLen = r.UShort();

            // User and application name are only logged, and the password and any
            // integrated-authentication data are never read. So no login is refused for its
            // credentials, whereas SQL Server checks them.
            string user = Field(m.Data, userAt, userLen);
            string app = Field(m.Data, appAt, appLen);
            string database = Field(m.Data, dbAt, dbLen);
            if (string.IsNullOrEmpty(database)) database = "master";

            if (requestedPacketSize >= 512 && requestedPacketSize <= 32767) packetSize = requestedPacketSize;
            else if (requestedPacketSize > 32767) packetSize = 32767;

            if (verbose)
            {
                SqlExecutor.Log("spid " + spid + ": login user=" + user + " app=" + app + " database=" + database
                                + " tds=0x" + tdsVersion.ToString("X8") + " packet=" + packetSize);
            }

            TdsWriter w = new TdsWriter();
            if (!SqlExecutor.IsValidDatabaseName(database))
            {
                w.Message(true, 4060, 1, 11, "Cannot open database \"" + database + "\" requested by the login. The login failed.", ServerName);
                w.Done(Tds.TokenDone, Tds.DoneError, 0, 0);
                Send(w);
                return false;
            }
            try
            {
                executor = new SqlExecutor(dataFolder, database, verbose);
            }
            catch (Exception e)
            {
                SqlExecutor.Log("spid " + spid + ": cannot open database " + database + ": " + e.Message);
                w.Message(true, 4060, 1, 11, "Cannot open database \"" + database + "\" requested by the login. The login failed.", ServerName);
                w.Done(Tds.TokenDone, Tds.DoneError, 0, 0);
                Send(w);
                return false;
            }

            w.EnvChange(1, database, "master");
            w.Message(false, 5701, 2, 0, "Changed database context to '" + database + "'.", ServerName);
            w.EnvChangeBytes(7, Tds.Collation, new byte[0]);
            w.EnvChange(2, "us_english", "");
            w.Message(false, 5703, 1, 0, "Changed language setting to us_english.", ServerName);
            w.LengthPrefixedToken(Tds.TokenLoginAck, t =>
            {
                t.Byte(1);   // SQL_TSQL
                // The client's TDS version back, high byte first (7.4: 74 00 00 04).
                t.Byte((byte)(tdsVersion >> 24));
                t.Byte((byte)(tdsVersion >> 16));
                t.Byte((byte)(tdsVersion >> 8));
                t.Byte((byte)tdsVersion);
                t.BVarChar("Microsoft SQL Server");
                t.Byte(15); t.Byte(0); t.Byte(0x07); t.Byte(0xD0);   // 15.0.2000
            });
            w.EnvChange(4, packetSize.ToString(), "4096");
            w.Done(Tds.TokenDone, Tds.DoneFinal, 0, 0);
            Send(w);
            return true;
        }

        static string Field(byte[] data, int at, int chars)
        {
            if (chars == 0 || at + chars * 2 > data.Length) return "";
            return Encoding.Unicode.GetString(data, at, chars * 2);
        }

        // ---------------------------------------------------------------- requests

        bool Cancelled()
        {
            return closed || Volatile.Read(ref pendingAttentions) > 0;
        }

        void Handle(TdsMessage m)
        {
            if ((m.Status & (Tds.StatusResetConnection | Tds.StatusResetConnectionSkipTran)) != 0)
            {
                executor.ResetConnection((m.Status & Tds.StatusResetConnectionSkipTran) != 0);
            }
            TdsWriter w = new TdsWriter();
            try
            {
                switch (m.Type)
                {
                    case Tds.PacketSqlBatch:
                    {
                        TdsReader r = new TdsReader(m.Data);
                        r.SkipAllHeaders();
                        string sql = r.Unicode(r.Remaining / 2);
                        List<StatementResult> results = executor.ExecuteBatch(sql, null, Cancelled);
                        if (Cancelled()) return;   // the attention's DONE answers it
                        WriteResults(w, results, Tds.TokenDone);
                        break;
                    }
                    case Tds.PacketRpc:
                        if (!HandleRpc(m, w)) return;
                        break;
                    default:
                        // Transaction manager requests, bulk load and the like: Serf sends none.
                        w.Message(true, 50000, 1, 16, "The SQL Server stand-in does not support TDS packet type "
                                                      + m.Type + ".", ServerName);
                        w.Done(Tds.TokenDone, Tds.DoneError, 0, 0);
                        break;
                }
            }
            catch (Exception e) when (!(e is IOException || e is SocketException || e is ObjectDisposedException))
            {
                // A request the stand-in cannot read or answer fails alone; the connection
                // stays usable.
                SqlExecutor.Log("spid " + spid + ": " + e);
                w = new TdsWriter();
                w.Message(true, 50000, 1, 16, "The SQL Server stand-in could not handle the request: " + e.Message, ServerName);
                w.Done(Tds.TokenDone, Tds.DoneError, 0, 0);
            }
            Send(w);
        }

        /// <summary>Writes statement results; the last DONE has no "more" bit.</summary>
        void WriteResults(TdsWriter w, List<StatementResult> results, byte doneToken)
        {
            if (results.Count == 0)
            {
                if (doneToken == Tds.TokenDone) w.Done(Tds.TokenDone, Tds.DoneFinal, 0, 0);
                return;
            }
            for (int i = 0; i < results.Count; i++)
            {
                StatementResult res = results[i];
                bool last = i == results.Count - 1 && doneToken == Tds.TokenDone;
                ushort status = last ? Tds.DoneFinal : Tds.DoneMore;
                if (res.Error != null)
                {
                    w.Message(true, res.Error.Number, res.Error.State, res.Error.Severity, res.Error.Message, ServerName);
                    w.Done(doneToken, (ushort)(status | Tds.DoneError), 0, 0);
                    continue;
                }
                if (res.Columns != null)
                {
                    TdsResults.WriteColumns(w, res.Columns);
                    foreach (object[] row in res.Rows) TdsResults.WriteRow(w, res.Columns, row);
                }
                if (res.HasCount) status |= Tds.DoneCount;
                w.Done(doneToken, status, res.CurCmd, res.HasCount ? res.Count : 0);
            }
        }

        /// <summary>Answers RPC calls; false when an attention cancelled them.</summary>
        bool HandleRpc(TdsMessage m, TdsWriter w)
        {
            List<RpcCall> calls = TdsRpc.Parse(m.Data);
            for (int c = 0; c < calls.Count; c++)
            {
                RpcCall call = calls[c];
                bool lastCall = c == calls.Count - 1;
                ushort finalStatus = lastCall ? Tds.DoneFinal : Tds.DoneMore;
                string name = call.ProcName.ToLowerInvariant();
                if (name.StartsWith("dbo.", StringComparison.Ordinal)) name = name.Substring(4);

                if (name == "sp_reset_connection")
                {
                    executor.ResetConnection(false);
                    w.Done(Tds.TokenDoneProc, finalStatus, 0, 0);
                    continue;
                }
                // Only sp_executesql and sp_reset_connection are served. Any other procedure,
                // including sp_prepare, sp_execute and user stored procedures, gets error 2812,
                // whereas SQL Server runs them.
                if (name != "sp_executesql")
                {
                    w.Message(true, 2812, 62, 16, "Could not find stored procedure '" + call.ProcName + "'.", ServerName);
                    w.Done(Tds.TokenDoneProc, (ushort)(finalStatus | Tds.DoneError), 0, 0);
                    continue;
                }

                // sp_executesql @stmt, @params, @p1 = ..., @p2 = ...
                if (call.Parameters.Count == 0 || !(call.Parameters[0].Value is string))
                {
                    w.Message(true, 214, 2, 16, "Procedure expects parameter '@statement' of type 'ntext/nchar/nvarchar'.", ServerName);
                    w.Done(Tds.TokenDoneProc, (ushort)(finalStatus | Tds.DoneError), 0, 0);
                    continue;
                }
                string sql = (string)call.Parameters[0].Value;
                Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                for (int i = 2; i < call.Parameters.Count; i++)
                {
                    RpcParameter p = call.Parameters[i];
                    // Values sent by position, without a name, are dropped here. SQL Server binds
                    // them to the declarations in @params in order.
                    if (!string.IsNullOrEmpty(p.Name)) values[p.Name] = p.Value;
                }
                if (call.Parameters.Count > 1 && call.Parameters[1].Value is string declarations)
                {
                    // A parameter declared in @params but given no value is NULL.
                    foreach (string decl in declarations.Split(','))
                    {
                        string[] words = decl.Trim().Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                        if (words.Length > 0 && words[0].StartsWith("@") && !values.ContainsKey(words[0]))
                        {
                            values[words[0]] = null;
                        }
                    }
                }

                List<StatementResult> results = executor.ExecuteBatch(sql, values, Cancelled);
                if (Cancelled()) return false;
                WriteResults(w, results, Tds.TokenDoneInProc);
                bool failed = results.Count > 0 && results[results.Count - 1].Error != null;
                w.ReturnStatus(failed ? -6 : 0);
                w.Done(Tds.TokenDoneProc, (ushort)(finalStatus | (failed ? Tds.DoneError : 0)), 0, 0);
            }
            return true;
        }
    }
}
