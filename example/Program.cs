/*
 * Builds a borderless steel-blue 300x200 form, puts a gadgetClone strip on it with the
 * alternate-size button enabled, and runs the message loop, answering each strip event with an
 * action and a console line. Hovering the form shows the strip and leaving it hides it. Settings
 * and about clicks shrink the gadget around a modal dialog and restore it afterwards, passing the
 * same flag to minimizeForm and maximizeForm.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using gadgetControlsLibrary;

namespace example
{
    /// <summary>
    /// Hosts the gadgetClone strip on a borderless 300x200 gadget form and answers each of its
    /// events, writing one line for each to standard output. Arguments: optional X and Y.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The same size goes to minimizeForm, to the placement helpers and to the dialog itself,
        /// so all three agree.
        /// </summary>
        const int DialogWidth = 200;
        const int DialogHeight = 120;

        [STAThread]
        static void Main(string[] args)
        {
            var form = new Form { FormBorderStyle = FormBorderStyle.None, StartPosition = FormStartPosition.Manual,
                                  Size = new Size(300, 200), BackColor = Color.SteelBlue, Text = "gadget" };
            var strip = new gadgetClone { showAltSizeButton = true };
            form.Controls.Add(strip);
            // Only exactly two arguments move the form, and int.Parse throws on non-numeric ones.
            if (args.Length == 2)
                strip.setLocation(int.Parse(args[0]), int.Parse(args[1]));
            form.Shown += (s, e) =>
            {
                strip.initializePopOutMenu();
                Console.WriteLine("gadget at " + form.Location);
            };
            form.MouseEnter += (s, e) => strip.showMenu();
            form.MouseLeave += (s, e) => strip.hideMenu();
            strip.closeClicked += (s, e) =>
            {
                Console.WriteLine("closing the gadget");
                form.Close();
            };
            strip.settingsClicked += (s, e) =>
            {
                // Settings uses the non-flyout shrink with settingsLocation, while about uses the
                // flyout shrink with flyoutLocation.
                strip.minimizeForm(DialogWidth, DialogHeight, false);
                ShowDialog("settings", strip.settingsLocation(DialogWidth));
                strip.maximizeForm(false);
            };
            strip.aboutClicked += (s, e) =>
            {
                strip.minimizeForm(DialogWidth, DialogHeight, true);
                ShowDialog("about", strip.flyoutLocation(DialogWidth));
                strip.maximizeForm(true);
            };
            strip.altSizeClicked += (s, e) =>
            {
                // Toggles on the width: 300 becomes 200x130, and any other width returns to
                // 300x200.
                form.Size = form.Width == 300 ? new Size(200, 130) : new Size(300, 200);
                // Keeps the strip 24 pixels in from the right edge, e.g. 176 on the 200-wide form.
                strip.Left = form.Width - 24;
                Console.WriteLine("gadget size now " + form.Size);
            };
            strip.moveLeftMouseUp += (s, e) => Console.WriteLine("gadget moved to " + new Point(e.X, e.Y));
            Application.Run(form);
        }

        /// <summary>
        /// Blocks until the dialog closes. The OK button's DialogResult closes it on click and
        /// AcceptButton closes it on Enter, and the using block disposes it before the gadget is
        /// restored.
        /// </summary>
        static void ShowDialog(string name, Point location)
        {
            Console.WriteLine(name + " dialog at " + location);
            using (var dialog = new Form { Text = name, StartPosition = FormStartPosition.Manual, Location = location,
                                           Size = new Size(DialogWidth, DialogHeight) })
            {
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(10, 10) };
                dialog.Controls.Add(ok);
                dialog.AcceptButton = ok;
                dialog.ShowDialog();
            }
            Console.WriteLine(name + " dialog closed, gadget restored");
        }
    }
}
