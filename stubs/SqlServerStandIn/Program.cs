// Stands in for Microsoft SQL Server for Project Lucy's trace calls: a small TDS server on
// 127.0.0.1 that answers the ALTER TRACE permission query and keeps real traces made through
// sp_trace_create, sp_trace_setevent and sp_trace_setstatus, creating each trace's .trc file.
// Usage: SqlServerStandIn.exe <port> [logins without ALTER TRACE, comma-separated]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace SqlServerStandIn
{
    class Program
    {
        static void Main(string[] args)
        {
            var server = new Server(args.Length > 1 ? args[1].Split(',') : new string[0]);
            var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + args[0]);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => new Session(server, client).Run()) { IsBackground = true }.Start();
            }
        }
    }

    class Trace
    {
        public string File;
        public long MaxSize;
        public DateTime StopTime;
        public int Status;
        public HashSet<Tuple<int, int>> Events = new HashSet<Tuple<int, int>>();
    }

    class SqlError : Exception
    {
        public readonly int Number;
        public readonly int ReturnCode;

        public SqlError(int number, string message, int returnCode = 1) : base(message)
        {
            Number = number;
            ReturnCode = returnCode;
        }
    }

    /// <summary>
    /// The server's state: the logins without ALTER TRACE and the traces it keeps.
    /// </summary>
    class Server
    {
        readonly HashSet<string> _withoutAlterTrace;
        readonly Dictionary<int, Trace> _traces = new Dictionary<int, Trace>();
        int _lastTraceId;

        public Server(IEnumerable<string> withoutAlterTrace)
        {
            _withoutAlterTrace = new HashSet<string>(withoutAlterTrace, StringComparer.OrdinalIgnoreCase);
        }

        public bool HasAlterTrace(string login)
        {
            // Permission comes from the logins named on the command line, not from server grants
            // as in SQL Server: every login not listed, an unknown one included, holds ALTER
            // TRACE.
            return !_withoutAlterTrace.Contains(login);
        }

        /// <summary>
        /// Runs a stored procedure; gives its return code and sets its output parameters.
        /// </summary>
        public int Execute(string login, string procedure, Dictionary<string, object> parameters, Dictionary<string, object> outputs)
        {
            procedure = procedure.ToLowerInvariant();
            // Only sp_trace_ procedures exist here; SQL Server would run any procedure the login
            // may execute, while this stub answers every other name with error 2812.
            if (!procedure.StartsWith("sp_trace_"))
                throw new SqlError(2812, string.Format("Could not find stored procedure '{0}'.", procedure));
            if (!HasAlterTrace(login))
                throw new SqlError(8189, string.Format("You do not have permission to run '{0}'.", procedure.ToUpperInvariant()));
            lock (_traces)
            {
                if (procedure == "sp_trace_create")
                    return Create(parameters, outputs);
                Trace trace;
                if (!_traces.TryGetValue(Convert.ToInt32(parameters["@traceid"]), out trace))
                    return 9;
                switch (procedure)
                {
                    case "sp_trace_setevent":
                        var column = Tuple.Create(Convert.ToInt32(parameters["@eventid"]), Convert.ToInt32(parameters["@columnid"]));
                        if ((bool)parameters["@on"])
                            trace.Events.Add(column);
                        else
                            trace.Events.Remove(column);
                        return 0;
                    case "sp_trace_setstatus":
                        int status = Convert.ToInt32(parameters["@status"]);
                        if (status == 2)
                            _traces.Remove(Convert.ToInt32(parameters["@traceid"]));
                        else if (status == 0 || status == 1)
                            trace.Status = status;
                        else
                            return 13;
                        return 0;
                }
                throw new SqlError(2812, string.Format("Could not find stored procedure '{0}'.", procedure));
            }
        }

        int Create(Dictionary<string, object> parameters, Dictionary<string, object> outputs)
        {
            string file = parameters["@tracefile"] + ".trc";
            string folder = Path.GetDirectoryName(file);
            if (!Directory.Exists(folder))
                throw new SqlError(19062, string.Format("The folder '{0}' does not exist.", folder), 12);
            if (File.Exists(file))
                throw new SqlError(19062, string.Format("The file '{0}' already exists.", file), 12);
            // The .trc file is created empty and nothing here ever writes to it, whereas SQL
            // Server writes the captured events there. StopTime and MaxSize are stored but never
            // read, so unlike SQL Server the trace neither stops at its stop time nor is held to
            // its size.
            File.Create(file).Dispose();
            var trace = new Trace { File = file, MaxSize = Convert.ToInt64(parameters["@maxfilesize"]), StopTime = (DateTime)parameters["@stoptime"] };
            _traces[++_lastTraceId] = trace;
            outputs["@traceid"] = _lastTraceId;
            return 0;
        }
    }

    /// <summary>
    /// One client connection, speaking TDS 7.4: PRELOGIN, LOGIN7, SQL batches and RPCs.
    /// </summary>
    class Session
    {
        static readonly Regex AlterTraceQuery = new Regex(@"^\s*SELECT\s+HAS_PERMS_BY_NAME\s*\(\s*NULL\s*,\s*NULL\s*,\s*'ALTER TRACE'\s*\)\s*;?\s*$", RegexOptions.IgnoreCase);

        readonly Server _server;
        readonly TcpClient _client;
        readonly Stream _stream;
        string _login;

        public Session(Server server, TcpClient client)
        {
            _server = server;
            _client = client;
            _stream = client.GetStream();
        }

        public void Run()
        {
            using (_client)
            {
                try
                {
                    byte type;
                    byte[] message;
                    while ((message = Read(out type)) != null)
                        Send(Reply(type, message));
                }
                catch (IOException)
                {
                }
            }
        }

        byte[] Reply(byte type, byte[] message)
        {
            var reply = new BinaryWriter(new MemoryStream());
            try
            {
                switch (type)
                {
                    case 0x12:
                        return PreLogin();
                    case 0x10:
                        Login(message, reply);
                        break;
                    case 0x01:
                        Batch(message, reply);
                        break;
                    case 0x03:
                        Rpc(message, reply);
                        break;
                    default:
                        throw new SqlError(40000, string.Format("The stand-in does not take TDS messages of type 0x{0:X2}.", type));
                }
            }
            catch (Exception ex)
            {
                reply = new BinaryWriter(new MemoryStream());
                var error = ex as SqlError;
                Error(reply, error == null ? 40000 : error.Number, ex.Message);
                Done(reply, 0xFD, 0x02);
            }
            return ((MemoryStream)reply.BaseStream).ToArray();
        }

        static byte[] PreLogin()
        {
            // VERSION at offset 11, length 6; ENCRYPTION at offset 17, length 1: not supported.
            return new byte[] { 0x00, 0, 11, 0, 6, 0x01, 0, 17, 0, 1, 0xFF, 15, 0, 0, 0, 0, 0, 0x02 };
        }

        void Login(byte[] message, BinaryWriter reply)
        {
            // Only the user name is read from LOGIN7 and no password is checked, so every login
            // succeeds, where SQL Server authenticates the login and can refuse it.
            int offset = BitConverter.ToUInt16(message, 40);
            _login = Encoding.Unicode.GetString(message, offset, BitConverter.ToUInt16(message, 42) * 2);
            var ack = new BinaryWriter(new MemoryStream());
            ack.Write((byte)1);
            ack.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            BVarChar(ack, "SqlServerStandIn");
            ack.Write(new byte[] { 15, 0, 0, 0 });
            Token(reply, 0xAD, ack);
            // The collation: SqlClient needs it before any nvarchar parameter.
            var collation = new BinaryWriter(new MemoryStream());
            collation.Write(new byte[] { 7, 5, 0x09, 0x04, 0xD0, 0x00, 0x34, 0 });
            Token(reply, 0xE3, collation);
            Done(reply, 0xFD, 0);
        }

        void Batch(byte[] message, BinaryWriter reply)
        {
            int headers = BitConverter.ToInt32(message, 0);
            string text = Encoding.Unicode.GetString(message, headers, message.Length - headers);
            // Any batch other than the ALTER TRACE permission query is refused with error 40000,
            // where SQL Server would run the T-SQL.
            if (!AlterTraceQuery.IsMatch(text))
                throw new SqlError(40000, "The stand-in answers only the ALTER TRACE permission query.");
            // COLMETADATA: one unnamed int column; then its ROW.
            reply.Write(new byte[] { 0x81, 1, 0, 0, 0, 0, 0, 0x01, 0, 0x26, 4, 0 });
            reply.Write(new byte[] { 0xD1, 4 });
            reply.Write(_server.HasAlterTrace(_login) ? 1 : 0);
            Done(reply, 0xFD, 0x10, 1);
        }

        void Rpc(byte[] message, BinaryWriter reply)
        {
            var request = new BinaryReader(new MemoryStream(message));
            request.ReadBytes(request.ReadInt32() - 4);
            string procedure = Chars(request, request.ReadUInt16());
            request.ReadUInt16();
            var parameters = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            var outputNames = new List<string>();
            while (request.BaseStream.Position < request.BaseStream.Length)
            {
                string name = Chars(request, request.ReadByte());
                if ((request.ReadByte() & 0x01) != 0)
                    outputNames.Add(name);
                parameters[name] = Value(request);
            }

            var outputs = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            int returnCode;
            byte status = 0;
            try
            {
                returnCode = _server.Execute(_login, procedure, parameters, outputs);
            }
            catch (SqlError error)
            {
                Error(reply, error.Number, error.Message);
                returnCode = error.ReturnCode;
                status = 0x02;
            }
            reply.Write((byte)0x79);
            reply.Write(returnCode);
            for (int i = 0; i < outputNames.Count; i++)
            {
                object value;
                outputs.TryGetValue(outputNames[i], out value);
                reply.Write((byte)0xAC);
                reply.Write((ushort)i);
                BVarChar(reply, outputNames[i]);
                reply.Write(new byte[] { 0x01, 0, 0, 0, 0, 0x09, 0, 0x26, 4 });
                if (value == null)
                    reply.Write((byte)0);
                else
                {
                    reply.Write((byte)4);
                    reply.Write((int)value);
                }
            }
            Done(reply, 0xFE, status);
        }

        /// <summary>
        /// Reads one parameter's type and value: int, bigint, bit, datetime or nvarchar.
        /// </summary>
        static object Value(BinaryReader request)
        {
            byte type = request.ReadByte();
            // A parameter of any other TDS type gets error 40000 here, though SQL Server accepts
            // it.
            switch (type)
            {
                case 0x26:
                    request.ReadByte();
                    byte size = request.ReadByte();
                    return size == 0 ? null : size == 8 ? (object)request.ReadInt64() : request.ReadInt32();
                case 0x68:
                    request.ReadByte();
                    return request.ReadByte() == 0 ? null : (object)(request.ReadByte() != 0);
                case 0x6F:
                    request.ReadByte();
                    if (request.ReadByte() == 0)
                        return null;
                    return new DateTime(1900, 1, 1).AddDays(request.ReadInt32()).AddMilliseconds(request.ReadUInt32() * 10 / 3.0);
                case 0xE7:
                    request.ReadUInt16();
                    request.ReadBytes(5);
                    int length = request.ReadUInt16();
                    return length == 0xFFFF ? null : Encoding.Unicode.GetString(request.ReadBytes(length));
            }
            throw new SqlError(40000, string.Format("The stand-in does not take parameters of type 0x{0:X2}.", type));
        }

        static string Chars(BinaryReader reader, int count)
        {
            return Encoding.Unicode.GetString(reader.ReadBytes(count * 2));
        }

        static void BVarChar(BinaryWriter writer, string text)
        {
            writer.Write((byte)text.Length);
            writer.Write(Encoding.Unicode.GetBytes(text));
        }

        static void Token(BinaryWriter writer, byte token, BinaryWriter body)
        {
            byte[] bytes = ((MemoryStream)body.BaseStream).ToArray();
            writer.Write(token);
            writer.Write((ushort)bytes.Length);
            writer.Write(bytes);
        }

        static void Error(BinaryWriter writer, int number, string text)
        {
            var error = new BinaryWriter(new MemoryStream());
            error.Write(number);
            error.Write((byte)1);
            error.Write((byte)16);
            error.Write((ushort)text.Length);
            error.Write(Encoding.Unicode.GetBytes(text));
            BVarChar(error, "SqlServerStandIn");
            BVarChar(error, "");
            error.Write(1);
            Token(writer, 0xAA, error);
        }

        static void Done(BinaryWriter writer, byte token, int status, long rowCount = 0)
        {
            writer.Write(token);
            writer.Write((ushort)status);
            writer.Write((ushort)0);
            writer.Write(rowCount);
        }

        /// <summary>
        /// Reads one message, whose packets end with the end-of-message bit; null once the client
        /// has gone.
        /// </summary>
        byte[] Read(out byte type)
        {
            type = 0;
            var message = new MemoryStream();
            var header = new byte[8];
            do
            {
                if (!ReadFully(header))
                    return null;
                type = header[0];
                var payload = new byte[(header[2] << 8 | header[3]) - 8];
                if (!ReadFully(payload))
                    return null;
                message.Write(payload, 0, payload.Length);
            } while ((header[1] & 0x01) == 0);
            return message.ToArray();
        }

        bool ReadFully(byte[] buffer)
        {
            for (int read = 0, n; read < buffer.Length; read += n)
                if ((n = _stream.Read(buffer, read, buffer.Length - read)) == 0)
                    return false;
            return true;
        }

        void Send(byte[] payload)
        {
            int length = payload.Length + 8;
            var packet = new byte[] { 0x04, 0x01, (byte)(length >> 8), (byte)length, 0, 0, 1, 0 }.Concat(payload).ToArray();
            _stream.Write(packet, 0, packet.Length);
        }
    }
}
