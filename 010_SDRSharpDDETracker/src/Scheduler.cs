/*
 * Edits the entry list passed to the constructor in place, so the caller sees every change without
 * any return value. Each entry holds a satellite name plus on and off command lists, shown as
 * lines in two text boxes. Text box edits are copied back to the shown entry only by
 * StoreCurrentCommands, which runs before the current index moves and when the form closes. A
 * timer polls the selection and the entry count to enable or disable controls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace SDRSharp.DDETracker
{
    public partial class Scheduler : Form
    {
        private List<SchedulerEntry> _entries;
        private List<string> _availableCommands;
        /// <summary>
        /// Index into _entries of the entry whose fields the text boxes show. A value of -1 means
        /// none is shown, and then both StoreCurrentCommands and ReadCurrentCommands do nothing.
        /// </summary>
        private int _currentSatelliteIndex;

        public Scheduler(List<SchedulerEntry> entries, List<string> availableCommands)
        {
            InitializeComponent();

            FormClosing += Scheduler_FormClosing;

            _entries = entries;
            _availableCommands = availableCommands;

            // A command ending in '<' is shown with '>' appended. For example,
            // "radio_frequency_Hz<" becomes "radio_frequency_Hz<>", ready for a value to be typed
            // between the brackets.
            foreach (var cp in _availableCommands)
            {
                var tempCp = cp;
                if (tempCp[tempCp.Length - 1]=='<')
                {
                    tempCp = tempCp + ">";
                } 
                availableListBox.Items.Add(tempCp);
            }

            // When entries exist, this selects the first one, which raises SelectedIndexChanged
            // and loads that entry's fields.
            ProcessSatName();
            displayTimer.Enabled = true;
        }

        private void Scheduler_FormClosing(object sender, FormClosingEventArgs e)
        {
            StoreCurrentCommands();
            displayTimer.Enabled = false;
        }

        private void ProcessSatName()
        {
            // Set to -1 before the list is cleared, so any selection change raised by the clear
            // stores nothing over an entry.
            _currentSatelliteIndex = -1;
            satelliteListBox.Items.Clear();
            onCommandsTextBox.Clear();
            offCommandsTextBox.Clear();

            // With no entries the list stays empty and the index stays -1.
            if (_entries.Count <= 0) return;

            var satNames = new List<string>();
            foreach (var entry in _entries)
            {
                satNames.Add(entry.SatName);
            }
            satelliteListBox.Items.AddRange(satNames.ToArray());
            satelliteListBox.SelectedIndex = 0;
        }

        private void addSatelliteButton_Click(object sender, EventArgs e)
        {
            // Saves pending edits first, because ProcessSatName resets the index and clears the
            // text boxes.
            StoreCurrentCommands();

            var newSatEntry = new SchedulerEntry
            {
                SatName = "New satellite",
                OnCommands = new List<string>(),
                OffComands = new List<string>()
            };

            _entries.Add(newSatEntry);
            // After the rebuild, index 0 is selected, not the new entry, which was appended last.
            ProcessSatName();
        }

        private void satelliteListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Storing must come before the index changes so that edits land on the entry that was
            // being shown.
            StoreCurrentCommands();
            _currentSatelliteIndex = satelliteListBox.SelectedIndex;
            ReadCurrentCommands();
        }

        private void ReadCurrentCommands()
        {
            if (_currentSatelliteIndex >= 0)
            {
                newSatNameTextBox.Text = _entries[_currentSatelliteIndex].SatName;
                onCommandsTextBox.Lines = _entries[_currentSatelliteIndex].OnCommands.ToArray();
                offCommandsTextBox.Lines = _entries[_currentSatelliteIndex].OffComands.ToArray();
            }
        }

        private void StoreCurrentCommands()
        {
            if (_currentSatelliteIndex >= 0)
            {
                _entries[_currentSatelliteIndex].SatName = newSatNameTextBox.Text.Trim();
                _entries[_currentSatelliteIndex].OnCommands = onCommandsTextBox.Lines.ToList();
                _entries[_currentSatelliteIndex].OffComands = offCommandsTextBox.Lines.ToList();
            }
        }

        private void satOnCommandAddButton_Click(object sender, EventArgs e)
        {
            if (availableListBox.SelectedIndex < 0) return;
            // The trailing newline puts the next added command on its own line.
            onCommandsTextBox.AppendText(((string)availableListBox.SelectedItem) + Environment.NewLine);
        }

        private void satOffCommandAddButton_Click(object sender, EventArgs e)
        {
            if (availableListBox.SelectedIndex < 0) return;
            offCommandsTextBox.AppendText(((string)availableListBox.SelectedItem) + Environment.NewLine);
        }

        private void deleteButton_Click(object sender, EventArgs e)
        {
            if (_currentSatelliteIndex < 0) return;
            // Nothing is stored first, so edits to the removed entry are dropped. The rebuild then
            // selects the first remaining entry.
            _entries.RemoveAt(_currentSatelliteIndex);
            ProcessSatName();
        }

        private void displayTimer_Tick(object sender, EventArgs e)
        {
            // Runs on every tick, so control states follow the selection and entry count without
            // per-event updates.
            deleteButton.Enabled = satelliteListBox.SelectedIndex >= 0;

            newSatNameTextBox.Enabled = _entries.Count>0;
            onCommandsTextBox.Enabled = _entries.Count > 0;
            offCommandsTextBox.Enabled = _entries.Count > 0;

            satOnCommandAddButton.Enabled = (availableListBox.SelectedIndex >= 0) && (_entries.Count > 0);
            satOffCommandAddButton.Enabled = (availableListBox.SelectedIndex >= 0) && (_entries.Count > 0);
        }
    }
}
