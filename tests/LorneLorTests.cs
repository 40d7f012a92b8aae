/*
 * Checks that the host loads two plug-ins named on its command line and that, once running, they
 * change nothing in its main window. The test records each top-level control's type, visibility
 * and bounds, lets the message loop run for about 600 ms, then compares the record, the window
 * title and each tab page's first control.
 */
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using SDRSharp.Host;
using Xunit;

namespace SDRSharp.Tests
{
    /// <summary>
    /// LorneLorPlugin (003) and SyleRixPlugin (005): look for the host's own panels by name; the host
    /// stand-in has none of them.
    /// </summary>
    public class LorneLorTests
    {
        [Fact]
        public void HostLoadsItAndItLeavesTheStandInsWindowAsItIs()
        {
            using (var form = new MainForm(new[] { "LorneLor", "SyleRix" }, "NoSuchSource", null))
            {
                form.Show();
                var tabs = form.Controls.OfType<TabControl>().Single();
                var pages = tabs.TabPages.Cast<TabPage>().ToArray();
                // The titles are sorted so the check does not depend on the order the host adds
                // the pages.
                Assert.Equal(new[] { "NORVETEC Source interne", "SyleRix interne" }, pages.Select(p => p.Text).OrderBy(t => t));
                var before = form.Controls.Cast<Control>().Select(c => c.GetType().Name + c.Visible + c.Bounds).ToArray();

                var watch = Stopwatch.StartNew();
                // DoEvents between short sleeps lets any WinForms timers the plug-ins start fire
                // on this thread; a plain 600 ms Sleep would block them.
                while (watch.ElapsedMilliseconds < 600)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(10);
                }

                Assert.Equal(before, form.Controls.Cast<Control>().Select(c => c.GetType().Name + c.Visible + c.Bounds).ToArray());
                Assert.Equal("SDR host", form.Text);
                foreach (var page in pages)
                {
                    tabs.SelectedTab = page;
                    Assert.True(page.Controls[0].Visible);
                }
                form.Close();
            }
        }
    }
}
