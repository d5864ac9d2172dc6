/*
 * Two custom-painted WinForms controls. ExcelTable keeps its columns and rows in collections that,
 * whenever an element is inserted or replaced, link it back to the table (or a sub-item to its
 * row) and then resize the scroll area or repaint. Property setters reach the table through those
 * links to invalidate it. OnPaint uses the same fixed row height and scroll offset that HitTest
 * and UpdateScrollSize use, so a pixel and a row index always agree. MessagePanel paints a caption
 * bar with a message below it.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using EUClass;

namespace SDAControl
{
    /// <summary>
    /// A grid of fixed-height rows under a header row that stays in place while the rows scroll.
    /// Column 0 shows an item's Text, column c its SubItems[c - 1]. ScrollPosition reads back
    /// negative offsets and is set with positive ones, as AutoScrollPosition is.
    /// </summary>
    public class ExcelTable : ScrollableControl
    {
        /// <summary>
        /// A collection that tells its table when it changes.
        /// </summary>
        public class TableCollection<T> : Collection<T>
        {
            /// <summary>
            /// added runs for every element that enters the collection, by insert or replace, so
            /// the element can be linked to its owner. changed runs after every insert, replace,
            /// remove or clear.
            /// </summary>
            private readonly Action<T> added;
            private readonly Action changed;

            internal TableCollection(Action<T> added, Action changed)
            {
                this.added = added;
                this.changed = changed;
            }

            /// <summary>
            /// The base call comes first so the element is already in the list. added then links
            /// it, and changed resizes or repaints with that link in place.
            /// </summary>
            protected override void InsertItem(int index, T item)
            {
                base.InsertItem(index, item);
                added(item);
                changed();
            }

            protected override void SetItem(int index, T item)
            {
                base.SetItem(index, item);
                added(item);
                changed();
            }

            /// <summary>
            /// Remove and clear only call changed, so the table still resizes and repaints when
            /// rows or columns go away.
            /// </summary>
            protected override void RemoveItem(int index)
            {
                base.RemoveItem(index);
                changed();
            }

            protected override void ClearItems()
            {
                base.ClearItems();
                changed();
            }
        }

        /// <summary>
        /// Height is the pixel height of the header row (HeaderStyles) or of every data row
        /// (RowStyles). It feeds the scroll size, hit testing and painting. Painting reads
        /// ItemBorder3D only from RowStyles and FontProperty only from HeaderStyles.
        /// </summary>
        public class TableStyle
        {
            public Color BackColor { get; set; } = SystemColors.Control;
            public Color ForeColor { get; set; } = Color.Black;
            public FontProperty FontProperty { get; set; }
            public int Height { get; set; } = 20;
            public bool ItemBorder3D { get; set; }
        }

        public class ColumnHeader
        {
            private string text = "";

            /// <summary>
            /// Columns sets this link when the column is added. Until then it is null, and a Text
            /// change is only stored.
            /// </summary>
            internal ExcelTable Table;

            public string Text
            {
                get { return text; }
                // A null Text is stored as empty, so painting never receives null.
                set { text = value ?? ""; Table?.Invalidate(); }
            }

            /// <summary>
            /// Color.Empty (the default) takes the table's HeaderStyles colour.
            /// </summary>
            public Color BackColor { get; set; }
            /// <summary>
            /// Like BackColor, Empty means OnPaint uses HeaderStyles.ForeColor.
            /// </summary>
            public Color ForeColor { get; set; }
            /// <summary>
            /// When this is null, the header uses HeaderStyles.FontProperty. If that is also null,
            /// it uses a bold copy of the table's Font.
            /// </summary>
            public FontProperty FontProperty { get; set; }
            /// <summary>
            /// This alignment applies only to the column's data cells; header text is always
            /// centred.
            /// </summary>
            public StringAlignment ItemAlignment { get; set; } = StringAlignment.Near;
            /// <summary>
            /// When WordWrap is false, both the header and data cells of this column draw with
            /// NoWrap.
            /// </summary>
            public bool WordWrap { get; set; }
            /// <summary>
            /// Width is in pixels. The column widths are summed into the horizontal scroll size
            /// only when a collection changes.
            /// </summary>
            public int Width { get; set; } = 60;
        }

        public class ExcelTableItem
        {
            public class ExcelTableSubItem
            {
                private string text = "";
                /// <summary>
                /// The default of -1 means no image. OnPaint draws an image only for an index
                /// inside ImageList.Images.
                /// </summary>
                private int imageIndex = -1;
                private bool useVisualStyleForeColor = true;
                private Color foreColor = Color.Black;

                /// <summary>
                /// The SubItems collection sets this link on insert. Changed reaches the table
                /// through Item and then Item.Table, so an edit made before both links exist only
                /// stores the value.
                /// </summary>
                internal ExcelTableItem Item;

                public string Text
                {
                    get { return text; }
                    set { text = value ?? ""; Changed(); }
                }

                public int ImageIndex
                {
                    get { return imageIndex; }
                    set { imageIndex = value; Changed(); }
                }

                /// <summary>
                /// True: the text is drawn in the table's ForeColor; false: in ForeColor.
                /// </summary>
                public bool UseVisualStyleForeColor
                {
                    get { return useVisualStyleForeColor; }
                    set { useVisualStyleForeColor = value; Changed(); }
                }

                public Color ForeColor
                {
                    get { return foreColor; }
                    set { foreColor = value; Changed(); }
                }

                private void Changed()
                {
                    Item?.Table?.Invalidate();
                }
            }

            private string text = "";

            internal ExcelTable Table;

            public ExcelTableItem()
            {
                // A sub-item change only repaints. Rows have a fixed height and widths come from
                // Columns, so sub-items never change the scroll size.
                SubItems = new TableCollection<ExcelTableSubItem>(subItem => subItem.Item = this, () => Table?.Invalidate());
            }

            public string Text
            {
                get { return text; }
                set { text = value ?? ""; Table?.Invalidate(); }
            }

            public TableCollection<ExcelTableSubItem> SubItems { get; private set; }
        }

        /// <summary>
        /// For a point in the header, IsTitleRow is true and Item stays null. For a point below the
        /// last row, Item is null and ItemIndex stays -1.
        /// </summary>
        public class ExcelTableHitTestInfo
        {
            public bool IsTitleRow { get; internal set; }
            public ExcelTableItem Item { get; internal set; }
            public int ItemIndex { get; internal set; } = -1;
        }

        public ExcelTable()
        {
            // Every scroll repaints the whole control, so double buffering with
            // AllPaintingInWmPaint keeps that from flickering. Selectable lets the Focus call in
            // OnMouseDown take keyboard focus.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw
                | ControlStyles.UserPaint | ControlStyles.Selectable, true);
            // Scrollbars appear once AutoScrollMinSize, set by UpdateScrollSize, exceeds the
            // client size.
            AutoScroll = true;
            BackColor = Color.White;
            // Adding, replacing or removing a column or a row recomputes the scrollable size.
            Columns = new TableCollection<ColumnHeader>(column => column.Table = this, UpdateScrollSize);
            Items = new TableCollection<ExcelTableItem>(item => item.Table = this, UpdateScrollSize);
        }

        public TableCollection<ColumnHeader> Columns { get; private set; }
        public TableCollection<ExcelTableItem> Items { get; private set; }
        public TableStyle HeaderStyles { get; } = new TableStyle();
        public TableStyle RowStyles { get; } = new TableStyle();
        public ImageList ImageList { get; set; }
        public bool GridLines { get; set; }
        public Color GridLinesColor { get; set; } = Color.Gray;

        /// <summary>
        /// Columns change width only through ColumnHeader.Width; dragging their borders is not offered.
        /// </summary>
        public bool AllowUserToResizeColumns { get; set; }

        public Point ScrollPosition
        {
            get { return AutoScrollPosition; }
            // A full Invalidate repaints the fixed header and every row at the new offset.
            set { AutoScrollPosition = value; Invalidate(); }
        }

        /// <summary>
        /// Raised when the rows scroll vertically; NewValue is the new vertical offset.
        /// </summary>
        public event ScrollEventHandler ScrollBarScroll;

        /// <summary>
        /// The header test ignores scrolling because the header never moves. Example: header 20,
        /// rows 20, scrolled down 40 (AutoScrollPosition.Y = -40), point.Y = 35 gives (35 - 20 +
        /// 40) / 20 = 2, so Items[2]. Math.Max guards against a row height of zero.
        /// </summary>
        public ExcelTableHitTestInfo HitTest(Point point)
        {
            ExcelTableHitTestInfo info = new ExcelTableHitTestInfo();
            if (point.Y < HeaderStyles.Height)
            {
                info.IsTitleRow = true;
                return info;
            }
            int index = (point.Y - HeaderStyles.Height - AutoScrollPosition.Y) / Math.Max(1, RowStyles.Height);
            if (index < Items.Count)
            {
                info.Item = Items[index];
                info.ItemIndex = index;
            }
            return info;
        }

        /// <summary>
        /// Horizontal scrolls only repaint; only vertical ones raise ScrollBarScroll.
        /// </summary>
        protected override void OnScroll(ScrollEventArgs se)
        {
            base.OnScroll(se);
            Invalidate();
            if (se.ScrollOrientation == ScrollOrientation.VerticalScroll)
                ScrollBarScroll?.Invoke(this, se);
        }

        /// <summary>
        /// The wheel event is built here from the offsets before and after the scroll, both as
        /// positive values, and only when the offset moved. For example, scrolling from 40 to 100
        /// gives OldValue 40 and NewValue 100.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            int oldValue = -AutoScrollPosition.Y;
            base.OnMouseWheel(e);
            Invalidate();
            if (-AutoScrollPosition.Y != oldValue)
                ScrollBarScroll?.Invoke(this, new ScrollEventArgs(ScrollEventType.ThumbPosition, oldValue, -AutoScrollPosition.Y, ScrollOrientation.VerticalScroll));
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Example: three columns of 60, a header of 20 and ten rows of 20 give a scrollable size
        /// of 180 by 220.
        /// </summary>
        private void UpdateScrollSize()
        {
            int width = 0;
            foreach (ColumnHeader column in Columns)
                width += column.Width;
            AutoScrollMinSize = new Size(width, HeaderStyles.Height + Items.Count * RowStyles.Height);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            Point scroll = AutoScrollPosition;
            int rowHeight = RowStyles.Height;
            using (Pen gridPen = new Pen(GridLinesColor))
            using (StringFormat format = new StringFormat())
            {
                format.LineAlignment = StringAlignment.Center;
                // Painting starts at the first row the offset reaches. Example: scroll.Y = -45
                // with rows of 20 gives row 2, at y = 20 + 40 - 45 = 15; its top five pixels lie
                // under the header, which is drawn over them later.
                int first = Math.Max(0, -scroll.Y / Math.Max(1, rowHeight));
                for (int row = first; row < Items.Count; row++)
                {
                    int y = HeaderStyles.Height + row * rowHeight + scroll.Y;
                    // Rows are in order, so the first row starting below the client area ends the
                    // loop.
                    if (y >= ClientSize.Height)
                        break;
                    ExcelTableItem item = Items[row];
                    // Cells and header both start at scroll.X, so the columns stay aligned during
                    // horizontal scrolling.
                    int x = scroll.X;
                    for (int c = 0; c < Columns.Count; c++)
                    {
                        ColumnHeader column = Columns[c];
                        Rectangle cell = new Rectangle(x, y, column.Width, rowHeight);
                        x += column.Width;
                        if (RowStyles.ItemBorder3D)
                            ControlPaint.DrawBorder3D(g, cell, Border3DStyle.Flat);
                        if (GridLines)
                            g.DrawRectangle(gridPen, cell.X, cell.Y, cell.Width - 1, cell.Height - 1);
                        // Column 0 defaults to the row's Text in the table's ForeColor.
                        string text = item.Text;
                        Color color = ForeColor;
                        if (c > 0)
                        {
                            // A row with fewer sub-items than columns leaves the extra cells
                            // empty; their border and grid line were already drawn.
                            if (c - 1 >= item.SubItems.Count)
                                continue;
                            ExcelTableItem.ExcelTableSubItem subItem = item.SubItems[c - 1];
                            text = subItem.Text;
                            if (!subItem.UseVisualStyleForeColor)
                                color = subItem.ForeColor;
                            if (ImageList != null && subItem.ImageIndex >= 0 && subItem.ImageIndex < ImageList.Images.Count)
                            {
                                Image image = ImageList.Images[subItem.ImageIndex];
                                // The image is centred in the cell, and the cell text is then
                                // drawn over it.
                                g.DrawImage(image, cell.X + (cell.Width - image.Width) / 2, cell.Y + (cell.Height - image.Height) / 2);
                            }
                        }
                        format.Alignment = column.ItemAlignment;
                        format.FormatFlags = column.WordWrap ? 0 : StringFormatFlags.NoWrap;
                        // Text gets 3 pixels of padding on each side, taken only after the border
                        // has used the full cell.
                        cell.Inflate(-3, 0);
                        using (Brush brush = new SolidBrush(color))
                            g.DrawString(text, Font, brush, cell, format);
                    }
                }
                // The header is drawn last, over any row scrolled beneath it.
                int headerX = scroll.X;
                // Header text is centred horizontally. LineAlignment, set before the rows, still
                // centres it vertically.
                format.Alignment = StringAlignment.Center;
                // The header background spans the full client width, past the last column too.
                using (Brush back = new SolidBrush(HeaderStyles.BackColor))
                    g.FillRectangle(back, 0, 0, ClientSize.Width, HeaderStyles.Height);
                for (int c = 0; c < Columns.Count; c++)
                {
                    ColumnHeader column = Columns[c];
                    Rectangle cell = new Rectangle(headerX, 0, column.Width, HeaderStyles.Height);
                    headerX += column.Width;
                    if (!column.BackColor.IsEmpty)
                        using (Brush back = new SolidBrush(column.BackColor))
                            g.FillRectangle(back, cell);
                    // Header cell outlines are drawn whether or not GridLines is set.
                    g.DrawRectangle(gridPen, cell.X, cell.Y, cell.Width - 1, cell.Height - 1);
                    format.FormatFlags = column.WordWrap ? 0 : StringFormatFlags.NoWrap;
                    FontProperty property = column.FontProperty ?? HeaderStyles.FontProperty;
                    using (Font font = property != null ? property.Font : new Font(Font, FontStyle.Bold))
                    using (Brush brush = new SolidBrush(column.ForeColor.IsEmpty ? HeaderStyles.ForeColor : column.ForeColor))
                        g.DrawString(column.Text, font, brush, cell, format);
                }
            }
        }
    }

    /// <summary>
    /// A panel with a title bar (Text in Font) above a message (Message in MessageFont).
    /// </summary>
    public class MessagePanel : Control
    {
        private string message = "";
        private Font messageFont;

        public MessagePanel()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw
                | ControlStyles.UserPaint, true);
            BackColor = SystemColors.Info;
            ForeColor = SystemColors.InfoText;
        }

        public string Message
        {
            get { return message; }
            // A null Message is stored as empty.
            set { message = value ?? ""; Invalidate(); }
        }

        public Font MessageFont
        {
            // Assigning null falls back to Font again.
            get { return messageFont ?? Font; }
            set { messageFont = value; Invalidate(); }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            // Text is the title-bar caption, so a change repaints it.
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The title bar is the font height plus 4 pixels. The message sits 2 pixels below it
            // and 2 pixels in from each side.
            Rectangle title = new Rectangle(0, 0, Width, Font.Height + 4);
            e.Graphics.FillRectangle(SystemBrushes.ActiveCaption, title);
            TextRenderer.DrawText(e.Graphics, Text, Font, title, SystemColors.ActiveCaptionText, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
            using (Brush brush = new SolidBrush(ForeColor))
                e.Graphics.DrawString(Message, MessageFont, brush, new RectangleF(2, title.Bottom + 2, Width - 4, Height - title.Bottom - 4));
            // The border is drawn last so it lies over the edges of both areas.
            ControlPaint.DrawBorder(e.Graphics, ClientRectangle, SystemColors.WindowFrame, ButtonBorderStyle.Solid);
        }
    }
}
