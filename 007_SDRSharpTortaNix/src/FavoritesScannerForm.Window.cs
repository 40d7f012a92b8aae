/*
 * Builds the borderless, always-on-top scanner window and wires its controls to the scan state
 * held in the form's fields. The constructor sizes the form to the primary screen's working area
 * and lays out a header toolbar, a three-column body (categories with settings and receive status,
 * the frequency list with timeline and legend, the history list) and a bottom control bar. Event
 * handlers update the shared key sets and per-category thresholds, set stateDirty and call
 * RefreshList. The refreshing and loadingState flags make handlers ignore changes made by the code
 * itself. Entries are loaded and all checked before saved state is read, the views are filled
 * next, and the 500 ms timer that drives Tick starts last.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Windows.Forms;
using NAudio.Wave;
using SDRSharp.Common;
using SDRSharp.Radio;

namespace SDRSharp.TortaNix
{
    internal sealed partial class FavoritesScannerForm : Form
    {
        /// <summary>
        /// Every list row's Tag and every child node's Tag in the category tree hold one of these
        /// ScanEntry objects.
        /// </summary>
        private readonly List<ScanEntry> entries = new List<ScanEntry>();
        /// <summary>
        /// All key sets and dictionaries compare with OrdinalIgnoreCase, so keys that differ only
        /// in letter case count as the same entry or category.
        /// </summary>
        private readonly HashSet<string> deletedKeys = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Keys of entries chosen for scanning. The list's column-0 clicks, the select-all and
        /// select-none buttons and the tree's AfterCheck handler change it, and the constructor
        /// seeds it with every loaded entry.
        /// </summary>
        private readonly HashSet<string> checkedKeys = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Names of top-level category nodes that are checked, kept in step by the tree's
        /// AfterCheck handler.
        /// </summary>
        private readonly HashSet<string> selectedCategories = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private readonly HashSet<string> ignoredThisScan = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, DateTime> ignoredUntil = new Dictionary<string, DateTime>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Per-category SNR threshold, written by the threshold editor for the selected category.
        /// The NumericUpDown keeps each written value between 2.0 and 30.0.
        /// </summary>
        private readonly Dictionary<string, double> categoryThresholds = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, List<string>> customProfiles = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
        private readonly List<ScanHistoryItem> history = new List<ScanHistoryItem>();
        private readonly ListView list = new ListView();
        private readonly TreeView categories = new TreeView();
        private readonly ListView historyList = new ListView();
        private readonly TextBox search = new TextBox();
        private readonly ComboBox sort = new ComboBox();
        private readonly ComboBox activeFilter = new ComboBox();
        private readonly ComboBox resumeDelay = new ComboBox();
        private readonly ComboBox listenDuration = new ComboBox();
        private readonly ComboBox profile = new ComboBox();
        private readonly NumericUpDown threshold = new NumericUpDown();
        private readonly CheckBox historyNewOnly = new CheckBox();
        private readonly CheckBox autoRecord = new CheckBox();
        private readonly Label stats = new Label();
        private readonly Label thresholdLabel = new Label();
        private readonly Label state = new Label();
        private readonly Label current = new Label();
        /// <summary>
        /// This is the Windows Forms timer, so Tick runs on the UI thread every 500 ms and can
        /// touch controls directly.
        /// </summary>
        private readonly Timer timer = new Timer();
        private readonly ScanTimeline timeline = new ScanTimeline();
        private readonly ImageList icons = new ImageList();
        /// <summary>
        /// Starts at -1, which is outside any valid list position.
        /// </summary>
        private int index = -1;
        private int priorityCursor = -1;
        private int resumeIndex = -1;
        /// <summary>
        /// The default of 5 matches the middle "Reprise 5 s" item. The resumeDelay handler maps
        /// index 0 to 2, index 2 to 10 and any other index to 5.
        /// </summary>
        private int resumeSeconds = 5;
        /// <summary>
        /// Holds the text of a listenDuration item. The handler falls back to "AUTO" when nothing
        /// is selected.
        /// </summary>
        private string listenSetting = "AUTO";
        private string scanMode = string.Empty;
        private string highlightedEntryKey = string.Empty;
        private DateTime lastUnknownLoggedTime = DateTime.MinValue;
        /// <summary>
        /// A ListView's row height follows the height of its SmallImageList images, so this
        /// 1-pixel-wide, 36-pixel image list only sets the frequency list's row height. historyRows
        /// does the same at 58 pixels.
        /// </summary>
        private readonly ImageList gridRows = new ImageList();
        private readonly ImageList historyRows = new ImageList();
        private readonly Label freqTitle = new Label();
        /// <summary>
        /// Stores the SDR# control interface in ctl, then builds every control before loading
        /// entries and saved state.
        /// </summary>
        public FavoritesScannerForm(ISharpControl c)
        {
            // With no border, no taskbar button and TopMost set, the form draws its own frame and
            // can only be moved through DragWindow. DoubleBuffered cuts flicker from the custom
            // Paint handlers.
            ctl=c; Text="NORVETEC SDR — SCANNER & FAVORIS"; BackColor=Bg; ForeColor=Color.White; StartPosition=FormStartPosition.Manual; FormBorderStyle=FormBorderStyle.None; ShowInTaskbar=false; MinimizeBox=false; MaximizeBox=false; TopMost=true; MinimumSize=new Size(980,600); Padding=new Padding(8); DoubleBuffered=true;
            // Falls back to a 1024×768 area when there is no primary screen.
            Rectangle wa=Screen.PrimaryScreen==null?new Rectangle(0,0,1024,768):Screen.PrimaryScreen.WorkingArea;
            // The form fills the working area less 16 pixels, with floors of 800×580. A 1920×1040
            // area gives 1904×1024, and a 700×500 area still gives 800×580.
            Size=new Size(Math.Max(800,wa.Width-16),Math.Max(580,wa.Height-16));
            // Centers the form in the working area. Math.Max(0, …) pins the form to the area's
            // left or top edge when it is larger, so a 700-wide area with an 800-wide form gives
            // an offset of 0, not -50.
            Location=new Point(wa.Left+Math.Max(0,(wa.Width-Width)/2),wa.Top+Math.Max(0,(wa.Height-Height)/2));
            // The border is inset by 1 pixel and shrunk by 3 so the 1.4 px pen stays inside the
            // rounded region. Its radius of 18 matches ApplyRoundedRegion(this, 18).
            Paint+=(sender,e)=>{e.Graphics.SmoothingMode=SmoothingMode.AntiAlias;Rectangle r=new Rectangle(1,1,Math.Max(0,ClientSize.Width-3),Math.Max(0,ClientSize.Height-3));using(Pen p=new Pen(Color.FromArgb(0,205,245),1.4f)){DrawRoundedRectangle(e.Graphics,p,r,18);}};
            // A user close is cancelled and turned into save-and-hide, so the same form instance
            // can be shown again. Closes for any other reason go ahead.
            FormClosing+=delegate(object sender,FormClosingEventArgs e){if(e.CloseReason==CloseReason.UserClosing){e.Cancel=true;SaveScannerState();Hide();}};
            // On show, the list is rebuilt only when no scan is running, while history and stats
            // are always refreshed. On hide, the state is saved.
            VisibleChanged+=delegate{if(Visible){if(!scanning)RefreshList();RefreshHistoryView();UpdateStats();}else{SaveScannerState();}};
            // The window region is fixed to the size it was built for, so it must be rebuilt on
            // every resize along with the column widths.
            Resize+=delegate{stateDirty=true;ApplyRoundedRegion(this,18);ResizeScannerColumns();Invalidate();};
            BuildIcons();
            // The header's bottom edge gets a 1-pixel line. Because the form has no title bar, a
            // left mouse press here, as on the brand controls below, moves the window through
            // DragWindow.
            Panel header=new Panel();header.Dock=DockStyle.Top;header.Height=92;header.BackColor=Deep;header.Padding=new Padding(8,6,8,6);header.Paint+=delegate(object sender,PaintEventArgs e){using(Pen p=new Pen(Color.FromArgb(0,110,150),1)){e.Graphics.DrawLine(p,0,header.Height-1,header.Width,header.Height-1);}};header.MouseDown+=delegate(object sender,MouseEventArgs e){if(e.Button==MouseButtons.Left)DragWindow();};
            Panel left=new Panel();left.Dock=DockStyle.Left;left.Width=250;left.BackColor=Deep;left.MouseDown+=delegate(object sender,MouseEventArgs e){if(e.Button==MouseButtons.Left)DragWindow();};
            Panel brandIcon=new Panel();brandIcon.SetBounds(6,7,58,68);brandIcon.BackColor=Deep;brandIcon.Paint+=delegate(object sender,PaintEventArgs e){DrawScannerBrandIcon(e.Graphics,brandIcon.ClientRectangle);};brandIcon.MouseDown+=delegate(object sender,MouseEventArgs e){if(e.Button==MouseButtons.Left)DragWindow();};
            Label b=new Label();b.Text="NORVETEC SDR";b.SetBounds(70,10,174,34);b.Font=new Font(Font.FontFamily,18.2f,FontStyle.Bold);b.ForeColor=Color.White;b.BackColor=Deep;b.TextAlign=ContentAlignment.MiddleLeft;b.MouseDown+=delegate(object sender,MouseEventArgs e){if(e.Button==MouseButtons.Left)DragWindow();};
            Label sub=new Label();sub.Text="SCANNER & FAVORIS";sub.SetBounds(72,43,172,26);sub.Font=new Font(Font.FontFamily,10f,FontStyle.Bold);sub.ForeColor=Color.FromArgb(220,235,245);sub.BackColor=Deep;sub.TextAlign=ContentAlignment.MiddleLeft;sub.MouseDown+=delegate(object sender,MouseEventArgs e){if(e.Button==MouseButtons.Left)DragWindow();};
            left.Controls.Add(brandIcon);left.Controls.Add(b);left.Controls.Add(sub);
            // The × button saves and hides, the same as a user close handled by FormClosing.
            Button close=B("×");close.Dock=DockStyle.Right;close.Width=42;close.Height=42;close.Font=new Font(Font.FontFamily,20f,FontStyle.Regular);close.Margin=new Padding(4,6,0,0);close.Click+=delegate{SaveScannerState();Hide();};
            // With wrapping off and AutoScroll on, the toolbar buttons scroll sideways when the
            // header is too narrow.
            FlowLayoutPanel topTools=new FlowLayoutPanel();topTools.Dock=DockStyle.Fill;topTools.WrapContents=false;topTools.AutoScroll=true;topTools.BackColor=Deep;topTools.Padding=new Padding(2,3,2,2);topTools.Margin=new Padding(0);
            Button selectAll=B("☷\r\nTOUT SÉLECTIONNER");Button selectNone=B("☑\r\nTOUT DÉCOCHER");Button invert=B("⇄\r\nINVERSER SÉL.");Button mem=B("☆\r\nAJOUTER AUX FAV.");Button edit=B("✎\r\nMODIFIER");Button del=B("×\r\nSUPPRIMER");Button import=B("↧\r\nIMPORTER");Button export=B("↥\r\nEXPORTER");Button next=B("▶\r\nSUIVANT");Button clearHistory=B("↻\r\nRAZ HISTORIQUE");
            Button[] buttons=new Button[]{selectAll,selectNone,invert,mem,edit,del,import,export,next,clearHistory};
            // Every toolbar button gets a fixed 96×66 size with two-line text at 7.2 pt.
            foreach(Button btn in buttons){btn.AutoSize=false;btn.Width=96;btn.Height=66;btn.Margin=new Padding(2,3,2,2);btn.Font=new Font(Font.FontFamily,7.2f,FontStyle.Bold);}
            topTools.Controls.AddRange(buttons);
            // WinForms docks controls starting from the last one added. So the left brand panel
            // takes 250 px first, the close button takes 42 px on the right, and the Fill toolbar,
            // added first, gets the rest.
            header.Controls.Add(topTools);header.Controls.Add(close);header.Controls.Add(left);

            // Column widths of 25.5, 51.5 and 23 percent add up to the full width of the single
            // row.
            TableLayoutPanel tableLayout=new TableLayoutPanel();tableLayout.Dock=DockStyle.Fill;tableLayout.BackColor=Bg;tableLayout.Padding=new Padding(4,6,4,5);tableLayout.ColumnCount=3;tableLayout.RowCount=1;tableLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent,25.5f));tableLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent,51.5f));tableLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent,23.0f));tableLayout.RowStyles.Add(new RowStyle(SizeType.Percent,100));
            Panel leftPanel=ScannerFrame();leftPanel.Dock=DockStyle.Fill;leftPanel.Margin=new Padding(0,0,8,0);
            Panel categoryHeader=new Panel();categoryHeader.Dock=DockStyle.Top;categoryHeader.Height=48;categoryHeader.BackColor=Color.FromArgb(8,33,53);Label categoryTitle=new Label();categoryTitle.Text="☷  CATÉGORIES";categoryTitle.Dock=DockStyle.Fill;categoryTitle.Padding=new Padding(14,0,0,0);categoryTitle.TextAlign=ContentAlignment.MiddleLeft;categoryTitle.Font=new Font(Font.FontFamily,12f,FontStyle.Bold);categoryTitle.ForeColor=Color.FromArgb(225,235,245);categoryTitle.BackColor=Color.Transparent;categoryHeader.Controls.Add(categoryTitle);
            FlowLayoutPanel categoryTools=new FlowLayoutPanel();categoryTools.Dock=DockStyle.Top;categoryTools.Height=35;categoryTools.WrapContents=false;categoryTools.BackColor=Deep;categoryTools.Padding=new Padding(6,3,2,2);Button catAll=B("Toutes catégories");Button catNone=B("Aucune");catAll.Width=132;catAll.Height=27;catNone.Width=92;catNone.Height=27;catAll.Font=catNone.Font=new Font(Font.FontFamily,8f,FontStyle.Bold);categoryTools.Controls.Add(catAll);categoryTools.Controls.Add(catNone);
            // Built-in check boxes are off and the tree is fully owner-drawn by DrawCategoryNode.
            // NodeMouseClick flips Checked when a click lands in the left margin.
            categories.Dock=DockStyle.Fill;categories.CheckBoxes=false;categories.BackColor=Deep;categories.ForeColor=Color.White;categories.BorderStyle=BorderStyle.None;categories.Font=new Font(Font.FontFamily,10f,FontStyle.Bold);categories.ItemHeight=44;categories.Indent=18;categories.ShowLines=false;categories.ShowRootLines=false;categories.ShowPlusMinus=false;categories.HideSelection=false;categories.HotTracking=false;categories.FullRowSelect=true;categories.DrawMode=TreeViewDrawMode.OwnerDrawAll;
            categories.DrawNode+=DrawCategoryNode;
            Panel scanSettings=new Panel();scanSettings.Dock=DockStyle.Bottom;scanSettings.Height=102;scanSettings.BackColor=Color.FromArgb(5,20,34);
            scanSettings.Paint+=delegate(object sender,PaintEventArgs e){using(Pen p=new Pen(Color.FromArgb(0,70,100),1)){e.Graphics.DrawLine(p,0,0,scanSettings.Width,0);}};
            profile.DropDownStyle=ComboBoxStyle.DropDownList;profile.SetBounds(8,7,164,27);profile.BackColor=Color.FromArgb(10,31,50);profile.ForeColor=Color.White;profile.FlatStyle=FlatStyle.Flat;
            Button info=B("Sauver profil");info.SetBounds(178,6,105,29);info.Font=new Font(Font.FontFamily,8.0f,FontStyle.Bold);
            thresholdLabel.Text="Seuil SNR catégorie";thresholdLabel.SetBounds(8,40,166,23);thresholdLabel.ForeColor=Color.FromArgb(180,205,220);thresholdLabel.Font=new Font(Font.FontFamily,8.2f,FontStyle.Regular);
            // decimal(5,0,0,false,1) is 5 scaled by 10^-1, a step of 0.5. The value is limited to
            // 2.0–30.0 and starts at 7.0.
            threshold.DecimalPlaces=1;threshold.Increment=new decimal(5,0,0,false,1);threshold.Minimum=new decimal(2.0);threshold.Maximum=new decimal(30.0);threshold.Value=new decimal(7.0);threshold.SetBounds(178,40,72,24);threshold.BackColor=Color.FromArgb(12,31,50);threshold.ForeColor=Color.White;
            autoRecord.Text="REC auto";autoRecord.SetBounds(8,70,88,24);autoRecord.ForeColor=Color.FromArgb(255,175,65);autoRecord.BackColor=scanSettings.BackColor;autoRecord.AutoSize=false;
            // Uses the field's initial value of 5 here. The text is set again at the end of the
            // constructor, after saved state is loaded.
            Label delayHint=new Label();delayHint.Text="Reprise après signal : "+resumeSeconds+" s";delayHint.SetBounds(102,70,178,23);delayHint.ForeColor=Color.FromArgb(145,175,195);delayHint.BackColor=scanSettings.BackColor;delayHint.Font=new Font(Font.FontFamily,8.1f);
            scanSettings.Controls.Add(profile);scanSettings.Controls.Add(info);scanSettings.Controls.Add(thresholdLabel);scanSettings.Controls.Add(threshold);scanSettings.Controls.Add(autoRecord);scanSettings.Controls.Add(delayHint);
            // The rounded region of the receive panel is rebuilt on every resize, matching the
            // 8-pixel radius of its painted outline.
            Panel rxPanel=new Panel();rxPanel.Dock=DockStyle.Bottom;rxPanel.Height=72;rxPanel.BackColor=Color.FromArgb(4,19,30);rxPanel.Padding=new Padding(8);rxPanel.Resize+=delegate{ApplyRoundedRegion(rxPanel,8);};
            rxPanel.Paint+=delegate(object sender,PaintEventArgs e){e.Graphics.SmoothingMode=SmoothingMode.AntiAlias;Rectangle r=new Rectangle(1,1,Math.Max(0,rxPanel.Width-3),Math.Max(0,rxPanel.Height-3));using(Pen p=new Pen(Color.FromArgb(0,125,155),1)){DrawRoundedRectangle(e.Graphics,p,r,8);}};
            // The panel width is not final before layout, so at least 150 px is used. The left and
            // right anchors then stretch this label and the next one with the panel.
            state.Text="SCAN";state.Font=new Font(Font.FontFamily,9.2f,FontStyle.Bold);state.ForeColor=Cyan;state.BackColor=rxPanel.BackColor;state.SetBounds(42,7,Math.Max(150,rxPanel.Width-50),23);state.Anchor=AnchorStyles.Top|AnchorStyles.Left|AnchorStyles.Right;state.TextAlign=ContentAlignment.MiddleLeft;
            current.Text="Prêt — choisissez vos catégories";current.Font=new Font(Font.FontFamily,9f,FontStyle.Bold);current.ForeColor=Color.FromArgb(205,225,235);current.BackColor=rxPanel.BackColor;current.SetBounds(42,31,Math.Max(150,rxPanel.Width-50),30);current.Anchor=AnchorStyles.Top|AnchorStyles.Left|AnchorStyles.Right;current.TextAlign=ContentAlignment.MiddleLeft;current.AutoEllipsis=true;
            Panel rxIcon=new Panel();rxIcon.SetBounds(7,13,30,42);rxIcon.BackColor=rxPanel.BackColor;rxIcon.Paint+=delegate(object sender,PaintEventArgs e){DrawRxIcon(e.Graphics,rxIcon.ClientRectangle);};rxPanel.Controls.Add(rxIcon);rxPanel.Controls.Add(state);rxPanel.Controls.Add(current);
            // Docking runs from the last control added: the category header goes at the very top
            // and the tool row below it, rxPanel at the very bottom and scanSettings above it, and
            // the tree, added first, fills the middle.
            leftPanel.Controls.Add(categories);leftPanel.Controls.Add(scanSettings);leftPanel.Controls.Add(rxPanel);leftPanel.Controls.Add(categoryTools);leftPanel.Controls.Add(categoryHeader);tableLayout.Controls.Add(leftPanel,0,0);

            Panel midPanel=ScannerFrame();midPanel.Dock=DockStyle.Fill;midPanel.Margin=new Padding(0,0,8,0);
            Panel freqHeader=new Panel();freqHeader.Dock=DockStyle.Top;freqHeader.Height=54;freqHeader.BackColor=Color.FromArgb(8,33,53);
            // The title is not docked. freqHeader.Resize sets its width so it stops short of the
            // search box.
            freqTitle.Text="✈  FRÉQUENCES";freqTitle.SetBounds(10,0,290,54);freqTitle.Anchor=AnchorStyles.Top|AnchorStyles.Bottom|AnchorStyles.Left;freqTitle.Font=new Font(Font.FontFamily,10.6f,FontStyle.Bold);freqTitle.ForeColor=Color.FromArgb(220,235,245);freqTitle.BackColor=Color.Transparent;freqTitle.TextAlign=ContentAlignment.MiddleLeft;
            search.SetBounds(350,11,170,30);search.Anchor=AnchorStyles.Top|AnchorStyles.Right;search.Font=new Font(Font.FontFamily,10f);search.BackColor=Color.FromArgb(7,25,42);search.ForeColor=Color.White;search.BorderStyle=BorderStyle.FixedSingle;
            sort.DropDownStyle=ComboBoxStyle.DropDownList;sort.SetBounds(526,11,92,30);sort.Anchor=AnchorStyles.Top|AnchorStyles.Right;
            sort.Items.AddRange(new object[]{"Fréquence","Nom","Catégorie","Dernière activité","Activité"});
            activeFilter.DropDownStyle=ComboBoxStyle.DropDownList;activeFilter.SetBounds(624,11,90,30);activeFilter.Anchor=AnchorStyles.Top|AnchorStyles.Right;activeFilter.Items.AddRange(new object[]{"Toutes","Actives 24 h","Actives 7 j","Jamais entendues"});
            foreach(ComboBox widget in new ComboBox[]{sort,activeFilter}){widget.BackColor=Color.FromArgb(10,31,50);widget.ForeColor=Color.White;widget.FlatStyle=FlatStyle.Flat;}
            freqHeader.Controls.Add(freqTitle);freqHeader.Controls.Add(search);freqHeader.Controls.Add(sort);freqHeader.Controls.Add(activeFilter);
            // Lays the header out from right to left: the filter sits 8 px from the right edge,
            // sort 6 px before it, search 6 px before that, and the title ends 18 px before
            // search. At a width of 900 this gives 802, 704, 528 and a 510-pixel title. The floors
            // stop overlap when the header is narrow.
            freqHeader.Resize+=delegate{int wf=freqHeader.ClientSize.Width;activeFilter.Left=Math.Max(470,wf-activeFilter.Width-8);sort.Left=Math.Max(370,activeFilter.Left-sort.Width-6);search.Left=Math.Max(194,sort.Left-search.Width-6);freqTitle.Width=Math.Max(184,search.Left-18);};
            list.Dock=DockStyle.Fill;list.View=View.Details;list.FullRowSelect=true;list.HideSelection=false;list.MultiSelect=false;list.CheckBoxes=false;list.BackColor=Deep;list.ForeColor=Color.White;list.BorderStyle=BorderStyle.None;list.Font=new Font(Font.FontFamily,10f,FontStyle.Regular);list.ShowItemToolTips=true;list.GridLines=false;list.OwnerDraw=true;list.HeaderStyle=ColumnHeaderStyle.Clickable;
            // Rows are 36 px high; see gridRows.
            gridRows.ColorDepth=ColorDepth.Depth32Bit;gridRows.ImageSize=new Size(1,36);gridRows.Images.Clear();gridRows.Images.Add(new Bitmap(1,36));list.SmallImageList=gridRows;
            // Column 0, 54 px wide, is the hit zone that list.MouseDown uses to toggle an entry's
            // scan selection.
            list.Columns.Add("SÉL.",54);list.Columns.Add("FRÉQUENCE",126);list.Columns.Add("DESCRIPTION",240);list.Columns.Add("MODE",70);list.Columns.Add("RÉGION / CATÉGORIE",160);list.Columns.Add("ACT.",76);
            // The empty DrawItem handler leaves each row unpainted, so DrawFrequencySubItem paints
            // every cell in Details view.
            list.DrawColumnHeader+=DrawFrequencyHeader;list.DrawItem+=delegate(object sender,DrawListViewItemEventArgs e){};list.DrawSubItem+=DrawFrequencySubItem;
            Panel legend=new Panel();legend.Dock=DockStyle.Bottom;legend.Height=29;legend.BackColor=Color.FromArgb(4,19,31);legend.Paint+=DrawLegend;
            timeline.Dock=DockStyle.Bottom;timeline.Height=30;timeline.BackColor=Deep;
            // Dock order again: freqHeader goes on top, the legend at the very bottom, the
            // timeline just above it, and the list fills what remains.
            midPanel.Controls.Add(list);midPanel.Controls.Add(timeline);midPanel.Controls.Add(legend);midPanel.Controls.Add(freqHeader);tableLayout.Controls.Add(midPanel,1,0);
            Panel historyPanel=ScannerFrame();historyPanel.Dock=DockStyle.Fill;historyPanel.Margin=new Padding(0);
            // The ⌫ button runs the same confirmed history clear as the toolbar's RAZ HISTORIQUE
            // button.
            Panel historyHeader=new Panel();historyHeader.Dock=DockStyle.Top;historyHeader.Height=54;historyHeader.BackColor=Color.FromArgb(8,33,53);Label historyTitle=new Label();historyTitle.Text="◔  HISTORIQUE";historyTitle.Dock=DockStyle.Fill;historyTitle.Padding=new Padding(12,0,0,0);historyTitle.TextAlign=ContentAlignment.MiddleLeft;historyTitle.Font=new Font(Font.FontFamily,11.3f,FontStyle.Bold);historyTitle.ForeColor=Color.FromArgb(220,235,245);historyTitle.BackColor=Color.Transparent;Button clearShort=B("⌫");clearShort.Dock=DockStyle.Right;clearShort.Width=45;clearShort.Font=new Font(Font.FontFamily,15f,FontStyle.Bold);historyHeader.Controls.Add(historyTitle);historyHeader.Controls.Add(clearShort);
            historyList.Dock=DockStyle.Fill;historyList.View=View.Details;historyList.FullRowSelect=true;historyList.HideSelection=false;historyList.MultiSelect=false;historyList.BackColor=Deep;historyList.ForeColor=Color.White;historyList.BorderStyle=BorderStyle.None;historyList.Font=new Font(Font.FontFamily,9.5f);
            // No column header is shown. The single owner-drawn 280-pixel column holds the full
            // history card that DrawHistorySubItem paints.
            historyList.OwnerDraw=true;historyList.HeaderStyle=ColumnHeaderStyle.None;
            historyRows.ColorDepth=ColorDepth.Depth32Bit;historyRows.ImageSize=new Size(1,58);historyRows.Images.Clear();historyRows.Images.Add(new Bitmap(1,58));historyList.SmallImageList=historyRows;
            historyList.Columns.Add(string.Empty,280);
            historyList.DrawItem+=delegate(object sender,DrawListViewItemEventArgs e){};
            historyList.DrawSubItem+=DrawHistorySubItem;
            Panel histTools=new Panel();histTools.Dock=DockStyle.Bottom;histTools.Height=48;histTools.BackColor=Color.FromArgb(4,19,31);
            historyNewOnly.Text="Nouveaux seulement";historyNewOnly.SetBounds(8,12,132,25);historyNewOnly.ForeColor=Color.FromArgb(205,220,230);historyNewOnly.BackColor=histTools.BackColor;historyNewOnly.AutoSize=false;
            Button addHistory=B("Ajouter Nouveau");addHistory.SetBounds(145,9,130,30);addHistory.Anchor=AnchorStyles.Top|AnchorStyles.Right;addHistory.Font=new Font(Font.FontFamily,8.0f,FontStyle.Bold);
            // Keeps the add button 7 px from the right edge. The floor of 145 stops it from
            // covering the checkbox, which ends at x = 140.
            histTools.Controls.Add(historyNewOnly);histTools.Controls.Add(addHistory);histTools.Resize+=delegate{addHistory.Left=Math.Max(145,histTools.ClientSize.Width-addHistory.Width-7);};
            historyPanel.Controls.Add(historyList);historyPanel.Controls.Add(histTools);historyPanel.Controls.Add(historyHeader);tableLayout.Controls.Add(historyPanel,2,0);
            Panel bottom=new Panel();bottom.Dock=DockStyle.Bottom;bottom.Height=69;bottom.BackColor=Deep;bottom.Padding=new Padding(8,7,8,7);bottom.Paint+=delegate(object sender,PaintEventArgs e){using(Pen p=new Pen(Color.FromArgb(0,100,140),1)){e.Graphics.DrawLine(p,0,0,bottom.Width,0);}};
            FlowLayoutPanel bottomTools=new FlowLayoutPanel();bottomTools.Dock=DockStyle.Fill;bottomTools.WrapContents=false;bottomTools.AutoScroll=true;bottomTools.BackColor=Deep;bottomTools.Padding=new Padding(0);
            Button profileBtn=B("⚙  PROFILS");Button modeBtn=B("MODE SCAN\r\nNormal");Button start=B("▶  LANCER LE SCAN");Button holdBtn=B("Ⅱ  HOLD");Button resume=B("▶  REPRENDRE");Button stop=B("■  STOP");Button closeBtn=B("×  FERMER");
            // The launch button gets a larger font and the accent color. All bottom buttons share
            // a 50-pixel height.
            profileBtn.Width=150;modeBtn.Width=165;start.Width=235;holdBtn.Width=120;resume.Width=135;stop.Width=105;closeBtn.Width=125;foreach(Button btn in new Button[]{profileBtn,modeBtn,start,holdBtn,resume,stop,closeBtn}){btn.Height=50;btn.Margin=new Padding(3,1,3,1);btn.Font=new Font(Font.FontFamily,9.4f,FontStyle.Bold);}start.Font=new Font(Font.FontFamily,11.0f,FontStyle.Bold);start.ForeColor=Cyan;
            bottomTools.Controls.AddRange(new Control[]{profileBtn,modeBtn,start,holdBtn,resume,stop,closeBtn});bottom.Controls.Add(bottomTools);
            stats.Dock=DockStyle.Bottom;stats.Height=24;stats.BackColor=Color.FromArgb(4,15,26);stats.ForeColor=Color.FromArgb(145,180,200);stats.TextAlign=ContentAlignment.MiddleLeft;stats.Padding=new Padding(12,0,0,0);stats.Font=new Font(Font.FontFamily,8.6f,FontStyle.Regular);
            // The table is added first so it fills the space left after the header (top), the
            // bottom bar (very bottom) and the stats line just above that bar.
            Controls.Add(tableLayout);Controls.Add(stats);Controls.Add(bottom);Controls.Add(header);
            // These two combos are not placed on the form here. The mode menu selects their items,
            // and their SelectedIndexChanged handlers copy the choice into resumeSeconds and
            // listenSetting.
            resumeDelay.DropDownStyle=ComboBoxStyle.DropDownList;resumeDelay.Items.AddRange(new object[]{"Reprise 2 s","Reprise 5 s","Reprise 10 s"});
            listenDuration.DropDownStyle=ComboBoxStyle.DropDownList;listenDuration.Items.AddRange(new object[]{"AUTO","5 s","10 s","30 s","HOLD"});
            ContextMenuStrip modeMenu=new ContextMenuStrip();modeMenu.BackColor=Color.FromArgb(7,27,45);modeMenu.ForeColor=Color.White;
            // Each menu item captures its own mode string in mm. A click selects that text in
            // listenDuration and shows "Normal" on the mode button for AUTO.
            foreach(string mode in new string[]{"AUTO","5 s","10 s","30 s","HOLD"}){string mm=mode;ToolStripMenuItem mi=new ToolStripMenuItem("Écoute : "+(mode=="AUTO"?"Normal (AUTO)":mode));mi.Click+=delegate{SetComboText(listenDuration,mm,0);modeBtn.Text="MODE SCAN\r\n"+(mm=="AUTO"?"Normal":mm);};modeMenu.Items.Add(mi);}
            modeMenu.Items.Add(new ToolStripSeparator());
            // The resume items select "Reprise N s" in resumeDelay, whose handler sets
            // resumeSeconds, and update the hint at once.
            foreach(int secValue in new int[]{2,5,10}){int ss=secValue;ToolStripMenuItem mi=new ToolStripMenuItem("Reprise après signal : "+secValue+" s");mi.Click+=delegate{SetComboText(resumeDelay,"Reprise "+ss+" s",1);delayHint.Text="Reprise après signal : "+ss+" s";};modeMenu.Items.Add(mi);}
            // The negative Y offset of the menu's preferred height opens the menu just above the
            // mode button. Opening the profile drop-down may throw, and such errors are swallowed.
            modeBtn.Click+=delegate{modeMenu.Show(modeBtn,new Point(0,-modeMenu.PreferredSize.Height));};profileBtn.Click+=delegate{try{profile.Focus();profile.DroppedDown=true;}catch{}};
            // Acts only on rows currently in the list, so entries hidden by search or filters keep
            // their state. refreshing is set around the loop and reset in finally, so Checked
            // changes made here are ignored by handlers.
            selectAll.MouseDown+=delegate(object sender,MouseEventArgs e){if(e.Button!=MouseButtons.Left)return;refreshing=true;try{foreach(ListViewItem item in list.Items){ScanEntry entry=item.Tag as ScanEntry;if(entry==null)continue;checkedKeys.Add(entry.Key);item.Checked=true;}}finally{refreshing=false;}SyncTreeFrequencyChecks();stateDirty=true;list.Invalidate();UpdateStats();};
            selectNone.MouseDown+=delegate(object sender,MouseEventArgs e){if(e.Button!=MouseButtons.Left)return;refreshing=true;try{foreach(ListViewItem item in list.Items){ScanEntry entry=item.Tag as ScanEntry;if(entry==null)continue;checkedKeys.Remove(entry.Key);item.Checked=false;}}finally{refreshing=false;}SyncTreeFrequencyChecks();stateDirty=true;list.Invalidate();UpdateStats();};
            invert.Click+=delegate{InvertVisibleSelection();};
            // Scan controls react on a left MouseDown, not Click. SUIVANT clears hold before
            // Advance, so a held entry can be skipped by hand.
            start.MouseDown+=delegate(object sender,MouseEventArgs e){if(e.Button==MouseButtons.Left)StartScan();};next.MouseDown+=delegate(object sender,MouseEventArgs e){if(e.Button==MouseButtons.Left){hold=false;Advance();}};holdBtn.MouseDown+=delegate(object sender,MouseEventArgs e){if(e.Button==MouseButtons.Left)ToggleHold();};resume.MouseDown+=delegate(object sender,MouseEventArgs e){if(e.Button==MouseButtons.Left)ResumeFromPanel();};stop.MouseDown+=delegate(object sender,MouseEventArgs e){if(e.Button==MouseButtons.Left)StopFromPanel();};closeBtn.Click+=delegate{SaveScannerState();Hide();};mem.Click+=delegate{AddCurrentFavorite();};edit.Click+=delegate{EditSelectedFavorite();};del.Click+=delegate{DeleteSelectedFavorite();};import.Click+=delegate{ImportScanSelection();};export.Click+=delegate{ExportScanSelection();};clearHistory.Click+=delegate{ClearHistoryWithConfirm();};clearShort.Click+=delegate{ClearHistoryWithConfirm();};
            // A left click at X ≤ 54 with the default width flips the row's key in checkedKeys and
            // repaints just that row. Clicks elsewhere only change the selection.
            list.MouseDown+=delegate(object sender,MouseEventArgs e){if(e.Button!=MouseButtons.Left)return;ListViewHitTestInfo hit=list.HitTest(e.Location);if(hit==null||hit.Item==null)return;if(e.X<=list.Columns[0].Width){ScanEntry entry=hit.Item.Tag as ScanEntry;if(entry==null)return;bool enabled=!checkedKeys.Contains(entry.Key);if(enabled)checkedKeys.Add(entry.Key);else checkedKeys.Remove(entry.Key);hit.Item.Checked=enabled;SyncTreeFrequencyChecks();stateDirty=true;list.Invalidate(hit.Item.Bounds);UpdateStats();}};
            // Header clicks map column 2 to Nom, 4 to Catégorie and 5 to Activité, while columns
            // 0, 1 and 3 map to Fréquence. "Dernière activité" can only be picked from the combo.
            list.ColumnClick+=delegate(object sender,ColumnClickEventArgs e){string st=e.Column==2?"Nom":e.Column==4?"Catégorie":e.Column==5?"Activité":"Fréquence";SetComboText(sort,st,0);RefreshList();};
            ContextMenuStrip menu=new ContextMenuStrip();menu.BackColor=Color.FromArgb(7,27,45);menu.ForeColor=Color.White;ToolStripMenuItem pri=new ToolStripMenuItem("★ Marquer prioritaire");ToolStripMenuItem ignore=new ToolStripMenuItem("Ignorer 10 minutes");ToolStripMenuItem ignoreScan=new ToolStripMenuItem("Ignorer pour ce scan");ToolStripMenuItem reset=new ToolStripMenuItem("Réactiver");ToolStripMenuItem tuneNow=new ToolStripMenuItem("Écouter cette fréquence");menu.Items.AddRange(new ToolStripItem[]{pri,tuneNow,new ToolStripSeparator(),ignore,ignoreScan,reset});
            // With no selected entry the whole context menu is disabled. Otherwise the priority
            // item's text reflects the entry's current Priority flag.
            menu.Opening+=delegate{ScanEntry e=SelectedEntry();if(e==null){menu.Enabled=false;return;}menu.Enabled=true;pri.Text=e.Priority?"★ Retirer la priorité":"★ Marquer prioritaire";};pri.Click+=delegate{TogglePrioritySelected();};ignore.Click+=delegate{IgnoreSelectedMinutes(10);};ignoreScan.Click+=delegate{IgnoreSelectedThisScan();};reset.Click+=delegate{ReactivateSelected();};tuneNow.Click+=delegate{TuneSelectedNow();};
            list.ContextMenuStrip=menu;list.DoubleClick+=delegate{TuneSelectedNow();};
            // Setting child.Checked in the cascade raises AfterCheck again, and the refreshing
            // guard makes those nested calls return at once. Any user change stops a running scan
            // first. When a node's Tag is not of the expected type, the handler leaves through
            // finally without marking state dirty or refreshing.
            categories.AfterCheck+=delegate(object sender,TreeViewEventArgs e){if(refreshing||e.Node==null)return;categorySelectionExplicit=true;if(scanning)StopFromPanel();refreshing=true;try{if(e.Node.Level==0){CategoryScanItem cat=e.Node.Tag as CategoryScanItem;if(cat==null)return;if(e.Node.Checked)selectedCategories.Add(cat.Name);else selectedCategories.Remove(cat.Name);foreach(TreeNode child in e.Node.Nodes){child.Checked=e.Node.Checked;ScanEntry entry=child.Tag as ScanEntry;if(entry==null)continue;if(child.Checked)checkedKeys.Add(entry.Key);else checkedKeys.Remove(entry.Key);}}else{ScanEntry entry=e.Node.Tag as ScanEntry;if(entry==null)return;if(e.Node.Checked)checkedKeys.Add(entry.Key);else checkedKeys.Remove(entry.Key);}}finally{refreshing=false;}stateDirty=true;RefreshList();categories.Invalidate();};
            categories.AfterSelect+=delegate{UpdateThresholdEditor();};
            // The check zone is 34 px for category nodes and 52 px for entry nodes, which sit one
            // 18-pixel indent deeper. A click on a category outside that zone expands or collapses
            // it instead.
            categories.NodeMouseClick+=delegate(object sender,TreeNodeMouseClickEventArgs e){if(e.Node==null)return;categories.SelectedNode=e.Node;int checkLeft=e.Node.Level==0?34:52;if(e.Location.X<=checkLeft){e.Node.Checked=!e.Node.Checked;}else if(e.Node.Level==0){if(e.Node.IsExpanded)e.Node.Collapse();else e.Node.Expand();categories.Invalidate();}};
            categories.NodeMouseDoubleClick+=delegate(object sender,TreeNodeMouseClickEventArgs e){ScanEntry entry=e.Node==null?null:e.Node.Tag as ScanEntry;if(entry!=null)TuneEntryNow(entry);};
            catAll.Click+=delegate{SetAllCategories(true);};catNone.Click+=delegate{SetAllCategories(false);};info.Click+=delegate{SaveCurrentProfile();};
            // Index 0 never applies a profile, and nothing is applied while saved state is being
            // loaded.
            profile.SelectedIndexChanged+=delegate{if(!loadingState&&profile.SelectedIndex>0)ApplyProfile(profile.SelectedItem.ToString());};
            // Changing search, sort or filter stops any running scan, because the visible list is
            // rebuilt. These changes are ignored while loadingState is set.
            search.TextChanged+=delegate{if(!loadingState){if(scanning)StopFromPanel();stateDirty=true;RefreshList();}};sort.SelectedIndexChanged+=delegate{if(!loadingState){if(scanning)StopFromPanel();stateDirty=true;RefreshList();}};activeFilter.SelectedIndexChanged+=delegate{if(!loadingState){if(scanning)StopFromPanel();stateDirty=true;RefreshList();}};
            // Index 0 gives 2 s, index 2 gives 10 s and anything else gives 5 s, so an unexpected
            // index falls back to the default.
            resumeDelay.SelectedIndexChanged+=delegate{if(loadingState)return;if(resumeDelay.SelectedIndex==0)resumeSeconds=2;else if(resumeDelay.SelectedIndex==2)resumeSeconds=10;else resumeSeconds=5;delayHint.Text="Reprise après signal : "+resumeSeconds+" s";stateDirty=true;};
            // Turning REC auto off also ends any recording that EndAutoRecording handles.
            listenDuration.SelectedIndexChanged+=delegate{if(loadingState)return;listenSetting=(listenDuration.SelectedItem==null)?"AUTO":listenDuration.SelectedItem.ToString();modeBtn.Text="MODE SCAN\r\n"+(listenSetting=="AUTO"?"Normal":listenSetting);stateDirty=true;};autoRecord.CheckedChanged+=delegate{if(!loadingState){stateDirty=true;if(!autoRecord.Checked)EndAutoRecording();}};
            // The edited value is stored under the currently selected category only. Nothing is
            // stored while updatingThreshold is set or when no category is selected.
            threshold.ValueChanged+=delegate{if(updatingThreshold)return;string cat=SelectedCategoryName();if(string.IsNullOrEmpty(cat))return;categoryThresholds[cat]=(double)threshold.Value;thresholdLabel.Text="Seuil SNR "+cat+" : "+((double)threshold.Value).ToString("0.0");stateDirty=true;};
            historyNewOnly.CheckedChanged+=delegate{RefreshHistoryView();};addHistory.Click+=delegate{AddSelectedHistoryFavorite();};historyList.DoubleClick+=delegate{TuneSelectedHistory();};
            // Every loaded entry is checked by default before LoadScannerState runs.
            LoadEntries();foreach(ScanEntry entry in entries)checkedKeys.Add(entry.Key);LoadScannerState();
            // Size and position are worked out again after the state load, with the same rules as
            // at the top, so the window again fills and centers on the working area.
            Size=new Size(System.Math.Max(800,wa.Width-16),System.Math.Max(580,wa.Height-16));
            Location=new Point(wa.Left+System.Math.Max(0,(wa.Width-Width)/2),wa.Top+System.Math.Max(0,(wa.Height-Height)/2));
            ApplyRoundedRegion(this,18);
            // Fills the views in order and builds the mode button and resume hint text straight
            // from the fields. A blank or AUTO listen setting shows as "Normal".
            FillCategories();RefreshList();PopulateProfiles();RefreshHistoryView();ApplyLoadedControls();UpdateStats();ResizeScannerColumns();modeBtn.Text="MODE SCAN\r\n"+(string.IsNullOrWhiteSpace(listenSetting)||listenSetting=="AUTO"?"Normal":listenSetting);delayHint.Text="Reprise après signal : "+resumeSeconds+" s";
            // The timer starts last, so Tick never runs before the lists and controls are filled.
            timer.Interval=500;timer.Tick+=Tick;timer.Start();
        }
    }
}
