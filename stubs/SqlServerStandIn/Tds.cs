// SQL Server stand-in (not SQL Server): the part of the TDS 7.4 wire format that Mono's
// System.Data.SqlClient uses, read and written by our own code.
using System.Data;
using System.Net.Sockets;
using System.Text;
using NpgsqlTypes;

namespace SqlServerStandIn
{
    /// <summary>A value sent by the client, with the PostgreSQL type it maps to.</summary>
    public class TdsValue
    {
        public string Name;
        public object Value;
        public NpgsqlDbType Type;
    }

    /// <summary>Reads whole TDS messages from a socket and writes tabular responses back.</summary>
    public class TdsStream
    {
        readonly NetworkStream net;
        public TdsStream(NetworkStream net) { this.net = net; }

        void ReadExactly(byte[] buf, int count)
        {
            int got = 0;
            while (got < count)
            {
                int n = net.Read(buf, got, count - got);
                if (n == 0) throw new EndOfStreamException();
                got += n;
            }
        }

        /// <summary>Joins the packets of one message; returns its type and payload.</summary>
        public (byte type, byte[] payload) ReadMessage()
        {
            var body = new MemoryStream();
            byte[] header = new byte[8];
            while (true)
            {
                ReadExactly(header, 8);
                int length = (header[2] << 8) | header[3];
                byte[] data = new byte[length - 8];
                ReadExactly(data, data.Length);
                body.Write(data, 0, data.Length);
                if ((header[1] & 0x01) != 0) return (header[0], body.ToArray());
            }
        }

        /// <summary>Sends a message as packets of at most 4096 bytes.</summary>
        public void WriteMessage(byte type, byte[] payload)
        {
            // Responses are always cut into packets of at most 4096 bytes, whatever packet size
            // the client asked for in its login.
            const int max = 4096 - 8;
            int offset = 0;
            byte packetId = 1;
            do
            {
                int n = Math.Min(max, payload.Length - offset);
                bool last = offset + n >= payload.Length;
                byte[] packet = new byte[n + 8];
                packet[0] = type;
                packet[1] = (byte)(last ? 0x01 : 0x00);
                packet[2] = (byte)((n + 8) >> 8);
                packet[3] = (byte)(n + 8);
                packet[6] = packetId++;
                Array.Copy(payload, offset, packet, 8, n);
                net.Write(packet, 0, packet.Length);
                offset += n;
            } while (offset < payload.Length);
        }
    }

    /// <summary>Builds the token stream of one response.</summary>
    public class TdsWriter
    {
        public readonly MemoryStream Buffer = new MemoryStream();
        readonly BinaryWriter w;
        public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        public TdsWriter() { w = new BinaryWriter(Buffer, Encoding.Unicode); }

        public void BVarChar(string s)
        {
            w.Write((byte)s.Length);
            w.Write(Encoding.Unicode.GetBytes(s));
        }

        void UsVarChar(string s)
        {
            w.Write((ushort)s.Length);
            w.Write(Encoding.Unicode.GetBytes(s));
        }

        /// <summary>A token whose first field is its own length as a USHORT.</summary>
        void LengthToken(byte token, Action<TdsWriter> body)
        {
            var inner = new TdsWriter();
            body(inner);
            byte[] bytes = inner.Buffer.ToArray();
            w.Write(token);
            w.Write((ushort)bytes.Length);
            w.Write(bytes);
        }

        public void EnvChange(byte type, string newValue, string oldValue)
        {
            LengthToken(0xE3, t => { t.w.Write(type); t.BVarChar(newValue); t.BVarChar(oldValue); });
        }

        public void CollationChange()
        {
            LengthToken(0xE3, t => { t.w.Write((byte)7); t.w.Write((byte)5); t.w.Write(Collation); t.w.Write((byte)0); });
        }

        public void LoginAck()
        {
            LengthToken(0xAD, t =>
            {
                t.w.Write((byte)1);
                t.w.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
                t.BVarChar("SQL Server stand-in");
                t.w.Write(new byte[] { 16, 0, 0, 0 });
            });
        }

