// SQL Server stand-in (SQL Server itself can't be had here): a TDS 7.4 server on 127.0.0.1 that
// keeps its data in PostgreSQL. It answers PRELOGIN (no encryption), LOGIN7, SQL batches and
// sp_executesql calls, with result sets, row counts and errors, as System.Data.SqlClient reads
// them. On start it builds the database from the schema file when the database is new.
// Usage: SqlServer <port> <schema.sql> <PostgreSQL connection string>
using System.Net;
using System.Net.Sockets;
using System.Text;
using Npgsql;
using SqlServer;

int port = int.Parse(args[0]);
string pgConnection = args[2];
var builder = new NpgsqlConnectionStringBuilder(pgConnection);
string database = builder.Database;
builder.Database = "postgres";
using (var admin = new NpgsqlConnection(builder.ConnectionString))
{
    admin.Open();
    using var exists = new NpgsqlCommand("SELECT count(*) FROM pg_database WHERE datname = @name", admin);
    exists.Parameters.AddWithValue("name", database);
    if (Convert.ToInt32(exists.ExecuteScalar()) == 0)
        new NpgsqlCommand("CREATE DATABASE \"" + database + "\"", admin).ExecuteNonQuery();
}
using (var pg = new NpgsqlConnection(pgConnection))
{
    pg.Open();
    bool newDatabase = Convert.ToInt32(new NpgsqlCommand("SELECT count(*) FROM pg_tables WHERE schemaname = 'public'", pg).ExecuteScalar()) == 0;
    new NpgsqlCommand(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "setup.sql")), pg).ExecuteNonQuery();
    pg.ReloadTypes();
    TSql.LoadSchema(pg, File.ReadAllText(args[1]), newDatabase);
}
var listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + port);
while (true)
{
    var client = listener.AcceptTcpClient();
    new Thread(() => new Tds(client, pgConnection).Serve()) { IsBackground = true }.Start();
}

class Tds
{
    const int PacketSize = 4096;
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    readonly TcpClient client;
    readonly NetworkStream stream;
    readonly string pgConnection;
    NpgsqlConnection pg;

    public Tds(TcpClient client, string pgConnection)
    {
        this.client = client;
        stream = client.GetStream();
        this.pgConnection = pgConnection;
    }

    public void Serve()
    {
        try
        {
            while (true)
            {
                var (type, payload) = Receive();
                if (type == 0) break;
                switch (type)
                {
                    case 0x12: Send(PreLogin()); break;
                    case 0x10:
                        // The LOGIN7 payload is not read: any user name and password are accepted,
                        // and each session opens the database of the command-line connection
                        // string. SQL Server checks the login and opens the database it names.
                        pg = new NpgsqlConnection(pgConnection);
                        pg.Open();
                        Send(LoginAck());
                        break;
                    case 0x01: Send(Batch(Encoding.Unicode.GetString(payload, AllHeaders(payload), payload.Length - AllHeaders(payload)), null, false)); break;
                    case 0x03: Send(Rpc(payload)); break;
                    case 0x06: var w = new W(); w.Done(0xFD, 0x20, 0, 0); Send(w); break;
                }
            }
        }
        catch (Exception e) when (e is IOException or SocketException or EndOfStreamException) { }
        finally { pg?.Dispose(); client.Close(); }
    }

    (byte, byte[]) Receive()
    {
        var message = new MemoryStream();
        byte type = 0;
        var header = new byte[8];
        while (true)
        {
            if (!ReadExactly(header)) return (0, null);
            type = header[0];
            var body = new byte[(header[2] << 8 | header[3]) - 8];
            if (!ReadExactly(body)) return (0, null);
            message.Write(body);
            if ((header[1] & 1) == 1) return (type, message.ToArray());
        }
    }

    bool ReadExactly(byte[] buffer)
    {
        int read = 0;
        while (read < buffer.Length)
        {
            int n = stream.Read(buffer, read, buffer.Length - read);
            if (n == 0) return false;
            read += n;
        }
        return true;
    }

