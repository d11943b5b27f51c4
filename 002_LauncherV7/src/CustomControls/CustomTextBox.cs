using System.Windows.Forms;

namespace CustomControls
{
    /// <summary>
    /// The options panel's flat text box.
    /// </summary>
    public class CustomTextBox : TextBox
    {
        public CustomTextBox()
        {
            BorderStyle = BorderStyle.FixedSingle;
        }
    }
}
