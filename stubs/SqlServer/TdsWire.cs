// A stand-in for Microsoft SQL Server for Serf's development and tests.
// TdsWire: the byte level of TDS 7.4 (MS-TDS): packets, the tokens the stand-in sends
// (COLMETADATA, ROW, DONE, DONEPROC, DONEINPROC, RETURNSTATUS, ENVCHANGE, LOGINACK, ERROR, INFO)
// and a reader for the client's messages (PRELOGIN, LOGIN7, SQL batch, RPC parameters).

using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace SerfStubs.SqlServer
{
    public static class Tds
    {
        // Packet types.
        public const byte PacketSqlBatch = 0x01;
        public const byte PacketRpc = 0x03;
        public const byte PacketReply = 0x04;
        public const byte PacketAttention = 0x06;
        public const byte PacketBulkLoad = 0x07;
        public const byte PacketTransactionManager = 0x0E;
        public const byte PacketLogin7 = 0x10;
        public const byte PacketSspi = 0x11;
        public const byte PacketPrelogin = 0x12;

        // Packet status bits.
        public const byte StatusEom = 0x01;
        public const byte StatusIgnore = 0x02;
        public const byte StatusResetConnection = 0x08;
        public const byte StatusResetConnectionSkipTran = 0x10;

        // Tokens.
        public const byte TokenColMetadata = 0x81;
        public const byte TokenRow = 0xD1;
        public const byte TokenDone = 0xFD;
        public const byte TokenDoneProc = 0xFE;
        public const byte TokenDoneInProc = 0xFF;
        public const byte TokenReturnStatus = 0x79;
        public const byte TokenEnvChange = 0xE3;
        public const byte TokenLoginAck = 0xAD;
        public const byte TokenError = 0xAA;
        public const byte TokenInfo = 0xAB;

        // DONE status bits.
        public const ushort DoneFinal = 0x0000;
        public const ushort DoneMore = 0x0001;
        public const ushort DoneError = 0x0002;
        public const ushort DoneCount = 0x0010;
        public const ushort DoneAttention = 0x0020;

        // DONE CurCmd values.
        public const ushort CmdSelect = 0xC1;
        public const ushort CmdInsert = 0xC3;
        public const ushort CmdDelete = 0xC4;
        public const ushort CmdUpdate = 0xC5;

        // Data types.
        public const byte TypeNull = 0x1F;
        public const byte TypeInt1 = 0x30;
        public const byte TypeBit = 0x32;
        public const byte TypeInt2 = 0x34;
        public const byte TypeInt4 = 0x38;
        public const byte TypeDateTim4 = 0x3A;
        public const byte TypeFlt4 = 0x3B;
        public const byte TypeMoney = 0x3C;
        public const byte TypeDateTime = 0x3D;
        public const byte TypeFlt8 = 0x3E;
        public const byte TypeMoney4 = 0x7A;
        public const byte TypeInt8 = 0x7F;
        public const byte TypeGuid = 0x24;
        public const byte TypeIntN = 0x26;
        public const byte TypeDecimal = 0x37;
        public const byte TypeNumeric = 0x3F;
        public const byte TypeBitN = 0x68;
        public const byte TypeDecimalN = 0x6A;
        public const byte TypeNumericN = 0x6C;
        public const byte TypeFltN = 0x6D;
        public const byte TypeMoneyN = 0x6E;
        public const byte TypeDateTimeN = 0x6F;
        public const byte TypeDateN = 0x28;
        public const byte TypeTimeN = 0x29;
        public const byte TypeDateTime2N = 0x2A;
        public const byte TypeDateTimeOffsetN = 0x2B;
        public const byte TypeChar = 0x2F;
        public const byte TypeVarChar = 0x27;
        public const byte TypeBinary = 0x2D;
        public const byte TypeVarBinary = 0x25;
        public const byte TypeBigVarBinary = 0xA5;
        public const byte TypeBigVarChar = 0xA7;
        public const byte TypeBigBinary = 0xAD;
        public const byte TypeBigChar = 0xAF;
        public const byte TypeNVarChar = 0xE7;
        public const byte TypeNChar = 0xEF;
        public const byte TypeText = 0x23;
        public const byte TypeNText = 0x63;
        public const byte TypeImage = 0x22;
        public const byte TypeXml = 0xF1;

        // SQL_Latin1_General_CP1_CI_AS: LCID 1033, ignore case, kana and width; sort id 52
        // (code page 1252). Sent in the login's ENVCHANGE and with every character column.
        public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        public static readonly Encoding Latin1252;

        static Tds()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            Latin1252 = Encoding.GetEncoding(1252);
        }
    }

    /// <summary>One client message: the packets of one request put together.</summary>
    public sealed class TdsMessage
    {
        public byte Type;
        public byte Status;   // status of the first packet (carries the reset-connection bits)
        public byte[] Data;
    }

    /// <summary>Builds a token stream in memory.</summary>
    public sealed class TdsWriter
    {
        readonly MemoryStream ms = new MemoryStream();

        public byte[] ToArray() { return ms.ToArray(); }
        public long Length { get { return ms.Length; } }

        public void Byte(byte b) { ms.WriteByte(b); }
        public void Bytes(byte[] b) { ms.Write(b, 0, b.Length); }
        public void UShort(int v) { ms.WriteByte((byte)v); ms.WriteByte((byte)(v >> 8)); }
        public void UShortBE(int v) { ms.WriteByte((byte)(v >> 8)); ms.WriteByte((byte)v); }
        public void Int(int v) { UShort(v & 0xFFFF); UShort((v >> 16) & 0xFFFF); }
        public void UInt(uint v) { Int(unchecked((int)v)); }
        public void Long(long v) { Int((int)(v & 0xFFFFFFFF)); Int((int)(v >> 32)); }
        public void Double(double v) { Long(BitConverter.DoubleToInt64Bits(v)); }

        /// <summary>B_VARCHAR: a byte count of characters, then UTF-16.</summary>
        public void BVarChar(string s)
        {
            s = s ?? "";
            if (s.Length > 255) s = s.Substring(0, 255);
            Byte((byte)s.Length);
            Bytes(Encoding.Unicode.GetBytes(s));
        }

        /// <summary>US_VARCHAR: a ushort count of characters, then UTF-16.</summary>
        public void UsVarChar(string s)
        {
            s = s ?? "";
            if (s.Length > 65535) s = s.Substring(0, 65535);
            UShort(s.Length);
            Bytes(Encoding.Unicode.GetBytes(s));
        }

        /// <summary>A token whose body starts with its ushort length.</summary>
        public void LengthPrefixedToken(byte token, Action<TdsWriter> body)
        {
            TdsWriter inner = new TdsWriter();
            body(inner);
            byte[] b = inner.ToArray();
            Byte(token);
            UShort(b.Length);
            Bytes(b);
        }

        public void EnvChange(byte type, string newValue, string oldValue)
        {
            LengthPrefixedToken(Tds.TokenEnvChange, w =>
            {
                w.Byte(type);
                w.BVarChar(newValue);
                w.BVarChar(oldValue);
            });
        }

        public void EnvChangeBytes(byte type, byte[] newValue, byte[] oldValue)
        {
            LengthPrefixedToken(Tds.TokenEnvChange, w =>
            {
                w.Byte(type);
                w.Byte((byte)newValue.Length);
                w.Bytes(newValue);
                w.Byte((byte)oldValue.Length);
                w.Bytes(oldValue);
            });
        }

        /// <summary>ERROR (class 11 and up raises SqlException in the client) or INFO.</summary>
        public void Message(bool isError, int number, byte state, byte severity, string text, string server)
        {
            LengthPrefixedToken(isError ? Tds.TokenError : Tds.TokenInfo, w =>
            {
                w.Int(number);
                w.Byte(state);
                w.Byte(severity);
                w.UsVarChar(text);
                w.BVarChar(server);
                w.BVarChar("");
                w.Int(1);   // line number
            });
        }

        public void Done(byte token, ushort status, ushort curCmd, long rowCount)
        {
            Byte(token);
            UShort(status);
            UShort(curCmd);
            Long(rowCount);
        }

        public void ReturnStatus(int value)
        {
            Byte(Tds.TokenReturnStatus);
            Int(value);
        }

        /// <summary>PLP (partially length-prefixed) value for the (max) types.</summary>
        public void Plp(byte[] data)
        {
            if (data == null)
            {
                Long(-1);   // 0xFFFFFFFFFFFFFFFF: NULL
                return;
            }
            Long(data.Length);
            if (data.Length > 0)
            {
                Int(data.Length);
                Bytes(data);
            }
            Int(0);   // terminator
        }
    }

    /// <summary>Reads little-endian values from a client message.</summary>
    public sealed class TdsReader
    {
        readonly byte[] b;
        public int Pos;

        public TdsReader(byte[] data, int pos = 0) { b = data; Pos = pos; }

        public int Remaining { get { return b.Length - Pos; } }

        void Need(int n)
        {
            if (Pos + n > b.Length) throw new TdsProtocolException("message ends too soon");
        }

        public byte Byte() { Need(1); return b[Pos++]; }
        public ushort UShort() { Need(2); ushort v = (ushort)(b[Pos] | (b[Pos + 1] << 8)); Pos += 2; return v; }
        public ushort UShortBE() { Need(2); ushort v = (ushort)((b[Pos] << 8) | b[Pos + 1]); Pos += 2; return v; }
        public int Int() { Need(4); int v = BitConverter.ToInt32(b, Pos); Pos += 4; return v; }
        public uint UInt() { return unchecked((uint)Int()); }
        public long Long() { Need(8); long v = BitConverter.ToInt64(b, Pos); Pos += 8; return v; }
        public byte[] Bytes(int n) { Need(n); byte[] r = new byte[n]; Array.Copy(b, Pos, r, 0, n); Pos += n; return r; }
        public void Skip(int n) { Need(n); Pos += n; }

        public string Unicode(int chars)
        {
            Need(chars * 2);
            string s = Encoding.Unicode.GetString(b, Pos, chars * 2);
            Pos += chars * 2;
            return s;
        }

        public string BVarChar() { return Unicode(Byte()); }

        /// <summary>Reads a PLP value: null for PLP NULL.</summary>
        public byte[] Plp()
        {
            ulong total = unchecked((ulong)Long());
            if (total == 0xFFFFFFFFFFFFFFFF) return null;
            MemoryStream ms = new MemoryStream();
            while (true)
            {
                uint chunk = UInt();
                if (chunk == 0) break;
                ms.Write(Bytes((int)chunk), 0, (int)chunk);
            }
            return ms.ToArray();
        }

        /// <summary>Skips ALL_HEADERS (TDS 7.2 and later) at the start of a batch or RPC.</summary>
        public void SkipAllHeaders()
        {
            if (Remaining < 4) return;
            int total = BitConverter.ToInt32(b, Pos);
            // ALL_HEADERS is present when its total length fits: at least 4 and no larger than
            // the message. A batch without it starts with text, whose first 4 bytes give a
            // larger number or one that does not fit.
            if (total >= 4 && total <= Remaining && total < 0x10000)
            {
                Pos += total;
            }
        }
    }

    public sealed class TdsProtocolException : Exception
    {
        public TdsProtocolException(string message) : base(message) { }
    }
}
