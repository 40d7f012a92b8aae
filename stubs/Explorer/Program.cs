// Stand-in for the Windows file manager (explorer.exe), which can't be had here: started by
// bin/explorer.exe as "FolderView.exe FOLDER", it opens a window that lists the folder's
// subfolders and files (name, size, time).
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Explorer
{
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            var folder = string.Join(" ", args).Trim().Trim('"');
            if (folder.Length == 0)
            {
                folder = Environment.CurrentDirectory;
            }
            Application.EnableVisualStyles();
            Application.Run(new FolderForm(Path.GetFullPath(folder)));
        }
    }

    internal class FolderForm : Form
    {
        public FolderForm(string folder)
        {
            Text = folder;
            ClientSize = new Size(560, 320);
            var list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, Name = "filesListView" };
            list.Columns.Add("Name", 300);
            list.Columns.Add("Size", 100, HorizontalAlignment.Right);
            list.Columns.Add("Modified", 140);
            // The list is filled once, when the window is made, and sizes are exact byte counts
            // with digit grouping; Windows Explorer updates its view when the folder changes,
            // shows file sizes in KB and leaves a folder's size blank.
            if (Directory.Exists(folder))
            {
                foreach (var directory in new DirectoryInfo(folder).GetDirectories().OrderBy(d => d.Name))
                {
                    list.Items.Add(new ListViewItem(new[] { directory.Name, "<folder>", directory.LastWriteTime.ToString("g") }));
                }
                foreach (var file in new DirectoryInfo(folder).GetFiles().OrderBy(f => f.Name))
                {
                    list.Items.Add(new ListViewItem(new[] { file.Name, file.Length.ToString("#,0"), file.LastWriteTime.ToString("g") }));
                }
            }
            else
            {
                list.Items.Add(new ListViewItem(new[] { "(no such folder)", "", "" }));
            }
            Controls.Add(list);
        }
    }
}