    void Send(W w)
    {
        var data = w.ToArray();
        byte id = 1;
        for (int offset = 0; offset == 0 || offset < data.Length; offset += PacketSize - 8)
        {
            int length = Math.Min(PacketSize - 8, data.Length - offset);
            bool last = offset + length >= data.Length;
            stream.Write(new byte[] { 0x04, (byte)(last ? 1 : 0), (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0, id++, 0 });
            stream.Write(data, offset, length);
        }
    }

    static int AllHeaders(byte[] payload) => BitConverter.ToInt32(payload, 0);

    static W PreLogin()
    {
        var w = new W();
        // VERSION, ENCRYPTION (not supported), INSTOPT, MARS, terminator; then their data.
        w.Bytes(0x00, 0, 21, 0, 6, 0x01, 0, 27, 0, 1, 0x02, 0, 28, 0, 1, 0x04, 0, 29, 0, 1, 0xFF);
        w.Bytes(15, 0, 0x07, 0xD0, 0, 0, 0x02, 0x00, 0x00);
        return w;
    }

    static W LoginAck()
    {
        var w = new W();
        // The reply names CRM as the current database and master as the old one, whatever the
        // login asked for. SQL Server reports the database it actually opened.
        w.EnvChange(1, "CRM", "master");
        var env = new W();
        env.Bytes(7, 5); env.Bytes(Collation); env.Bytes(0);
        w.Byte(0xE3); w.UShort(env.Length); w.Bytes(env.ToArray());
        w.EnvChange(4, PacketSize.ToString(), PacketSize.ToString());
        var ack = new W();
        ack.Bytes(1, 0x74, 0, 0, 4); ack.BVarChar("Microsoft SQL Server"); ack.Bytes(15, 0, 0x07, 0xD0);
        w.Byte(0xAD); w.UShort(ack.Length); w.Bytes(ack.ToArray());
        w.Done(0xFD, 0, 0, 0);
        return w;
    }

    // sp_executesql: the statement, its declarations, then the values of its parameters.
    W Rpc(byte[] payload)
    {
        var r = new BinaryReader(new MemoryStream(payload));
        r.BaseStream.Position = AllHeaders(payload);
        int nameLength = r.ReadUInt16();
        // The procedure name, or the id that follows 0xFFFF, and the two bytes after it are
        // skipped. So every RPC request runs as sp_executesql, where SQL Server would run the
        // procedure named.
        r.ReadBytes(nameLength == 0xFFFF ? 2 : nameLength * 2);
        r.ReadUInt16();
        var values = new List<(string name, object value)>();
        while (r.BaseStream.Position < r.BaseStream.Length)
        {
            string name = Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte() * 2));
            r.ReadByte();
            values.Add((name, ReadValue(r)));
        }
        var parameters = new Dictionary<string, object>();
        foreach (var v in values.Skip(2)) parameters[v.name] = v.value;
        return Batch((string)values[0].value, parameters, true);
    }

    // The values SqlClient sends for strings, whole numbers, floats, bit and datetime.
    static object ReadValue(BinaryReader r)
    {
        byte type = r.ReadByte();
        if (type == 0xE7)
        {
            int max = r.ReadUInt16();
            r.ReadBytes(5);
            if (max != 0xFFFF)
            {
                int length = r.ReadUInt16();
                return length == 0xFFFF ? null : Encoding.Unicode.GetString(r.ReadBytes(length));
            }
            if (r.ReadUInt64() == ulong.MaxValue) return null;
            var text = new MemoryStream();
            for (int chunk; (chunk = r.ReadInt32()) > 0;) text.Write(r.ReadBytes(chunk));
            return Encoding.Unicode.GetString(text.ToArray());
        }
        // A parameter of any type other than NVARCHAR or the nullable int, bit, float and datetime
        // types throws NotSupportedException; decimal, binary and uniqueidentifier are among them.
        // SQL Server accepts those types.
        if (type is not (0x26 or 0x68 or 0x6D or 0x6F)) throw new NotSupportedException("parameter type 0x" + type.ToString("X2"));
        r.ReadByte();
        int size = r.ReadByte();
        if (size == 0) return null;
        var b = r.ReadBytes(size);
        return type switch
        {
            0x68 => b[0] != 0,
            0x6D => size == 4 ? BitConverter.ToSingle(b) : BitConverter.ToDouble(b),
            0x6F => new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(b)).AddMilliseconds(BitConverter.ToUInt32(b, 4) * 10 / 3.0),
            _ => size switch { 1 => (object)(int)b[0], 2 => (int)BitConverter.ToInt16(b), 4 => BitConverter.ToInt32(b), _ => BitConverter.ToInt64(b) }
        };
    }

    W Batch(string sql, Dictionary<string, object> parameters, bool rpc)
    {
        var w = new W();
        byte done = rpc ? (byte)0xFF : (byte)0xFD;
        try
        {
            // If any statement throws, Run gives back nothing, so results of earlier statements in
            // the batch are not sent and later ones are not run. SQL Server sends what earlier
            // statements produced and, after a statement-level error, goes on with the batch.
            var results = new Session(pg).Run(sql, parameters);
            for (int i = 0; i < results.Count; i++)
            {
                var result = results[i];
                bool more = rpc || i < results.Count - 1;
                if (result.Names != null) Rows(w, result);
                w.Done(done, (ushort)((more ? 1 : 0) | (result.Count >= 0 ? 0x10 : 0)), (ushort)(result.Names != null ? 0xC1 : 0xC3), result.Count);
            }
            if (results.Count == 0 && !rpc) w.Done(0xFD, 0, 0, 0);
        }
        catch (Exception e)
        {
            Console.WriteLine("Error: " + e.Message + " in " + sql);
            var error = new W();
            error.Int(50000); error.Bytes(1, 16); error.UsVarChar(e.Message); error.BVarChar("127.0.0.1"); error.BVarChar(""); error.Int(1);
            w.Byte(0xAA); w.UShort(error.Length); w.Bytes(error.ToArray());
            if (!rpc) w.Done(0xFD, 0x02, 0, 0);
        }
        if (rpc)
        {
            w.Byte(0x79); w.Int(0);
            w.Done(0xFE, 0, 0, 0);
        }
        return w;
    }

    // COLMETADATA and ROW tokens: whole numbers as INT (BIGINT where a value needs it), decimals,
    // floats, bit, datetime, and every other value as NVARCHAR(MAX).
    static void Rows(W w, Result result)
    {
        int n = result.Names.Count;
        var kinds = new char[n];
        var scales = new byte[n];
        for (int c = 0; c < n; c++)
        {
            // The wire type follows the values, not the column. A bigint column whose values all
            // fit in 32 bits goes out as INT, so one query can give INT or BIGINT depending on its
            // rows, where SQL Server keeps the declared type.
            kinds[c] = result.Types[c] switch
            {
                "smallint" or "integer" => 'i',
                "bigint" => result.Rows.All(r => r[c] == null || (long)r[c] is >= int.MinValue and <= int.MaxValue) ? 'i' : 'l',
                "numeric" => 'm',
                "real" or "double precision" => 'f',
                "boolean" => 'b',
                "date" or "timestamp without time zone" or "timestamp with time zone" => 'd',
                _ => 's'
            };
            // Decimals go out with precision 38 and the largest scale among the column's values,
            // at most 10. With no rows or only nulls the scale is 0. SQL Server reports the
            // declared precision and scale instead.
            if (kinds[c] == 'm')
                scales[c] = (byte)Math.Min(10, result.Rows.Select(r => r[c] == null ? 0 : (int)((decimal)r[c]).Scale).DefaultIfEmpty(0).Max());
        }
        w.Byte(0x81); w.UShort(n);
        for (int c = 0; c < n; c++)
        {
            // User type 0 and flags 1 mark every column as nullable, whatever the PostgreSQL
            // column allows. SQL Server flags a NOT NULL column as such.
            w.Int(0); w.UShort(1);
            switch (kinds[c])
            {
                case 'i': w.Bytes(0x26, 4); break;
                case 'l': w.Bytes(0x26, 8); break;
                case 'm': w.Bytes(0x6C, 17, 38, scales[c]); break;
                case 'f': w.Bytes(0x6D, 8); break;
                case 'b': w.Bytes(0x68, 1); break;
                case 'd': w.Bytes(0x6F, 8); break;
                default: w.Byte(0xE7); w.UShort(0xFFFF); w.Bytes(Collation); break;
            }
            w.BVarChar(result.Names[c]);
        }
        foreach (var row in result.Rows)
        {
            w.Byte(0xD1);
            for (int c = 0; c < n; c++)
            {
                object v = row[c];
                if (v == null)
                {
                    if (kinds[c] == 's') w.Bytes(BitConverter.GetBytes(ulong.MaxValue)); else w.Byte(0);
                    continue;
                }
                switch (kinds[c])
                {
                    case 'i': w.Byte(4); w.Int(Convert.ToInt32(v)); break;
                    case 'l': w.Byte(8); w.Bytes(BitConverter.GetBytes(Convert.ToInt64(v))); break;
                    case 'm':
                        {
                            decimal d = Math.Round((decimal)v, scales[c]);
                            var units = new System.Numerics.BigInteger(Math.Abs(d) * (decimal)Math.Pow(10, scales[c]));
                            var bytes = new byte[16];
                            units.TryWriteBytes(bytes, out _, isUnsigned: true);
                            w.Bytes(17, (byte)(d < 0 ? 0 : 1)); w.Bytes(bytes);
                            break;
                        }
                    case 'f': w.Byte(8); w.Bytes(BitConverter.GetBytes(Convert.ToDouble(v))); break;
                    case 'b': w.Bytes(1, (byte)((bool)v ? 1 : 0)); break;
                    case 'd':
                        {
                            DateTime t = v is DateOnly day ? day.ToDateTime(TimeOnly.MinValue) : (DateTime)v;
                            w.Byte(8); w.Int((t.Date - new DateTime(1900, 1, 1)).Days); w.Int((int)Math.Round(t.TimeOfDay.Ticks / (TimeSpan.TicksPerMillisecond * 10 / 3.0)));
                            break;
                        }
                    default:
                        {
                            var bytes = Encoding.Unicode.GetBytes(v is DateTime dt ? dt.ToString("yyyy-MM-dd HH:mm:ss") : Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture));
                            w.Bytes(BitConverter.GetBytes((ulong)bytes.Length));
                            if (bytes.Length > 0) { w.Int(bytes.Length); w.Bytes(bytes); }
                            w.Int(0);
                            break;
                        }
                }
            }
        }
    }
}

// Little-endian writer of TDS tokens.
class W
{
    readonly MemoryStream ms = new();
    public int Length => (int)ms.Length;
    public byte[] ToArray() => ms.ToArray();
    public void Byte(byte b) => ms.WriteByte(b);
    public void Bytes(params byte[] b) => ms.Write(b);
    public void UShort(int v) => ms.Write(BitConverter.GetBytes((ushort)v));
    public void Int(int v) => ms.Write(BitConverter.GetBytes(v));
    public void BVarChar(string s) { Byte((byte)s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
    public void UsVarChar(string s) { UShort(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
    public void Done(byte token, ushort status, ushort command, long count)
    {
        Byte(token); UShort(status); UShort(command); ms.Write(BitConverter.GetBytes(Math.Max(count, 0)));
    }
    public void EnvChange(byte type, string newValue, string oldValue)
    {
        var e = new W();
        e.Byte(type); e.BVarChar(newValue); e.BVarChar(oldValue);
        Byte(0xE3); UShort(e.Length); Bytes(e.ToArray());
    }
}
