using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace EUControl
{
    /// <summary>
    /// A TextBox that takes only the digits of a whole number.
    /// </summary>
    public class NumericalTextBox : TextBox
    {
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (!char.IsControl(e.KeyChar) && !IsAccepted(e.KeyChar))
                e.Handled = true;
        }

        protected virtual bool IsAccepted(char c)
        {
            return char.IsDigit(c);
        }
    }

    /// <summary>
    /// A NumericalTextBox that also takes one decimal point.
    /// </summary>
    public class FloatNumericalTextBox : NumericalTextBox
    {
        protected override bool IsAccepted(char c)
        {
            string point = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            return base.IsAccepted(c) || (point.IndexOf(c) >= 0 && !Text.Contains(point));
        }
    }

    /// <summary>
    /// A drop-down list of colours; its BackColor is the colour chosen.
    /// </summary>
    public class ColorComboBox : ComboBox
    {
        private static readonly Color[] colors = { Color.Red, Color.Blue, Color.Green, Color.Orange, Color.Magenta, Color.Cyan, Color.Black, Color.Brown };

        public ColorComboBox()
        {
            DrawMode = DrawMode.OwnerDrawFixed;
            DropDownStyle = ComboBoxStyle.DropDownList;
            foreach (Color color in colors)
                Items.Add(color);
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            if (SelectedIndex < 0)
            {
                // A colour set in the designer joins the list, so it stays the chosen colour.
                if (BackColor != SystemColors.Window && !Items.Contains(BackColor))
                    Items.Add(BackColor);
                SelectedItem = Items.Contains(BackColor) ? (object)BackColor : Items[0];
            }
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (SelectedItem is Color)
                BackColor = (Color)SelectedItem;
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            base.OnDrawItem(e);
            if (e.Index < 0)
                return;
            Color color = (Color)Items[e.Index];
            using (Brush brush = new SolidBrush(color))
                e.Graphics.FillRectangle(brush, e.Bounds.X + 2, e.Bounds.Y + 2, e.Bounds.Width - 4, e.Bounds.Height - 4);
        }
    }
}
