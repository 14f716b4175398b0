/*
 * xUnit tests drive gadgetClone through real forms. Each test gets a fresh strip on a 300x200
 * borderless host at (400,300), and any extra hosts also go through Host so Dispose frees every
 * form. Buttons are found by control name, and mouse input is simulated by invoking Control's
 * protected On* methods through reflection. Several tests set Cursor.Position and read screen
 * working areas, so results depend on a live display whose cursor can be moved.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using gadgetControlsLibrary;
using Xunit;

namespace gadgetControlsLibrary.Tests
{
    /// <summary>
    /// Each test hosts the strip as a gadget does: on a borderless 300x200 form shown under the
    /// X server, the buttons reached through their picture boxes.
    /// </summary>
    public class GadgetCloneTests : IDisposable
    {
        /// <summary>
        /// Every form Host creates is collected here. xUnit builds a new instance and calls Dispose
        /// for each test, so forms never carry over between tests.
        /// </summary>
        private readonly List<Form> forms = new List<Form>();
        private readonly Form form;
        private readonly gadgetClone strip;

        public GadgetCloneTests()
        {
            strip = Host(new Point(400, 300), out form);
        }

        public void Dispose()
        {
            forms.ForEach(f => f.Dispose());
        }

        /// <summary>
        /// A label named "content" is added beside the strip so tests can check how shrinking and
        /// restoring treat the host's other controls. Show followed by DoEvents lets queued window
        /// messages run before the test reads the strip.
        /// </summary>
        private gadgetClone Host(Point location, out Form host)
        {
            host = new Form { FormBorderStyle = FormBorderStyle.None, StartPosition = FormStartPosition.Manual,
                              Location = location, Size = new Size(300, 200) };
            var clone = new gadgetClone();
            host.Controls.Add(new Label { Name = "content", Text = "gadget" });
            host.Controls.Add(clone);
            forms.Add(host);
            host.Show();
            Application.DoEvents();
            return clone;
        }

        /// <summary>
        /// Controls[name] gives null for an unknown name, and the cast throws if the control is not
        /// a PictureBox.
        /// </summary>
        private PictureBox Button(string name)
        {
            return (PictureBox)strip.Controls[name];
        }

        /// <summary>
        /// The On* methods are protected on Control, hence NonPublic | Instance. A misspelt name
        /// makes GetMethod return null and Invoke fail.
        /// </summary>
        private static void Raise(Control control, string method, EventArgs e)
        {
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
        }

        /// <summary>
        /// Only the top-left pixel is sampled, and the image must be a Bitmap for the cast to
        /// succeed.
        /// </summary>
        private static Color Pixel(PictureBox box)
        {
            return ((Bitmap)box.Image).GetPixel(0, 0);
        }

        [Fact]
        public void StripIsPinnedToTheRightEdgeWithItsBitmaps()
        {
            // 276 is 300 minus 24, the strip's width from the right edge. The move bitmap is 21x20
            // and the other four are 21x19.
            Assert.Equal(new Point(276, 0), strip.Location);
            foreach (var name in new[] { "pictureBoxClose", "pictureBoxSettings", "pictureBoxAltSize", "pictureBoxAbout", "pictureBoxMove" })
                Assert.Equal(name == "pictureBoxMove" ? new Size(21, 20) : new Size(21, 19), Button(name).Image.Size);
        }

        [Fact]
        public void PopOutMenuMovesButtonsIntoTheSlotsOfHiddenOnes()
        {
            // Slots are read as laid out, since Mono's font metrics scale the strip.
            Point altSizeSlot = Button("pictureBoxAltSize").Location, aboutSlot = Button("pictureBoxAbout").Location;
            // Captured before initializePopOutMenu so the shrink can be measured against it.
            int height = strip.Height;
            // Default flags hide only the alternate-size button; the cursor is over the parent.
            Cursor.Position = new Point(410, 310);
            strip.initializePopOutMenu();
            Assert.True(strip.Visible);
            Assert.False(Button("pictureBoxAltSize").Visible);
            Assert.True(Button("pictureBoxAbout").Visible);
            Assert.Equal(altSizeSlot, Button("pictureBoxAbout").Location);
            Assert.Equal(aboutSlot, Button("pictureBoxMove").Location);
            // 19 is one button bitmap's height, removed for the single hidden button.
            Assert.Equal(height - 19, strip.Height);

            // All three hidden, the cursor away from the parent: the strip starts hidden.
            Form other;
            var bare = Host(new Point(0, 0), out other);
            bare.showSettingsButton = false;
            bare.showAboutButton = false;
            Point settingsSlot = bare.Controls["pictureBoxSettings"].Location;
            // (1000,800) is outside this host, which spans 0–300 by 0–200.
            Cursor.Position = new Point(1000, 800);
            bare.initializePopOutMenu();
            Assert.False(bare.Visible);
            Assert.Equal(settingsSlot, bare.Controls["pictureBoxMove"].Location);
            // 57 is 3 × 19, for the settings, about and alternate-size buttons.
            Assert.Equal(height - 57, bare.Height);
        }

        [Fact]
        public void HideMenuKeepsTheStripWhileTheCursorIsOverTheParent()
        {
            Cursor.Position = new Point(410, 310);
            strip.showMenu();
            strip.hideMenu();
            Assert.True(strip.Visible);

            // 710 is past the host's right edge at 400 + 300 = 700.
            Cursor.Position = new Point(710, 310);
            strip.hideMenu();
            Assert.False(strip.Visible);
        }

        [Fact]
        public void ButtonsRaiseTheirEventsAndLightUpOnHover()
        {
            var raised = new List<string>();
            strip.closeClicked += (s, e) => raised.Add("close");
            strip.settingsClicked += (s, e) => raised.Add("settings");
            strip.aboutClicked += (s, e) => raised.Add("about");
            strip.altSizeClicked += (s, e) => raised.Add("altSize");
            var buttons = new[] { "close", "settings", "about", "altSize" };
            foreach (var name in buttons)
            {
                // Capitalises the short name, e.g. "altSize" gives "pictureBoxAltSize".
                var box = Button("pictureBox" + char.ToUpper(name[0]) + name.Substring(1));
                var off = Pixel(box);
                Raise(box, "OnMouseEnter", EventArgs.Empty);
                Assert.True(Pixel(box).GetBrightness() > off.GetBrightness(), name);
                Raise(box, "OnMouseLeave", EventArgs.Empty);
                // Leaving must restore the exact original colour, not just a dimmer one.
                Assert.Equal(off, Pixel(box));
                Raise(box, "OnClick", EventArgs.Empty);
                Assert.Equal(name, raised.Last());
            }
            // Each click raised exactly one event, in array order.
            Assert.Equal(buttons, raised);
        }

        [Fact]
        public void MoveButtonReportsTheParentsLocationOnALeftPressOnly()
        {
            var reports = new List<MouseEventArgs>();
            strip.moveLeftMouseUp += (s, e) => reports.Add(e);
            var move = Button("pictureBoxMove");
            // A right press reports nothing. The report comes from the press itself, without a
            // mouse-up.
            Raise(move, "OnMouseDown", new MouseEventArgs(MouseButtons.Right, 1, 5, 5, 0));
            Assert.Empty(reports);

            Raise(move, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
            var report = Assert.Single(reports);
            Assert.Equal(MouseButtons.Left, report.Button);
            Assert.Equal(form.Location, new Point(report.X, report.Y));
        }

        [Fact]
        public void ShrinkToAThumbnailAndRestore()
        {
            strip.minimizeForm(100, 100, false);
            // Non-flyout shrink expects a 90x60 thumbnail at (550,300), with a matching background
            // image and the content hidden.
            Assert.Equal(new Point(550, 300), form.Location);
            Assert.Equal(new Size(90, 60), form.Size);
            Assert.Equal(new Size(90, 60), form.BackgroundImage.Size);
            Assert.False(form.Controls["content"].Visible);
            Assert.True(form.TopMost);

            strip.maximizeForm(false);
            Assert.Null(form.BackgroundImage);
            // Restoring returns exactly the original bounds and also hides the strip.
            Assert.Equal(new Rectangle(400, 300, 300, 200), form.Bounds);
            Assert.True(form.Controls["content"].Visible);
            Assert.False(strip.Visible);
            Assert.False(form.TopMost);
        }

        [Fact]
        public void ShrinkAsAFlyoutAndRestore()
        {
            strip.minimizeForm(100, 100, true);
            // Flyout shrink keeps the bounds and leaves the content visible but disabled.
            Assert.Equal(new Rectangle(400, 300, 300, 200), form.Bounds);
            Assert.NotNull(form.BackgroundImage);
            Assert.True(form.Controls["content"].Visible);
            Assert.False(form.Controls["content"].Enabled);
            Assert.True(form.TopMost);

            strip.maximizeForm(true);
            Assert.Null(form.BackgroundImage);
            Assert.True(form.Controls["content"].Enabled);
            Assert.False(form.TopMost);
        }

        [Fact]
        public void ShrinkKeepsTheDialogOnScreen()
        {
            Form low;
            var clone = Host(new Point(10, 800), out low);
            // Working-area height of the screen holding the host, which sits low at y = 800.
            int height = Screen.FromControl(low).WorkingArea.Height;
            clone.minimizeForm(300, 300, false);
            // Written as 300 - 45 and height - 30 - 300, that is (255, height - 330) for a 300x300
            // dialog.
            Assert.Equal(new Point(300 - 45, height - 30 - 300), low.Location);
            clone.maximizeForm(false);

            low.Location = new Point(50, 800);
            clone.minimizeForm(100, 300, true);
            // The flyout case expects x = 100 and y = height - 300 for a 100x300 dialog.
            Assert.Equal(new Point(100, height - 300), low.Location);
        }

        [Fact]
        public void DialogsArePlacedBesideTheParent()
        {
            Assert.Equal(new Point(450, 400), strip.settingsLocation(100));
            // 300 is the parent's x of 400 minus the 100 width, at the parent's y of 300.
            Assert.Equal(new Point(300, 300), strip.flyoutLocation(100));
        }

        [Fact]
        public void SetLocationPullsASavedPositionBackOnScreen()
        {
            // An on-screen point is applied unchanged.
            strip.setLocation(200, 150);
            Assert.Equal(new Point(200, 150), form.Location);

            // Widths are summed across screens and the tallest height is used. A point beyond them
            // is expected to clamp so the form's right and bottom edges sit on those limits.
            int width = Screen.AllScreens.Sum(s => s.WorkingArea.Width);
            int height = Screen.AllScreens.Max(s => s.WorkingArea.Height);
            strip.setLocation(width + 10, height);
            Assert.Equal(new Point(width - form.Width, height - form.Height), form.Location);
        }
    }
}
