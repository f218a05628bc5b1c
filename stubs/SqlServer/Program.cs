// Stand-in for SQL Server, which no registry serves here: a TDS 7.4 server on 127.0.0.1 that answers
// System.Data.SqlClient (logins, SQL batches, sp_executesql, transactions) and keeps each database in a
// SQLite file in the data folder, made from <database>.sql in the schema folder when it doesn't exist yet.
// Usage: SqlServer <data folder> <schema folder> [port, 5555 by default]
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

string dataFolder = Path.GetFullPath(args[0]), schemaFolder = Path.GetFullPath(args[1]);
int port = args.Length > 2 ? int.Parse(args[2]) : 5555;
Directory.CreateDirectory(dataFolder);
var listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine($"SQL Server stand-in on 127.0.0.1:{port}, data in {dataFolder}");
while (true)
{
    TcpClient client = await listener.AcceptTcpClientAsync();
    _ = Task.Run(() => new Session(client, dataFolder, schemaFolder).Run());
}

class Session
{
    const int PacketSize = 4096;
    public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    static readonly object SchemaLock = new object();
    readonly TcpClient client;
    readonly NetworkStream stream;
    readonly string dataFolder, schemaFolder;
    SqliteConnection db;
    long transaction;

    public Session(TcpClient client, string dataFolder, string schemaFolder)
    {
        this.client = client;
        stream = client.GetStream();
        this.dataFolder = dataFolder;
        this.schemaFolder = schemaFolder;
    }

    public void Run()
    {
        try
        {
            while (true)
            {
                (byte type, byte[] message) = ReadMessage();
                var reply = new Writer();
                switch (type)
                {
                    case 0x12: PreLogin(reply); break;
                    case 0x10: Login(message, reply); break;
                    case 0x01: Execute(reply, Encoding.Unicode.GetString(message, HeadersLength(message), message.Length - HeadersLength(message)), new List<(string, object)>(), false); break;
                    case 0x03: Rpc(message, reply); break;
                    case 0x0E: TransactionRequest(message, reply); break;
                    default: throw new InvalidDataException("TDS packet type " + type);
                }
                Send(reply.ToArray());
            }
        }
        catch (EndOfStreamException) { }
        catch (Exception e) { Console.WriteLine(e); }
        finally
        {
            db?.Dispose();
            client.Dispose();
        }
    }

    (byte, byte[]) ReadMessage()
    {
        var message = new MemoryStream();
        byte[] header = new byte[8];
        byte type;
        do
        {
            stream.ReadExactly(header);
            type = header[0];
            byte[] body = new byte[(header[2] << 8 | header[3]) - 8];
            stream.ReadExactly(body);
            message.Write(body);
        } while ((header[1] & 0x01) == 0);
        return (type, message.ToArray());
    }

