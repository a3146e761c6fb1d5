/*
 * Drives the custom dialogs and controls by calling their protected mouse and key handlers
 * directly. Modal answers a modal dialog from a timer while the call that opened it is still
 * blocked. Modal finds the dialog in Application.OpenForms, which the whole process shares, so the
 * assembly attribute turns off parallel test runs.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SELLEZO.Tests
{
    public class UiTests
    {
        // Calls a control's own mouse or key handler, as a real press or release would.
        static void Raise(Control c, string handler, EventArgs e)
        {
            // GetMethod with NonPublic finds the protected handler. The reflection wrapper is
            // peeled off so that an exception thrown inside surfaces as itself.
            try { c.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new object[] { e }); }
            catch (TargetInvocationException x) { throw x.InnerException; }
        }

        static MouseEventArgs Left(int x, int y) { return new MouseEventArgs(MouseButtons.Left, 1, x, y, 0); }

        static void Press(GoldForm d, string button)
        {
            // Single fails unless exactly one GoldButton has that label, and the point (5,5) lies
            // inside the button.
            Raise(d.Controls.OfType<GoldButton>().Single(b => b.Text == button), "OnMouseUp", Left(5, 5));
        }

        // Opens a modal dialog and acts on it once it is shown; a dialog still open after that is closed.
        static T Modal<T>(Func<T> open, Action<GoldForm> act)
        {
            Exception err = null;
            // A Windows Forms timer ticks on the message loop that the open dialog keeps running.
            // So act runs on the UI thread before open has returned.
            Timer t = new Timer { Interval = 20 };
            t.Tick += delegate
            {
                GoldForm d = Application.OpenForms.OfType<GoldForm>().LastOrDefault(f => f.Visible);
                if (d == null) return;
                // Stopping the timer before act makes act run only once, even if it shows another
                // form.
                t.Stop();
                // The exception is kept and rethrown after open returns, so it never leaves the
                // tick handler into the message loop.
                try { act(d); } catch (Exception x) { err = x; }
                // Closing a dialog that act left open lets open return instead of blocking the
                // test.
                if (!d.IsDisposed && d.Visible) d.Close();
            };
            t.Start();
            T result = open();
            t.Dispose();
            if (err != null) throw err;
            return result;
        }

        [Fact]
        public void DlgShowGivesTheButtonClicked()
        {
            GoldForm shown = null;
            // Pressing B, the second button, gives index 1, and the dialog is disposed once Show
            // returns.
            Assert.Equal(1, Modal(() => Dlg.Show(null, "Title", "Text", "A", "B", "C"), d => { shown = d; Press(d, "B"); }));
            Assert.True(shown.IsDisposed);
            // Escape closes the dialog with -1.
            Assert.Equal(-1, Modal(() => Dlg.Show(null, "Title", "Text", "A", "B"), d => Raise(d, "OnKeyDown", new KeyEventArgs(Keys.Escape))));
            Assert.True(Modal(() => Dlg.YesNo(null, "Title", "Text"), d => Press(d, "YES")));
            Assert.False(Modal(() => Dlg.YesNo(null, "Title", "Text"), d => Press(d, "NO")));
        }

        [Fact]
        public void GoldFormClosesOnTheCloseButtonAndNotOnTheTitleStrip()
        {
            using (GoldForm f = new GoldForm("Title", 400, 300))
            {
                f.Show();
                // A press and release at (100,20) on the title strip leave the 400-wide form open.
                // A release at x=370, near the right edge, closes and disposes it.
                Raise(f, "OnMouseDown", Left(100, 20));
                Raise(f, "OnMouseUp", Left(100, 20));
                Assert.True(f.Visible);
                Raise(f, "OnMouseUp", Left(400 - 30, 20));
                Assert.True(f.IsDisposed);
            }
        }

        [Fact]
        public void SameSizeFitsTheLongestLabel()
        {
            GoldButton ok = new GoldButton("OK", new System.Drawing.Rectangle(0, 0, 132, 34));
            GoldButton wide = new GoldButton("A much longer label", new System.Drawing.Rectangle(0, 0, 132, 34));
            // A lone button keeps 9. Paired with the longer label, both take the size Skin.Fit
            // gives for that label, between 6.5 and 8.5.
            GoldForm.SameSize(ok);
            Assert.Equal(9f, ok.CapsSize);
            GoldForm.SameSize(ok, wide);
            Assert.Equal(wide.CapsSize, ok.CapsSize);
            Assert.Equal(Skin.Fit(wide.Text, 9f, 1.2f, 92, 6.5f), ok.CapsSize);
            Assert.InRange(ok.CapsSize, 6.5f, 8.5f);
        }

        [Fact]
        public void GoldCheckTogglesOnALeftReleaseInside()
        {
            int changed = 0;
            GoldCheck c = new GoldCheck("Sound", new System.Drawing.Rectangle(0, 0, 120, 24), false);
            c.Changed += delegate { changed++; };
            // Only a left release inside the 120x24 box toggles. x=300 is outside and the right
            // button is ignored, so Changed fires once.
            Raise(c, "OnMouseUp", Left(5, 5));
            Assert.True(c.Checked);
            Raise(c, "OnMouseUp", Left(300, 5));
            Raise(c, "OnMouseUp", new MouseEventArgs(MouseButtons.Right, 1, 5, 5, 0));
            Assert.True(c.Checked);
            Assert.Equal(1, changed);
        }

        [Fact]
        public void PickFolderGivesTheSelectedFolder()
        {
            // The drive's root, not the first root listed: the start folder is the one selected.
            string root = Path.GetPathRoot(Path.GetTempPath());
            GoldForm shown = null;
            // SELECT returns the selected folder, here the start folder, and disposes the dialog;
            // CANCEL returns null.
            Assert.Equal(root, Modal(() => Dlg.PickFolder(null, root), d => { shown = d; Press(d, "SELECT"); }));
            Assert.True(shown.IsDisposed);
            Assert.Null(Modal(() => Dlg.PickFolder(null, root), d => Press(d, "CANCEL")));
        }
    }
}
