// Stand-in for SQL Server for this project's tests and local runs: speaks part of TDS 7.4, hands each call to PostgreSQL.
// This file: TDS packets, tokens, and the encoding of data types (MS-TDS 2.2).
using System.Collections;
using System.Globalization;
using System.Numerics;
using System.Text;

namespace SqlStandIn;

/// <summary>TYPE_INFO of a column, an RPC parameter or a return value.</summary>
sealed class TypeInfo
{
    public byte Type, Prec, Scale;
    public int MaxLen;
    public byte[] Collation;
    public TypeInfo(byte type, int maxLen = 0, byte[] collation = null) { Type = type; MaxLen = maxLen; Collation = collation; }
    public bool IsFixed => Tds.FixedLen(Type) >= 0;
    public bool IsUShortLen => Type is 0xA7 or 0xAF or 0xE7 or 0xEF or 0xA5 or 0xAD;
    public bool IsPlp => IsUShortLen && MaxLen == 0xFFFF;
}

/// <summary>One RPC parameter as the client sent it.</summary>
sealed class Param
{
    public int Ordinal; public string Name; public byte Status; public TypeInfo Type; public object Value;
    public bool IsOutput => (Status & 0x01) != 0;
    public bool IsDefault => (Status & 0x02) != 0;
}

/// <summary>Reads the payload of a request.</summary>
sealed class Rd(byte[] d, int pos = 0)
{
    public readonly byte[] D = d; public int P = pos;
    public bool More => P < D.Length;
    public byte U8() => D[P++];
    public int U16() { int v = D[P] | D[P + 1] << 8; P += 2; return v; }
    public int I32() { int v = BitConverter.ToInt32(D, P); P += 4; return v; }
    public byte[] Bytes(int n) { var b = D.AsSpan(P, n).ToArray(); P += n; return b; }
    public string Chars(int n) => Encoding.Unicode.GetString(Bytes(n * 2));
    public string BVarChar() => Chars(U8());
}

