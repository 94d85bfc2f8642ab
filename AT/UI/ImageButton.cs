/*
 * Draws a clickable control that paints its own copy of an image centred in its bounds, with a
 * description string laid out around it. Mouse down and up toggle a pushed flag and repaint, so
 * OnPaint draws the background rectangle at a different offset and size while the button is held.
 * OnPaint chooses one of three text layouts from the trimmed description's length and measured
 * width, and hands long, wide text to settingdescription1, which splits it into up to three lines.
 * Nothing is drawn while no image is set.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AT.UI
{
    public class ImageButton : Control
    {
        public Image Image { 
            get { 
                return image; 
            } 
            set { 
                Image old = image;
                // The control keeps a new Bitmap copy of the assigned image and disposes its
                // previous copy only after the swap.
                image = (value == null) ? null : new Bitmap(value); 
                if (old != null) old.Dispose();
            }
        }

        /// <summary>
        /// Null is stored as an empty string here and in the next two properties.
        /// </summary>
        public override string Text { get { return Text1; } set { Text1 = (value == null) ? "" : value; } }
        public string Description1 { get { return description1; } set { description1 = ((value == null) ? "" : value); } }
        public string Id { get { return id1; } set { id1 = ((value == null) ? "" : value); } }


        public ImageButton()
        {
            bPushed = false;
            this.Size = new Size(21, 21);
            Click += new EventHandler(CustomControl1_Click);
        }

        void CustomControl1_Click(object sender, System.EventArgs e)
        {

        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            try
            {
                m_bmpOffscreen = new Bitmap(base.ClientSize.Width, base.ClientSize.Height);
                Graphics g = Graphics.FromImage(m_bmpOffscreen);

                if (image != null)
                {
                    // Centring uses integer division: a 21-pixel control with a 16-pixel image
                    // gives x = (21 - 16) / 2 = 2, and an image larger than the control gives a
                    // negative offset.
                    int x = (this.Width - image.Width) / 2;
                    int y = (this.Height - image.Height) / 2;

                    Rectangle r;
                    // When not pushed, the rectangle starts at x,y and is 4 pixels larger than the
                    // image; when pushed, it starts 2 pixels up and left and is only 2 pixels
                    // larger.
                    if (!bPushed)
                    {
                        r = new Rectangle(x, y, image.Width + 4, image.Height + 4);
                    }
                    else
                    {
                        r = new Rectangle(x - 2, y - 2, image.Width + 2, image.Height + 2);
                    }



                    // An empty description is replaced by a single space and Text by "Default",
                    // and both values persist after this paint.
                    if (Description1 == null || Description1.Length == 0)
                    {
                        Text = "Default";
                        Description1 = " ";
                    }


                    Font fa = new Font("Tahoma", 10, FontStyle.Bold);
                    // The text is measured before it is trimmed, so any surrounding spaces count
                    // toward the width tested below.
                    SizeF t = g.MeasureString(Description1, fa);
                    Brush bb = new SolidBrush(Color.Black);

                    Pen p = new Pen(Color.Black, 3);
                    Brush fill1 = new SolidBrush(this.Parent.BackColor);
                    pe.Graphics.FillRectangle(fill1, r);
                    pe.Graphics.DrawImage(image, x + 2, y + 2, new Rectangle(0, 0, image.Width, image.Height), GraphicsUnit.Pixel);
                    Description1 = Description1.Trim();

                    // Text over 5 characters goes to settingdescription1 when it measures at least
                    // 35 wide, and is otherwise wrapped inside r. Text of 3 or fewer characters is
                    // drawn 10 right and 30 down; 4 or 5 characters are drawn at x, 30 down.
                    if (Description1.Length > 5)
                    {
                        if (t.Width >= 35)
                        {

                            settingdescription1(t, g, fa, bb, pe, r);
                        }
                        else
                        {
                            pe.Graphics.DrawString(Description1, fa, bb, r);
                        }
                    }
                    else if (Description1.Length <= 3)
                    {
                        pe.Graphics.DrawString(Description1, fa, bb, x + 10, y + 30);
                    }
                    else
                    {
                        pe.Graphics.DrawString(Description1, fa, bb, x, y + 30);
                    }

                    fa.Dispose();
                    bb.Dispose();
                    p.Dispose();
                    fill1.Dispose();
                }
                g.Dispose();
                m_bmpOffscreen.Dispose();

                // Any exception thrown while painting is caught and discarded, so the rest of the
                // paint is skipped.
                base.OnPaint(pe);
            }
            catch (Exception)
            {
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // The pushed flag selects the rectangle in OnPaint, and Invalidate makes that change
            // visible.
            bPushed = true;
            this.Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            bPushed = false;
            this.Invalidate();
        }

        /// <summary>
        /// Builds each line one character at a time until it measures at least 34 wide or the text
        /// runs out. Line one is drawn inside the image rectangle, line two at the left edge, and
        /// line three takes everything that is left.
        /// </summary>
        private void settingdescription1(SizeF size, Graphics gx, Font f, Brush b, PaintEventArgs pe, Rectangle imgRect)
        {

            try
            {
                SizeF sizetemp;
                string sub1 = null;
                int i, j;
                int chk = 1;
                i = 0;
                j = 0;
                char[] charAray = Description1.ToCharArray();
                sub1 = sub1 + charAray[i++];
                sizetemp = gx.MeasureString(sub1, f);
                while (j <= size.Width && chk <= 3)
                {
                    // The check runs after each added character, so a line can end slightly past
                    // 34. The third pass skips this loop entirely.
                    while (sizetemp.Width < 34 && i < charAray.Length && chk != 3)
                    {
                        sub1 = sub1 + charAray[i++];
                        sizetemp = gx.MeasureString(sub1, f);
                    }

                    if (chk == 1)
                    {
                        pe.Graphics.DrawString(sub1, f, b, imgRect);
                    }
                    else if (chk == 2)
                    {
                        pe.Graphics.DrawString(sub1, f, b, 0, (imgRect.Size.Height - sizetemp.Height * 2));
                    }
                    else
                    {

                        // The remainder starts at i, where line two stopped, and it is drawn
                        // without being measured or cut.
                        sub1 = Description1.Substring(i);
                        pe.Graphics.DrawString(sub1, f, b, 0, (sizetemp.Height * 2) - 6);
                        break;
                    }

                    chk = chk + 1;
                    // j sums the drawn line widths, so the outer loop also ends once they pass the
                    // width first measured for the whole text.
                    j = j + (int)sizetemp.Width;
                    sizetemp.Width = 0;
                    sub1 = null;
                }
            }
            catch (Exception)
            {
            }

        }

        protected override void Dispose(bool disposing)
        {
            // The container is disposed only when it has been assigned.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }


        private Image image;
        private String Text1;
        private String description1;
        private String id1;
        private bool bPushed;
        private Bitmap m_bmpOffscreen;
        private System.ComponentModel.IContainer components;
    }
}
