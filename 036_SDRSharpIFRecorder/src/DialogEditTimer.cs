/*
 * Lets the user edit a copy of the panel's TimerEntry list. The entries are copied into a
 * BindingList bound to the grid, and Add and Delete change only that copy. Cancel closes without
 * touching the panel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SDRSharp.IFRecorder
{
    /// <summary>
    /// Edits the panel's schedule: a grid of start and end times. A new
    /// entry starts in 15 minutes and lasts an hour; OK writes the list back to the panel.
    /// </summary>
    public class DialogEditTimer : Form
    {
        private readonly RecordingPanel _panel;
        private readonly BindingList<StartTimerEntry> _entries = new BindingList<StartTimerEntry>();

        private DataGridView entriesGridView;
        private Button addButton;
        private Button deleteButton;
        private Button okButton;
        private Button cancelButton;

        public DialogEditTimer(RecordingPanel panel)
        {
            _panel = panel;
            InitializeComponent();
            if (_panel.TimerEntry != null)
            {
                // Creates new entries with copied times, so edits made before Cancel never reach
                // the panel's own objects.
                foreach (var entry in _panel.TimerEntry)
                    _entries.Add(new StartTimerEntry { StartTime = entry.StartTime, EndTime = entry.EndTime });
            }
            entriesGridView.DataSource = _entries;
        }

        private void InitializeComponent()
        {
            entriesGridView = new DataGridView();
            addButton = new Button();
            deleteButton = new Button();
            okButton = new Button();
            cancelButton = new Button();

            entriesGridView.Name = "entriesGridView";
            entriesGridView.AutoGenerateColumns = false;
            entriesGridView.AllowUserToAddRows = false;
            entriesGridView.RowHeadersVisible = false;
            entriesGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            entriesGridView.Location = new Point(12, 12);
            entriesGridView.Size = new Size(330, 150);
            entriesGridView.Columns.Add(new DataGridViewTextBoxColumn { Name = "StartTime", DataPropertyName = "StartTime", HeaderText = "Start", Width = 160, SortMode = DataGridViewColumnSortMode.NotSortable });
            entriesGridView.Columns.Add(new DataGridViewTextBoxColumn { Name = "EndTime", DataPropertyName = "EndTime", HeaderText = "End", Width = 160, SortMode = DataGridViewColumnSortMode.NotSortable });

            addButton.Name = "addButton";
            addButton.Text = "Add";
            addButton.Location = new Point(12, 170);
            addButton.Size = new Size(75, 23);
            addButton.Click += (s, e) => _entries.Add(new StartTimerEntry());

            deleteButton.Name = "deleteButton";
            deleteButton.Text = "Delete";
            deleteButton.Location = new Point(93, 170);
            deleteButton.Size = new Size(75, 23);
            deleteButton.Click += DeleteButton_Click;

            okButton.Name = "okButton";
            okButton.Text = "OK";
            okButton.Location = new Point(186, 170);
            okButton.Size = new Size(75, 23);
            okButton.Click += OkButton_Click;

            cancelButton.Name = "cancelButton";
            cancelButton.Text = "Cancel";
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(267, 170);
            cancelButton.Size = new Size(75, 23);

            CancelButton = cancelButton;
            ClientSize = new Size(354, 205);
            Controls.AddRange(new Control[] { entriesGridView, addButton, deleteButton, okButton, cancelButton });
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Schedule";
        }

        private void DeleteButton_Click(object sender, EventArgs e)
        {
            // CurrentRow is null when the grid is empty, and the index check keeps RemoveAt within
            // the list.
            if (entriesGridView.CurrentRow != null && entriesGridView.CurrentRow.Index < _entries.Count)
                _entries.RemoveAt(entriesGridView.CurrentRow.Index);
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            // Commits a cell that is still being edited, so its typed time is in the entry before
            // the list is copied.
            entriesGridView.EndEdit();
            _panel.TimerEntry = new List<StartTimerEntry>(_entries);
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
