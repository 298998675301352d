// Stand-in for the Microsoft Excel interop library: Excel is a program of its own that is not
// available here, so creating an Application throws. The other types only carry the members
// LANBEVIO calls, so that its code compiles.
using System;

namespace Microsoft.Office.Interop.Excel
{
    public class Application
    {
        public Application()
        {
            throw new NotSupportedException("Microsoft Excel is not available on this machine.");
        }

        public Workbooks Workbooks { get; }
        public _Worksheet ActiveSheet { get; }
        public bool Visible { get; set; }

        public void Quit()
        {
        }
    }

    public interface Workbooks
    {
        Workbook Open(string filename);
        Workbook Add();
    }

    public interface Workbook
    {
        Sheets Sheets { get; }
        void Close(object saveChanges, object filename, object routeWorkbook);
    }

    public interface Sheets
    {
        int Count { get; }
        object this[int index] { get; }
    }

    public interface _Worksheet
    {
        Range UsedRange { get; }
        Range Cells { get; }
        // workSheet.Range[cell1, cell2]: the block between two cells.
        Range Range { get; }
        void SaveAs(string filename);
    }

    public interface Range
    {
        // range.Cells[row, column], or range[cell1, cell2] through _Worksheet.Range.
        Range this[object cell1, object cell2] { get; }
        Range Cells { get; }
        Range Rows { get; }
        Range Columns { get; }
        int Count { get; }
        dynamic Value { get; }
        object Value2 { get; set; }
        Interior Interior { get; }
        Font Font { get; }
    }

    public interface Interior
    {
        object Color { get; set; }
    }

    public interface Font
    {
        object Bold { get; set; }
    }
}
