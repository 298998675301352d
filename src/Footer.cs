/*
 * Draws a fixed header and footer onto each finished PDF page by writing small one-column
 * iTextSharp tables straight onto the writer's direct content at absolute positions. Labels come
 * from LanguageManager in the main window's current language. Values are read from static members
 * of MainWindow and TesztMenu, so those must be filled in before pages are closed. OnEndPage runs
 * only when a PdfWriter has this object as its page event. GetHeaderWidths is a separate static
 * helper that turns header text widths into relative column widths.
 */
using System;

namespace LANBEVIO
{
    public class Footer : iTextSharp.text.pdf.PdfPageEventHelper
    {
        /// <summary>
        /// iTextSharp calls this as each page ends. Coordinates are PDF points from the page's
        /// bottom-left corner, and WriteSelectedRows takes the y of the table's top edge. So y = 30
        /// lies near the bottom edge, while doc.Top + 60 lies above the top margin. Because nothing
        /// goes through the document flow, these blocks take no space from the page body.
        /// </summary>
        public override void OnEndPage(iTextSharp.text.pdf.PdfWriter writer, iTextSharp.text.Document doc)
        {
            // The language and LanguageManager are read again on every page, so labels follow
            // whatever Lang holds when that page closes.
            string lang = MainWindow.mainWindow.Lang;
            LanguageManager LM = new LanguageManager();

            iTextSharp.text.Paragraph para_footer_date = new iTextSharp.text.Paragraph(LM[nameof(Language.PDF_DATE), lang], iTextSharp.text.FontFactory.GetFont("Helvetica", 12, iTextSharp.text.Font.NORMAL));
            // The "G" pattern formats with the current culture. The time is taken per page, so
            // pages closed at different moments show different stamps.
            iTextSharp.text.Paragraph para_footer_date_value = new iTextSharp.text.Paragraph(DateTime.Now.ToString("G"), iTextSharp.text.FontFactory.GetFont("Helvetica", 12, iTextSharp.text.Font.NORMAL));
            para_footer_date.Alignment = iTextSharp.text.Element.ALIGN_RIGHT;

            iTextSharp.text.pdf.PdfPTable table_up_right = new iTextSharp.text.pdf.PdfPTable(1);
            table_up_right.TotalWidth = 300;
            table_up_right.HorizontalAlignment = iTextSharp.text.Element.ALIGN_CENTER;

            // The value paragraph is appended to the label's own phrase, so label and value render
            // as one text block inside a borderless cell.
            iTextSharp.text.pdf.PdfPCell cell2_up = new iTextSharp.text.pdf.PdfPCell(para_footer_date);
            cell2_up.Phrase.Add(para_footer_date_value);
            cell2_up.Border = 0;
            cell2_up.PaddingLeft = 10;

            table_up_right.AddCell(cell2_up);
            // Passing -1 as the end row writes every row. The left edge sits 168 points inside the
            // right margin, with the top at y = 30.
            table_up_right.WriteSelectedRows(0, -1, doc.Right - 168, 30, writer.DirectContent);

            iTextSharp.text.Paragraph para_up_left = new iTextSharp.text.Paragraph(LM[nameof(Language.PDF_USERNAME), lang], iTextSharp.text.FontFactory.GetFont("Helvetica", 12, iTextSharp.text.Font.NORMAL));
            iTextSharp.text.Paragraph para_up_left_value = new iTextSharp.text.Paragraph(MainWindow.userName, iTextSharp.text.FontFactory.GetFont("Helvetica", 12, iTextSharp.text.Font.NORMAL));

            para_up_left.Alignment = iTextSharp.text.Element.ALIGN_LEFT;

            iTextSharp.text.pdf.PdfPTable table_up_left = new iTextSharp.text.pdf.PdfPTable(1);
            table_up_left.TotalWidth = 300;
            table_up_left.HorizontalAlignment = iTextSharp.text.Element.ALIGN_CENTER;

            iTextSharp.text.pdf.PdfPCell cell1_up_left = new iTextSharp.text.pdf.PdfPCell(para_up_left);
            cell1_up_left.Phrase.Add(para_up_left_value);
            cell1_up_left.Border = 0;
            cell1_up_left.PaddingLeft = 10;

            table_up_left.AddCell(cell1_up_left);
            // Uses the same y as the date block, so the user name and the date share one footer
            // band, at the left and right.
            table_up_left.WriteSelectedRows(0, -1, doc.Left, 30, writer.DirectContent);

            iTextSharp.text.Paragraph para_sn = new iTextSharp.text.Paragraph(LM[nameof(Language.PDF_SERIALNUM), lang], iTextSharp.text.FontFactory.GetFont("Helvetica", 14, iTextSharp.text.Font.BOLD));
            iTextSharp.text.Paragraph para_sn_value = new iTextSharp.text.Paragraph(TesztMenu.serialNum, iTextSharp.text.FontFactory.GetFont("Helvetica", 14, iTextSharp.text.Font.NORMAL));

            iTextSharp.text.Paragraph para_t = new iTextSharp.text.Paragraph(LM[nameof(Language.PDF_MODEL), lang], iTextSharp.text.FontFactory.GetFont("Helvetica", 14, iTextSharp.text.Font.BOLD));
            iTextSharp.text.Paragraph para_t_value = new iTextSharp.text.Paragraph(TesztMenu.model, iTextSharp.text.FontFactory.GetFont("Helvetica", 14, iTextSharp.text.Font.NORMAL));

            iTextSharp.text.Paragraph para_s = new iTextSharp.text.Paragraph(LM[nameof(Language.PDF_DEVICEID), lang], iTextSharp.text.FontFactory.GetFont("Helvetica", 14, iTextSharp.text.Font.BOLD));
            // Leading zeros are stripped for display. For example, "000120" becomes "120", while
            // "0000" trims to "" and is shown as "0".
            string _id = MainWindow._ScrewdriverId.TrimStart('0');
            _id = _id.Length > 0 ? _id : "0";
            iTextSharp.text.Paragraph para_s_value = new iTextSharp.text.Paragraph(_id, iTextSharp.text.FontFactory.GetFont("Helvetica", 14, iTextSharp.text.Font.NORMAL));

            iTextSharp.text.pdf.PdfPTable table_down_left = new iTextSharp.text.pdf.PdfPTable(1);
            table_down_left.TotalWidth = 300;
            table_down_left.HorizontalAlignment = iTextSharp.text.Element.ALIGN_CENTER;

            iTextSharp.text.pdf.PdfPCell cell1 = new iTextSharp.text.pdf.PdfPCell(para_sn);
            cell1.Phrase.Add(para_sn_value);
            cell1.Phrase.Add(new iTextSharp.text.Chunk("\n"));
            cell1.Phrase.Add(para_t);
            cell1.Phrase.Add(para_t_value);
            cell1.Phrase.Add(new iTextSharp.text.Chunk("\n"));
            cell1.Phrase.Add(para_s);
            cell1.Phrase.Add(para_s_value);
            cell1.Border = 0;
            cell1.PaddingLeft = 0;

            table_down_left.AddCell(cell1);
            // The row range 0 to 1 is end-exclusive, so only the single row is written. It is
            // placed 60 points above doc.Top, in the top margin.
            table_down_left.WriteSelectedRows(0, 1, doc.Left, doc.Top + 60, writer.DirectContent);

            iTextSharp.text.pdf.PdfPTable table_down_right = new iTextSharp.text.pdf.PdfPTable(1);
            table_down_right.TotalWidth = 300;


            // The logo resource is re-encoded to JPEG on every page. ToArray hands the encoded
            // bytes to Image.GetInstance.
            System.IO.MemoryStream logo = new System.IO.MemoryStream();
            Properties.Resources.Telneno20171.Save(logo, System.Drawing.Imaging.ImageFormat.Jpeg);
            iTextSharp.text.Image Footerimg = iTextSharp.text.Image.GetInstance(logo.ToArray());
            // Width is scaled to 12% and height to 15%, so the logo is stretched vertically
            // relative to its bitmap.
            Footerimg.ScalePercent(12f, 15f);
            Footerimg.SetDpi(300, 300);
            Footerimg.Alignment = iTextSharp.text.Element.ALIGN_RIGHT;
            iTextSharp.text.pdf.PdfPCell cell2 = new iTextSharp.text.pdf.PdfPCell(Footerimg);
            cell2.Border = 0;
            cell2.PaddingLeft = 10;
            cell2.NoWrap = true;
            cell2.HorizontalAlignment = iTextSharp.text.Element.ALIGN_RIGHT;

            table_down_right.AddCell(cell2);
            // x = doc.Right - TotalWidth makes the table's right edge meet the right margin. The
            // top at doc.Top + 100 puts the logo higher than the text blocks at +60.
            table_down_right.WriteSelectedRows(0, 1, doc.Right - table_down_right.TotalWidth, doc.Top + 100, writer.DirectContent);


            iTextSharp.text.pdf.PdfPTable table_document_right = new iTextSharp.text.pdf.PdfPTable(1);
            // This block is narrower than the 300-point tables. It uses the same right-margin
            // alignment as the logo, so it sits under the logo and level with the device block on
            // the left.
            table_document_right.TotalWidth = 180;
            table_document_right.HorizontalAlignment = iTextSharp.text.Element.ALIGN_RIGHT;


            iTextSharp.text.Paragraph para_hw = new iTextSharp.text.Paragraph(LM[nameof(Language.PDF_HW), lang], iTextSharp.text.FontFactory.GetFont("Helvetica", 14, iTextSharp.text.Font.BOLD));
            iTextSharp.text.Paragraph para_hw_value = new iTextSharp.text.Paragraph(TesztMenu.hwNum, iTextSharp.text.FontFactory.GetFont("Helvetica", 14, iTextSharp.text.Font.NORMAL));

            iTextSharp.text.Paragraph para_sw = new iTextSharp.text.Paragraph(LM[nameof(Language.PDF_SW), lang], iTextSharp.text.FontFactory.GetFont("Helvetica", 14, iTextSharp.text.Font.BOLD));
            iTextSharp.text.Paragraph para_sw_value = new iTextSharp.text.Paragraph(TesztMenu.swNum, iTextSharp.text.FontFactory.GetFont("Helvetica", 14, iTextSharp.text.Font.NORMAL));

            iTextSharp.text.Paragraph para_date = new iTextSharp.text.Paragraph(LM[nameof(Language.PDF_DATE), lang], iTextSharp.text.FontFactory.GetFont("Helvetica", 14, iTextSharp.text.Font.BOLD));
            // Any "0:00:00" text in TesztMenu.date is removed, so a midnight time part is dropped
            // and only the date portion, plus any leftover space, is shown.
            iTextSharp.text.Paragraph para_date_value = new iTextSharp.text.Paragraph(TesztMenu.date.Replace("0:00:00", ""), iTextSharp.text.FontFactory.GetFont("Helvetica", 14, iTextSharp.text.Font.NORMAL));

            iTextSharp.text.pdf.PdfPCell cell_document_right = new iTextSharp.text.pdf.PdfPCell(para_hw);
            cell_document_right.Phrase.Add(para_hw_value);
            cell_document_right.Phrase.Add(new iTextSharp.text.Chunk("\n"));
            cell_document_right.Phrase.Add(para_sw);
            cell_document_right.Phrase.Add(para_sw_value);
            cell_document_right.Phrase.Add(new iTextSharp.text.Chunk("\n"));
            cell_document_right.Phrase.Add(para_date);
            cell_document_right.Phrase.Add(para_date_value);
            // NoWrap keeps each label and value line from breaking inside the 180-point width.
            cell_document_right.NoWrap = true;
            cell_document_right.Border = 0;
            cell_document_right.PaddingLeft = 10;
            table_document_right.AddCell(cell_document_right);
            table_document_right.WriteSelectedRows(0, 1, doc.Right - table_document_right.TotalWidth, doc.Top + 60, writer.DirectContent);


            ////Document footer
            iTextSharp.text.pdf.PdfPTable footerDocument = new iTextSharp.text.pdf.PdfPTable(1);
            footerDocument.TotalWidth = 180;
            footerDocument.HorizontalAlignment = iTextSharp.text.Element.ALIGN_CENTER;

            // PageNumber is the number of the page being finished, counted from 1.
            iTextSharp.text.Paragraph para_page_number = new iTextSharp.text.Paragraph(writer.PageNumber.ToString(), iTextSharp.text.FontFactory.GetFont("Helvetica", 14, iTextSharp.text.Font.NORMAL));
            iTextSharp.text.pdf.PdfPCell cell_page_number = new iTextSharp.text.pdf.PdfPCell(para_page_number);

            cell_page_number.Border = 0;
            footerDocument.AddCell(cell_page_number);
            // Half of doc.Right is the left edge of this 180-point table, and y = 30 matches the
            // other footer blocks.
            footerDocument.WriteSelectedRows(0, 1, doc.Right / 2, 30, writer.DirectContent);
        }
        /// <summary>
        /// Measures each header string in the font's base font and returns each width as a
        /// percentage of their total, so the results sum to 100 and can serve as relative PdfPTable
        /// column widths. For example, measured widths of 1500 and 500 give 75 and 25. With no
        /// headers it returns an empty array. If every header measures zero, 0 / 0 makes each entry
        /// NaN.
        /// </summary>
        public static float[] GetHeaderWidths(iTextSharp.text.Font font, params string[] headers)
        {
            int totalWidth = 0;
            int columnCount = headers.Length;
            int[] widths = new int[columnCount];
            for (int colIndex = 0; colIndex < columnCount; colIndex++)
            {
                // Base-font widths are in thousandths of the font size and do not depend on the
                // font's point size, so only the ratios between them matter here.
                int colWidth = font.GetCalculatedBaseFont(true).GetWidth(headers[colIndex]);
                totalWidth += colWidth;
                widths[colIndex] = colWidth;
            }
            float[] relWidths = new float[columnCount];
            for (int colIndex = 0; colIndex < columnCount; colIndex++)
            {
                // Casting to float before dividing avoids integer division, which would round
                // every share below the total down to 0.
                relWidths[colIndex] = (float)widths[colIndex] / totalWidth * 100f;
            }
            return relWidths;
        }
    }
}
