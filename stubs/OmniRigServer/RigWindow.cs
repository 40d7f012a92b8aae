// Part of the OmniRig server stand-in: its window, one panel a rig, where the rig is tuned,
// switched in mode and taken off-line as at the rig itself; it shows what the clients set.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace OmniRigServer
{
    internal sealed class RigWindow : Form
    {
        private static readonly string[] ModeNames = { "CW_U", "CW_L", "SSB_U", "SSB_L", "DIG_U", "DIG_L", "AM", "FM" };
        private static readonly int[] ModeValues = { 0x800000, 0x1000000, 0x2000000, 0x4000000, 0x8000000, 0x10000000, 0x20000000, 0x40000000 };

        private readonly Server _server;
        private readonly NumericUpDown[] _frequency = new NumericUpDown[2];
        private readonly ComboBox[] _mode = new ComboBox[2];
        private readonly CheckBox[] _online = new CheckBox[2];
        private bool _showing;

        public RigWindow(Server server)
        {
            _server = server;
            Text = "OmniRig";
            ClientSize = new Size(300, 190);
            for (var i = 0; i < 2; i++)
            {
                var rig = server.Rigs[i];
                var number = rig.Number;
                var group = new GroupBox { Text = "Rig " + number + ": " + rig.Type, Location = new Point(8, 8 + i * 90), Size = new Size(284, 82) };
                _frequency[i] = new NumericUpDown { Name = "rig" + number + "Frequency", Maximum = int.MaxValue, Increment = 100, ThousandsSeparator = true, Location = new Point(10, 22), Width = 130 };
                _mode[i] = new ComboBox { Name = "rig" + number + "Mode", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(165, 22), Width = 105 };
                _mode[i].Items.AddRange(ModeNames);
                _online[i] = new CheckBox { Name = "rig" + number + "Online", Text = "On-line", Location = new Point(10, 52), AutoSize = true };
                group.Controls.AddRange(new Control[] { _frequency[i], _mode[i], _online[i], new Label { Text = "Hz", Location = new Point(142, 25), AutoSize = true } });
                Controls.Add(group);
                _frequency[i].ValueChanged += (s, e) => SetFromWindow(number, "FREQ", (int)_frequency[number - 1].Value);
                _mode[i].SelectedIndexChanged += (s, e) => SetFromWindow(number, "MODE", ModeValues[Math.Max(0, _mode[number - 1].SelectedIndex)]);
                _online[i].CheckedChanged += (s, e) => SetFromWindow(number, "STATUS", _online[number - 1].Checked ? Rig.Online : Rig.NotResponding);
                Show(rig);
            }
            server.RigChanged += rig => BeginInvoke(new Action(() => Show(rig)));
            server.LastClientGone += () => BeginInvoke(new Action(Close));
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            _server.Start();
        }

        private void SetFromWindow(int number, string what, int value)
        {
            if (!_showing)
            {
                _server.Set(number, what, value);
            }
        }

        private void Show(Rig rig)
        {
            var i = rig.Number - 1;
            _showing = true;
            _frequency[i].Value = rig.Frequency;
            _mode[i].SelectedIndex = Array.IndexOf(ModeValues, rig.Mode);
            _online[i].Checked = rig.Status == Rig.Online;
            _showing = false;
        }
    }
}
