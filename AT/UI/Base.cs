/*
 * Base form for the screens: borderless, maximized and in the theme colours from
 * SharedResourcePool, with a headerPanel at the top-left corner. Subclasses set the header's text
 * and width themselves.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Data;

namespace AT.UI
{
    /// <summary>
    /// The form every screen derives from: the handheld look and the header bar at the top.
    /// </summary>
    public class Base : Form
    {
        #region Variables
        /// <summary>
        /// This field is public so derived screens can set its HeaderText and Width.
        /// </summary>
        public headerPanel objHeaderPanel;
        #endregion

        #region Constructors
        public Base()
        {
            try
            {
                this.FormBorderStyle = FormBorderStyle.None;
                this.ControlBox = false;
                this.MaximizeBox = false;
                this.MinimizeBox = false;
                this.WindowState = FormWindowState.Maximized;
                this.StartPosition = FormStartPosition.Manual;
                this.BackColor = SharedResourcePool.Instance.ThemeFormColor;

                // The header is built in the base constructor, so it already exists when a derived
                // constructor runs.
                this.objHeaderPanel = new headerPanel();
                this.objHeaderPanel.BackColor = SharedResourcePool.Instance.ThemeBackColor;
                this.objHeaderPanel.Location = new Point(0, 0);
                this.Controls.Add(this.objHeaderPanel);
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
