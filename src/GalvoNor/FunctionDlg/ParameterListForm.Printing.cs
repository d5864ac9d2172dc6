/*
 * Fills the group combo box with the list for the current servo series, prints the parameter list
 * as a paged table, and builds the on-screen parameter table when the form loads. A print job runs
 * in order: BeginPrint resets the page and parameter counters. PrintPage is then called once per
 * page; it draws rows from printParameters until the bottom margin, sets HasMorePages and leaves
 * currentPrintParameterIndex at the next row so the following call resumes there. EndPrint clears
 * bPreviewPrint. OnLoad chooses column widths from the font setting, adds ten columns, loads the
 * first group, then places the value editor and helper from those same widths.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using CustomPopManager;
using SDAControl;
using EUClass;

using GalvoNor.Properties;

namespace GalvoNor.FunctionDlg
{
    partial class ParameterListForm : FunctionForm
    {
        #region Private Methods
        /// <summary>
        /// Builds the group list for each of the four series and loads the current series' list
        /// into cbGroup. Series 0 and 1 have the same 13 entries, series 2 has 18 and series 3 has
        /// 14, so the same combo index can mean a different group from one series to another.
        /// </summary>
        private void Add_cbGroup_Item()
        {
            // 組別
            cbGroupItems[0] = new string[]{   "PA:基本設定參數"
                                    , "PB:增益/濾波器參數"
                                    , "PC:擴充設定參數"
                                    , "PD:輸出入設定參數"
                                    , "速度模式相關參數"
                                    , "轉矩模式相關參數"
                                    , "位置模式相關參數"
                                    , "濾波平滑及抑制相關參數"
                                    , "增益相關參數"
                                    , "設定外部端子參數"
                                    , "通訊設定參數"
                                    , "監控相關參數"
                                    , "其它參數"};
            cbGroupItems[1] = new string[]{   "PA:基本設定參數"
                                    , "PB:增益/濾波器參數"
                                    , "PC:擴充設定參數"
                                    , "PD:輸出入設定參數"
                                    , "速度模式相關參數"
                                    , "轉矩模式相關參數"
                                    , "位置模式相關參數"
                                    , "濾波平滑及抑制相關參數"
                                    , "增益相關參數"
                                    , "設定外部端子參數"
                                    , "通訊設定參數"
                                    , "監控相關參數"
                                    , "其它參數"};
            cbGroupItems[2] = new string[]{   "PA:基本設定參數"
                                    , "PB:增益/濾波器參數"
                                    , "PC:擴充設定參數"
                                    , "PD:輸出入設定參數"
                                    , "PE:PR 路徑定義參數"
                                    , "PF:PR 路徑定義參數2"
                                    , "速度模式相關參數"
                                    , "轉矩模式相關參數"
                                    , "位置模式相關參數"
                                    , "濾波平滑及抑制相關參數"
                                    , "增益相關參數"
                                    , "設定外部端子參數"
                                    , "通訊設定參數"
                                    , "監控相關參數"
                                    , "其它參數"
                                    , "高低頻共振抑制參數"
                                    , "全閉環參數"
                                    , "龍門同動參數"
                                    };
            cbGroupItems[3] = new string[]{   "PA:基本設定參數"
                                    , "PB:增益/濾波器參數"
                                    , "PC:擴充設定參數"
                                    , "PD:輸出入設定參數"
                                    , "PE:位置命令參數"
                                    , "速度模式相關參數"
                                    , "轉矩模式相關參數"
                                    , "位置模式相關參數"
                                    , "濾波平滑及抑制相關參數"
                                    , "增益相關參數"
                                    , "設定外部端子參數"
                                    , "通訊設定參數"
                                    , "監控相關參數"
                                    , "其它參數"
                                    };
            // Clearing first means a repeated call replaces the items instead of appending a
            // second copy.
            cbGroup.Items.Clear();
            // ServoType is used as an index into cbGroupItems, so it must be 0 to 3; each series has its
            // own group list, and series 2 and 3 add PE/PF entries that shift the later indices.
            cbGroup.Items.AddRange(cbGroupItems[(int)GlobalVariable.ServoType]);
        }

        /// <summary>開始列印動作</summary>
        private void PrintDocument_BeginPrint(object sender, PrintEventArgs e)
        {
            // Without this reset, a second print or preview would start with the index already at
            // printParameters.Count and print only the header. It would also skip the title,
            // because the page number would no longer be 1.
            currentPrintPageNumber = 1;
            currentPrintParameterIndex = 0;
        }

        /// <summary>列印每一頁的內容</summary>
        private void PrintDocument_PrintPage(object sender, PrintPageEventArgs e)
        {
            // 平移原點至列印範圍的左上角, 依是否為預覽列印而定
            Graphics G = e.Graphics;
            
            // In preview the Graphics origin is the page corner, so the whole margin is added. On
            // a printer the origin is the corner of the printable area, so the hard margin is
            // subtracted. For example, a left margin of 100 with PrintableArea.X of 25 shifts by
            // 75. Either way, (0,0) becomes the top-left corner of the margin box.
            if (bPreviewPrint)
            {
                G.TranslateTransform((float)e.MarginBounds.Left, (float)e.MarginBounds.Top);
            }
            else
            {
                G.TranslateTransform(e.MarginBounds.Left - e.PageSettings.PrintableArea.X, e.MarginBounds.Top - e.PageSettings.PrintableArea.Y);
            }

            // Y is the running top of the next thing to draw, measured from the top margin after
            // the translation above.
            int     Y = 0;
            SizeF   titleSize;
            using (Font titleFont = new Font("Arial", 12F, FontStyle.Bold),
                        lineFont  = new Font("Arial", 10F))
            // NoClip: for a printer, libgdiplus measures the text larger than its cell and would
            // leave the cell empty.
            using (StringFormat sf = new StringFormat(StringFormatFlags.NoClip))
            {
                // Only the first page gets the large centred series title; later pages start with
                // the rule line at Y 0.
                if (currentPrintPageNumber == 1)
                {
                    using (Font font = new Font("Arial", 36, FontStyle.Bold))
                    {
                        titleSize = G.MeasureString(Settings.Default.CurrentServoSeries, font);
                        // The measured size is rounded up, so a height of 55.3 becomes 56. The
                        // centring offset and the Y advance then use whole units.
                        titleSize.Width = (float)Math.Ceiling(titleSize.Width);
                        titleSize.Height = (float)Math.Ceiling(titleSize.Height);
                        G.DrawString(Settings.Default.CurrentServoSeries, font, Brushes.MidnightBlue, (e.MarginBounds.Width - titleSize.Width) / 2, 0);
                        // The gap below the title is one titleFont line high.
                        Y += (int)(titleSize.Height + titleFont.Height);
                    }
                }
                // The rule is drawn at Y and Y then moves down one unit, so the header row starts
                // below the line rather than on it.
                G.DrawLine(Pens.Black, 0, Y, e.MarginBounds.Width - 1, Y);
                Y += 1;

                // 繪製欄位名稱
                int     topY = Y;
                // There are six fixed-x cells, with Description taking the rest of the margin
                // width. The English layout gives Parameter 100 units instead of 60, so every
                // later column starts 40 units further right.
                string[]    columns = new string[6];
                Rectangle[] columnRectangles = new Rectangle[6];
                if (GlobalVariable.CurrentLanguage == "en-US")
                {
                    columns[0] = "Parameter";   columnRectangles[0] = new Rectangle(   0, Y, 100, titleFont.Height);
                    columns[1] = "Symbol";      columnRectangles[1] = new Rectangle( 100, Y,  70, titleFont.Height);
                    columns[2] = "Value";       columnRectangles[2] = new Rectangle( 170, Y,  80, titleFont.Height);
                    columns[3] = "Default";     columnRectangles[3] = new Rectangle( 250, Y,  80, titleFont.Height);
                    columns[4] = "Unit";        columnRectangles[4] = new Rectangle( 330, Y,  70, titleFont.Height);
                    columns[5] = "Description"; columnRectangles[5] = new Rectangle( 400, Y, e.MarginBounds.Width - 400, titleFont.Height);
                }
                else
                {
                    columns[0] = strParameter;   columnRectangles[0] = new Rectangle(   0, Y, 60, titleFont.Height);
                    columns[1] = strSymbol;      columnRectangles[1] = new Rectangle( 60, Y,  70, titleFont.Height);
                    columns[2] = strSetValue;       columnRectangles[2] = new Rectangle( 130, Y,  80, titleFont.Height);
                    columns[3] = strInitialValue;     columnRectangles[3] = new Rectangle( 210, Y,  80, titleFont.Height);
                    columns[4] = strUnit;        columnRectangles[4] = new Rectangle( 290, Y,  70, titleFont.Height);
                    columns[5] = strDescription;
                    columnRectangles[5] = new Rectangle(360, Y, e.MarginBounds.Width - 360, titleFont.Height);
                }
                // Header cells are centred both ways. The data rows use their own per-column
                // formats below.
                sf.Alignment = StringAlignment.Center;
                sf.LineAlignment = StringAlignment.Center;
                for (int i = 0; i < columns.Length; i++)
                {
                    G.DrawString(columns[i], titleFont, Brushes.SteelBlue, columnRectangles[i], sf);
                }
                Y += titleFont.Height;
                // The line is drawn at Y - 1 so it lands on the last row of the header cell
                // instead of the first data row.
                G.DrawLine(Pens.Black, 0, Y - 1, e.MarginBounds.Width - 1, Y - 1);
                // The header rectangles are reused for the data rows with the same X and width.
                // Only the height changes to one lineFont line, and Y becomes the top of the first
                // row.
                for (int i = 0; i < columnRectangles.Length; i++)
                {
                    columnRectangles[i].Height = lineFont.Height;
                    columnRectangles[i].Y = Y;
                }
                // These formats are created for each page and disposed at the end of PrintPage.
                // They use NoClip for the same reason as sf.
                StringFormat[]  stringFormat = new StringFormat[columnRectangles.Length];
                for (int i = 0; i < stringFormat.Length; i++)
                {
                    stringFormat[i] = new StringFormat(StringFormatFlags.NoClip);
                }
                stringFormat[0].Alignment = StringAlignment.Near;   stringFormat[0].LineAlignment = StringAlignment.Center;   // Parameter
                stringFormat[1].Alignment = StringAlignment.Center; stringFormat[1].LineAlignment = StringAlignment.Center;   // Symbol
                stringFormat[2].Alignment = StringAlignment.Far;    stringFormat[2].LineAlignment = StringAlignment.Center;   // Value
                stringFormat[3].Alignment = StringAlignment.Far;    stringFormat[3].LineAlignment = StringAlignment.Center;   // Default
                stringFormat[4].Alignment = StringAlignment.Center; stringFormat[4].LineAlignment = StringAlignment.Center;   // Unit
                stringFormat[5].Alignment = StringAlignment.Near;   stringFormat[5].LineAlignment = StringAlignment.Center;   // Description

                // 繪製內容
                string[]    lineItems = new string[columnRectangles.Length];
                // The bottom check runs before a row is added, comparing Y with
                // MarginBounds.Height because Y is measured from the top margin. A row that starts
                // just above the limit is still drawn in full. On break, the index still points at
                // the unprinted parameter for the next page. An empty printParameters gives one
                // page with only the header, and HasMorePages stays false.
                while (currentPrintParameterIndex < printParameters.Count)
                {
                    if (Y >= e.MarginBounds.Height)
                    {
                        e.HasMorePages = true;
                        break;
                    }
                    // Y now becomes the row's bottom, while the rectangles still hold its top. The
                    // text is drawn at the top, the rectangles then move to Y for the next row,
                    // and the border is drawn at Y - 1. For example, with a row top of 50 and a
                    // height of 16, text is drawn at 50, the next row starts at 66 and the line is
                    // at 65.
                    Y += lineFont.Height;
                    Parameter   parameter = printParameters[currentPrintParameterIndex];
                    // Group 0 maps to 'A'. Number is zero-based, so group 1 with Number 4 prints
                    // "PB-05". D2 pads to at least two digits.
                    char        group = (char)('A' + parameter.Group);
                    lineItems[0] = "P" + group + "-" + (parameter.Number + 1).ToString("D2");
                    // Every column's text is read from per-group arrays indexed as
                    // [Group][Number], so each entry in printParameters must fall within those
                    // arrays.
                    lineItems[1] = Symbols[parameter.Group][parameter.Number];
                    lineItems[2] = settingValues[parameter.Group][parameter.Number];
                    lineItems[3] = InitialValues[parameter.Group][parameter.Number];
                    lineItems[4] = Units[parameter.Group][parameter.Number];
                    lineItems[5] = Descriptions[parameter.Group][parameter.Number];
                    for (int i = 0; i < columnRectangles.Length; i++)
                    {
                        G.DrawString(lineItems[i], lineFont, Brushes.Black, columnRectangles[i], stringFormat[i]);
                        columnRectangles[i].Y = Y;
                    }
                    G.DrawLine(Pens.Black, 0, Y - 1, e.MarginBounds.Width - 1, Y - 1);
                    currentPrintParameterIndex++;
                }
                // Vertical lines at each column's left edge run from the header top to the last
                // row's bottom border. The extra line after the loop closes the right edge.
                for (int i = 0; i < columnRectangles.Length; i++)
                {
                    G.DrawLine(Pens.Black, columnRectangles[i].X, topY, columnRectangles[i].X, Y - 1);
                }
                G.DrawLine(Pens.Black, e.MarginBounds.Width - 1, topY, e.MarginBounds.Width - 1, Y - 1);

                // The page number is used only to decide whether to draw the title, so it is
                // advanced after the page has been drawn.
                currentPrintPageNumber++;
                for (int i = 0; i < stringFormat.Length; i++)
                {
                    stringFormat[i].Dispose();
                }
            }
        }

        /// <summary>結束列印動作</summary>
        private void PrintDocument_EndPrint(object sender, PrintEventArgs e)
        {
            // PrintPage reads bPreviewPrint to choose the origin shift, so it must be set before a
            // preview starts. Clearing it here makes the next job use the printer shift unless it
            // is set again.
            bPreviewPrint = false;
        }
        #endregion Private Methods

        #region Protected Methods
        /// <summary>
        /// The width presets below feed both the table columns and the positions of
        /// settingValuePanel and smallHelper. A CurrentFont value other than the three listed
        /// leaves every width and the row height at 0.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            int     headerStyles_Height = 0, column1Width = 0, column2Width = 0, column3Width = 0, column4Width = 0,
                    column5Width = 0, column6Width = 0, column7Width = 0, column8Width = 0, column9Width = 0,
                    column10Width = 0;
            // The presets grow with the font size, but columns 4 to 6 stay 24 wide in all three.
            switch (Settings.Default.CurrentFont)
            {
                case "Small":
                    headerStyles_Height = 28;
                    column1Width        = 50;
                    column2Width        = 50;
                    column3Width        = 194;
                    column4Width        = 24;
                    column5Width        = 24;
                    column6Width        = 24;
                    column7Width        = 75;
                    column8Width        = 70;
                    column9Width        = 55;
                    column10Width       = 100;
                    break;
                case "Regular":
                    headerStyles_Height = 32;
                    column1Width        = 60;
                    column2Width        = 60;
                    column3Width        = 240;
                    column4Width        = 24;
                    column5Width        = 24;
                    column6Width        = 24;
                    column7Width        = 90;
                    column8Width        = 85;
                    column9Width        = 65;
                    column10Width       = 108;
                    break;
                case "Big":
                    headerStyles_Height = 36;
                    column1Width        = 70;
                    column2Width        = 70;
                    column3Width        = 405;
                    column4Width        = 24;
                    column5Width        = 24;
                    column6Width        = 24;
                    column7Width        = 100;
                    column8Width        = 95;
                    column9Width        = 75;
                    column10Width       = 120;
                    break;
                default:
                    break;
            }
            // Header and data rows share one height, so the first data row starts exactly
            // headerStyles_Height below the table top.
            excelTable1.AllowUserToResizeColumns    = false;
            excelTable1.HeaderStyles.BackColor      = Color.FromArgb(209, 209, 207);
            excelTable1.HeaderStyles.ForeColor      = Color.Black;
            excelTable1.HeaderStyles.FontProperty   = new FontProperty("Arial", GlobalVariable.CurrentFont.SizeInPoints, FontStyle.Bold);
            excelTable1.HeaderStyles.Height         = headerStyles_Height;
            excelTable1.RowStyles.ItemBorder3D      = true;
            excelTable1.RowStyles.Height            = headerStyles_Height;
            excelTable1.GridLines                   = true;
            excelTable1.GridLinesColor              = Color.Black;
            // Columns are added in a fixed order: parameter, symbol, description, three narrow
            // columns, set value, default, unit and range. The panel placement at the end depends
            // on this order.
            ExcelTable.ColumnHeader     columnHeader;

            // 參數
            columnHeader                = new ExcelTable.ColumnHeader();
            columnHeader.Text           = strParameter;
            columnHeader.BackColor      = Color.FromArgb(209, 209, 207);
            columnHeader.ForeColor      = Color.Black;
            columnHeader.FontProperty   = excelTable1.HeaderStyles.FontProperty;
            columnHeader.ItemAlignment  = StringAlignment.Center;
            columnHeader.WordWrap       = false;
            columnHeader.Width          = column1Width;
            excelTable1.Columns.Add(columnHeader);

            // 符號
            columnHeader                = new ExcelTable.ColumnHeader();
            columnHeader.Text           = strSymbol;
            columnHeader.BackColor      = Color.FromArgb(255, 215, 215);
            columnHeader.ForeColor      = Color.Black;
            columnHeader.ItemAlignment  = StringAlignment.Center;
            columnHeader.WordWrap       = false;
            columnHeader.Width          = column2Width;
            excelTable1.Columns.Add(columnHeader);

            // 描述
            columnHeader                = new ExcelTable.ColumnHeader();
            columnHeader.Text           = strDescription;
            columnHeader.BackColor      = Color.FromArgb(255, 215, 215);
            columnHeader.ForeColor      = Color.Black;
            columnHeader.ItemAlignment  = StringAlignment.Near;
            columnHeader.WordWrap       = true;
            columnHeader.Width          = column3Width;
            excelTable1.Columns.Add(columnHeader);

            // 增加按鈕欄位
            columnHeader                = new ExcelTable.ColumnHeader();
            // These three columns get only a width and back colour, with no text or alignment.
            columnHeader.BackColor      = Color.FromArgb(255, 215, 215);
            columnHeader.Width          = column4Width;
            excelTable1.Columns.Add(columnHeader);

            columnHeader                = new ExcelTable.ColumnHeader();
            columnHeader.BackColor      = Color.FromArgb(255, 215, 215);
            columnHeader.Width          = column5Width;
            excelTable1.Columns.Add(columnHeader);

            columnHeader                = new ExcelTable.ColumnHeader();
            columnHeader.BackColor      = Color.FromArgb(255, 215, 215);
            columnHeader.Width          = column6Width;
            excelTable1.Columns.Add(columnHeader);

            // 設定值
            columnHeader                = new ExcelTable.ColumnHeader();
            columnHeader.Text           = strSetValue;
            // Only this column and the parameter column set FontProperty. This one uses the
            // current UI font name in bold, while the parameter column shares the header's Arial.
            columnHeader.FontProperty   = new FontProperty(GlobalVariable.CurrentFont.Name, GlobalVariable.CurrentFont.SizeInPoints, FontStyle.Bold);
            columnHeader.BackColor      = Color.FromArgb(255, 215, 215);
            columnHeader.ForeColor      = Color.Black;
            columnHeader.ItemAlignment  = StringAlignment.Far;
            columnHeader.WordWrap       = false;
            columnHeader.Width          = column7Width;
            excelTable1.Columns.Add(columnHeader);

            // 預設值
            columnHeader                = new ExcelTable.ColumnHeader();
            columnHeader.Text           = strInitialValue;
            columnHeader.BackColor      = Color.FromArgb(255, 215, 215);
            columnHeader.ForeColor      = Color.Black;
            columnHeader.ItemAlignment  = StringAlignment.Far;
            columnHeader.WordWrap       = false;
            columnHeader.Width          = column8Width;
            excelTable1.Columns.Add(columnHeader);

            // 單位
            columnHeader                = new ExcelTable.ColumnHeader();
            columnHeader.Text           = strUnit;
            columnHeader.BackColor      = Color.FromArgb(255, 215, 215);
            columnHeader.ForeColor      = Color.Black;
            columnHeader.ItemAlignment  = StringAlignment.Far;
            columnHeader.WordWrap       = false;
            columnHeader.Width          = column9Width;
            excelTable1.Columns.Add(columnHeader);

            // 範圍
            columnHeader                = new ExcelTable.ColumnHeader();
            columnHeader.Text           = strRange;
            columnHeader.BackColor      = Color.FromArgb(255, 215, 215);
            columnHeader.ForeColor      = Color.Black;
            columnHeader.ItemAlignment  = StringAlignment.Far;
            columnHeader.WordWrap       = true;
            columnHeader.Width          = column10Width;
            excelTable1.Columns.Add(columnHeader);

            // Setting SelectedIndex in code does not raise SelectionChangeCommitted, which fires
            // only for user changes. The handler is therefore called directly to fill the table
            // for the first group.
            cbGroup.SelectedIndex = 0;
            cbGroup_SelectionChangeCommitted(cbGroup, EventArgs.Empty);

            settingValuePanel.Width     = column7Width;
            settingValuePanel.Height    = settingValueTextBox.Height;
            settingValueTextBox.Location = Point.Empty;
            // The value editor sits over the set-value cell of the first data row. Its x is the
            // sum of the first six widths and its y is the header height. With "Regular" that is
            // 60+60+240+24+24+24 = 432 and y 32.
            settingValuePanel.Location = new Point(
                column1Width + column2Width + column3Width + column4Width + column5Width + column6Width,
                excelTable1.HeaderStyles.Height);

            // The helper sits 5 units under the read-all button. It is as wide as the default,
            // unit and range columns together and four rows tall. With "Regular" that is 85+65+108
            // = 258 by 4×32 = 128.
            smallHelper.Bounds = new Rectangle(
                btnReadAllParameter.Left,
                btnReadAllParameter.Bottom + 5,
                column8Width + column9Width + column10Width,
                4 * excelTable1.RowStyles.Height);

            // The popup size is fixed and does not follow the font preset.
            popManager.ControlSize = new System.Drawing.Size(375, 250);
        }
        #endregion Protected Methods
    }
}
