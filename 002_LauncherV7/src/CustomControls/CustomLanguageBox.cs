/*
 * Works as a self-drawn drop-down whose open list is made by growing the control itself. Opening
 * stores the closed height as RowHeight and stretches the control to one header row plus one row
 * per item; Close shrinks it back. Mouse input arrives through the Custom* methods in client
 * coordinates, and each hit test goes through ItemAt, which maps a y to an item row. IsOpen,
 * RowHeight and Highlighted are shared by these methods and OnPaint. Only a release on an item
 * changes the selection and calls the launcher's handler.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace CustomControls
{
    /// <summary>
    /// A drop-down list of languages, drawn by itself. The form forwards its mouse events: a click
    /// on the box opens or closes the list, moving highlights an item, releasing on one picks it
    /// and runs the form's ddlLanguage_SelectedIndexChanged. Setting the selection from code runs
    /// nothing.
    /// </summary>
    public class CustomLanguageBox : Control
    {
        private readonly List<object> _Items = new List<object>();
        private int _SelectedIndex = -1;
        private string _DisplayText;
        private bool IsOpen;
        private int Highlighted = -1;
        private int RowHeight;

        public CustomLanguageBox()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            ForeColor = Color.White;
        }

        public List<object> Items
        {
            get { return _Items; }
        }

        public int SelectedIndex
        {
            get { return _SelectedIndex; }
            set { _SelectedIndex = value; Invalidate(); }
        }

        public object SelectedItem
        {
            // An index out of range, -1 by default or left over after Items shrink, gives null,
            // which the header draws as nothing.
            get { return (SelectedIndex >= 0 && SelectedIndex < Items.Count) ? Items[SelectedIndex] : null; }
            // A value not in Items makes IndexOf give -1, so the header then shows no item.
            set { SelectedIndex = Items.IndexOf(value); }
        }

        /// <summary>
        /// The caption drawn before the selected item.
        /// </summary>
        public string DisplayText
        {
            get { return _DisplayText; }
            set { _DisplayText = value; Invalidate(); }
        }

        public void CustomMouseDown(int x, int y)
        {
            if (!IsOpen)
            {
                // RowHeight must be taken before Height changes; for example, a closed height of
                // 20 with 3 items opens to 80.
                RowHeight = Height;
                Height = RowHeight * (Items.Count + 1);
                IsOpen = true;
                // Brought to the front so the grown rows are drawn over neighbouring controls.
                BringToFront();
            }
            else if (ItemAt(y) < 0)
            {
                // A press on the header row or below the last item closes the list.
                Close();
            }
            else
            {
                // A press on an item only highlights it; the pick happens on release.
                Highlighted = ItemAt(y);
            }
            Invalidate();
        }

        public void CustomMouseUp(int x, int y)
        {
            // While closed, or over the header, ItemAt gives -1. The release of the click that
            // opened the list therefore selects nothing.
            int item = ItemAt(y);
            if (item < 0)
            {
                return;
            }
            // Close runs first, so the control is back to one row before the selection changes and
            // the handler runs.
            Close();
            SelectedIndex = item;
            LauncherV7.LauncherV7.GlobalLauncher.ddlLanguage_SelectedIndexChanged(this, EventArgs.Empty);
        }

        public void CustomMouseMove(int x, int y)
        {
            if (ItemAt(y) != Highlighted)
            {
                Highlighted = ItemAt(y);
                Invalidate();
            }
        }

        public void CustomMouseLeave()
        {
            // Leaving the control clears the highlight so no row stays lit.
            Highlighted = -1;
            Invalidate();
        }

        /// <summary>
        /// The item of the open list under y, else -1.
        /// </summary>
        private int ItemAt(int y)
        {
            // Row 0 is the header. With RowHeight 20, y = 45 gives 45 / 20 - 1 = 1, the second
            // item. A y past the last row gives an index of Count or more, which the next line
            // turns into -1.
            int item = (!IsOpen || y < RowHeight) ? -1 : y / RowHeight - 1;
            return (item < Items.Count) ? item : -1;
        }

        private void Close()
        {
            Height = RowHeight;
            IsOpen = false;
            Highlighted = -1;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // While closed, RowHeight is not yet set on a first paint, so the current Height
            // serves as the row height.
            int rowHeight = IsOpen ? RowHeight : Height;
            Rectangle box = new Rectangle(0, 0, Width - 1, rowHeight - 1);
            e.Graphics.FillRectangle(Brushes.Black, box);
            e.Graphics.DrawRectangle(Pens.Gray, box);
            string text = string.IsNullOrEmpty(DisplayText) ? "" : DisplayText + ": ";
            // The arrow points up while the list is open and down while it is closed.
            TextRenderer.DrawText(e.Graphics, text + SelectedItem + (IsOpen ? " \u25B4" : " \u25BE"), Font, box, ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
            for (int item = 0; IsOpen && item < Items.Count; item++)
            {
                // Item rows start one row down, beneath the header.
                Rectangle row = new Rectangle(0, (item + 1) * rowHeight, Width - 1, rowHeight - 1);
                e.Graphics.FillRectangle((item == Highlighted) ? Brushes.DimGray : Brushes.Black, row);
                TextRenderer.DrawText(e.Graphics, Items[item].ToString(), Font, row, ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
            }
        }
    }
}