    void Send(byte[] data)
    {
        int offset = 0;
        byte packetId = 1;
        do
        {
            int length = Math.Min(PacketSize - 8, data.Length - offset);
            bool last = offset + length == data.Length;
            stream.Write(new byte[] { 0x04, (byte)(last ? 1 : 0), (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0, packetId++, 0 });
            stream.Write(data, offset, length);
            offset += length;
        } while (offset < data.Length);
    }

    static int HeadersLength(byte[] message) => BitConverter.ToInt32(message, 0);

    static void PreLogin(Writer reply)
    {
        // VERSION at 11 (6 bytes), ENCRYPTION at 17 (1 byte: not supported), terminator
        reply.Bytes(0x00, 0x00, 11, 0x00, 6, 0x01, 0x00, 17, 0x00, 1, 0xFF);
        reply.Bytes(16, 0, 0x03, 0xE8, 0, 0, 0x02);
    }

    /// <summary>
    /// The user name and password in the login are never read here, so any credentials are
    /// accepted. SQL Server rejects a wrong login. A database with no file is also created from its
    /// schema file instead of failing the login, as SQL Server does for an unknown database.
    /// </summary>
    void Login(byte[] message, Writer reply)
    {
        string database = Encoding.Unicode.GetString(message, BitConverter.ToUInt16(message, 68), 2 * BitConverter.ToUInt16(message, 70));
        string file = Path.Combine(dataFolder, database + ".db");
        lock (SchemaLock)
        {
            bool create = !File.Exists(file);
            db = new SqliteConnection("Data Source=" + file);
            db.Open();
            if (create)
                using (var command = new SqliteCommand(File.ReadAllText(Path.Combine(schemaFolder, database + ".sql")), db))
                    command.ExecuteNonQuery();
        }
        reply.EnvChange(1, database, "master");
        var collation = new Writer();
        collation.Byte(7); collation.Byte((byte)Collation.Length); collation.Bytes(Collation); collation.Byte(0);
        reply.Token(0xE3, collation);
        var ack = new Writer();
        ack.Byte(1); ack.Bytes(0x74, 0x00, 0x00, 0x04); ack.BVarChar("SQL Server stand-in"); ack.Bytes(16, 0, 0x03, 0xE8);
        reply.Token(0xAD, ack);
        // The packet size is always 4096 here, whatever the client asked for. SQL Server grants
        // the requested size within its limits.
        reply.EnvChange(4, PacketSize.ToString(), PacketSize.ToString());
        reply.Done(0xFD, 0, 0, 0);
    }

    void TransactionRequest(byte[] message, Writer reply)
    {
        int request = BitConverter.ToUInt16(message, HeadersLength(message));
        var envChange = new Writer();
        if (request == 5)
        {
            new SqliteCommand("BEGIN", db).ExecuteNonQuery();
            transaction++;
            envChange.Byte(8); envChange.Byte(8); envChange.Bytes(BitConverter.GetBytes(transaction)); envChange.Byte(0);
        }
        else if (request == 7 || request == 8)
        {
            new SqliteCommand(request == 7 ? "COMMIT" : "ROLLBACK", db).ExecuteNonQuery();
            envChange.Byte((byte)(request == 7 ? 9 : 10)); envChange.Byte(0); envChange.Byte(8); envChange.Bytes(BitConverter.GetBytes(transaction));
        }
        else
            throw new InvalidDataException("transaction request " + request);
        reply.Token(0xE3, envChange);
        reply.Done(0xFD, 0, 0, 0);
    }

    void Rpc(byte[] message, Writer reply)
    {
        var reader = new BinaryReader(new MemoryStream(message));
        reader.ReadBytes(HeadersLength(message));
        ushort nameLength = reader.ReadUInt16();
        // Only sp_executesql is answered here. SQL Server runs any stored procedure call.
        if (nameLength != 0xFFFF || reader.ReadUInt16() != 10)
            throw new InvalidDataException("only sp_executesql is served");
        reader.ReadUInt16();
        var parameters = new List<(string, object)>();
        while (reader.BaseStream.Position < message.Length)
        {
            string name = Encoding.Unicode.GetString(reader.ReadBytes(2 * reader.ReadByte()));
            reader.ReadByte();
            parameters.Add((name, ReadValue(reader)));
        }
        Execute(reply, (string)parameters[0].Item2, parameters.Skip(2).ToList(), true);
    }

    static object ReadValue(BinaryReader reader)
    {
        byte type = reader.ReadByte();
        if (type == 0x26) // INTN
        {
            reader.ReadByte();
            int length = reader.ReadByte();
            byte[] value = reader.ReadBytes(length);
            return length switch { 0 => DBNull.Value, 1 => value[0], 2 => BitConverter.ToInt16(value), 4 => BitConverter.ToInt32(value), _ => BitConverter.ToInt64(value) };
        }
        // Parameters of any type other than integer or NVARCHAR throw here. SQL Server accepts
        // every TDS type.
        if (type != 0xE7) // NVARCHAR
            throw new NotSupportedException("parameter type 0x" + type.ToString("X2"));
        ushort maxLength = reader.ReadUInt16();
        reader.ReadBytes(5);
        if (maxLength == 0xFFFF) // PLP: total length, then chunks up to one of length 0
        {
            if (reader.ReadUInt64() == ulong.MaxValue) return DBNull.Value;
            var plp = new MemoryStream();
            for (int chunk; (chunk = reader.ReadInt32()) != 0;) plp.Write(reader.ReadBytes(chunk));
            return Encoding.Unicode.GetString(plp.ToArray());
        }
        ushort dataLength = reader.ReadUInt16();
        return dataLength == 0xFFFF ? DBNull.Value : Encoding.Unicode.GetString(reader.ReadBytes(dataLength));
    }

    void Execute(Writer reply, string sql, List<(string, object)> parameters, bool rpc)
    {
        byte doneToken = rpc ? (byte)0xFF : (byte)0xFD;
        var results = new Writer();
        int recordsAffected;
        try
        {
            using var command = new SqliteCommand(ToSqlite(sql), db);
            foreach ((string name, object value) in parameters)
                command.Parameters.AddWithValue(name, value);
            using var reader = command.ExecuteReader();
            do
            {
                if (reader.FieldCount == 0) continue;
                var rows = new List<object[]>();
                while (reader.Read())
                {
                    var row = new object[reader.FieldCount];
                    reader.GetValues(row);
                    rows.Add(row);
                }
                results.ResultSet(reader, rows);
                results.Done(doneToken, 0x11, 0xC1, rows.Count);
            } while (reader.NextResult());
            recordsAffected = reader.RecordsAffected;
        }
        catch (SqliteException e)
        {
            reply.Error(e.Message);
            reply.Done(rpc ? (byte)0xFE : (byte)0xFD, 0x02, 0, 0);
            return;
        }
        reply.Bytes(results.ToArray());
        reply.Done(doneToken, recordsAffected >= 0 ? 0x10 : 0, 0, Math.Max(recordsAffected, 0));
        if (rpc)
        {
            reply.Byte(0x79); reply.Bytes(BitConverter.GetBytes(0));
            reply.Done(0xFE, 0, 0, 0);
        }
    }

    // SQL Server syntax that these clients send and SQLite lacks
    static string ToSqlite(string sql)
    {
        sql = Regex.Replace(sql, @"\[dbo\]\.", "", RegexOptions.IgnoreCase);
        sql = Regex.Replace(sql, @"\bN'", "'");
        sql = Regex.Replace(sql, @"\bINSERT\s+(?!INTO\b)", "INSERT INTO ", RegexOptions.IgnoreCase);
        for (Match top; (top = Regex.Match(sql, @"\bTOP\s*\(\s*(\d+)\s*\)\s*", RegexOptions.IgnoreCase)).Success;)
        {
            int end = top.Index + top.Length, depth = 0;
            for (bool quoted = false; end < sql.Length && (quoted || depth > 0 || sql[end] != ')'); end++)
            {
                if (sql[end] == '\'') quoted = !quoted;
                else if (!quoted && sql[end] == '(') depth++;
                else if (!quoted && sql[end] == ')') depth--;
            }
            sql = sql.Substring(0, top.Index) + sql.Substring(top.Index + top.Length, end - top.Index - top.Length) + " LIMIT " + top.Groups[1].Value + sql.Substring(end);
        }
        return sql;
    }
}

class Writer
{
    readonly MemoryStream buffer = new MemoryStream();

