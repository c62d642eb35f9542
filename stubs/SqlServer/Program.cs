// A stand-in for SQL Server Express, which cannot be had here: just enough of the SQL Browser and of
// TDS for Mono's SqlClient to call the stored procedures of the T-SQL scripts named on the command
// line (each script is a database, named after its file). It understands only the shapes those
// scripts use: INSERT INTO t (columns) VALUES (values), and procedures of the form
// SELECT columns FROM t WHERE column = @parameter. Every login is accepted; every column is nvarchar
// (or NULL, where the script inserts NULL).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace SqlServer
{
    internal static class Program
    {
        private const byte TabularResult = 0x04;
        private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        private static readonly Dictionary<string, Dictionary<string, Procedure>> Databases = new Dictionary<string, Dictionary<string, Procedure>>(StringComparer.OrdinalIgnoreCase);

        private static void Main(string[] args)
        {
            foreach (string script in args)
                Databases[Path.GetFileNameWithoutExtension(script)] = Load(File.ReadAllText(script));
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(() => Browse(port)) { IsBackground = true }.Start();
            Console.WriteLine("SQL Server stand-in ready on 127.0.0.1:{0}", port);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        private static Dictionary<string, Procedure> Load(string sql)
        {
            Dictionary<string, List<Dictionary<string, string>>> tables = new Dictionary<string, List<Dictionary<string, string>>>(StringComparer.OrdinalIgnoreCase);
            foreach (Match insert in Regex.Matches(sql, @"INSERT\s+INTO\s+(\w+)\s*\(([^)]*)\)\s*VALUES\s*\(((?:'[^']*'|[^)'])*)\)", RegexOptions.IgnoreCase))
            {
                string[] columns = insert.Groups[2].Value.Split(',').Select(column => column.Trim()).ToArray();
                string[] values = Regex.Matches(insert.Groups[3].Value, @"'([^']*)'|[^,\s]+").Cast<Match>()
                    .Select(value => value.Groups[1].Success ? value.Groups[1].Value : value.Value.ToUpperInvariant() == "NULL" ? null : value.Value).ToArray();
                if (!tables.ContainsKey(insert.Groups[1].Value))
                    tables[insert.Groups[1].Value] = new List<Dictionary<string, string>>();
                tables[insert.Groups[1].Value].Add(Enumerable.Range(0, columns.Length).ToDictionary(i => columns[i], i => values[i], StringComparer.OrdinalIgnoreCase));
            }
            Dictionary<string, Procedure> procedures = new Dictionary<string, Procedure>(StringComparer.OrdinalIgnoreCase);
            foreach (Match create in Regex.Matches(sql, @"CREATE\s+PROCEDURE\s+(\w+).*?\bAS\s+SELECT\s+(.*?)\s+FROM\s+(\w+)\s+WHERE\s+(\w+)\s*=\s*(@\w+)", RegexOptions.IgnoreCase | RegexOptions.Singleline))
                procedures[create.Groups[1].Value] = new Procedure
                {
                    Columns = create.Groups[2].Value.Split(',').Select(column => column.Trim()).ToArray(),
                    Rows = tables[create.Groups[3].Value],
                    KeyColumn = create.Groups[4].Value,
                    Parameter = create.Groups[5].Value,
                };
            return procedures;
        }

        /// <summary>Answers the SQL Browser's request for an instance (CLNT_UCAST_INST) with the TCP port.</summary>
        private static void Browse(int port)
        {
            UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 1434));
            while (true)
            {
                IPEndPoint from = null;
                // Every request is answered with the instance name it asked for and this process's
                // port, whatever the name; SQL Server Browser answers only for instances that
                // exist.
                byte[] request = udp.Receive(ref from);
                string instance = Encoding.ASCII.GetString(request, 1, request.Length - 1).TrimEnd('\0');
                byte[] text = Encoding.ASCII.GetBytes("ServerName;" + Dns.GetHostName() + ";InstanceName;" + instance + ";IsClustered;No;Version;10.0.1600.22;tcp;" + port + ";;");
                byte[] response = new byte[] { 0x05, (byte)text.Length, (byte)(text.Length >> 8) }.Concat(text).ToArray();
                udp.Send(response, response.Length, from);
            }
        }

        private static void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                string database = null;
                byte type;
                byte[] message;
                // Message types other than prelogin, LOGIN7 and RPC get no reply here; SQL Server
                // answers each request, SQL batches included.
                while ((message = ReadMessage(stream, out type)) != null)
                {
                    if (type == 0x12)
                    {
                        // PRELOGIN: VERSION, and ENCRYPTION = not supported, so nothing is encrypted.
                        Send(stream, new byte[] { 0x00, 0x00, 0x0B, 0x00, 0x06, 0x01, 0x00, 0x11, 0x00, 0x01, 0xFF, 0x0A, 0x00, 0x06, 0x40, 0x00, 0x00, 0x02 });
                    }
                    else if (type == 0x10)
                    {
                        // LOGIN7: the database is at the offset and length that bytes 68 and 70 give.
                        database = Encoding.Unicode.GetString(message, BitConverter.ToUInt16(message, 68), BitConverter.ToUInt16(message, 70) * 2);
                        // Any database name is acknowledged; SQL Server refuses a login to a
                        // database that does not exist, while here an unknown name fails only at
                        // the first call, with a KeyNotFoundException that ends this connection's
                        // thread.
                        Send(stream, LoginAcknowledgement(database));
                    }
                    else if (type == 0x03)
                    {
                        Send(stream, Call(Databases[database], message));
                    }
                }
            }
        }

        private static byte[] ReadMessage(Stream stream, out byte type)
        {
            MemoryStream message = new MemoryStream();
            byte[] header = new byte[8];
            type = 0;
            do
            {
                if (!ReadFully(stream, header))
                    return null;
                type = header[0];
                byte[] body = new byte[((header[2] << 8) | header[3]) - 8];
                if (!ReadFully(stream, body))
                    return null;
                message.Write(body, 0, body.Length);
            }
            while ((header[1] & 0x01) == 0);
            return message.ToArray();
        }

        private static bool ReadFully(Stream stream, byte[] buffer)
        {
            for (int read = 0, count; read < buffer.Length; read += count)
                if ((count = stream.Read(buffer, read, buffer.Length - read)) == 0)
                    return false;
            return true;
        }

        private static void Send(Stream stream, byte[] payload)
        {
            // The whole payload goes out as one packet with the end-of-message status, whatever
            // its size; SQL Server splits a reply into packets no larger than the negotiated
            // packet size.
            int length = payload.Length + 8;
            byte[] header = { TabularResult, 0x01, (byte)(length >> 8), (byte)length, 0, 0, 1, 0 };
            stream.Write(header, 0, header.Length);
            stream.Write(payload, 0, payload.Length);
        }

        private static byte[] LoginAcknowledgement(string database)
        {
            MemoryStream tokens = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(tokens);
            byte[] name = Text("SQL Server stand-in");
            writer.Write((byte)0xAD);
            writer.Write((ushort)(1 + 4 + name.Length + 4));
            writer.Write(new byte[] { 0x01, 0x74, 0x00, 0x00, 0x04 });
            writer.Write(name);
            writer.Write(new byte[] { 0x0A, 0x00, 0x06, 0x40 });
            EnvironmentChange(writer, 1, Text(database), Text(database));
            EnvironmentChange(writer, 7, new byte[] { (byte)Collation.Length }.Concat(Collation).ToArray(), new byte[] { 0 });
            EnvironmentChange(writer, 4, Text("4096"), Text("4096"));
            Done(writer, 0xFD, 0, 0, 0);
            return tokens.ToArray();
        }

        /// <summary>Runs an RPC call of a procedure with its parameters (nvarchar, the client's shape).</summary>
        private static byte[] Call(Dictionary<string, Procedure> procedures, byte[] message)
        {
            int at = BitConverter.ToInt32(message, 0);
            int nameLength = BitConverter.ToUInt16(message, at);
            Procedure procedure = procedures[Encoding.Unicode.GetString(message, at + 2, nameLength * 2)];
            at += 2 + nameLength * 2 + 2;
            Dictionary<string, string> parameters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            while (at < message.Length)
            {
                string parameter = Encoding.Unicode.GetString(message, at + 1, message[at] * 2);
                at += 1 + message[at] * 2 + 1 + 1 + 2 + Collation.Length;
                int length = BitConverter.ToUInt16(message, at);
                parameters[parameter] = length == 0xFFFF ? null : Encoding.Unicode.GetString(message, at + 2, length);
                at += 2 + (length == 0xFFFF ? 0 : length);
            }
            // Strings are compared here by case-sensitive ordinal equality, and a NULL parameter
            // matches rows whose key is NULL; in SQL Server the comparison follows the column's
            // collation, and NULL = NULL is not true.
            List<Dictionary<string, string>> rows = procedure.Rows.Where(row => row[procedure.KeyColumn] == parameters[procedure.Parameter]).ToList();

            MemoryStream tokens = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(tokens);
            writer.Write((byte)0x81);
            writer.Write((ushort)procedure.Columns.Length);
            foreach (string column in procedure.Columns)
            {
                writer.Write(0u);
                writer.Write((ushort)0x0001);
                writer.Write((byte)0xE7);
                writer.Write((ushort)8000);
                writer.Write(Collation);
                writer.Write(Text(column));
            }
            foreach (Dictionary<string, string> row in rows)
            {
                writer.Write((byte)0xD1);
                foreach (string column in procedure.Columns)
                {
                    byte[] value = row[column] == null ? new byte[0] : Encoding.Unicode.GetBytes(row[column]);
                    writer.Write(row[column] == null ? (ushort)0xFFFF : (ushort)value.Length);
                    writer.Write(value);
                }
            }
            Done(writer, 0xFF, 0x0010, 0xC1, rows.Count);
            writer.Write((byte)0x79);
            writer.Write(0);
            Done(writer, 0xFE, 0, 0xE0, 0);
            return tokens.ToArray();
        }

        /// <summary>A B_VARCHAR: the length in characters, then the UTF-16 text.</summary>
        private static byte[] Text(string text)
        {
            return new[] { (byte)text.Length }.Concat(Encoding.Unicode.GetBytes(text)).ToArray();
        }

        private static void EnvironmentChange(BinaryWriter writer, byte type, byte[] newValue, byte[] oldValue)
        {
            writer.Write((byte)0xE3);
            writer.Write((ushort)(1 + newValue.Length + oldValue.Length));
            writer.Write(type);
            writer.Write(newValue);
            writer.Write(oldValue);
        }

        private static void Done(BinaryWriter writer, byte token, ushort status, ushort command, long rowCount)
        {
            writer.Write(token);
            writer.Write(status);
            writer.Write(command);
            writer.Write(rowCount);
        }

        private sealed class Procedure
        {
            public string[] Columns;
            public List<Dictionary<string, string>> Rows;
            public string KeyColumn;
            public string Parameter;
        }
    }
}
