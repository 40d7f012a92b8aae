// Stand-in for Windows' text editor (notepad.exe), which can't be had here: started by
// bin/notepad.exe as "TextEdit.exe FILE", it opens a window showing the file's text, which can be
// edited and saved back (File > Save, Ctrl+S). A file that does not exist starts empty and is
// made on saving.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Notepad
{
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            var file = string.Join(" ", args).Trim().Trim('"');
            Application.EnableVisualStyles();
            Application.Run(new EditForm(file.Length == 0 ? null : Path.GetFullPath(file)));
        }
    }

    internal class EditForm : Form
    {
        private readonly string _file;
        private readonly TextBox _text;

        public EditForm(string file)
        {
            _file = file;
            ClientSize = new Size(640, 420);
            _text = new TextBox { Name = "textTextBox", Dock = DockStyle.Fill, Multiline = true, ScrollBars = ScrollBars.Both, WordWrap = false, Font = new Font(FontFamily.GenericMonospace, 9f) };
            if (_file != null && File.Exists(_file))
            {
                _text.Text = File.ReadAllText(_file);
            }
            _text.TextChanged += (s, e) => ShowTitle(true);
            // The caret starts at the top, with nothing selected that a key would replace.
            Shown += (s, e) => _text.Select(0, 0);
            var save = new ToolStripMenuItem("&Save", null, (s, e) => Save()) { Name = "saveMenuItem", ShortcutKeys = Keys.Control | Keys.S };
            var menu = new MenuStrip();
            menu.Items.Add(new ToolStripMenuItem("&File", null, save, new ToolStripMenuItem("E&xit", null, (s, e) => Close())));
            Controls.Add(_text);
            Controls.Add(menu);
            MainMenuStrip = menu;
            ShowTitle(false);
        }

        private void ShowTitle(bool changed)
        {
            Text = (changed ? "*" : "") + (_file == null ? "Untitled" : Path.GetFileName(_file)) + " - Notepad";
        }

        private void Save()
        {
            if (_file == null)
            {
                return;
            }
            File.WriteAllText(_file, _text.Text);
            ShowTitle(false);
        }
    }
}