/// <summary>Builds a response (a sequence of tokens).</summary>
sealed class Wr
{
    public readonly MemoryStream M = new();
    public void U8(int v) => M.WriteByte((byte)v);
    public void U16(int v) { U8(v); U8(v >> 8); }
    public void I32(int v) => M.Write(BitConverter.GetBytes(v));
    public void I64(long v) => M.Write(BitConverter.GetBytes(v));
    public void Bytes(params byte[] b) => M.Write(b);
    public void BVarChar(string s) { U8(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
    public void UsVarChar(string s) { U16(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }

    void Tok(byte token, Action<Wr> body) { var t = new Wr(); body(t); U8(token); U16((int)t.M.Length); Bytes(t.M.ToArray()); }
    public void Done(byte token, int status, int curCmd, long count) { U8(token); U16(status); U16(curCmd); I64(count); }
    public void Error(int number, int cls, string msg, string proc = "") => Tok(0xAA, t =>
    {
        t.I32(number); t.U8(1); t.U8(cls);
        t.UsVarChar(msg.Length > 4000 ? msg[..4000] : msg); t.BVarChar("sqlstandin"); t.BVarChar(proc.Length > 128 ? proc[..128] : proc); t.I32(1);
    });
    public void EnvChange(int type, string newValue) => Tok(0xE3, t => { t.U8(type); t.BVarChar(newValue); t.BVarChar(""); });
    public void EnvCollation() => Tok(0xE3, t => { t.U8(7); t.U8(5); t.Bytes(Tds.Collation); t.U8(0); });
    public void LoginAck() => Tok(0xAD, t => { t.U8(1); t.Bytes(0x74, 0, 0, 4); t.BVarChar("Microsoft SQL Server"); t.Bytes(16, 0, 0, 0); });

    public void ColMetadata(string[] names, TypeInfo[] types)
    {
        U8(0x81); U16(names.Length);
        for (int i = 0; i < names.Length; i++) { I32(0); U16(0x0009); Tds.WriteTypeInfo(this, types[i]); BVarChar(names[i]); }
    }
    public void Row(TypeInfo[] types, object[] row) { U8(0xD1); for (int i = 0; i < types.Length; i++) Tds.WriteValue(this, types[i], row[i]); }
    public void ReturnValue(Param p, object value)
    {
        U8(0xAC); U16(p.Ordinal); BVarChar(p.Name); U8(1); I32(0); U16(0x0009);
        Tds.WriteTypeInfo(this, p.Type); Tds.WriteValue(this, p.Type, value);
    }
}

static class Tds
{
    /// <summary>
    /// The login's collation change and every character result column carry this one collation,
    /// whatever the PostgreSQL database uses. SQL Server sends the database's and each column's own
    /// collation.
    /// </summary>
    public static readonly byte[] Collation = [0x09, 0x04, 0xD0, 0x00, 0x34]; // SQL_Latin1_General_CP1_CI_AS
    public static readonly Encoding Ansi;
    static readonly DateTime Epoch1900 = new(1900, 1, 1);
    static Tds() { Encoding.RegisterProvider(CodePagesEncodingProvider.Instance); Ansi = Encoding.GetEncoding(1252); }

    /// <summary>Size of a fixed-length type, or -1.</summary>
    public static int FixedLen(byte t) => t switch
    {
        0x1F => 0, 0x30 or 0x32 => 1, 0x34 => 2, 0x38 or 0x3A or 0x3B or 0x7A => 4, 0x7F or 0x3E or 0x3D or 0x3C => 8, _ => -1
    };

    // ---- packets ----
    public static (byte Type, byte[] Data) ReadMessage(Stream s)
    {
        var msg = new MemoryStream(); var h = new byte[8];
        while (true)
        {
            s.ReadExactly(h);
            var body = new byte[(h[2] << 8 | h[3]) - 8];
            s.ReadExactly(body); msg.Write(body);
            if ((h[1] & 0x01) != 0) return (h[0], msg.ToArray()); // end of message; 0x08/0x10 (reset connection) ignored
        }
    }

    public static void Send(Stream s, Wr w, int packetSize)
    {
        var body = w.M.ToArray(); var outp = new MemoryStream(); int max = packetSize - 8, id = 1, off = 0;
        do
        {
            int n = Math.Min(max, body.Length - off); bool last = off + n == body.Length;
            // The SPID field holds the same fixed value in every session, where SQL Server puts
            // each session's own id.
            outp.Write([4, (byte)(last ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0x33, (byte)id++, 0]);
            outp.Write(body, off, n); off += n;
        } while (off < body.Length);
        s.Write(outp.GetBuffer(), 0, (int)outp.Length); s.Flush();
    }

    // ---- TYPE_INFO ----
    public static TypeInfo ReadTypeInfo(Rd r)
    {
        var t = new TypeInfo(r.U8());
        switch (t.Type)
        {
            case var x when FixedLen(x) >= 0: t.MaxLen = FixedLen(x); break;
            case 0x24 or 0x26 or 0x68 or 0x6D or 0x6E or 0x6F: t.MaxLen = r.U8(); break;
            case 0x6A or 0x6C: t.MaxLen = r.U8(); t.Prec = r.U8(); t.Scale = r.U8(); break;
            case 0x28: break;
            case 0x29 or 0x2A or 0x2B: t.Scale = r.U8(); break;
            case 0xA7 or 0xAF or 0xE7 or 0xEF: t.MaxLen = r.U16(); t.Collation = r.Bytes(5); break;
            case 0xA5 or 0xAD: t.MaxLen = r.U16(); break;
            // Any other type, such as xml, sql_variant, text, ntext, image or a user-defined type,
            // makes the whole RPC request fail here, though SQL Server accepts them.
            default: throw new NotSupportedException($"TDS type 0x{t.Type:X2} is not supported by the SQL Server stand-in");
        }
        return t;
    }

    public static void WriteTypeInfo(Wr w, TypeInfo t)
    {
        w.U8(t.Type);
        if (t.IsFixed || t.Type == 0x28) return;
        if (t.Type is 0x29 or 0x2A or 0x2B) { w.U8(t.Scale); return; }
        if (t.IsUShortLen) { w.U16(t.MaxLen); if (t.Type is not (0xA5 or 0xAD)) w.Bytes(t.Collation ?? Collation); return; }
        w.U8(t.MaxLen);
        if (t.Type is 0x6A or 0x6C) { w.U8(t.Prec); w.U8(t.Scale); }
    }

    // ---- values ----
    public static object ReadValue(Rd r, TypeInfo t)
    {
        byte[] b;
        if (t.IsFixed) b = r.Bytes(t.MaxLen);
        else if (t.IsPlp)
        {
            if (BitConverter.ToUInt64(r.D, r.P) == ulong.MaxValue) { r.P += 8; return null; }
            r.P += 8; var ms = new MemoryStream();
            for (int n; (n = r.I32()) != 0;) ms.Write(r.Bytes(n));
            b = ms.ToArray();
        }
        else if (t.IsUShortLen) { int n = r.U16(); if (n == 0xFFFF) return null; b = r.Bytes(n); }
        else { int n = r.U8(); if (n == 0) return null; b = r.Bytes(n); }
        return Decode(t, b);
    }

    static object Decode(TypeInfo t, byte[] b)
    {
        switch (t.Type)
        {
            case 0x1F: return null;
            case 0x32 or 0x68: return b[0] != 0;
            case 0x30 or 0x34 or 0x38 or 0x7F or 0x26:
                return b.Length switch { 1 => (short)b[0], 2 => BitConverter.ToInt16(b), 4 => BitConverter.ToInt32(b), _ => BitConverter.ToInt64(b) };
            case 0x3B or 0x3E or 0x6D: return b.Length == 4 ? BitConverter.ToSingle(b) : BitConverter.ToDouble(b);
            case 0x3C or 0x7A or 0x6E:
                return (b.Length == 4 ? BitConverter.ToInt32(b) : (long)BitConverter.ToInt32(b) << 32 | BitConverter.ToUInt32(b, 4)) / 10000m;
            case 0x3A or 0x3D or 0x6F:
                return b.Length == 4
                    ? Epoch1900.AddDays(BitConverter.ToUInt16(b)).AddMinutes(BitConverter.ToUInt16(b, 2))
                    : Epoch1900.AddDays(BitConverter.ToInt32(b)).AddMilliseconds((int)(BitConverter.ToUInt32(b, 4) / 0.3 + 0.5));
            case 0x28: return DateFrom(b, 0);
            case 0x29: return TimeFrom(b, b.Length, t.Scale);
            case 0x2A: return DateFrom(b, b.Length - 3) + TimeFrom(b, b.Length - 3, t.Scale);
            case 0x2B:
                var utc = DateFrom(b, b.Length - 5) + TimeFrom(b, b.Length - 5, t.Scale);
                return new DateTimeOffset(utc, TimeSpan.Zero).ToOffset(TimeSpan.FromMinutes(BitConverter.ToInt16(b, b.Length - 2)));
            case 0xA7 or 0xAF: return Ansi.GetString(b);
            case 0xE7 or 0xEF: return Encoding.Unicode.GetString(b);
            case 0x24: return new Guid(b);
            case 0x6A or 0x6C:
                var m = new byte[16]; Array.Copy(b, 1, m, 0, Math.Min(16, b.Length - 1));
                return new decimal(BitConverter.ToInt32(m), BitConverter.ToInt32(m, 4), BitConverter.ToInt32(m, 8), b[0] == 0, t.Scale);
            default: return b; // binary
        }
    }
    static DateTime DateFrom(byte[] b, int off) => DateTime.MinValue.AddDays(b[off] | b[off + 1] << 8 | b[off + 2] << 16);
    static TimeSpan TimeFrom(byte[] b, int len, int scale)
    {
        long u = 0; for (int i = len - 1; i >= 0; i--) u = u << 8 | b[i];
        return TimeSpan.FromTicks(u * (long)Math.Pow(10, 7 - scale));
    }

    public static void WriteValue(Wr w, TypeInfo t, object v)
    {
        if (v is DBNull) v = null;
        if (t.IsPlp)
        {
            if (v == null) { w.I64(-1); return; }
            var b = Encode(t, v); w.I64(b.Length);
            if (b.Length > 0) { w.I32(b.Length); w.Bytes(b); }
            w.I32(0);
        }
        else if (t.IsUShortLen) { if (v == null) w.U16(0xFFFF); else { var b = Encode(t, v); w.U16(b.Length); w.Bytes(b); } }
        else if (t.IsFixed) w.Bytes(v == null ? new byte[t.MaxLen] : Encode(t, v));
        else if (v == null) w.U8(0);
        else { var b = Encode(t, v); w.U8(b.Length); w.Bytes(b); }
    }

    static byte[] Encode(TypeInfo t, object v)
    {
        switch (t.Type)
        {
            case 0x32 or 0x68: return [(byte)(Convert.ToBoolean(v) ? 1 : 0)];
            case 0x30 or 0x34 or 0x38 or 0x7F or 0x26:
                long l = Convert.ToInt64(v, CultureInfo.InvariantCulture);
                return t.MaxLen switch { 1 => [(byte)l], 2 => BitConverter.GetBytes((short)l), 4 => BitConverter.GetBytes((int)l), _ => BitConverter.GetBytes(l) };
            case 0x3B or 0x3E or 0x6D:
                return t.MaxLen == 4 ? BitConverter.GetBytes(Convert.ToSingle(v, CultureInfo.InvariantCulture)) : BitConverter.GetBytes(Convert.ToDouble(v, CultureInfo.InvariantCulture));
            case 0x3C or 0x7A or 0x6E:
                long money = (long)Math.Round(Convert.ToDecimal(v, CultureInfo.InvariantCulture) * 10000);
                return t.MaxLen == 4 ? BitConverter.GetBytes((int)money) : [.. BitConverter.GetBytes((int)(money >> 32)), .. BitConverter.GetBytes((uint)money)];
            case 0x3A or 0x3D or 0x6F:
                var dt = ToDateTime(v); int days = (int)(dt.Date - Epoch1900).TotalDays;
                if (t.MaxLen == 4) return [.. BitConverter.GetBytes((ushort)days), .. BitConverter.GetBytes((ushort)Math.Round(dt.TimeOfDay.TotalMinutes))];
                long t300 = (long)Math.Round(dt.TimeOfDay.Ticks * 300 / 1e7);
                if (t300 >= 300L * 86400) { days++; t300 -= 300L * 86400; }
                return [.. BitConverter.GetBytes(days), .. BitConverter.GetBytes((int)t300)];
            case 0x28: return Date3(ToDateTime(v));
            case 0x29: return Time(v is TimeSpan ts ? ts : ToDateTime(v).TimeOfDay, t.Scale);
            case 0x2A: var d2 = ToDateTime(v); return [.. Time(d2.TimeOfDay, t.Scale), .. Date3(d2)];
            case 0x2B:
                var dto = v is DateTimeOffset o ? o : new DateTimeOffset(ToDateTime(v), TimeSpan.Zero);
                return [.. Time(dto.UtcDateTime.TimeOfDay, t.Scale), .. Date3(dto.UtcDateTime), .. BitConverter.GetBytes((short)dto.Offset.TotalMinutes)];
            case 0xA7 or 0xAF or 0xE7 or 0xEF:
                var s = (t.Type is 0xA7 or 0xAF ? Ansi : Encoding.Unicode).GetBytes(ToText(v));
                return t.IsPlp || s.Length <= t.MaxLen ? s : s[..(t.MaxLen & ~(t.Type >= 0xE7 ? 1 : 0))];
            case 0x24: return (v is Guid g ? g : Guid.Parse(ToText(v))).ToByteArray();
            case 0x6A or 0x6C:
                var dec = Math.Round(Convert.ToDecimal(v, CultureInfo.InvariantCulture), Math.Min((int)t.Scale, 28));
                var bits = decimal.GetBits(dec);
                var mag = (new BigInteger((uint)bits[2]) << 64 | new BigInteger((uint)bits[1]) << 32 | (uint)bits[0])
                          * BigInteger.Pow(10, t.Scale - ((bits[3] >> 16) & 0xFF));
                var res = new byte[t.MaxLen]; res[0] = (byte)(bits[3] < 0 ? 0 : 1);
                mag.TryWriteBytes(res.AsSpan(1), out _, isUnsigned: true);
                return res;
            default: return v as byte[] ?? Encoding.UTF8.GetBytes(ToText(v)); // binary
        }
    }
    static byte[] Date3(DateTime d) { int n = (d.Date - DateTime.MinValue).Days; return [(byte)n, (byte)(n >> 8), (byte)(n >> 16)]; }
    static byte[] Time(TimeSpan ts, int scale)
    {
        long u = ts.Ticks / (long)Math.Pow(10, 7 - scale);
        return BitConverter.GetBytes(u)[..(scale <= 2 ? 3 : scale <= 4 ? 4 : 5)];
    }
    static DateTime ToDateTime(object v) => v switch
    {
        DateTime d => d, DateOnly d => d.ToDateTime(TimeOnly.MinValue), DateTimeOffset o => o.DateTime,
        _ => Convert.ToDateTime(v, CultureInfo.InvariantCulture),
    };

    /// <summary>The text of any value, as SQL Server would show it in an nvarchar.</summary>
    public static string ToText(object v) => v switch
    {
        string s => s, bool b => b ? "1" : "0",
        DateTime d => d.ToString(d.TimeOfDay == TimeSpan.Zero ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture),
        IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
        byte[] bytes => "0x" + Convert.ToHexString(bytes),
        IEnumerable e => string.Join(",", e.Cast<object>().Select(ToText)),
        null => "", _ => v.ToString(),
    };

    /// <summary>The column type sent for a PostgreSQL result column of the given .NET type.</summary>
    public static TypeInfo ColumnType(Type c, IEnumerable<object> values)
    {
        // The type is chosen from the .NET type and the values, not from a declared column type.
        // Text up to 4000 characters and any unmapped type go as nvarchar(4000), and longer text
        // as nvarchar(max). Byte arrays go as varbinary(8000), or varbinary(max) if any is longer
        // than 8000 bytes. Decimals go as decimal(38, s), with s the largest scale in the rows, so
        // an empty result gets scale 0. SQL Server reports the declared types.
        if (c == typeof(int)) return new(0x26, 4);
        if (c == typeof(short) || c == typeof(byte) || c == typeof(sbyte)) return new(0x26, 2);
        if (c == typeof(long) || c == typeof(uint)) return new(0x26, 8);
        if (c == typeof(bool)) return new(0x68, 1);
        if (c == typeof(double)) return new(0x6D, 8);
        if (c == typeof(float)) return new(0x6D, 4);
        // PostgreSQL date, timestamp and timestamptz columns all go as 8-byte datetime. Encode
        // rounds the time of day to 1/300 second, where SQL Server would send date, datetime2 or
        // datetimeoffset at their own precision.
        if (c == typeof(DateTime) || c == typeof(DateOnly) || c == typeof(DateTimeOffset)) return new(0x6F, 8);
        if (c == typeof(Guid)) return new(0x24, 16);
        if (c == typeof(decimal))
            return new(0x6A, 17) { Prec = 38, Scale = (byte)Math.Min(38, values.Select(v => v is decimal d ? (int)d.Scale : 0).DefaultIfEmpty(0).Max()) };
        if (c == typeof(byte[])) return new(0xA5, values.Any(v => v is byte[] b && b.Length > 8000) ? 0xFFFF : 8000);
        return new(0xE7, values.Any(v => v != null && ToText(v).Length > 4000) ? 0xFFFF : 8000, Collation);
    }
}