        public void Error(int number, string message)
        {
            // Messages longer than 4000 characters are cut. The server name is always "standin"
            // and the line number is always 1, not the line of the batch that failed.
            if (message.Length > 4000) message = message.Substring(0, 4000);
            LengthToken(0xAA, t =>
            {
                t.w.Write(number);
                t.w.Write((byte)1);
                t.w.Write((byte)16);
                t.UsVarChar(message);
                t.BVarChar("standin");
                t.BVarChar("");
                t.w.Write(1);
            });
        }

        public const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10;

        /// <summary>Writes a DONE token; returns where it starts.</summary>
        public long Done(byte token, ushort status, long rows)
        {
            w.Flush();
            long at = Buffer.Position;
            w.Write(token);
            w.Write(status);
            w.Write((ushort)0xC1);
            w.Write(rows);
            return at;
        }

        /// <summary>Marks an earlier DONE token as followed by more results.</summary>
        public void MarkMore(long at)
        {
            w.Flush();
            Buffer.GetBuffer()[at + 1] |= (byte)DoneMore;
        }

        public void ReturnStatus(int value)
        {
            w.Write((byte)0x79);
            w.Write(value);
        }

        /// <summary>One result set: the columns, then every row.</summary>
        public void ResultSet(string[] names, Type[] types, List<object[]> rows)
        {
            // Decimal columns are always described with precision 38 and the largest scale found
            // among the rows, not the declared precision and scale. With no non-null rows the
            // scale is 0.
            int[] scales = new int[types.Length];
            for (int c = 0; c < types.Length; c++)
            {
                if (types[c] == typeof(decimal))
                {
                    foreach (var row in rows)
                    {
                        if (row[c] is decimal d) scales[c] = Math.Max(scales[c], (decimal.GetBits(d)[3] >> 16) & 0xFF);
                    }
                }
            }
            w.Write((byte)0x81);
            w.Write((ushort)names.Length);
            for (int c = 0; c < names.Length; c++)
            {
                w.Write(0);
                w.Write((ushort)0x0009);
                Type t = types[c];
                // Short columns go out as 4-byte integers, so the client reads an int where SQL
                // Server would send a smallint. Any type not matched here, such as Guid or byte[],
                // is sent as nvarchar text made by Convert.ToString, so a uniqueidentifier or
                // binary value reaches the client as a string.
                if (t == typeof(int) || t == typeof(short)) { w.Write((byte)0x26); w.Write((byte)4); }
                else if (t == typeof(long)) { w.Write((byte)0x26); w.Write((byte)8); }
                else if (t == typeof(bool)) { w.Write((byte)0x68); w.Write((byte)1); }
                else if (t == typeof(double)) { w.Write((byte)0x6D); w.Write((byte)8); }
                else if (t == typeof(float)) { w.Write((byte)0x6D); w.Write((byte)4); }
                else if (t == typeof(decimal)) { w.Write((byte)0x6A); w.Write((byte)17); w.Write((byte)38); w.Write((byte)scales[c]); }
                else if (t == typeof(DateTime)) { w.Write((byte)0x6F); w.Write((byte)8); }
                else { w.Write((byte)0xE7); w.Write((ushort)8000); w.Write(Collation); }
                BVarChar(names[c]);
            }
            foreach (var row in rows)
            {
                w.Write((byte)0xD1);
                for (int c = 0; c < names.Length; c++) Value(types[c], row[c], scales[c]);
            }
        }

