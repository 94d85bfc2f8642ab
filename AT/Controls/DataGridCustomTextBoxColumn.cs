/*
 * Defines a grid column whose hosted editor is a borderless multiline TextBox bound through its
 * Text property. It also declares a handler delegate that takes DataGridEnableEventArgs.
 */
using System.Windows.Forms;

namespace AT.Controls
{
	public class DataGridCustomTextBoxColumn : DataGridCustomColumnBase
    {
        public virtual System.Windows.Forms.TextBox TextBox
        {
            // Yields null when the hosted control is not a TextBox.
            get { return base.HostedControl as System.Windows.Forms.TextBox; }
        }

        protected override string GetBoundPropertyName()
        {
            return "Text";
        }

        protected override System.Windows.Forms.Control CreateHostedControl()
        {
            System.Windows.Forms.TextBox tb = new System.Windows.Forms.TextBox();
            tb.BorderStyle = System.Windows.Forms.BorderStyle.None;
            tb.Multiline = true;
            // Text alignment is taken from the column when the box is built.
            tb.TextAlign = this.Alignment;

            return tb;
        }
    }

    public delegate void CheckCellEventHandler(object sender, DataGridEnableEventArgs e);
}
