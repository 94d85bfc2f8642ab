/*
 * Lets a DataGrid column edit its cells in a control that a subclass creates and names a property
 * for. The control is built lazily, added to the grid on the first Edit, and moved over each
 * edited cell. The cell's value is copied into the named property by reflection. Commit writes the
 * property back only for the row and source of the last Edit. Abort hides the control and discards
 * its value.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace AT.Controls
{
    /// <summary>
    /// A DataGrid column style that edits its cells in the control its subclass creates,
    /// binding the subclass's property to the cell's value.
    /// </summary>
    public abstract class DataGridCustomColumnBase : DataGridTextBoxColumn
    {
        /// <summary>
        /// The control is created once per column and reused for every cell edit.
        /// </summary>
        private Control mHostedControl;
        private CurrencyManager mSource;
        /// <summary>
        /// A value of -1 means no edit is in progress.
        /// </summary>
        private int mRowNum = -1;

        /// <summary>
        /// This must name a public property of the hosted control that accepts a string, because
        /// Edit always sets a string.
        /// </summary>
        protected abstract string GetBoundPropertyName();

        protected abstract Control CreateHostedControl();

        public Control HostedControl
        {
            get
            {
                if (mHostedControl == null)
                {
                    mHostedControl = CreateHostedControl();
                    // The control stays hidden until Edit positions it over a cell.
                    mHostedControl.Visible = false;
                }
                return mHostedControl;
            }
        }

        protected override void Edit(CurrencyManager source, int rowNum, Rectangle bounds, bool readOnly, string displayText, bool cellIsVisible)
        {
            try
            {
                DataGrid grid = this.DataGridTableStyle.DataGrid;
                // The control is added to the grid only once, so it draws on top of the cells.
                if (HostedControl.Parent != grid)
                    grid.Controls.Add(HostedControl);

                object value = GetColumnValueAtRow(source, rowNum);
                // A null cell value becomes an empty string.
                HostedControl.GetType().GetProperty(GetBoundPropertyName()).SetValue(HostedControl, value == null ? string.Empty : value.ToString(), null);
                HostedControl.Bounds = bounds;
                HostedControl.Enabled = !readOnly;
                HostedControl.Visible = cellIsVisible;
                HostedControl.Focus();
                mSource = source;
                mRowNum = rowNum;
            }
            catch (Exception)
            {
            }
        }

        protected override bool Commit(CurrencyManager dataSource, int rowNum)
        {
            try
            {
                // A commit for any other row or source writes nothing but still reports success.
                if (mRowNum == rowNum && mSource == dataSource)
                {
                    SetColumnValueAtRow(dataSource, rowNum, HostedControl.GetType().GetProperty(GetBoundPropertyName()).GetValue(HostedControl, null));
                    HostedControl.Visible = false;
                    mRowNum = -1;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Hides the control without writing back its value.
        /// </summary>
        protected override void Abort(int rowNum)
        {
            try
            {
                HostedControl.Visible = false;
                mRowNum = -1;
            }
            catch (Exception)
            {
            }
        }
    }
}
