// A stand-in for Microsoft SQL Server, which can't run on this machine. It speaks just enough
// TDS 7.4 for the SqlClient in Mono (PRELOGIN without TLS, LOGIN7, SQL batches and RPC
// sp_executesql) and hands each SQL text, as it is, to SQLite. Each database (the Initial Catalog
// of the login) is one SQLite file in the data folder, attached as schema dbo.
// Start: dotnet run --project stubs/SqlServerStandIn -- <port> <data-folder>
using System.Net;
using System.Net.Sockets;
using System.Text;
using Microsoft.Data.Sqlite;

var port = int.Parse(args[0]);
var folder = Directory.CreateDirectory(args[1]).FullName;
var listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine($"SQL Server stand-in listening on 127.0.0.1:{port}, databases in {folder}");
while (true)
{
    var client = listener.AcceptTcpClient();
    new Thread(() => new Session(client, folder).Run()) { IsBackground = true }.Start();
}

/// <summary>
/// One client connection: reads its TDS messages and answers each one.
/// </summary>
class Session(TcpClient client, string folder)
{
    static readonly DateTime Epoch = new(1900, 1, 1);
    static readonly byte[] Collation = [0x09, 0x04, 0xD0, 0x00, 0x34];
    readonly Stream net = client.GetStream();
    SqliteConnection db;
    byte[] buf;
    int pos;
    byte packetId;

    public void Run()
    {
        try
        {
            for (byte type; (type = ReadMessage()) != 0;)
            {
                switch (type)
                {
                    case 0x12: // PRELOGIN: VERSION 10.0, ENCRYPTION NOT_SUP; offsets big-endian
                        Send([0x00, 0, 11, 0, 6, 0x01, 0, 17, 0, 1, 0xFF, 10, 0, 0, 0, 0, 0, 2]);
                        break;
                    case 0x10:
                        Login();
                        break;
                    case 0x01:
                        pos = BitConverter.ToInt32(buf, 0);
                        Execute(Str((buf.Length - pos) / 2), [], false);
                        break;
                    case 0x03:
                        Rpc();
                        break;
                }
            }
        }
        catch (Exception e) when (e is IOException or NotSupportedException)
        {
            Console.WriteLine(e.Message);
        }
        finally
        {
            db?.Dispose();
            client.Dispose();
        }
    }

    /// <summary>
    /// Reads the packets of one message into buf; returns its type, or 0 when the client is gone.
    /// </summary>
    byte ReadMessage()
    {
        var body = new MemoryStream();
        var header = new byte[8];
        do
        {
            if (net.ReadAtLeast(header, 8, false) < 8)
            {
                return 0;
            }
            var part = new byte[(header[2] << 8 | header[3]) - 8];
            net.ReadExactly(part);
            body.Write(part);
        } while ((header[1] & 0x01) == 0);
        buf = body.ToArray();
        return header[0];
    }

    /// <summary>
    /// Opens the database that LOGIN7 names and acknowledges the login.
    /// </summary>
    void Login()
    {
        pos = BitConverter.ToUInt16(buf, 68);
        var catalog = Str(BitConverter.ToUInt16(buf, 70));
        db = new SqliteConnection("Data Source=:memory:");
        db.Open();
        using (var attach = db.CreateCommand())
        {
            attach.CommandText = "ATTACH DATABASE @file AS dbo";
            attach.Parameters.AddWithValue("@file", Path.Combine(folder, (catalog == "" ? "master" : catalog) + ".db"));
            attach.ExecuteNonQuery();
        }
        var w = new BinaryWriter(new MemoryStream());
        w.Write([0xE3, 8, 0, 7, 5, .. Collation, 0]); // ENVCHANGE collation
        const string name = "SqlServerStandIn";
        w.Write((byte)0xAD); // LOGINACK: interface 1, TDS 7.4, program name, version 10.0
        w.Write((ushort)(10 + 2 * name.Length));
        w.Write([1, 0x74, 0, 0, 4, (byte)name.Length, .. Encoding.Unicode.GetBytes(name), 10, 0, 0, 0]);
        Done(w, 0xFD, 0, 0, 0);
        Send(((MemoryStream)w.BaseStream).ToArray());
    }

