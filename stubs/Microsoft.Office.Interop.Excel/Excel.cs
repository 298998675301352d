// Stand-in for the Microsoft Excel interop library: it reads and writes workbook files through
// ClosedXML, with only the members LANBEVIO calls. Rows, columns and sheets count from 1, as in
// Excel.
using System;
using System.Collections.Generic;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    public class Application
    {
        public Application()
        {
            Workbooks = new Workbooks(this);
        }

        public Workbooks Workbooks { get; }
        public _Worksheet ActiveSheet { get; internal set; }
        public bool Visible { get; set; }

        public void Quit()
        {
            Workbooks.CloseAll();
        }
    }

    public class Workbooks
    {
        private readonly Application application;
        private readonly List<Workbook> open = new List<Workbook>();

        internal Workbooks(Application application)
        {
            this.application = application;
        }

        public Workbook Open(string filename)
        {
            var workbook = new Workbook(new XLWorkbook(filename));
            open.Add(workbook);
            return workbook;
        }

        public Workbook Add()
        {
            var book = new XLWorkbook();
            var workbook = new Workbook(book);
            open.Add(workbook);
            application.ActiveSheet = new _Worksheet(book.AddWorksheet("Sheet1"));
            return workbook;
        }

        internal void CloseAll()
        {
            foreach (var workbook in open)
                workbook.Close(null, null, null);
            open.Clear();
        }
    }

    public class Workbook
    {
        private readonly XLWorkbook book;

        internal Workbook(XLWorkbook book)
        {
            this.book = book;
            Sheets = new Sheets(book);
        }

        public Sheets Sheets { get; }

        public void Close(object saveChanges, object filename, object routeWorkbook)
        {
            // The arguments are ignored and nothing is saved, unlike Excel, which saves when
            // saveChanges is true.
            book.Dispose();
        }
    }

    public class Sheets
    {
        private readonly XLWorkbook book;

        internal Sheets(XLWorkbook book)
        {
            this.book = book;
        }

        public int Count => book.Worksheets.Count;
        public object this[int index] => new _Worksheet(book.Worksheet(index));
    }

    public class _Worksheet
    {
        private readonly IXLWorksheet sheet;

        internal _Worksheet(IXLWorksheet sheet)
        {
            this.sheet = sheet;
        }

        public Range UsedRange
        {
            get
            {
                // An empty sheet's used range is A1, as in Excel.
                IXLRange used = sheet.RangeUsed();
                if (used == null) return new Range(sheet, 1, 1, 1, 1);
                return new Range(sheet, used.FirstRow().RowNumber(), used.FirstColumn().ColumnNumber(),
                    used.LastRow().RowNumber(), used.LastColumn().ColumnNumber());
            }
        }

        public Range Cells => new Range(sheet, 1, 1, XLHelper.MaxRowNumber, XLHelper.MaxColumnNumber);
        // workSheet.Range[cell1, cell2]: the block between two cells.
        public Range Range => Cells;

        public void SaveAs(string filename)
        {
            sheet.Workbook.SaveAs(filename);
        }
    }

    public class Range
    {
        private readonly IXLWorksheet sheet;
        private readonly int firstRow, firstColumn, lastRow, lastColumn;
        private readonly int? count;

        internal Range(IXLWorksheet sheet, int firstRow, int firstColumn, int lastRow, int lastColumn, int? count = null)
        {
            this.sheet = sheet;
            this.firstRow = firstRow;
            this.firstColumn = firstColumn;
            this.lastRow = lastRow;
            this.lastColumn = lastColumn;
            this.count = count;
        }

        // range.Cells[row, column] counts from the range's first cell; range[cell1, cell2] with
        // two ranges gives the block between them.
        public Range this[object cell1, object cell2]
        {
            get
            {
                if (cell1 is Range a && cell2 is Range b)
                    return new Range(sheet, Math.Min(a.firstRow, b.firstRow), Math.Min(a.firstColumn, b.firstColumn),
                        Math.Max(a.lastRow, b.lastRow), Math.Max(a.lastColumn, b.lastColumn));
                int row = firstRow + Convert.ToInt32(cell1) - 1;
                int column = firstColumn + Convert.ToInt32(cell2) - 1;
                return new Range(sheet, row, column, row, column);
            }
        }

        public Range Cells => this;
        public Range Rows => new Range(sheet, firstRow, firstColumn, lastRow, lastColumn, lastRow - firstRow + 1);
        public Range Columns => new Range(sheet, firstRow, firstColumn, lastRow, lastColumn, lastColumn - firstColumn + 1);
        public int Count => count ?? (lastRow - firstRow + 1) * (lastColumn - firstColumn + 1);

        // The first cell's value: a number, text, true/false, a date or time, or null when blank.
        public dynamic Value
        {
            get
            {
                // Only the first cell is read, even for a block, unlike Excel, which gives a
                // two-dimensional array for a range of several cells.
                XLCellValue value = sheet.Cell(firstRow, firstColumn).Value;
                switch (value.Type)
                {
                    case XLDataType.Blank: return null;
                    case XLDataType.Boolean: return value.GetBoolean();
                    case XLDataType.Number: return value.GetNumber();
                    case XLDataType.Text: return value.GetText();
                    case XLDataType.DateTime: return value.GetDateTime();
                    case XLDataType.TimeSpan: return value.GetTimeSpan();
                    default: return value.ToString();
                }
            }
        }

        // One value, a row (one-dimensional array) or rows and columns (two-dimensional array),
        // written from the range's first cell.
        public object Value2
        {
            set
            {
                // A single value goes only into the first cell, and an array is written in full
                // whatever the range's size, unlike Excel, which fits the value to every cell of
                // the range.
                if (value is Array block && block.Rank == 2)
                {
                    for (int r = 0; r < block.GetLength(0); r++)
                        for (int c = 0; c < block.GetLength(1); c++)
                            Write(firstRow + r, firstColumn + c, block.GetValue(r, c));
                }
                else if (value is Array row)
                {
                    for (int c = 0; c < row.Length; c++)
                        Write(firstRow, firstColumn + c, row.GetValue(c));
                }
                else Write(firstRow, firstColumn, value);
            }
        }

        public Interior Interior => new Interior(XLRange);
        public Font Font => new Font(XLRange);

        private IXLRange XLRange => sheet.Range(firstRow, firstColumn, lastRow, lastColumn);

        private void Write(int row, int column, object value)
        {
            // A database null leaves the cell blank.
            sheet.Cell(row, column).Value = value is DBNull ? Blank.Value : XLCellValue.FromObject(value);
        }
    }

    public class Interior
    {
        private readonly IXLRange range;

        internal Interior(IXLRange range)
        {
            this.range = range;
        }

        // An OLE colour: 0x00BBGGRR.
        public object Color
        {
            set
            {
                int ole = Convert.ToInt32(value);
                range.Style.Fill.BackgroundColor = XLColor.FromArgb(ole & 0xFF, (ole >> 8) & 0xFF, (ole >> 16) & 0xFF);
            }
        }
    }

    public class Font
    {
        private readonly IXLRange range;

        internal Font(IXLRange range)
        {
            this.range = range;
        }

        public object Bold
        {
            set { range.Style.Font.Bold = Convert.ToBoolean(value); }
        }
    }
}
