/*
 * A narrow vertical button strip that sits at the right edge of its parent. Its close, settings,
 * about and alternate-size buttons report clicks through events, and its move button drags the
 * parent window. Hovering swaps each button between its Off and On resource images. The host sets
 * the three show flags and then calls initializePopOutMenu, which hides the unwanted buttons,
 * closes the gaps and shrinks the strip. minimizeForm shrinks the parent to a screenshot thumbnail
 * and fills the saved-state fields, and maximizeForm restores the parent from them, so it is only
 * meaningful after a minimizeForm call.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using gadgetControlsLibrary.Properties;

namespace gadgetControlsLibrary
{
    public class gadgetClone : UserControl
    {
        #region - - - - - - DLL - - - - - -

        /// <summary>
        /// Used only by the move button, which releases mouse capture and then sends the parent a
        /// non-client button-down message.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);
        [DllImportAttribute("user32.dll")]
        public static extern bool ReleaseCapture();

        /// <summary>
        /// Win32 left-button-down in a window's non-client area; sent with HT_CAPTION, the window
        /// treats the press as landing on its title bar and starts a system drag.
        /// </summary>
        public const int WM_NCLBUTTONDOWN = 0xA1; //161;
        public const int HT_CAPTION = 0x2; //2;

        #endregion

        #region - - - - - - DESIGNER - - - - - -
        private IContainer components = null;
        private PictureBox pictureBoxMove;
        private PictureBox pictureBoxAbout;
        private PictureBox pictureBoxSettings;
        private PictureBox pictureBoxClose;
        private PictureBox pictureBoxAltSize;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.pictureBoxAltSize = new PictureBox();
            this.pictureBoxMove = new PictureBox();
            this.pictureBoxAbout = new PictureBox();
            this.pictureBoxSettings = new PictureBox();
            this.pictureBoxClose = new PictureBox();
            this.SuspendLayout();
            // 
            // pictureBoxAltSize
            // 
            this.pictureBoxAltSize.Image = Resources.smallerOff;
            this.pictureBoxAltSize.Location = new Point(3, 38);
            this.pictureBoxAltSize.Name = "pictureBoxAltSize";
            this.pictureBoxAltSize.Size = new Size(21, 19);
            this.pictureBoxAltSize.TabIndex = 14;
            this.pictureBoxAltSize.TabStop = false;
            this.pictureBoxAltSize.Click += new EventHandler(this.pictureBoxAltSize_Click);
            this.pictureBoxAltSize.MouseEnter += new EventHandler(this.pictureBoxAltSize_MouseEnter);
            this.pictureBoxAltSize.MouseLeave += new EventHandler(this.pictureBoxAltSize_MouseLeave);
            // 
            // pictureBoxMove
            // 
            this.pictureBoxMove.Image = Resources.moveOff;
            this.pictureBoxMove.Location = new Point(3, 76);
            this.pictureBoxMove.Name = "pictureBoxMove";
            this.pictureBoxMove.Size = new Size(21, 20);
            this.pictureBoxMove.TabIndex = 13;
            this.pictureBoxMove.TabStop = false;
            this.pictureBoxMove.MouseDown += new MouseEventHandler(this.pictureBoxMove_MouseDown);
            // 
            // pictureBoxAbout
            // 
            this.pictureBoxAbout.Image = Resources.aboutOff;
            this.pictureBoxAbout.Location = new Point(3, 57);
            this.pictureBoxAbout.Name = "pictureBoxAbout";
            this.pictureBoxAbout.Size = new Size(21, 19);
            this.pictureBoxAbout.TabIndex = 12;
            this.pictureBoxAbout.TabStop = false;
            this.pictureBoxAbout.Click += new EventHandler(this.pictureBoxAbout_Click);
            this.pictureBoxAbout.MouseEnter += new EventHandler(this.pictureBoxAbout_MouseEnter);
            this.pictureBoxAbout.MouseLeave += new EventHandler(this.pictureBoxAbout_MouseLeave);
            // 
            // pictureBoxSettings
            // 
            this.pictureBoxSettings.Image = Resources.settingsOff;
            this.pictureBoxSettings.Location = new Point(3, 19);
            this.pictureBoxSettings.Name = "pictureBoxSettings";
            this.pictureBoxSettings.Size = new Size(21, 19);
            this.pictureBoxSettings.TabIndex = 11;
            this.pictureBoxSettings.TabStop = false;
            this.pictureBoxSettings.Click += new EventHandler(this.pictureBoxSettings_Click);
            this.pictureBoxSettings.MouseEnter += new EventHandler(this.pictureBoxSettings_MouseEnter);
            this.pictureBoxSettings.MouseLeave += new EventHandler(this.pictureBoxSettings_MouseLeave);
            // 
            // pictureBoxClose
            // 
            this.pictureBoxClose.Image = Resources.closeOff;
            this.pictureBoxClose.Location = new Point(3, 0);
            this.pictureBoxClose.Name = "pictureBoxClose";
            this.pictureBoxClose.Size = new Size(21, 19);
            this.pictureBoxClose.TabIndex = 10;
            this.pictureBoxClose.TabStop = false;
            this.pictureBoxClose.Tag = "Close";
            this.pictureBoxClose.Click += new EventHandler(this.pictureBoxClose_Click);
            this.pictureBoxClose.MouseEnter += new EventHandler(this.pictureBoxClose_MouseEnter);
            this.pictureBoxClose.MouseLeave += new EventHandler(this.pictureBoxClose_MouseLeave);
            // 
            // gadgetClone
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.Transparent;
            this.Controls.Add(this.pictureBoxAltSize);
            this.Controls.Add(this.pictureBoxMove);
            this.Controls.Add(this.pictureBoxAbout);
            this.Controls.Add(this.pictureBoxSettings);
            this.Controls.Add(this.pictureBoxClose);
            this.Name = "gadgetClone";
            this.Size = new Size(24, 96);
            this.Load += new EventHandler(this.gadgetClone_Load);
            this.ResumeLayout(false);
        }
        #endregion

        #region - - - - - - VARIABLE - - - - - -
        /// <summary>
        /// These flags are read only in initializePopOutMenu, so changing them after that call does
        /// not change the layout.
        /// </summary>
        private bool _showSettingsButton;
        private bool _showAltSizeButton;
        private bool _showAboutButton;

        public bool showSettingsButton
        {
            get{ return _showSettingsButton;}
            set{ _showSettingsButton = value;}
        }

        public bool showAltSizeButton
        {
            get{ return _showAltSizeButton;}
            set{ _showAltSizeButton = value;}
        }

        public bool showAboutButton
        {
            get{ return _showAboutButton;}
            set{ _showAboutButton = value;}
        }
        #endregion
        /// <summary>
        /// By default the alternate-size button is hidden and the settings and about buttons are
        /// shown.
        /// </summary>
        public gadgetClone()
        {
            InitializeComponent();
            showSettingsButton = true;
            showAltSizeButton = false;
            showAboutButton = true;
        }
        #region - - - - - - LOAD - - - - - -
        /// <summary>
        /// Puts the 24-pixel-wide strip flush against the parent's right edge at the top; this
        /// needs the control to already be inside a parent.
        /// </summary>
        private void gadgetClone_Load(object sender, EventArgs e)
        {
            this.Location = new Point(this.Parent.Width - 24,0);    
        }
        #endregion
        #region - - - - - - FUNCTION - - - - - -
        /// <summary>
        /// The buttons are stacked in 19-pixel rows: close at 0, settings at 19, alternate size at
        /// 38, about at 57 and move at 76. Each hidden button moves every button below it up one
        /// row and takes 19 off the height. For example, with only alternate size hidden, about
        /// moves to 38 and move to 57, and the height drops from 96 to 77.
        /// </summary>
        public void initializePopOutMenu()
        {
            //MENU ACTIONS            
            if(!showSettingsButton)
            {
                pictureBoxSettings.Visible = false;
                pictureBoxMove.Location = pictureBoxAbout.Location;
                pictureBoxAbout.Location = pictureBoxAltSize.Location;
                // pictureBoxSettings keeps its own Location when hidden, so this still reads the
                // settings row (19).
                pictureBoxAltSize.Location = pictureBoxSettings.Location;
                this.Size = new Size(this.Size.Width,this.Size.Height - 19);
            }
            if(!showAltSizeButton)
            {
                pictureBoxAltSize.Visible = false;
                pictureBoxMove.Location = pictureBoxAbout.Location;
                pictureBoxAbout.Location = pictureBoxAltSize.Location;
                this.Size = new Size(this.Size.Width,this.Size.Height - 19);
            }
            if(!showAboutButton)
            {
                pictureBoxAbout.Visible = false;
                pictureBoxMove.Location = pictureBoxAbout.Location;
                this.Size = new Size(this.Size.Width,this.Size.Height - 19);
            }
            // The strip is shown only while the cursor is over the parent; otherwise it starts out
            // hidden.
            hideMenu();
        }
        public void showMenu()
        {
            this.Visible = true;
        }
        /// <summary>
        /// Converts the screen cursor position into parent client coordinates. The strip is hidden
        /// only when the cursor lies outside the parent, so the menu stays visible while the
        /// pointer is still on the gadget.
        /// </summary>
        public void hideMenu()
        {
            Point mouseLocation = this.Parent.PointToClient(Cursor.Position);
            if(!this.Parent.ClientRectangle.Contains(mouseLocation))
                this.Visible = false;
        }
        #endregion
        #region - - - - - - CLOSE - - - - - -
		/// <summary>
		/// Each button event is raised with this control as sender and empty EventArgs, and nothing
		/// happens when there are no subscribers.
		/// </summary>
		public event EventHandler closeClicked;
        private void pictureBoxClose_Click(object sender, EventArgs e)
        {
			if (closeClicked != null)
				closeClicked(this,new EventArgs());
        }
        private void pictureBoxClose_MouseEnter(object sender, EventArgs e)
        {
            this.pictureBoxClose.Image = Resources.closeOn;
        }
        private void pictureBoxClose_MouseLeave(object sender, EventArgs e)
        {
            this.pictureBoxClose.Image = Resources.closeOff;
        }     
        #endregion
        #region - - - - - - SETTINGS - - - - - -
		public event EventHandler settingsClicked;
        
        private void pictureBoxSettings_Click(object sender, EventArgs e)
        {
			if (settingsClicked != null)
				settingsClicked(this,new EventArgs());
        }
        private void pictureBoxSettings_MouseEnter(object sender, EventArgs e)
        {    
            this.pictureBoxSettings.Image= Resources.settingsOn;
        }
        private void pictureBoxSettings_MouseLeave(object sender, EventArgs e)
        {
            this.pictureBoxSettings.Image = Resources.settingsOff;
        }
        #endregion
        #region - - - - - - ABOUT - - - - - -
        public event EventHandler aboutClicked;
        private void pictureBoxAbout_Click(object sender, EventArgs e)
        {
            if (aboutClicked != null)
                aboutClicked(this,new EventArgs());
        }
        private void pictureBoxAbout_MouseEnter(object sender, EventArgs e)
        {
            this.pictureBoxAbout.Image = Resources.aboutOn;
        }
        private void pictureBoxAbout_MouseLeave(object sender, EventArgs e)
        {
            this.pictureBoxAbout.Image = Resources.aboutOff;
        }
        #endregion
        #region - - - - - - MINI - - - - - -
        public event EventHandler altSizeClicked;
        private void pictureBoxAltSize_Click(object sender, EventArgs e)
        {
            if (altSizeClicked != null)
                altSizeClicked(this,new EventArgs());
        }
        private void pictureBoxAltSize_MouseEnter(object sender, EventArgs e)
        {
            this.pictureBoxAltSize.Image = Resources.smallerOn;
        }
        private void pictureBoxAltSize_MouseLeave(object sender, EventArgs e)
        {
            this.pictureBoxAltSize.Image = Resources.smallerOff;
        }
        #endregion
        #region - - - - - - MOVE - - - - - -
        public event MouseEventHandler moveLeftMouseUp;
        /// <summary>
        /// ReleaseCapture lets the parent window take the press as a title-bar drag, and Windows
        /// then moves the window until the button is released. The event is raised after
        /// SendMessage returns and carries the parent's location in the X and Y fields of its
        /// MouseEventArgs.
        /// </summary>
        private void pictureBoxMove_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left) 
            {
                ReleaseCapture();
                SendMessage(this.Parent.Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);		            
                if (moveLeftMouseUp != null)
                    moveLeftMouseUp(this,new MouseEventArgs(e.Button,e.Clicks,this.Parent.Location.X,this.Parent.Location.Y,e.Delta));
            }
        }
        #endregion
        #region - - - - - - WIDGET VIEW MODES - - - - - -
        /// <summary>
        /// Hides the strip first so it does not appear in the screenshot. It then copies the
        /// parent's screen area, minus a right-hand band one pixel wider than the close button, and
        /// scales it to a thumbnail. This thumbnail becomes the parent's background while the
        /// parent shrinks to the thumbnail size.
        /// </summary>
        public void minimizeForm(int dialogWidth,int dialogHeight,bool isFlyout)
        {
            double aspectRatio;

            this.Visible = false;

            Graphics fromScreen = this.Parent.CreateGraphics();
            Image fromScreenImg = new Bitmap(this.Parent.Size.Width - pictureBoxClose.Size.Width - 1,this.Parent.Size.Height,fromScreen);
            Graphics toImg = Graphics.FromImage(fromScreenImg);
            toImg.CopyFromScreen(this.Parent.Location.X,this.Parent.Location.Y,0,0,new Size(this.Parent.Size.Width - pictureBoxClose.Size.Width - 1,this.Parent.Size.Height));
            toImg.Dispose();
            fromScreen.Dispose();
 
            int thumbWidth = this.Parent.Size.Width;
            int thumbHeight= this.Parent.Size.Height;
            if(!isFlyout)
            {
                aspectRatio = (double)this.Parent.Size.Width / this.Parent.Size.Height;
                // The thumbnail is 60 pixels high and keeps the parent's aspect ratio; a 300x200
                // parent gives 1.5 and a 90x60 thumbnail. In flyout mode the parent keeps its full
                // size.
                thumbWidth = Convert.ToInt32(Math.Round(60.0 * aspectRatio,1));
                thumbHeight = 60;
            }
            Image thumbnail = fromScreenImg.GetThumbnailImage(thumbWidth, thumbHeight, null, IntPtr.Zero);
            fromScreenImg.Dispose();

            // These saved values are what maximizeForm puts back.
            this.savedBackgroundImage = this.Parent.BackgroundImage;
            this.Parent.BackgroundImage = thumbnail;
            this.savedSize = this.Parent.Size;
            this.savedLocation = this.Parent.Location;

            int x = this.Parent.Location.X;
            int y = this.Parent.Location.Y;
            if(!isFlyout)
            {
                // The anchor moves to the parent's horizontal centre; for a parent at X 500 that
                // is 300 wide, x becomes 650.
                x = x + (this.Parent.Size.Width/2);
            }
            Screen currentScreen = Screen.FromControl(this);
            if(!isFlyout)
            {
                // Keeps a dialog of the given width, opening left of the anchor, from running past
                // the screen's left edge; the bottom test uses the working area's bottom edge, which
                // excludes the taskbar.
                if(x - dialogWidth + (thumbWidth/2) < currentScreen.Bounds.X)
                    x = currentScreen.Bounds.X + dialogWidth - (thumbWidth/2);
                if(y + (thumbHeight/2) + dialogHeight > currentScreen.WorkingArea.Bottom)
                    y = currentScreen.WorkingArea.Bottom - (thumbHeight/2) - dialogHeight;
            }
            else
            {
                // In flyout mode the dialog opens directly left of the parent, so x must stay at
                // least dialogWidth from the screen's left edge. The bottom is clamped against the
                // working area.
                if(x - dialogWidth < currentScreen.Bounds.X)
                    x = currentScreen.Bounds.X + dialogWidth;
                if(y + dialogHeight > currentScreen.WorkingArea.Bottom)
                    y = currentScreen.WorkingArea.Bottom - dialogHeight;
            }
            this.Parent.Location = new Point(x,y);
            this.Parent.Size = new Size(thumbWidth,thumbHeight);

            // This loop also visits this strip. In thumbnail mode the children are hidden so the
            // background thumbnail shows through; in flyout mode they stay visible but stop taking
            // input.
            foreach(Control ctrl in this.Parent.Controls)
            {
                if(!isFlyout)
                    ctrl.Visible = false;
                else
                    ctrl.Enabled = false;
            }

            // Keeps the shrunken gadget above other windows until maximizeForm restores the saved
            // TopMost value.
            this.savedTopMost = this.ParentForm.TopMost; 
            this.ParentForm.TopMost = true;
        }
        /// <summary>
        /// Pass the same isFlyout value that was given to minimizeForm, so the children get back
        /// the property that was turned off.
        /// </summary>
        public void maximizeForm(bool isFlyout)
        {
            Image thumbnail = this.Parent.BackgroundImage;
            this.Parent.BackgroundImage = this.savedBackgroundImage;
            // The thumbnail is only used as the parent's background, so it is disposed once it has
            // been replaced. The check stops the restored image from being disposed.
            if(thumbnail != null && thumbnail != this.savedBackgroundImage)
                thumbnail.Dispose();
            this.Parent.Location = this.savedLocation;
            this.Parent.Size = this.savedSize;
            foreach(Control ctrl in this.Parent.Controls)
            {
                if(!isFlyout)
                    ctrl.Visible = true;
                else
                    ctrl.Enabled = true;
            }

            this.Visible = false;
            this.ParentForm.TopMost = this.savedTopMost;
        }       
        #endregion
        #region - - - - - - LOCATION - - - - - -
        /// <summary>
        /// Gives the top-left corner for a dialog whose right edge lies on the parent's horizontal
        /// centre and whose top lies on its vertical centre.
        /// </summary>
        public Point settingsLocation(int dialogWidth)
        {
            return new Point(){X = this.Parent.Location.X + (this.Parent.Width/2) - dialogWidth,
                               Y = this.Parent.Location.Y + (this.Parent.Height/2)};
        }
        /// <summary>
        /// Gives the top-left corner for a dialog placed right against the parent's left edge, with
        /// the same top.
        /// </summary>
        public Point flyoutLocation(int dialogWidth)
        {
            return new Point(){X = this.Parent.Location.X - dialogWidth,
                               Y = this.Parent.Location.Y};
        }
        /// <summary>
        /// Treats the screens as one strip whose width is the sum of the working-area widths and
        /// whose height is the tallest working area. A coordinate at or past that limit is pulled
        /// back by the parent's size. For two 1920x1040 areas, X 3900 becomes 3840 minus the parent
        /// width.
        /// </summary>
        public void setLocation(int X,int Y)
        {
            int totalWidth = 0;
            int totalHeight = 0;
            foreach (Screen s in Screen.AllScreens)
            {
                totalWidth = totalWidth + s.WorkingArea.Width;
                if(s.WorkingArea.Height > totalHeight)
                    totalHeight = s.WorkingArea.Height;
            }
            if(X >= totalWidth)
                X = totalWidth - this.Parent.Width;
            if(Y >= totalHeight)
                Y = totalHeight - this.Parent.Height;
            this.Parent.Location = new Point(X,Y);
        }
        #endregion

        #region - - - - - - SAVED STATE - - - - - - 
        /// <summary>
        /// Written by minimizeForm and read by maximizeForm.
        /// </summary>
        private Size savedSize;
        private Point savedLocation;
        private Image savedBackgroundImage;
        private bool savedTopMost;
        #endregion
    }
}
