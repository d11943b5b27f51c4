/*
 * Paints a bar with an InsideColor background and a FillColor part proportional to Value between
 * Minimum and Maximum. A BorderColor outline is drawn next, with DisplayText centred on top.
 * Setting Value or DisplayText repaints; Minimum, Maximum and the colours show only at the next
 * repaint.
 */
using System.Drawing;
using System.Windows.Forms;

namespace CustomControls
{
    /// <summary>
    /// A progress bar drawn in the launcher's colours, with a text over it.
    /// </summary>
    public class CustomProgressBar : Control
    {
        private int _Value;
        private string _DisplayText;

        public CustomProgressBar()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            ForeColor = Color.White;
        }

        public int Minimum { get; set; }

        public int Maximum { get; set; } = 100;

        public int Value
        {
            get { return _Value; }
            set { _Value = value; Invalidate(); }
        }

        public string DisplayText
        {
            get { return _DisplayText; }
            set { _DisplayText = value; Invalidate(); }
        }

        public Color FillColor { get; set; } = Color.Goldenrod;

        public Color InsideColor { get; set; } = Color.Black;

        public Color BorderColor { get; set; } = Color.Gray;

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle inside = new Rectangle(0, 0, Width - 1, Height - 1);
            using (Brush brush = new SolidBrush(InsideColor))
            {
                e.Graphics.FillRectangle(brush, inside);
            }
            // Nothing is filled when the range is empty or reversed, which also keeps the division
            // below off zero, or when Value is at or below Minimum.
            if (Maximum > Minimum && Value > Minimum)
            {
                // Value above Maximum fills the whole bar. For example, Width 202, range 0 to 100
                // and Value 40 give 200 * 40 / 100 = 80 pixels, rounded down by integer division.
                int filled = (Width - 2) * (System.Math.Min(Value, Maximum) - Minimum) / (Maximum - Minimum);
                using (Brush brush = new SolidBrush(FillColor))
                {
                    // The fill starts at 1, 1 so it stays inside the one-pixel border.
                    e.Graphics.FillRectangle(brush, 1, 1, filled, Height - 2);
                }
            }
            using (Pen pen = new Pen(BorderColor))
            {
                e.Graphics.DrawRectangle(pen, inside);
            }
            TextRenderer.DrawText(e.Graphics, DisplayText, Font, inside, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
    }
}