    /// <summary>
    /// RPC sp_executesql: @stmt, @params, then the named parameters.
    /// </summary>
    void Rpc()
    {
        pos = BitConverter.ToInt32(buf, 0);
        var procNameLength = U16();
        pos += procNameLength == 0xFFFF ? 4 : procNameLength * 2 + 2;
        string sql = null;
        var parameters = new List<(string, object)>();
        for (var n = 0; pos < buf.Length; n++)
        {
            var name = Str(buf[pos++]);
            pos++;
            var value = Value();
            if (n == 0)
            {
                sql = (string)value;
            }
            else if (n > 1)
            {
                parameters.Add((name, value));
            }
        }
        Execute(sql, parameters, true);
    }

    /// <summary>
    /// Reads one RPC parameter's TYPE_INFO and value: nvarchar, int, bigint, bit, float, datetime.
    /// </summary>
    object Value()
    {
        var type = buf[pos++];
        if (type == 0xE7 && U16() != 0xFFFF)
        {
            pos += Collation.Length;
            int size = U16();
            return size == 0xFFFF ? null : Str(size / 2);
        }
        if (type is not (0x26 or 0x68 or 0x6D or 0x6F))
        {
            throw new NotSupportedException($"The stand-in takes no parameters of TDS type 0x{type:X2}.");
        }
        pos++;
        int length = buf[pos++];
        var at = pos;
        pos += length;
        if (length == 0)
        {
            return null;
        }
        return type switch
        {
            0x68 => buf[at] != 0,
            0x6D => length == 4 ? BitConverter.ToSingle(buf, at) : BitConverter.ToDouble(buf, at),
            0x6F => Epoch.AddDays(BitConverter.ToInt32(buf, at)).AddTicks(BitConverter.ToUInt32(buf, at + 4) * 100000L / 3),
            _ => length switch
            {
                1 => buf[at],
                2 => BitConverter.ToInt16(buf, at),
                4 => BitConverter.ToInt32(buf, at),
                _ => BitConverter.ToInt64(buf, at),
            },
        };
    }

    /// <summary>
    /// Runs the SQL on SQLite and sends its result sets, the rows affected, or its error.
    /// </summary>
    void Execute(string sql, List<(string Name, object Value)> parameters, bool rpc)
    {
        var reply = new MemoryStream();
        var w = new BinaryWriter(reply);
        var done = rpc ? 0xFE : 0xFD;
        try
        {
            using var command = db.CreateCommand();
            command.CommandText = sql;
            foreach (var p in parameters)
            {
                command.Parameters.AddWithValue(p.Name, p.Value ?? DBNull.Value);
            }
            using var reader = command.ExecuteReader();
            do
            {
                if (reader.FieldCount > 0)
                {
                    WriteResultSet(w, reader, rpc);
                }
            } while (reader.NextResult());
            var affected = reader.RecordsAffected;
            Done(w, done, affected < 0 ? 0 : 0x10, 0, affected);
        }
        catch (SqliteException e)
        {
            reply.SetLength(0);
            Error(w, e.Message, done);
        }
        Send(reply.ToArray());
    }

