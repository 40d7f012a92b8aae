/*
 * Runs a 250 ms WinForms timer that, on every tick, finds the host main form by reflection, hides
 * the collapsible panel wrapping this plugin's own control, and keeps an icon-based logo near the
 * form's top-right corner. The steps share state through fields. FindMainForm caches _mainForm,
 * which EnsureLogo reads. _ownPanelHidden stops the panel step once it has succeeded. _logo is
 * created once and repositioned on each tick. Close stops the timer and disposes the logo.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using SDRSharp.Common;

namespace SDRSharp.SyleRix
{
    public sealed class SyleRixPlugin : ISharpPlugin
    {
        /// <summary>
        /// Created at construction, so Gui returns a usable control even before Initialize runs.
        /// </summary>
        private readonly UserControl _gui = new UserControl();
        private Timer _timer;
        private Form _mainForm;
        private PictureBox _logo;
        private bool _ownPanelHidden;

        public string DisplayName { get { return "SyleRix interne"; } }
        public UserControl Gui { get { return _gui; } }

        public void Initialize(ISharpControl control)
        {
            _gui.Name = "SyleRixGui";
            // Height 1 and a 1x1 minimum keep the plugin's own control nearly invisible in the
            // host.
            _gui.Height = 1;
            _gui.MinimumSize = new Size(1, 1);

            _timer = new Timer();
            // Work is retried every 250 ms because the main form and the control's parent chain
            // may not exist yet when Initialize runs.
            _timer.Interval = 250;
            _timer.Tick += Tick;
            _timer.Start();
        }

        public void Close()
        {
            try
            {
                if (_timer != null)
                {
                    _timer.Stop();
                    // Stopping and unsubscribing before Dispose ensures no further Tick runs after
                    // Close.
                    _timer.Tick -= Tick;
                    _timer.Dispose();
                }
            }
            catch { }

            try
            {
                if (_logo != null && !_logo.IsDisposed)
                {
                    _logo.Dispose();
                }
            }
            catch { }

            _timer = null;
            _logo = null;
        }

        private void Tick(object sender, EventArgs e)
        {
            // Exceptions are swallowed so nothing escapes the timer callback, but a throw in one
            // step skips the later steps until the next tick.
            try
            {
                FindMainForm();
                HideOwnPluginPanel();
                EnsureLogo();
            }
            catch { }
        }

        private void FindMainForm()
        {
            // The cached form is reused until it is disposed, after which the search runs again.
            if (_mainForm != null && !_mainForm.IsDisposed)
            {
                return;
            }

            foreach (Form form in Application.OpenForms)
            {
                if (form == null || form.IsDisposed)
                {
                    continue;
                }

                // A form qualifies if it declares an instance field with this name at any
                // visibility, and the first match in OpenForms order wins.
                FieldInfo field = form.GetType().GetField(
                    "sourceCollapsiblePanel",
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic
                );

                if (field != null)
                {
                    _mainForm = form;
                    return;
                }
            }
        }

        private void HideOwnPluginPanel()
        {
            if (_ownPanelHidden)
            {
                return;
            }

            // A control with no parent yet leaves the flag false, so the walk is retried on later
            // ticks.
            Control current = _gui.Parent;

            while (current != null && !(current is Form))
            {
                string typeName = current.GetType().Name ?? "";

                // Case-insensitive substring match on the type name, so the nearest ancestor whose
                // type name contains it is hidden.
                if (typeName.IndexOf("CollapsiblePanel", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    current.Visible = false;
                    current.Enabled = false;
                    current.Height = 0;

                    try
                    {
                        // A non-public parameterless MoveNextPanels is called only if the panel
                        // type declares one, and its absence or failure still counts as hidden.
                        MethodInfo moveNextPanels = current.GetType().GetMethod(
                            "MoveNextPanels",
                            BindingFlags.Instance | BindingFlags.NonPublic
                        );

                        if (moveNextPanels != null && moveNextPanels.GetParameters().Length == 0)
                        {
                            moveNextPanels.Invoke(current, null);
                        }
                    }
                    catch { }

                    _ownPanelHidden = true;
                    return;
                }

                current = current.Parent;
            }
        }

        private void EnsureLogo()
        {
            if (_mainForm == null || _mainForm.IsDisposed)
            {
                return;
            }

            if (_logo == null || _logo.IsDisposed)
            {
                string iconPath = Path.Combine(
                    Application.StartupPath,
                    "assets",
                    "norvetec-sdr.ico"
                );

                // A missing icon file leaves _logo null, so creation is retried on every tick.
                if (!File.Exists(iconPath))
                {
                    return;
                }

                _logo = new PictureBox();
                _logo.Name = "NorvetecLogoDroit";
                _logo.BackColor = Color.FromArgb(5, 19, 36);
                _logo.SizeMode = PictureBoxSizeMode.Zoom;
                _logo.Size = new Size(78, 50);
                _logo.Anchor = AnchorStyles.Top | AnchorStyles.Right;

                // The icon is disposed by the using block while the bitmap made from it stays with
                // the picture box.
                using (Icon icon = new Icon(iconPath, 64, 64))
                {
                    _logo.Image = icon.ToBitmap();
                }

                _mainForm.Controls.Add(_logo);
                _logo.BringToFront();
            }

            // For example, a client width of 800 with a 78-wide logo gives x = 800 - 78 - 14 =
            // 708, and widths under 92 clamp to 0.
            int x = Math.Max(0, _mainForm.ClientSize.Width - _logo.Width - 14);
            int y = 3;

            Point target = new Point(x, y);

            // Location and Visible are assigned only when they differ, avoiding redundant property
            // sets every tick.
            if (_logo.Location != target)
            {
                _logo.Location = target;
            }

            if (!_logo.Visible)
            {
                _logo.Visible = true;
            }
        }
    }
}
