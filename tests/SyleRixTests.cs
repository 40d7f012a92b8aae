using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using SDRSharp.Host;
using Xunit;

namespace SDRSharp.Tests
{
    /// <summary>
    /// SyleRixPlugin: looks for the host's own panels by name; the host stand-in has none of them.
    /// </summary>
    public class SyleRixTests
    {
        [Fact]
        public void HostLoadsItAndItLeavesTheStandInsWindowAsItIs()
        {
            using (var form = new MainForm(new[] { "SyleRix" }, "NoSuchSource", null))
            {
                form.Show();
                var tabs = form.Controls.OfType<TabControl>().Single();
                var page = tabs.TabPages.Cast<TabPage>().Single();
                Assert.Equal("SyleRix interne", page.Text);
                var before = form.Controls.Cast<Control>().Select(c => c.GetType().Name + c.Visible + c.Bounds).ToArray();

                var watch = Stopwatch.StartNew();
                while (watch.ElapsedMilliseconds < 600)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(10);
                }

                Assert.Equal(before, form.Controls.Cast<Control>().Select(c => c.GetType().Name + c.Visible + c.Bounds).ToArray());
                Assert.Equal("SDR host", form.Text);
                Assert.True(page.Controls[0].Visible);
                form.Close();
            }
        }
    }
}
