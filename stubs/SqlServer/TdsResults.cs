// A stand-in for Microsoft SQL Server for Serf's development and tests.
// TdsResults: COLMETADATA and ROW tokens for the column kinds that SqlExecutor chooses:
// int/smallint/tinyint/bigint as INTN, bit as BITN, float as FLTN, datetime as DATETIMN
// (or, for NOT NULL columns, the fixed types INT4, INT2, INT1, INT8, BIT, FLT8, DATETIME),
// varchar as BIGVARCHAR (code page 1252), nvarchar as NVARCHAR, varbinary as BIGVARBINARY;
// the (max) lengths go as PLP.

using System;
using System.Text;

namespace SerfStubs.SqlServer
{
    public static class TdsResults
    {
        public static void WriteColumns(TdsWriter w, ResultColumn[] cols)
        {
            w.Byte(Tds.TokenColMetadata);
            w.UShort(cols.Length);
            foreach (ResultColumn c in cols)
            {
                w.Int(0);                          // user type
                w.UShort(c.Nullable ? 0x0001 : 0x0000);
                // A NOT NULL column of a fixed-size kind goes as the fixed type (INT4 and so
                // on, without a length byte), as SQL Server sends it: the client takes a
                // column that is not nullable to be of the fixed type.
                bool fixedType = !c.Nullable && FixedType(c.Kind) != 0;
                switch (c.Kind)
                {
                    case ColumnKind.TinyInt:
                    case ColumnKind.SmallInt:
                    case ColumnKind.Int:
                    case ColumnKind.BigInt:
                    case ColumnKind.Bit:
                    case ColumnKind.Float:
                    case ColumnKind.DateTime:
                        if (fixedType)
                        {
                            w.Byte(FixedType(c.Kind));
                        }
                        else
                        {
                            w.Byte(NullableType(c.Kind));
                            w.Byte((byte)FixedSize(c.Kind));
                        }
                        break;
                    case ColumnKind.VarChar:
                        w.Byte(Tds.TypeBigVarChar);
                        w.UShort(c.MaxLength == -1 ? 0xFFFF : c.MaxLength);
                        // Each varchar and nvarchar column is described with Tds.Collation, and
                        // its values are encoded with Tds.Latin1252 in the row. SQL Server instead
                        // sends each column's own collation and encodes the text in that
                        // collation's code page.
                        w.Bytes(Tds.Collation);
                        break;
                    case ColumnKind.NVarChar:
                        w.Byte(Tds.TypeNVarChar);
                        w.UShort(c.MaxLength == -1 ? 0xFFFF : c.MaxLength);
                        w.Bytes(Tds.Collation);
                        break;
                    case ColumnKind.VarBinary:
                        w.Byte(Tds.TypeBigVarBinary);
                        w.UShort(c.MaxLength == -1 ? 0xFFFF : c.MaxLength);
                        break;
                }
                w.BVarChar(c.Name);
            }
        }

        static readonly DateTime Epoch1900 = new DateTime(1900, 1, 1);

        public static void WriteRow(TdsWriter w, ResultColumn[] cols, object[] row)
        {
            w.Byte(Tds.TokenRow);
            for (int i = 0; i < cols.Length; i++)
            {
                ResultColumn c = cols[i];
                object v = row[i];
                if (!c.Nullable && FixedType(c.Kind) != 0)
                {
                    if (v == null) throw new InvalidOperationException("NULL in NOT NULL column " + c.Name);
                    WriteFixed(w, c.Kind, v);
                    continue;
                }
                if (FixedType(c.Kind) != 0)
                {
                    if (v == null)
                    {
                        w.Byte(0);
                    }
                    else
                    {
                        w.Byte((byte)FixedSize(c.Kind));
                        WriteFixed(w, c.Kind, v);
                    }
                    continue;
                }
                switch (c.Kind)
                {
                    case ColumnKind.VarChar:
                        WriteBytes(w, c, v == null ? null : Tds.Latin1252.GetBytes((string)v));
                        break;
                    case ColumnKind.NVarChar:
                        WriteBytes(w, c, v == null ? null : Encoding.Unicode.GetBytes((string)v));
                        break;
                    case ColumnKind.VarBinary:
                        WriteBytes(w, c, (byte[])v);
                        break;
                }
            }
        }

        static byte FixedType(ColumnKind k)
        {
            switch (k)
            {
                case ColumnKind.TinyInt: return Tds.TypeInt1;
                case ColumnKind.SmallInt: return Tds.TypeInt2;
                case ColumnKind.Int: return Tds.TypeInt4;
                case ColumnKind.BigInt: return Tds.TypeInt8;
                case ColumnKind.Bit: return Tds.TypeBit;
                case ColumnKind.Float: return Tds.TypeFlt8;
                case ColumnKind.DateTime: return Tds.TypeDateTime;
                default: return 0;
            }
        }

        static byte NullableType(ColumnKind k)
        {
            switch (k)
            {
                case ColumnKind.Bit: return Tds.TypeBitN;
                case ColumnKind.Float: return Tds.TypeFltN;
                case ColumnKind.DateTime: return Tds.TypeDateTimeN;
                default: return Tds.TypeIntN;
            }
        }

        static int FixedSize(ColumnKind k)
        {
            switch (k)
            {
                case ColumnKind.TinyInt: case ColumnKind.Bit: return 1;
                case ColumnKind.SmallInt: return 2;
                case ColumnKind.Int: return 4;
                default: return 8;
            }
        }

        static void WriteFixed(TdsWriter w, ColumnKind k, object v)
        {
            switch (k)
            {
                case ColumnKind.TinyInt: w.Byte((byte)v); break;
                case ColumnKind.SmallInt: w.UShort((short)v); break;
                case ColumnKind.Int: w.Int((int)v); break;
                case ColumnKind.BigInt: w.Long((long)v); break;
                case ColumnKind.Bit: w.Byte((bool)v ? (byte)1 : (byte)0); break;
                case ColumnKind.Float: w.Double((double)v); break;
                case ColumnKind.DateTime:
                {
                    DateTime d = (DateTime)v;
                    int days = (d.Date - Epoch1900).Days;
                    long ticks = (long)Math.Round(d.TimeOfDay.Ticks / (TimeSpan.TicksPerSecond / 300.0));
                    if (ticks >= 300L * 86400)
                    {
                        days++;
                        ticks = 0;
                    }
                    w.Int(days);
                    w.UInt((uint)ticks);
                    break;
                }
            }
        }

        static void WriteBytes(TdsWriter w, ResultColumn c, byte[] data)
        {
            if (c.MaxLength == -1)
            {
                w.Plp(data);
                return;
            }
            if (data == null)
            {
                w.UShort(0xFFFF);
                return;
            }
            w.UShort(data.Length);
            w.Bytes(data);
        }
    }
}
