/*
 * Runs the FFT grabber plugin inside a real host window. Each test gets its own temporary folder,
 * stored in the Directory setting before the host is built. Dispose closes any leftover forms,
 * disposes the host, clears the setting and deletes the folder. Grab buttons show modal message
 * boxes, which would block the test. MessageBoxes therefore starts a UI timer that, during the
 * modal loop, reads each box's text by reflection and closes it, and can hand other modal dialogs
 * to a callback. Grab opens the one image whose name contains a given prefix so its format and
 * size can be checked against the panel or the window.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SDRSharp.Host;
using SDRSharp.Radio;
using Xunit;

namespace SDRSharp.Tests
{
    /// <summary>
    /// 013 FFT Grabber in the host's window (loaded by the host's loader), its grabs going to a
    /// temporary working folder.
    /// </summary>
    public class FFTGrabberTests : IDisposable
    {
        /// <summary>
        /// A new GUID per test instance keeps the grabs of different tests apart.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "grabs-" + Guid.NewGuid().ToString("N"));
        private readonly MainForm _host;

        public FFTGrabberTests()
        {
            Utils.SaveSetting("Directory", _folder);
            // The source name matches no source, so the host starts without one.
            _host = new MainForm(new[] { "FFTGrabber" }, "no such source", null);
            _host.Show();
            // Lets the shown window handle its pending messages before the tests look for its
            // controls.
            Application.DoEvents();
        }

        public void Dispose()
        {
            // Takes a snapshot first, because closing forms changes Application.OpenForms during
            // the loop.
            foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f != _host).ToArray())
            {
                form.Close();
            }
            _host.Dispose();
            Utils.SaveSetting("Directory", "");
            if (Directory.Exists(_folder))
            {
                Directory.Delete(_folder, true);
            }
        }

        private Control Find(Control parent, string name)
        {
            return parent.Controls.Find(name, true).First();
        }

        /// <summary>
        /// The text of each message box the action shows (Mono's message box form), closing each;
        /// the handler runs once the boxes are up.
        /// </summary>
        private static List<string> MessageBoxes(Action action, Action<Form> onDialog = null)
        {
            var shown = new List<string>();
            using (var timer = new Timer { Interval = 50 })
            {
                // A WinForms timer ticks on the UI thread's message loop, which keeps running
                // inside a modal dialog. That lets this handler see boxes that action is blocked
                // on.
                timer.Tick += (s, e) =>
                {
                    foreach (var form in Application.OpenForms.Cast<Form>().ToArray())
                    {
                        // Only the message box form has a msgbox_text field, which is how boxes
                        // are told apart from other dialogs.
                        var text = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                        if (text != null)
                        {
                            shown.Add((string)text.GetValue(form));
                            form.Close();
                        }
                        else if (onDialog != null && form.Modal)
                        {
                            // Called on every tick while the dialog stays open, so the callback
                            // should close or confirm the dialog.
                            onDialog(form);
                        }
                    }
                };
                timer.Start();
                action();
            }
            return shown;
        }

        private Image Grab(string prefix)
        {
            // Single throws unless exactly one file matches. FromFile keeps the file open until
            // the image is disposed, so callers dispose it before Dispose deletes the folder.
            var file = Directory.GetFiles(_folder, "*" + prefix + "*.jpg").Single();
            return Image.FromFile(file);
        }

        [Fact]
        public void GrabsTheSpectrumAreaToAJpegInTheWorkingFolder()
        {
            var shown = MessageBoxes(() => ((Button)Find(_host, "FFTWindowButton")).PerformClick());

            Assert.Equal(new[] { "截图已捕获成功" }, shown);
            var centre = Find(_host, "centerPanel");
            using (var image = Grab("FFT抓取-"))
            {
                Assert.Equal(ImageFormat.Jpeg, image.RawFormat);
                // The FFT grab matches the centre panel's size, not the whole window's.
                Assert.Equal(centre.Size, image.Size);
            }
        }

        [Fact]
        public void GrabsTheWholeWindowToAJpegInTheWorkingFolder()
        {
            var shown = MessageBoxes(() => ((Button)Find(_host, "AppWindowButton")).PerformClick());

            Assert.Equal(new[] { "截图已捕获成功" }, shown);
            using (var image = Grab("窗口抓取-"))
            {
                Assert.Equal(ImageFormat.Jpeg, image.RawFormat);
                Assert.Equal(_host.Size, image.Size);
            }
        }

        [Fact]
        public void AChosenFolderIsKeptAndGrabbedInto()
        {
            var chosen = Path.Combine(_folder, "chosen");
            Directory.CreateDirectory(chosen);
            // The folder dialog is answered by Choose, and the confirmation box that follows is
            // captured.
            var shown = MessageBoxes(() => ((Button)Find(_host, "SetDirectoryButton")).PerformClick(), dialog => Choose(dialog, chosen));

            Assert.Equal(new[] { "已成功设置目录" }, shown);
            Assert.Equal(chosen, Utils.GetStringSetting("Directory", ""));
            MessageBoxes(() => ((Button)Find(_host, "FFTWindowButton")).PerformClick());
            // After choosing a folder, the next grab lands in it, as the single jpg there shows.
            Assert.Single(Directory.GetFiles(chosen, "*.jpg"));
        }

        /// <summary>
        /// Picks the folder in Mono's folder browser (its tree from My Computer down) and presses OK.
        /// </summary>
        private static void Choose(Form dialog, string folder)
        {
            var tree = dialog.Controls.OfType<TreeView>().Single();
            var node = tree.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "My Computer");
            node.Expand();
            // From My Computer the walk starts at the root node, found by its "/" tag.
            node = node.Nodes.Cast<TreeNode>().Single(n => (string)n.Tag == "/");
            while ((string)node.Tag != folder)
            {
                node.Expand();
                // Follows the child whose tag is the folder itself or one of its ancestors.
                // TrimEnd stops the root from becoming "//". For example, "/" goes to "/tmp", then
                // to the grab folder, then to "chosen".
                node = node.Nodes.Cast<TreeNode>().Single(n => n.Tag is string path && (path == folder || folder.StartsWith(path.TrimEnd('/') + "/")));
            }
            tree.SelectedNode = node;
            dialog.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
        }

        [Fact]
        public void TheFloatingGrabberGrabsWhileThePanelIsOutOfView()
        {
            var floatButton = (Button)Find(_host, "FloatButton");
            floatButton.PerformClick();
            var floating = Application.OpenForms.Cast<Form>().Single(f => f.Name == "fftFloatForm");
            // The float button stays disabled while the floating window is open and is enabled
            // again after it closes.
            Assert.False(floatButton.Enabled);

            // Another tab hides the panel; the floating window still grabs.
            var tabs = _host.Controls.OfType<TabControl>().Single();
            tabs.TabPages.Add("other");
            // Selecting the new page hides the centre panel, so the grabs must work while it is
            // out of view.
            tabs.SelectedIndex = 1;
            var shown = MessageBoxes(() =>
            {
                ((Button)Find(floating, "FFTWindowButton")).PerformClick();
                ((Button)Find(floating, "AppWindowButton")).PerformClick();
            });

            // One success message per button, both grabs coming from the floating window.
            Assert.Equal(new[] { "截图已捕获成功", "截图已捕获成功" }, shown);
            using (var image = Grab("FFT抓取-"))
            {
                Assert.Equal(Find(_host, "centerPanel").Size, image.Size);
            }
            using (var image = Grab("窗口抓取-"))
            {
                Assert.Equal(_host.Size, image.Size);
            }
            floating.Close();
            Assert.True(floatButton.Enabled);
        }
    }
}