        void Value(Type t, object v, int scale)
        {
            bool isNull = v == null || v is DBNull;
            if (t == typeof(int) || t == typeof(short))
            {
                if (isNull) { w.Write((byte)0); return; }
                w.Write((byte)4); w.Write(Convert.ToInt32(v));
            }
            else if (t == typeof(long))
            {
                if (isNull) { w.Write((byte)0); return; }
                w.Write((byte)8); w.Write((long)v);
            }
            else if (t == typeof(bool))
            {
                if (isNull) { w.Write((byte)0); return; }
                w.Write((byte)1); w.Write((byte)((bool)v ? 1 : 0));
            }
            else if (t == typeof(double))
            {
                if (isNull) { w.Write((byte)0); return; }
                w.Write((byte)8); w.Write((double)v);
            }
            else if (t == typeof(float))
            {
                if (isNull) { w.Write((byte)0); return; }
                w.Write((byte)4); w.Write((float)v);
            }
            else if (t == typeof(decimal))
            {
                if (isNull) { w.Write((byte)0); return; }
                decimal d = (decimal)v;
                int[] bits = decimal.GetBits(d);
                var digits = (new System.Numerics.BigInteger((uint)bits[2]) << 64) | (new System.Numerics.BigInteger((uint)bits[1]) << 32) | (uint)bits[0];
                digits *= System.Numerics.BigInteger.Pow(10, scale - ((bits[3] >> 16) & 0xFF));
                byte[] mag = digits.ToByteArray();
                byte[] sixteen = new byte[16];
                Array.Copy(mag, sixteen, Math.Min(mag.Length, 16));
                w.Write((byte)17);
                w.Write((byte)(d < 0 ? 0 : 1));
                w.Write(sixteen);
            }
            else if (t == typeof(DateTime))
            {
                if (isNull) { w.Write((byte)0); return; }
                DateTime dt = (DateTime)v;
                var baseDate = new DateTime(1900, 1, 1);
                int days = (int)(dt.Date - baseDate).TotalDays;
                uint ticks = (uint)Math.Round(dt.TimeOfDay.TotalMilliseconds * 0.3);
                w.Write((byte)8); w.Write(days); w.Write(ticks);
            }
            else
            {
                if (isNull) { w.Write((ushort)0xFFFF); return; }
                string s = Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture);
                // Text values are cut to 4000 characters, where SQL Server would return the whole
                // value.
                if (s.Length > 4000) s = s.Substring(0, 4000);
                byte[] b = Encoding.Unicode.GetBytes(s);
                w.Write((ushort)b.Length); w.Write(b);
            }
        }
    }

    /// <summary>Reads the client's messages: LOGIN7 fields, SQL batch text and RPC parameters.</summary>
    public class TdsReader
    {
        readonly byte[] b;
        int pos;
        public TdsReader(byte[] payload) { b = payload; }
        public bool AtEnd => pos >= b.Length;

        byte U8() => b[pos++];
        ushort U16() { ushort v = BitConverter.ToUInt16(b, pos); pos += 2; return v; }
        int I32() { int v = BitConverter.ToInt32(b, pos); pos += 4; return v; }
        byte[] Bytes(int n) { byte[] r = new byte[n]; Array.Copy(b, pos, r, 0, n); pos += n; return r; }
        string Ucs2(int chars) { string s = Encoding.Unicode.GetString(b, pos, chars * 2); pos += chars * 2; return s; }

        /// <summary>The database named in a LOGIN7 message.</summary>
        public static string LoginDatabase(byte[] login)
        {
            int offset = BitConverter.ToUInt16(login, 68);
            int length = BitConverter.ToUInt16(login, 70);
            return Encoding.Unicode.GetString(login, offset, length * 2);
        }

        public void SkipAllHeaders()
        {
            int total = BitConverter.ToInt32(b, pos);
            pos += total;
        }

        public string BatchText()
        {
            SkipAllHeaders();
            return Encoding.Unicode.GetString(b, pos, b.Length - pos);
        }

        /// <summary>An RPC request: the procedure's name or id, then its parameters.</summary>
        public (string proc, List<TdsValue> parameters) Rpc()
        {
            SkipAllHeaders();
            ushort nameLength = U16();
            string proc = nameLength == 0xFFFF ? "#" + U16() : Ucs2(nameLength);
            U16();
            var list = new List<TdsValue>();
            while (!AtEnd && b[pos] != 0x80 && b[pos] != 0xFF)
            {
                string name = Ucs2(U8());
                U8();
                list.Add(Parameter(name));
            }
            return (proc, list);
        }

        TdsValue Parameter(string name)
        {
            var p = new TdsValue { Name = name.TrimStart('@').ToLowerInvariant() };
            byte type = U8();
            switch (type)
            {
                case 0x26: // INTN
                    {
                        U8();
                        int len = U8();
                        p.Type = len == 8 ? NpgsqlDbType.Bigint : len == 4 ? NpgsqlDbType.Integer : NpgsqlDbType.Smallint;
                        p.Value = len == 0 ? DBNull.Value : len == 8 ? BitConverter.ToInt64(Bytes(8)) : len == 4 ? BitConverter.ToInt32(Bytes(4)) : len == 2 ? (object)BitConverter.ToInt16(Bytes(2)) : (short)U8();
                        break;
                    }
                case 0x68: // BITN
                    U8();
                    p.Type = NpgsqlDbType.Boolean;
                    p.Value = U8() == 0 ? DBNull.Value : U8() != 0;
                    break;
                case 0x6D: // FLTN
                    {
                        U8();
                        int len = U8();
                        p.Type = NpgsqlDbType.Double;
                        p.Value = len == 0 ? DBNull.Value : len == 8 ? BitConverter.ToDouble(Bytes(8)) : (double)BitConverter.ToSingle(Bytes(4));
                        break;
                    }
                case 0x6A: // DECIMALN
                case 0x6C: // NUMERICN
                    {
                        U8();
                        U8();
                        int scale = U8();
                        int len = U8();
                        p.Type = NpgsqlDbType.Numeric;
                        if (len == 0) { p.Value = DBNull.Value; break; }
                        bool positive = U8() == 1;
                        byte[] mag = Bytes(len - 1);
                        var big = new System.Numerics.BigInteger(mag.Concat(new byte[] { 0 }).ToArray());
                        decimal d = (decimal)big;
                        for (int i = 0; i < scale; i++) d /= 10;
                        p.Value = positive ? d : -d;
                        break;
                    }
                case 0x6F: // DATETIMN
                    {
                        U8();
                        int len = U8();
                        p.Type = NpgsqlDbType.Timestamp;
                        if (len == 0) { p.Value = DBNull.Value; break; }
                        if (len == 4)
                        {
                            int days = U16();
                            int minutes = U16();
                            p.Value = new DateTime(1900, 1, 1).AddDays(days).AddMinutes(minutes);
                        }
                        else
                        {
                            int days = I32();
                            uint ticks = (uint)I32();
                            p.Value = new DateTime(1900, 1, 1).AddDays(days).AddMilliseconds(Math.Round(ticks / 0.3));
                        }
                        break;
                    }
                case 0xE7: // NVARCHAR
                // VARCHAR parameters are always decoded as Latin-1, whereas SQL Server uses the
                // code page of the collation sent with them.
                case 0xA7: // VARCHAR
                    {
                        ushort max = U16();
                        Bytes(5);
                        p.Type = NpgsqlDbType.Text;
                        Encoding enc = type == 0xE7 ? Encoding.Unicode : Encoding.Latin1;
                        if (max == 0xFFFF) { p.Value = Plp(enc); break; }
                        ushort len = U16();
                        p.Value = len == 0xFFFF ? DBNull.Value : enc.GetString(Bytes(len));
                        break;
                    }
                case 0x63: // NTEXT
                    {
                        I32();
                        Bytes(5);
                        p.Type = NpgsqlDbType.Text;
                        int len = I32();
                        p.Value = len == -1 ? DBNull.Value : Encoding.Unicode.GetString(Bytes(len));
                        break;
                    }
                default:
                    // Any other parameter type, for example uniqueidentifier or varbinary, throws
                    // here. The exception leaves Rpc before any reply is written, and Session.Run
                    // then closes the connection instead of returning an error as SQL Server
                    // would.
                    throw new NotSupportedException("TDS parameter type 0x" + type.ToString("X2") + " is not supported by the stand-in");
            }
            return p;
        }

        object Plp(Encoding enc)
        {
            long total = BitConverter.ToInt64(b, pos);
            pos += 8;
            if (total == -1) return DBNull.Value;
            var data = new MemoryStream();
            while (true)
            {
                int chunk = I32();
                if (chunk == 0) break;
                data.Write(Bytes(chunk));
            }
            return enc.GetString(data.ToArray());
        }
    }
}