    public int Length => (int)buffer.Length;
    public byte[] ToArray() => buffer.ToArray();
    public void Byte(byte value) => buffer.WriteByte(value);
    public void Bytes(params byte[] values) => buffer.Write(values);
    public void UShort(int value) => Bytes(BitConverter.GetBytes((ushort)value));
    public void BVarChar(string value) { Byte((byte)value.Length); Bytes(Encoding.Unicode.GetBytes(value)); }
    public void Token(byte token, Writer body) { Byte(token); UShort(body.Length); Bytes(body.ToArray()); }

    public void EnvChange(byte type, string newValue, string oldValue)
    {
        var body = new Writer();
        body.Byte(type); body.BVarChar(newValue); body.BVarChar(oldValue);
        Token(0xE3, body);
    }

    public void Done(byte token, int status, int command, long count)
    {
        Byte(token); UShort(status); UShort(command); Bytes(BitConverter.GetBytes(count));
    }

    public void Error(string message)
    {
        var error = new Writer();
        // Every SQLite failure is reported as error 50000, state 1, severity 16, with SQLite's own
        // message. SQL Server sends its own error numbers and severities.
        error.Bytes(BitConverter.GetBytes(50000)); error.Byte(1); error.Byte(16);
        error.UShort(message.Length); error.Bytes(Encoding.Unicode.GetBytes(message));
        error.BVarChar(""); error.BVarChar(""); error.Bytes(BitConverter.GetBytes(1));
        Token(0xAA, error);
    }

    // COLMETADATA and ROW tokens: a column whose first non-null value is an integer as INT, any other as NVARCHAR
    public void ResultSet(SqliteDataReader reader, List<object[]> rows)
    {
        int columns = reader.FieldCount;
        var integer = new bool[columns];
        Byte(0x81); UShort(columns);
        for (int i = 0; i < columns; i++)
        {
            integer[i] = rows.Select(r => r[i]).FirstOrDefault(v => v is not DBNull) is long;
            Bytes(0, 0, 0, 0); UShort(0x0001);
            if (integer[i]) { Byte(0x26); Byte(4); }
            else { Byte(0xE7); UShort(8000); Bytes(Session.Collation); }
            BVarChar(reader.GetName(i));
        }
        foreach (object[] row in rows)
        {
            Byte(0xD1);
            for (int i = 0; i < columns; i++)
            {
                // Convert.ToInt32 throws OverflowException on an SQLite integer outside the INT
                // range. SQL Server would send a bigint column as 8-byte values. A column with no
                // non-null value, and any real or date, goes out as NVARCHAR text rather than its
                // own type.
                if (integer[i] && row[i] is DBNull) Byte(0);
                else if (integer[i]) { Byte(4); Bytes(BitConverter.GetBytes(Convert.ToInt32(row[i]))); }
                else if (row[i] is DBNull) UShort(0xFFFF);
                else
                {
                    byte[] text = Encoding.Unicode.GetBytes(Convert.ToString(row[i], System.Globalization.CultureInfo.InvariantCulture));
                    UShort(text.Length); Bytes(text);
                }
            }
        }
    }
}
