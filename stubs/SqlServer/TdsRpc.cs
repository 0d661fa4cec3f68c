// A stand-in for Microsoft SQL Server for Serf's development and tests.
// TdsRpc: reads RPC requests (MS-TDS 2.2.6.6). The client sends sp_executesql (procedure id 10)
// for a command with parameters, as Utility.SqlAndMonitor.cs SubmitSqlExecuteScalarWithParameter does;
// a pooled connection may also call sp_reset_connection by name. Parameter values become the
// plain values SQLite binds: null, long, double, string or byte[].

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SerfStubs.SqlServer
{
    public sealed class RpcParameter
    {
        public string Name;      // with its leading @, or "" when sent by position
        public object Value;     // null, long, double, string or byte[]
        public bool IsOutput;
    }

    public sealed class RpcCall
    {
        public string ProcName;  // by name, or the well-known name of the procedure id
        public int ProcId;       // 0 when called by name
        public List<RpcParameter> Parameters = new List<RpcParameter>();
    }

    public static class TdsRpc
    {
        static readonly Dictionary<int, string> ProcIds = new Dictionary<int, string>
        {
            { 1, "sp_cursor" }, { 2, "sp_cursoropen" }, { 3, "sp_cursorprepare" },
            { 4, "sp_cursorexecute" }, { 5, "sp_cursorprepexec" }, { 6, "sp_cursorunprepare" },
            { 7, "sp_cursorfetch" }, { 8, "sp_cursoroption" }, { 9, "sp_cursorclose" },
            { 10, "sp_executesql" }, { 11, "sp_prepare" }, { 12, "sp_execute" },
            { 13, "sp_prepexec" }, { 14, "sp_prepexecrpc" }, { 15, "sp_unprepare" },
        };

        public static List<RpcCall> Parse(byte[] data)
        {
            List<RpcCall> calls = new List<RpcCall>();
            TdsReader r = new TdsReader(data);
            r.SkipAllHeaders();
            while (r.Remaining > 0)
            {
                RpcCall call = new RpcCall();
                ushort nameLen = r.UShort();
                if (nameLen == 0xFFFF)
                {
                    call.ProcId = r.UShort();
                    string known;
                    call.ProcName = ProcIds.TryGetValue(call.ProcId, out known) ? known : "proc#" + call.ProcId;
                }
                else
                {
                    call.ProcName = r.Unicode(nameLen);
                }
                r.UShort();   // option flags (with recompile, no metadata)
                while (r.Remaining > 0)
                {
                    byte next = r.Byte();
                    r.Pos--;
                    // 0x80 (TDS 7.1) or 0xFF (7.2 and later) ends this call and starts the next;
                    // 0xFE (NoExec) does the same.
                    if (next == 0x80 || next == 0xFF || next == 0xFE)
                    {
                        r.Pos++;
                        break;
                    }
                    RpcParameter p = new RpcParameter();
                    p.Name = r.BVarChar();
                    byte status = r.Byte();
                    p.IsOutput = (status & 0x01) != 0;
                    p.Value = ReadTypedValue(r);
                    call.Parameters.Add(p);
                }
                calls.Add(call);
            }
            return calls;
        }

        /// <summary>Reads TYPE_INFO and then the value it describes.</summary>
        static object ReadTypedValue(TdsReader r)
        {
            byte type = r.Byte();
            switch (type)
            {
                // Fixed-length types.
                case Tds.TypeNull: return null;
                case Tds.TypeInt1: return (long)r.Byte();
                case Tds.TypeBit: return (long)(r.Byte() != 0 ? 1 : 0);
                case Tds.TypeInt2: return (long)(short)r.UShort();
                case Tds.TypeInt4: return (long)r.Int();
                case Tds.TypeInt8: return r.Long();
                case Tds.TypeFlt4: return (double)BitConverter.Int32BitsToSingle(r.Int());
                case Tds.TypeFlt8: return BitConverter.Int64BitsToDouble(r.Long());
                case Tds.TypeMoney4: return r.Int() / 10000.0;
                case Tds.TypeMoney: return ReadMoney8(r);
                case Tds.TypeDateTim4: return ReadSmallDateTime(r);
                case Tds.TypeDateTime: return ReadDateTime8(r);

                // Types with a one-byte maximum length and a one-byte value length.
                case Tds.TypeIntN:
                case Tds.TypeBitN:
                case Tds.TypeFltN:
                case Tds.TypeMoneyN:
                case Tds.TypeDateTimeN:
                case Tds.TypeGuid:
                case Tds.TypeChar:
                case Tds.TypeVarChar:
                case Tds.TypeBinary:
                case Tds.TypeVarBinary:
                {
                    r.Byte();   // maximum length
                    int len = r.Byte();
                    if (len == 0 && type != Tds.TypeChar && type != Tds.TypeVarChar
                        && type != Tds.TypeBinary && type != Tds.TypeVarBinary)
                    {
                        return null;
                    }
                    return ReadShortValue(r, type, len);
                }

                case Tds.TypeDecimal:
                case Tds.TypeNumeric:
                case Tds.TypeDecimalN:
                case Tds.TypeNumericN:
                {
                    r.Byte();   // maximum length
                    r.Byte();   // precision
                    byte scale = r.Byte();
                    int len = r.Byte();
                    if (len == 0) return null;
                    byte sign = r.Byte();
                    byte[] mag = r.Bytes(len - 1);
                    decimal d = 0;
                    for (int i = mag.Length - 1; i >= 0; i--) d = d * 256 + mag[i];
                    for (int i = 0; i < scale; i++) d /= 10;
                    if (sign == 0) d = -d;
                    // Decimal and numeric values come back as double, so digits beyond a double's
                    // precision are lost. SQL Server keeps them exact. The money types below are
                    // turned into double in the same way.
                    return (double)d;
                }

                case Tds.TypeDateN:
                {
                    int len = r.Byte();
                    if (len == 0) return null;
                    // A date parameter becomes text here, not a date value as in SQL Server; the
                    // time and date-time kinds below become text as well.
                    return FormatDate(ReadDays3(r));
                }
                case Tds.TypeTimeN:
                {
                    byte scale = r.Byte();
                    int len = r.Byte();
                    if (len == 0) return null;
                    TimeSpan t = ReadTime(r, scale, len);
                    return t.ToString(@"hh\:mm\:ss\.fffffff", CultureInfo.InvariantCulture);
                }
                case Tds.TypeDateTime2N:
                case Tds.TypeDateTimeOffsetN:
                {
                    byte scale = r.Byte();
                    int len = r.Byte();
                    if (len == 0) return null;
                    int timeLen = len - 3 - (type == Tds.TypeDateTimeOffsetN ? 2 : 0);
                    TimeSpan t = ReadTime(r, scale, timeLen);
                    DateTime d = ReadDays3(r).Add(t);
                    if (type == Tds.TypeDateTimeOffsetN)
                    {
                        short offsetMinutes = (short)r.UShort();
                        // The offset is folded into the time and then dropped. SQL Server keeps a
                        // datetimeoffset value together with its offset.
                        d = d.AddMinutes(offsetMinutes);   // UTC on the wire; local time stored
                    }
                    return FormatDateTime(d);
                }

                // Types with a two-byte maximum length (0xFFFF: the (max) types, sent as PLP).
                case Tds.TypeBigVarChar:
                case Tds.TypeBigChar:
                case Tds.TypeNVarChar:
                case Tds.TypeNChar:
                case Tds.TypeBigVarBinary:
                case Tds.TypeBigBinary:
                {
                    ushort maxLen = r.UShort();
                    bool isChar = type == Tds.TypeBigVarChar || type == Tds.TypeBigChar
                                  || type == Tds.TypeNVarChar || type == Tds.TypeNChar;
                    if (isChar) r.Skip(5);   // collation
                    byte[] raw;
                    if (maxLen == 0xFFFF)
                    {
                        raw = r.Plp();
                    }
                    else
                    {
                        ushort len = r.UShort();
                        raw = len == 0xFFFF ? null : r.Bytes(len);
                    }
                    if (raw == null) return null;
                    if (type == Tds.TypeNVarChar || type == Tds.TypeNChar) return Encoding.Unicode.GetString(raw);
                    // The collation skipped above is never consulted: non-Unicode text is decoded
                    // as code page 1252. SQL Server decodes it with the code page of the collation
                    // the client sent.
                    if (isChar) return Tds.Latin1252.GetString(raw);
                    return raw;
                }

                // Types with a four-byte maximum length.
                case Tds.TypeText:
                case Tds.TypeNText:
                case Tds.TypeImage:
                {
                    r.Int();   // maximum length
                    if (type != Tds.TypeImage) r.Skip(5);   // collation
                    int len = r.Int();
                    if (len == -1) return null;
                    byte[] raw = r.Bytes(len);
                    if (type == Tds.TypeNText) return Encoding.Unicode.GetString(raw);
                    if (type == Tds.TypeText) return Tds.Latin1252.GetString(raw);
                    return raw;
                }

                case Tds.TypeXml:
                {
                    byte schemaPresent = r.Byte();
                    if (schemaPresent != 0)
                    {
                        r.BVarChar();
                        r.BVarChar();
                        r.Unicode(r.UShort());
                    }
                    byte[] raw = r.Plp();
                    return raw == null ? null : Encoding.Unicode.GetString(raw);
                }

                default:
                    // Parameter types that SQL Server accepts, such as sql_variant, user-defined
                    // types and table-valued parameters, make the whole request fail here.
                    throw new TdsProtocolException("parameter type 0x" + type.ToString("X2") + " is not supported by the stand-in");
            }
        }

        static object ReadShortValue(TdsReader r, byte type, int len)
        {
            switch (type)
            {
                case Tds.TypeIntN:
                    switch (len)
                    {
                        case 1: return (long)r.Byte();
                        case 2: return (long)(short)r.UShort();
                        case 4: return (long)r.Int();
                        default: return r.Long();
                    }
                case Tds.TypeBitN:
                    return (long)(r.Byte() != 0 ? 1 : 0);
                case Tds.TypeFltN:
                    return len == 4 ? (double)BitConverter.Int32BitsToSingle(r.Int()) : BitConverter.Int64BitsToDouble(r.Long());
                case Tds.TypeMoneyN:
                    return len == 4 ? r.Int() / 10000.0 : ReadMoney8(r);
                case Tds.TypeDateTimeN:
                    return len == 4 ? ReadSmallDateTime(r) : ReadDateTime8(r);
                case Tds.TypeGuid:
                    // A uniqueidentifier becomes upper-case text rather than a GUID value as in
                    // SQL Server.
                    return new Guid(r.Bytes(16)).ToString().ToUpperInvariant();
                case Tds.TypeChar:
                case Tds.TypeVarChar:
                    return Tds.Latin1252.GetString(r.Bytes(len));
                default:
                    return r.Bytes(len);
            }
        }

        static double ReadMoney8(TdsReader r)
        {
            long hi = r.Int();
            long lo = r.UInt();
            return ((hi << 32) | lo) / 10000.0;
        }

        static readonly DateTime Epoch1900 = new DateTime(1900, 1, 1);

        static string ReadDateTime8(TdsReader r)
        {
            int days = r.Int();
            uint ticks300 = r.UInt();
            return FormatDateTime(Epoch1900.AddDays(days).AddMilliseconds(Math.Round(ticks300 * 10 / 3.0)));
        }

        static string ReadSmallDateTime(TdsReader r)
        {
            int days = r.UShort();
            int minutes = r.UShort();
            return FormatDateTime(Epoch1900.AddDays(days).AddMinutes(minutes));
        }

        static DateTime ReadDays3(TdsReader r)
        {
            int days = r.Byte() | (r.Byte() << 8) | (r.Byte() << 16);
            return DateTime.MinValue.AddDays(days);
        }

        static TimeSpan ReadTime(TdsReader r, byte scale, int len)
        {
            long units = 0;
            for (int i = 0; i < len; i++) units |= (long)r.Byte() << (8 * i);
            for (int i = scale; i < 7; i++) units *= 10;
            return new TimeSpan(units);
        }

        /// <summary>The text form in which the stand-in stores dates: it sorts and compares as
        /// the dates do, and SqlExecutor reads it back for datetime columns.</summary>
        public static string FormatDateTime(DateTime d)
        {
            return d.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
        }

        static string FormatDate(DateTime d)
        {
            return d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }
    }
}
