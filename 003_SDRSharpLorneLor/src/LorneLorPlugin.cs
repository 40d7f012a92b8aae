/*
 * Reshapes the host application's receiver-source panel at runtime through reflection, driven by a
 * 500 ms Windows Forms timer started in Initialize and stopped in Close. Each tick first finds the
 * main form, identified by having both a sourceCollapsiblePanel and an iqSourceComboBox field. It
 * then hides the collapsible panel that hosts this plugin's own one-pixel GUI. Finally it moves
 * the source table straight into the source panel, hides that panel's title and content subpanels,
 * and shrinks the panel to a compact height. Every write first compares with the current value, so
 * repeated ticks change nothing once the layout is settled, and relayout runs only after a real
 * change.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using SDRSharp.Common;

namespace SDRSharp.LorneLor
{
    /// <summary>
    /// Found controls are cached in fields and looked up again only after they are disposed, so
    /// most ticks skip the reflection lookups.
    /// </summary>
    public sealed class LorneLorPlugin : ISharpPlugin
    {
        private readonly UserControl _gui = new UserControl();
        private Timer _timer;
        private Form _mainForm;
        private Control _sourcePanel;
        private Control _sourceTable;
        private Control _titlePanel;
        private Control _contentPanel;
        /// <summary>
        /// Set once the hosting panel has been handled and never cleared, so the plugin's own panel
        /// is hidden at most once per instance.
        /// </summary>
        private bool _ownPanelHidden;

        /// <summary>
        /// IgnoreCase lets field and property names match in any letter case; the lookups reach
        /// both public and non-public instance members.
        /// </summary>
        private static readonly BindingFlags Flags =
            BindingFlags.Instance |
            BindingFlags.NonPublic |
            BindingFlags.Public |
            BindingFlags.IgnoreCase;

        public string DisplayName
        {
            get { return "NORVETEC Source interne"; }
        }

        public UserControl Gui
        {
            get { return _gui; }
        }

        public void Initialize(ISharpControl control)
        {
            _gui.Name = "LorneLorGui";
            // The GUI is kept one pixel tall because the plugin shows nothing of its own; its
            // hosting panel is hidden later by HideOwnPluginPanel.
            _gui.Height = 1;
            _gui.MinimumSize = new Size(1, 1);
            _gui.BackColor = Color.FromArgb(5, 19, 36);

            _timer = new Timer();
            // This Timer is the Windows Forms one, so Tick runs on the UI thread and may touch
            // controls directly; it repeats until Close.
            _timer.Interval = 500;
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
                    _timer.Tick -= Tick;
                    _timer.Dispose();
                }
            }
            catch
            {
            }

            // The field is nulled even if stopping or disposing threw, and the null check above
            // makes a second Close call harmless.
            _timer = null;
        }

        private void Tick(object sender, EventArgs e)
        {
            try
            {
                // The main form must be found before flattening, which returns early without it;
                // any exception skips the rest of this tick, and the next tick retries.
                FindMainForm();
                HideOwnPluginPanel();
                FlattenNativeSource();
            }
            catch
            {
            }
        }

        private void FindMainForm()
        {
            // Only the first qualifying form is kept, and it is replaced only once it has been
            // disposed.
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

                // A form qualifies only when both fields exist, and the first such form in the
                // open-forms list wins.
                FieldInfo sourcePanelField = form.GetType().GetField("sourceCollapsiblePanel", Flags);
                FieldInfo sourceComboField = form.GetType().GetField("iqSourceComboBox", Flags);

                if (sourcePanelField != null && sourceComboField != null)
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

            // Walks up the parent chain, stopping at the form, and acts on the first ancestor
            // whose type name contains CollapsiblePanel.
            Control parent = _gui.Parent;
            while (parent != null && !(parent is Form))
            {
                string typeName = parent.GetType().Name ?? "";
                if (typeName.IndexOf("CollapsiblePanel", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    // Only visibility or height changes count here; disabling alone does not
                    // trigger a reflow.
                    bool changed = false;

                    try
                    {
                        if (parent.Visible)
                        {
                            parent.Visible = false;
                            changed = true;
                        }
                    }
                    catch
                    {
                    }

                    try
                    {
                        if (parent.Enabled)
                        {
                            parent.Enabled = false;
                        }
                    }
                    catch
                    {
                    }

                    try
                    {
                        if (parent.Height != 0)
                        {
                            parent.Height = 0;
                            changed = true;
                        }
                    }
                    catch
                    {
                    }

                    if (changed)
                    {
                        // Lets the host move the panels below into the space the hidden panel no
                        // longer uses.
                        InvokeMoveNextPanels(parent);
                    }

                    // If the GUI has no collapsible ancestor yet, for example before it is
                    // parented, the loop ends without setting this, and the next tick tries again.
                    _ownPanelHidden = true;
                    return;
                }

                parent = parent.Parent;
            }
        }

        private void FlattenNativeSource()
        {
            if (_mainForm == null || _mainForm.IsDisposed)
            {
                return;
            }

            // A missing field or a value that is not a Control leaves the cache null, and the
            // check below then ends this tick.
            if (_sourcePanel == null || _sourcePanel.IsDisposed)
            {
                FieldInfo f = _mainForm.GetType().GetField("sourceCollapsiblePanel", Flags);
                _sourcePanel = f == null ? null : f.GetValue(_mainForm) as Control;
            }

            if (_sourceTable == null || _sourceTable.IsDisposed)
            {
                FieldInfo f = _mainForm.GetType().GetField("sourceTableLayoutPanel", Flags);
                _sourceTable = f == null ? null : f.GetValue(_mainForm) as Control;
            }

            if (_sourcePanel == null || _sourcePanel.IsDisposed || _sourceTable == null || _sourceTable.IsDisposed)
            {
                return;
            }

            if (_titlePanel == null || _titlePanel.IsDisposed)
            {
                FieldInfo f = _sourcePanel.GetType().GetField("titlePanel", Flags);
                _titlePanel = f == null ? null : f.GetValue(_sourcePanel) as Control;
            }

            if (_contentPanel == null || _contentPanel.IsDisposed)
            {
                FieldInfo f = _sourcePanel.GetType().GetField("contentPanel", Flags);
                _contentPanel = f == null ? null : f.GetValue(_sourcePanel) as Control;
            }

            // For example, a table 10 high with a preferred height of 20 gives max(24, 20) = 24. A
            // preferred height of 50 gives 50, which the next check cuts to 30. A table 28 high
            // stays 28, and one 40 high becomes 30.
            int compactHeight = _sourceTable.Height;
            if (compactHeight < 24)
            {
                try { compactHeight = Math.Max(24, _sourceTable.PreferredSize.Height); } catch { compactHeight = 26; }
            }
            if (compactHeight > 36)
            {
                compactHeight = 30;
            }

            bool changedAny = false;
            bool moved = false;

            // The table is moved directly into the source panel so that it stays visible after the
            // content panel that held it is hidden below. It is removed from its old parent first.
            if (_sourceTable.Parent != _sourcePanel)
            {
                try
                {
                    Control oldParent = _sourceTable.Parent;
                    if (oldParent != null)
                    {
                        oldParent.Controls.Remove(_sourceTable);
                    }

                    _sourcePanel.Controls.Add(_sourceTable);
                    changedAny = true;
                    moved = true;
                }
                catch
                {
                }
            }

            try
            {
                if (_sourceTable.Dock != DockStyle.None)
                {
                    _sourceTable.Dock = DockStyle.None;
                    changedAny = true;
                }

                AnchorStyles anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                if (_sourceTable.Anchor != anchor)
                {
                    _sourceTable.Anchor = anchor;
                    changedAny = true;
                }

                // The table takes the panel's full client width, at least 1, and the compact
                // height, anchored so it follows width changes.
                Rectangle wanted = new Rectangle(0, 0, Math.Max(1, _sourcePanel.ClientSize.Width), compactHeight);
                if (_sourceTable.Bounds != wanted)
                {
                    _sourceTable.Bounds = wanted;
                    changedAny = true;
                }

                if (!_sourceTable.Visible)
                {
                    _sourceTable.Visible = true;
                    changedAny = true;
                }

                if (!_sourceTable.Enabled)
                {
                    _sourceTable.Enabled = true;
                    changedAny = true;
                }

                // Bringing it to the front only after a move places it on top of the panel's other
                // children in z-order.
                if (moved)
                {
                    _sourceTable.BringToFront();
                }
            }
            catch
            {
            }

            if (_titlePanel != null && !_titlePanel.IsDisposed)
            {
                try
                {
                    if (_titlePanel.Visible)
                    {
                        _titlePanel.Visible = false;
                        changedAny = true;
                    }

                    if (_titlePanel.Enabled)
                    {
                        _titlePanel.Enabled = false;
                        changedAny = true;
                    }

                    if (_titlePanel.TabStop)
                    {
                        _titlePanel.TabStop = false;
                        changedAny = true;
                    }

                    if (_titlePanel.Height != 0)
                    {
                        _titlePanel.Height = 0;
                        changedAny = true;
                    }
                }
                catch
                {
                }
            }

            // The identity check keeps this step from hiding the table itself when the table is
            // the content panel.
            if (_contentPanel != null && !_contentPanel.IsDisposed && _contentPanel != _sourceTable)
            {
                try
                {
                    if (_contentPanel.Visible)
                    {
                        _contentPanel.Visible = false;
                        changedAny = true;
                    }

                    if (_contentPanel.Enabled)
                    {
                        _contentPanel.Enabled = false;
                        changedAny = true;
                    }

                    if (_contentPanel.Height != 0)
                    {
                        _contentPanel.Height = 0;
                        changedAny = true;
                    }
                }
                catch
                {
                }
            }

            // These host panel properties are set by name; if one is missing, read-only or of
            // another type, the helper returns false and the step is skipped.
            if (SetBoolPropertyIfDifferent(_sourcePanel, "AutoHeight", false))
            {
                changedAny = true;
            }

            if (SetIntPropertyIfDifferent(_sourcePanel, "CollapsedHeight", compactHeight))
            {
                changedAny = true;
            }

            if (SetStringPropertyIfDifferent(_sourcePanel, "PanelTitle", ""))
            {
                changedAny = true;
            }

            try
            {
                if (_sourcePanel.Padding != Padding.Empty)
                {
                    _sourcePanel.Padding = Padding.Empty;
                    changedAny = true;
                }

                // Only the minimum height is pinned, and the existing minimum width is kept.
                Size minimum = _sourcePanel.MinimumSize;
                if (minimum.Height != compactHeight)
                {
                    _sourcePanel.MinimumSize = new Size(minimum.Width, compactHeight);
                    changedAny = true;
                }

                if (_sourcePanel.Height != compactHeight)
                {
                    _sourcePanel.Height = compactHeight;
                    changedAny = true;
                }

                if (!_sourcePanel.Visible)
                {
                    _sourcePanel.Visible = true;
                    changedAny = true;
                }
            }
            catch
            {
            }

            // Reflow and relayout run only on ticks that changed something, so a settled layout
            // does no layout work.
            if (changedAny)
            {
                InvokeMoveNextPanels(_sourcePanel);

                try
                {
                    _sourcePanel.PerformLayout();
                }
                catch
                {
                }

                try
                {
                    _mainForm.PerformLayout();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Looks only for a non-public instance method with no parameters, using a case-sensitive
        /// name rather than Flags; if it is absent, nothing happens.
        /// </summary>
        private static void InvokeMoveNextPanels(Control panel)
        {
            try
            {
                MethodInfo method = panel.GetType().GetMethod("MoveNextPanels", BindingFlags.Instance | BindingFlags.NonPublic);
                if (method != null && method.GetParameters().Length == 0)
                {
                    method.Invoke(panel, null);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns true only when a new value was actually written. An absent property, a failed
        /// check or an exception all return false.
        /// </summary>
        private static bool SetBoolPropertyIfDifferent(object obj, string name, bool value)
        {
            try
            {
                PropertyInfo p = obj.GetType().GetProperty(name, Flags);
                if (p == null || !p.CanWrite || !p.CanRead || p.PropertyType != typeof(bool))
                {
                    return false;
                }

                bool current = (bool)p.GetValue(obj, null);
                if (current == value)
                {
                    return false;
                }

                p.SetValue(obj, value, null);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Convert.ToInt32 lets any numeric property type be compared, and ChangeType converts the
        /// int back. For example, a long property holding 20 with 30 wanted is written as 30L. A
        /// null current value reads as 0.
        /// </summary>
        private static bool SetIntPropertyIfDifferent(object obj, string name, int value)
        {
            try
            {
                PropertyInfo p = obj.GetType().GetProperty(name, Flags);
                if (p == null || !p.CanWrite || !p.CanRead)
                {
                    return false;
                }

                object currentObject = p.GetValue(obj, null);
                int current = Convert.ToInt32(currentObject);
                if (current == value)
                {
                    return false;
                }

                p.SetValue(obj, Convert.ChangeType(value, p.PropertyType), null);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Null and empty compare as equal, so a null title with an empty one wanted causes no
        /// write.
        /// </summary>
        private static bool SetStringPropertyIfDifferent(object obj, string name, string value)
        {
            try
            {
                PropertyInfo p = obj.GetType().GetProperty(name, Flags);
                if (p == null || !p.CanWrite || !p.CanRead || p.PropertyType != typeof(string))
                {
                    return false;
                }

                string current = p.GetValue(obj, null) as string;
                if (string.Equals(current ?? "", value ?? "", StringComparison.Ordinal))
                {
                    return false;
                }

                p.SetValue(obj, value, null);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
