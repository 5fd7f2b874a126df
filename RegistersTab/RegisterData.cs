/*
 * Holds register definitions and their editable grid state in nested dictionaries, keyed first by
 * book, then by page, then by row. AddBookPageData creates book and page entries on demand and
 * stores a RowData and a GridViewData under the same row key in a Page, so a page's Data and
 * GvData maps share keys. The guarded getters walk the nesting and return null or 0 when a key is
 * absent, while SetBit, GetBit and SetBits index straight in and need the row to exist. A
 * GridViewData's byte value, hex text and text colours are recomputed from its eight BitData
 * characters on every read. They are compared with defaults captured at construction so that
 * changed values show in red.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace ControlConsole
{
    internal class RegisterData
    {
        /// <summary>
        /// Public and mutable, so callers can add or remove books directly without going through
        /// AddBookPageData.
        /// </summary>
        public Dictionary< int, Book > BookData;

        public RegisterData()
        {
            BookData = new Dictionary< int, Book >();
        }

        /// <summary>
        /// Counts the GridViewData rows stored on one page, not pages. Returns 0 when the book or
        /// page is absent, so a missing page and an empty page look the same.
        /// </summary>
        public int GetPageCount( int book, int page )
        {
            if( BookData.ContainsKey( book ) )
            {
                if( BookData[ book ].PageData.ContainsKey( page ) )
                {
                    return BookData[ book ].PageData[ page ].GvData.Count;
                }
            }
            return 0;
        }

        /// <summary>
        /// Creates the book and page entries when they are absent, then files the row in both Page
        /// maps. An existing row key is left as it is, because AddRowData and AddGridViewData skip
        /// keys already present: a second call for row 3 keeps the first RowData and GridViewData.
        /// </summary>
        public void AddBookPageData( int book, int page, int row, RowData rowData, GridViewData gridData )
        {
            if( BookData.ContainsKey( book ) )
            {
                if( BookData[ book ].PageData.ContainsKey( page ) )
                {
                    BookData[book].PageData[page].AddRowData(row, rowData);
                    BookData[book].PageData[page].AddGridViewData( row, gridData );
                }
                else
                {
                    BookData[ book ].PageData.Add( page, new Page() );
                    BookData[ book ].PageData[ page ].AddRowData( row, rowData );
                    BookData[ book ].PageData[ page ].AddGridViewData( row, gridData );
                }
            }
            else
            {
                // A new book is always given the requested page, so this method never adds an
                // empty book.
                BookData.Add( book, new Book() );
                BookData[ book ].PageData.Add( page, new Page() );
                BookData[ book ].PageData[ page ].AddRowData( row, rowData );
                BookData[ book ].PageData[ page ].AddGridViewData( row, gridData );
            }
        }

        /// <summary>
        /// Returns null when the book, page or row is missing, so callers must check the result
        /// before dereferencing it.
        /// </summary>
        public GridViewData GetGridViewData( int book, int page, int row )
        {
            if( BookData.ContainsKey( book ) )
            {
                if( BookData[ book ].PageData.ContainsKey( page ) )
                {
                    if( BookData[ book ].PageData[ page ].GvData.ContainsKey( row ) )
                    {
                        return BookData[ book ].PageData[ page ].GvData[ row ];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Reads the RowData map, not GvData. It returns the stored array itself, so a caller that
        /// writes into it changes the row. Returns null on a missing key.
        /// </summary>
        public char[] GetWriteBits( int book, int page, int row )
        {
            if( BookData.ContainsKey( book ) )
            {
                if( BookData[ book ].PageData.ContainsKey( page ) )
                {
                    if( BookData[ book ].PageData[ page ].Data.ContainsKey( row ) )
                    {
                        return BookData[ book ].PageData[ page ].Data[ row ].WriteBits;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// No existence checks: a missing book, page or row throws KeyNotFoundException. Bits 1 to
        /// 7 select that BitData, and every other number, including 0, 8 or -1, falls through to
        /// Bit0.
        /// </summary>
        public void SetBit( int book, int page, int row, int bit, char value )
        {
            switch( bit )
            {
                case 7:
                    BookData[ book ].PageData[ page ].GvData[ row ].Bit7.BitValue = value;
                    break;

                case 6:
                    BookData[ book ].PageData[ page ].GvData[ row ].Bit6.BitValue = value;
                    break;

                case 5:
                    BookData[ book ].PageData[ page ].GvData[ row ].Bit5.BitValue = value;
                    break;

                case 4:
                    BookData[ book ].PageData[ page ].GvData[ row ].Bit4.BitValue = value;
                    break;

                case 3:
                    BookData[ book ].PageData[ page ].GvData[ row ].Bit3.BitValue = value;
                    break;

                case 2:
                    BookData[ book ].PageData[ page ].GvData[ row ].Bit2.BitValue = value;
                    break;

                case 1:
                    BookData[ book ].PageData[ page ].GvData[ row ].Bit1.BitValue = value;
                    break;

                default:
                    BookData[ book ].PageData[ page ].GvData[ row ].Bit0.BitValue = value;
                    break;
            }
        }

        /// <summary>
        /// Uses the same bit selection as SetBit, with the same fall-through to Bit0 and the same
        /// need for the row to exist.
        /// </summary>
        public char GetBit( int book, int page, int row, int bit )
        {
            switch( bit )
            {
                case 7:
                    return BookData[ book ].PageData[ page ].GvData[ row ].Bit7.BitValue;

                case 6:
                    return BookData[ book ].PageData[ page ].GvData[ row ].Bit6.BitValue;

                case 5:
                    return BookData[ book ].PageData[ page ].GvData[ row ].Bit5.BitValue;

                case 4:
                    return BookData[ book ].PageData[ page ].GvData[ row ].Bit4.BitValue;

                case 3:
                    return BookData[ book ].PageData[ page ].GvData[ row ].Bit3.BitValue;

                case 2:
                    return BookData[ book ].PageData[ page ].GvData[ row ].Bit2.BitValue;

                case 1:
                    return BookData[ book ].PageData[ page ].GvData[ row ].Bit1.BitValue;

                default:
                    return BookData[ book ].PageData[ page ].GvData[ row ].Bit0.BitValue;
            }
        }

        /// <summary>
        /// IntValue is rebuilt from the row's eight bit characters, so the result reflects current
        /// edits. A missing row and a row whose bits are all '0' both give 0.
        /// </summary>
        public byte GetIntValue( int book, int page, int row )
        {
            if( BookData.ContainsKey( book ) )
            {
                if( BookData[ book ].PageData.ContainsKey( page ) )
                {
                    if( BookData[ book ].PageData[ page ].GvData.ContainsKey( row ) )
                    {
                        return BookData[ book ].PageData[ page ].GvData[ row ].IntValue;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns the RowData's TasPage field, which is separate from the page key used for the
        /// lookup. Returns 0 when the row is absent.
        /// </summary>
        public int GetPage( int book, int page, int row )
        {
            if( BookData.ContainsKey( book ) )
            {
                if( BookData[ book ].PageData.ContainsKey( page ) )
                {
                    if( BookData[ book ].PageData[ page ].Data.ContainsKey( row ) )
                    {
                        return BookData[ book ].PageData[ page ].Data[ row ].TasPage;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Uses the same lookup pattern as GetPage. A 0 for a missing entry cannot be told apart
        /// from a stored ByteNumber of 0.
        /// </summary>
        public int GetByteNumber( int book, int page, int row )
        {
            if( BookData.ContainsKey( book ) )
            {
                if( BookData[ book ].PageData.ContainsKey( page ) )
                {
                    if( BookData[ book ].PageData[ page ].Data.ContainsKey( row ) )
                    {
                        return BookData[ book ].PageData[ page ].Data[ row ].ByteNumber;
                    }
                }
            }
            return 0;
        }

        public int GetByteCount( int book, int page, int row )
        {
            if( BookData.ContainsKey( book ) )
            {
                if( BookData[ book ].PageData.ContainsKey( page ) )
                {
                    if( BookData[ book ].PageData[ page ].Data.ContainsKey( row ) )
                    {
                        return BookData[ book ].PageData[ page ].Data[ row ].ByteCount;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns the int Address from RowData. The GridViewData keeps its own string Address,
        /// which this method does not read.
        /// </summary>
        public int GetAddress( int book, int page, int row )
        {
            if( BookData.ContainsKey( book ) )
            {
                if( BookData[ book ].PageData.ContainsKey( page ) )
                {
                    if( BookData[ book ].PageData[ page ].Data.ContainsKey( row ) )
                    {
                        return BookData[ book ].PageData[ page ].Data[ row ].Address;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// value is read most-significant bit first: value[0] goes to Bit7 and value[7] to Bit0, so
        /// the chars of "10000001" set Bit7 and Bit0. With fewer than eight elements an
        /// IndexOutOfRangeException is thrown after the earlier bits are already written. Extra
        /// elements are ignored, and the row must exist, as for SetBit.
        /// </summary>
        public void SetBits( int book, int page, int row, char[] value )
        {
            BookData[ book ].PageData[ page ].GvData[ row ].Bit7.BitValue = value[ 0 ];
            BookData[ book ].PageData[ page ].GvData[ row ].Bit6.BitValue = value[ 1 ];
            BookData[ book ].PageData[ page ].GvData[ row ].Bit5.BitValue = value[ 2 ];
            BookData[ book ].PageData[ page ].GvData[ row ].Bit4.BitValue = value[ 3 ];
            BookData[ book ].PageData[ page ].GvData[ row ].Bit3.BitValue = value[ 4 ];
            BookData[ book ].PageData[ page ].GvData[ row ].Bit2.BitValue = value[ 5 ];
            BookData[ book ].PageData[ page ].GvData[ row ].Bit1.BitValue = value[ 6 ];
            BookData[ book ].PageData[ page ].GvData[ row ].Bit0.BitValue = value[ 7 ];
        }
    }

    internal class Book
    {
        public Dictionary< int, Page > PageData;

        public Book()
        {
            PageData = new Dictionary< int, Page >();
        }
    }

    /// <summary>
    /// Keeps row definitions and grid rows in two maps that AddBookPageData fills with the same row
    /// keys. The helper getters below read only Data.
    /// </summary>
    internal class Page
    {
        public Dictionary< int, RowData > Data;
        public Dictionary< int, GridViewData > GvData;

        public Page()
        {
            Data = new Dictionary< int, RowData >();
            GvData = new Dictionary< int, GridViewData >();
        }

        /// <summary>
        /// The first insert wins: adding a row key that already exists is ignored rather than
        /// replacing the entry.
        /// </summary>
        public void AddRowData( int row, RowData dataRow )
        {
            if( !Data.ContainsKey( row ) )
            {
                Data.Add( row, dataRow );
            }
        }

        /// <summary>
        /// Returns the stored array itself rather than a copy, or null when the row is absent; the
        /// next two getters behave the same way.
        /// </summary>
        public char[] GetValueBits( int row )
        {
            if( Data.ContainsKey( row ) )
            {
                return Data[ row ].ValueBits;
            }
            else
            {
                return null;
            }
        }

        public char[] GetReadBits( int row )
        {
            if( Data.ContainsKey( row ) )
            {
                return Data[ row ].ReadBits;
            }
            else
            {
                return null;
            }
        }

        public char[] GetIgnoreBits( int row )
        {
            if( Data.ContainsKey( row ) )
            {
                return Data[ row ].IgnoreBits;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// A 0 for a missing row is indistinguishable from a stored default of 0.
        /// </summary>
        public byte GetDefaultValue( int row )
        {
            if( Data.ContainsKey( row ) )
            {
                return Data[ row ].DefaultValue;
            }
            else
            {
                return 0;
            }
        }

        public void AddGridViewData( int row, GridViewData dataGv )
        {
            if( !GvData.ContainsKey( row ) )
            {
                GvData.Add( row, dataGv );
            }
        }

        /// <summary>
        /// Gives the same count that RegisterData.GetPageCount returns for this page.
        /// </summary>
        public int GetGridViewDataCount()
        {
            return GvData.Count;
        }
    }


    /// <summary>
    /// Plain holder for one row's definition. The parameterless constructor leaves every field at
    /// its default, with the arrays null.
    /// </summary>
    internal class RowData
    {
        public int Address;
        public char[] ValueBits;
        public char[] ReadBits;
        public char[] WriteBits;
        public char[] IgnoreBits;
        public int ByteNumber;
        public int ByteCount;
        public int TasPage;
        public byte DefaultValue;

        public RowData()
        {
        }

        public RowData( int address, char[] value, char[] read, char[] write, char[] ignore, int byteNumber, int byteCount, int page, byte defaultValue )
        {
            Address = address;
            ValueBits = value;
            ReadBits = read;
            WriteBits = write;
            IgnoreBits = ignore;
            ByteNumber = byteNumber;
            ByteCount = byteCount;
            // The page argument is stored as TasPage, separately from the page key the row is
            // filed under.
            TasPage = page;
            DefaultValue = defaultValue;
        }
    }


    /// <summary>
    /// One grid row. The current value lives only in the eight BitData objects, and IntValue,
    /// HexValue and the colour properties derive from them each time they are read.
    /// </summary>
    internal class GridViewData
    {
        public string Address;
        public string Name;
        public byte DefaultIntValue;
        public string DefaultHexValue;
        public BitData Bit7;
        public BitData Bit6;
        public BitData Bit5;
        public BitData Bit4;
        public BitData Bit3;
        public BitData Bit2;
        public BitData Bit1;
        public BitData Bit0;
        public int ByteNumber;
        public int Span;
        public Brush Background;
        public Brush Foreground;

        public byte IntValue
        {
            // Parses Binary in base 2. For bits 1,0,1,0,0,1,0,1 from Bit7 down, the string is
            // "10100101" and the result is 165. Any BitValue other than '0' or '1' makes Convert
            // throw FormatException.
            get { return Convert.ToByte( Binary, 2 ); }
        }

        public string HexValue
        {
            // Reads the same bits as an int, formats them in base 16, pads to two digits and
            // upper-cases the result. "10100101" gives "a5", then "0xA5"; "00000101" gives "5",
            // padded to "05", then "0x05".
            get { return "0x" + Convert.ToString( Convert.ToInt32( Binary, 2 ), 16 ).PadLeft( 2, '0' ).ToUpper(); }
        }

        public SolidColorBrush IntTexColor
        {
            get
            {
                // Red only when at least one bit is not reserved and the whole byte, reserved bits
                // included, differs from DefaultIntValue. When all eight bits are reserved, the
                // text stays black.
                if( !Bit7.IsReserved || !Bit6.IsReserved || !Bit5.IsReserved || !Bit4.IsReserved || !Bit3.IsReserved || !Bit2.IsReserved || !Bit1.IsReserved || !Bit0.IsReserved )
                {
                    if( IntValue != DefaultIntValue )
                    {
                        return Brushes.Red;
                    }
                }
                return Brushes.Black;
            }
        }

        public SolidColorBrush HexTexColor
        {
            get
            {
                if( !Bit7.IsReserved || !Bit6.IsReserved || !Bit5.IsReserved || !Bit4.IsReserved || !Bit3.IsReserved || !Bit2.IsReserved || !Bit1.IsReserved || !Bit0.IsReserved )
                {
                    // This is an ordinal string comparison, so DefaultHexValue must be written
                    // exactly as HexValue formats it, "0x" plus two upper-case digits, for an
                    // unchanged value to show black. A default of "0xa5" would never match.
                    if( HexValue != DefaultHexValue )
                    {
                        return Brushes.Red;
                    }
                }
                return Brushes.Black;
            }
        }

        private string Binary
        {
            // Bit7 comes first, so the string reads most-significant bit first, which is the order
            // the base-2 conversion expects.
            get { return string.Format( "{0}{1}{2}{3}{4}{5}{6}{7}", Bit7.BitValue, Bit6.BitValue, Bit5.BitValue, Bit4.BitValue, Bit3.BitValue, Bit2.BitValue, Bit1.BitValue, Bit0.BitValue ); }
        }

        public GridViewData()
        {
        }

        /// <summary>
        /// intValue and hexValue become the defaults used for the colour comparisons, not the
        /// current value; the current value is always taken from the bit objects.
        /// </summary>
        public GridViewData( string address, string name, byte intValue, string hexValue, BitData bit7, BitData bit6, BitData bit5, BitData bit4, BitData bit3, BitData bit2, BitData bit1, BitData bit0, int byteNumber, int span, Brush background, Brush foreground )
        {
            Address = address;
            Name = name;
            DefaultIntValue = intValue;
            DefaultHexValue = hexValue;
            Bit7 = bit7;
            Bit6 = bit6;
            Bit5 = bit5;
            Bit4 = bit4;
            Bit3 = bit3;
            Bit2 = bit2;
            Bit1 = bit1;
            Bit0 = bit0;
            ByteNumber = byteNumber;
            Span = span;
            Background = background;
            Foreground = foreground;
        }
    }


    internal class BitData
    {
        public char BitValue;
        public SolidColorBrush BitColor;
        public string BitTip;
        public char DefaultBitValue;
        public bool IsReserved;

        public SolidColorBrush BitTexColor
        {
            get
            {
                // Reserved bits never turn red. Other bits turn red when BitValue differs from the
                // value captured at construction.
                if( !IsReserved && BitValue != DefaultBitValue )
                {
                    return Brushes.Red;
                }
                else
                {
                    return Brushes.Black;
                }
            }
        }

        public BitData()
        {
        }

        public BitData( char bitValue, SolidColorBrush bitColor, string bitTip, bool ignore )
        {
            BitValue = bitValue;
            // The initial value is captured as the default, so later edits to BitValue are
            // measured against it. The ignore argument becomes IsReserved.
            DefaultBitValue = bitValue;
            BitColor = bitColor;
            BitTip = bitTip;
            IsReserved = ignore;
        }
    }
}
