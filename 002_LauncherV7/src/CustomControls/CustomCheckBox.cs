/*
 * Paints a check box and its caption itself. It draws a square in UnCheckColor, centred
 * vertically. When Checked, a smaller square in CheckColor goes inside it. A BorderColor outline
 * follows, then Text to the right. Setting Checked or changing Text invalidates the control, so
 * the next paint shows the change. The colour properties do not invalidate it, so a new colour
 * appears only at the next repaint.
 */
using System.Drawing;
using System.Windows.Forms;

namespace CustomControls
{
    /// <summary>
    /// A check box drawn in the launcher's colours. A click does not toggle it: the form's Click
    /// handlers flip Checked.
    /// </summary>
    public class CustomCheckBox : Control
    {
        private bool _Checked;

        public CustomCheckBox()
        {
            // BackColor can be set to Transparent only while SupportsTransparentBackColor is on;
            // without this style the next line would throw.
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            BackColor = Color.Transparent;
        }

        public bool Checked
        {
            get { return _Checked; }
            set { _Checked = value; Invalidate(); }
        }

        public Color CheckColor { get; set; } = Color.White;

        public Color UnCheckColor { get; set; } = Color.Black;

        public Color BorderColor { get; set; } = Color.Gray;

        protected override void OnTextChanged(System.EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The box is square and 8 pixels shorter than the control; for example, Height 24
            // gives a 16-pixel box at y = 4.
            int size = Height - 8;
            Rectangle box = new Rectangle(1, (Height - size) / 2, size, size);
            using (Brush inside = new SolidBrush(UnCheckColor))
            {
                e.Graphics.FillRectangle(inside, box);
            }
            if (Checked)
            {
                using (Brush check = new SolidBrush(CheckColor))
                {
                    // The mark is the box shrunk by 3 pixels on every side, so a 16-pixel box gets
                    // a 10-pixel mark.
                    e.Graphics.FillRectangle(check, Rectangle.Inflate(box, -3, -3));
                }
            }
            using (Pen border = new Pen(BorderColor))
            {
                e.Graphics.DrawRectangle(border, box);
            }
            // The caption starts 6 pixels right of the box and takes the rest of the width.
            Rectangle text = new Rectangle(box.Right + 6, 0, Width - box.Right - 6, Height);
            TextRenderer.DrawText(e.Graphics, Text, Font, text, ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
        }
    }
}