    /// <summary>
    /// COLMETADATA, typed by each column's declared type, then one ROW per row and a DONE.
    /// </summary>
    static void WriteResultSet(BinaryWriter w, SqliteDataReader reader, bool rpc)
    {
        var more = reader.Read();
        var types = new (byte Type, byte Size)[reader.FieldCount];
        w.Write((byte)0x81);
        w.Write((ushort)types.Length);
        for (var i = 0; i < types.Length; i++)
        {
            var declared = reader.GetDataTypeName(i).ToUpperInvariant();
            types[i] = declared.Contains("BIGINT") ? ((byte)0x26, (byte)8)
                : declared.Contains("INT") ? ((byte)0x26, (byte)4)
                : declared == "BIT" ? ((byte)0x68, (byte)1)
                : declared.Contains("DATE") || declared.Contains("TIME") ? ((byte)0x6F, (byte)8)
                : declared is "REAL" or "FLOAT" or "DOUBLE" ? ((byte)0x6D, (byte)8)
                : ((byte)0xE7, (byte)0);
            w.Write(0); // UserType
            w.Write((ushort)0x0009); // nullable
            w.Write(types[i].Type);
            if (types[i].Type == 0xE7)
            {
                w.Write((ushort)8000);
                w.Write(Collation);
            }
            else
            {
                w.Write(types[i].Size);
            }
            w.Write((byte)reader.GetName(i).Length);
            w.Write(Encoding.Unicode.GetBytes(reader.GetName(i)));
        }
        long rows = 0;
        for (; more; more = reader.Read(), rows++)
        {
            w.Write((byte)0xD1);
            for (var i = 0; i < types.Length; i++)
            {
                var (type, size) = types[i];
                if (reader.IsDBNull(i))
                {
                    w.Write(type == 0xE7 ? new byte[] { 0xFF, 0xFF } : new byte[] { 0 });
                    continue;
                }
                if (type != 0xE7)
                {
                    w.Write(size);
                }
                switch (type)
                {
                    case 0x26:
                        if (size == 8)
                        {
                            w.Write(reader.GetInt64(i));
                        }
                        else
                        {
                            w.Write(reader.GetInt32(i));
                        }
                        break;
                    case 0x68:
                        w.Write(reader.GetBoolean(i));
                        break;
                    case 0x6F:
                        var date = reader.GetDateTime(i);
                        w.Write((date.Date - Epoch).Days);
                        w.Write((uint)((date.TimeOfDay.Ticks * 3 + 50000) / 100000));
                        break;
                    case 0x6D:
                        w.Write(reader.GetDouble(i));
                        break;
                    default:
                        var text = Encoding.Unicode.GetBytes(reader.GetString(i));
                        w.Write((ushort)text.Length);
                        w.Write(text);
                        break;
                }
            }
        }
        Done(w, rpc ? 0xFF : 0xFD, 0x11, 0xC1, rows);
    }

    /// <summary>
    /// ERROR token of class 16, then a final DONE (or DONEPROC) with its error bit.
    /// </summary>
    static void Error(BinaryWriter w, string message, int done)
    {
        w.Write((byte)0xAA);
        w.Write((ushort)(14 + 2 * message.Length));
        w.Write(50000);
        w.Write([1, 16]);
        w.Write((ushort)message.Length);
        w.Write(Encoding.Unicode.GetBytes(message));
        w.Write([0, 0]);
        w.Write(1);
        Done(w, done, 0x02, 0, 0);
    }

    static void Done(BinaryWriter w, int token, int status, int command, long count)
    {
        w.Write((byte)token);
        w.Write((ushort)status);
        w.Write((ushort)command);
        w.Write(count);
    }

    /// <summary>
    /// Sends a reply as tabular-result packets of at most 4096 bytes.
    /// </summary>
    void Send(byte[] reply)
    {
        for (var at = 0; at == 0 || at < reply.Length; at += 4088)
        {
            var size = Math.Min(4088, reply.Length - at);
            var last = at + size == reply.Length;
            net.Write([0x04, (byte)(last ? 1 : 0), (byte)((size + 8) >> 8), (byte)(size + 8), 0, 0, packetId++, 0]);
            net.Write(reply, at, size);
        }
    }

    int U16()
    {
        pos += 2;
        return BitConverter.ToUInt16(buf, pos - 2);
    }

    string Str(int chars)
    {
        pos += 2 * chars;
        return Encoding.Unicode.GetString(buf, pos - 2 * chars, 2 * chars);
    }
}
