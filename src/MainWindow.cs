/*
 * Runs the main window, which shows one folder's files and subfolders as size bars, largest first,
 * while a Populator thread scans the folder tree. LoadFolder creates a fresh AnalyzedFolder and
 * starts the worker. The worker calls AddFile, AddFolder and SetFolderAnalyzed, which take
 * lock(this) to change the shared tree, and ends with EndLoad, which is posted back to the UI
 * thread. While the scan runs, one timer rebuilds the list every two seconds and another steps the
 * working indicator. Moving within the loaded tree only changes m_subfolder and redraws; moving to
 * a folder outside it stops the worker with AbortWork and loads that folder anew.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using PathLabel;

namespace PeekFolder
{
	/// <summary>
	/// Window for PeekFolder.
	/// </summary>
	public class PFWindow : Form
	{
		/// <summary>
		/// Command ID of the About item appended to the system menu; WndProc matches the
		/// system-command message's WParam against it.
		/// </summary>
		const int m_AboutID = 256;

		protected override void WndProc(ref System.Windows.Forms.Message msg){
			// Only the About ID is handled here; every message still reaches base.WndProc, so
			// move, size and close keep working.
			if( msg.Msg == (int)WindowMessages.wmSysCommand ){
				if(msg.WParam.ToInt32() == m_AboutID){
					new VersionInfo().ShowDialog();
				}
			}
			base.WndProc(ref msg);
		}

		private Panel m_pnlTop;
		private Panel m_pnlContent;
		private PathLabel.PathLabel m_lblPath;
		private Button m_cmdBrowse;
		private PictureBox m_picWorking;

		/// <summary>
		/// Holds the AnalyzedFolder and FileInfo items of the folder being shown, sized by
		/// MeasureListItem and painted by DrawListItem.
		/// </summary>
		private ListBox m_lstPath;

		/// <summary>
		/// With 10 frames, the red overlay's alpha rises from 0 to 255 over ten AdvanceFrame calls
		/// and falls back over ten more.
		/// </summary>
		private WorkingAnimation m_animation = new WorkingAnimation(10);

		private System.ComponentModel.IContainer components;
   
		/// <summary>
		/// Constructs a new PFWindow.
		/// </summary>
		public PFWindow()
		{
			// If a NoSystemMenuException is thrown, the window runs without the About item.
			try{
				m_SystemMenu = SystemMenu.FromForm(this);
				m_SystemMenu.AppendSeparator();
				m_SystemMenu.AppendMenu(m_AboutID, "バージョン情報(&A)");
			}catch(NoSystemMenuException){
			}

			InitializeComponent();
			
			// The default folder is the user's Personal (My Documents) folder.
			string path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

			m_iconFolder = new Icon(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("PeekFolder.Folder.ico"));
			// If the command line contains '|', the text after the first '|' (up to any next '|')
			// is taken as the folder. If that is not an existing directory, the message is shown
			// and the default folder is loaded instead.
			if(Environment.GetCommandLineArgs().Length > 1){
				string reqPath = Environment.CommandLine;
				if(reqPath.IndexOf("|") != -1 ){
				   // Index 1 of the split is the text between the first and second '|'; for
				   // example, a command line ending in |C:\Data| yields C:\Data.
				   reqPath = reqPath.Split(new Char[]{'|'})[1];
				}
				if(Directory.Exists(reqPath)){
					path = reqPath;
				}else{
					MessageBox.Show("フォルダが見つかりません!");
				}
			}
			// LoadFolder runs after InitializeComponent because it uses the list, the label and
			// the timers.
			LoadFolder(path);
		}
   
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null ){
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		/// <summary>
		/// Root of the scanned tree; the worker adds to it under lock(this) while the UI reads it.
		/// </summary>
		private AnalyzedFolder m_folder;
		/// <summary>
		/// Full path of the folder being shown inside m_folder, or null to show the root itself.
		/// </summary>
		private string m_subfolder;
		/// <summary>
		/// Ticks every 2000 ms during a scan so the list picks up newly found items.
		/// </summary>
		private System.Windows.Forms.Timer m_tmrWorking;
		private Button m_cmdUp;
		private System.Windows.Forms.Timer m_tmrAnimator;
		/// <summary>
		/// Current scan thread; set to null once EndLoad has run for it.
		/// </summary>
		private System.Threading.Thread m_worker;

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(PFWindow));
			this.m_pnlTop = new System.Windows.Forms.Panel();
			this.m_cmdSummary = new System.Windows.Forms.Button();
			this.m_cmdUp = new System.Windows.Forms.Button();
			this.m_imgUp = new System.Windows.Forms.ImageList(this.components);
			this.m_picWorking = new System.Windows.Forms.PictureBox();
			this.m_cmdBrowse = new System.Windows.Forms.Button();
			this.m_lblPath = new PathLabel.PathLabel();
			this.m_pnlContent = new System.Windows.Forms.Panel();
			this.m_lstPath = new System.Windows.Forms.ListBox();
			this.m_tmrWorking = new System.Windows.Forms.Timer(this.components);
			this.m_tmrAnimator = new System.Windows.Forms.Timer(this.components);
			this.m_mnuFolder = new System.Windows.Forms.ContextMenu();
			this.m_mnuOpen = new System.Windows.Forms.MenuItem();
			this.m_pnlTop.SuspendLayout();
			this.m_pnlContent.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_pnlTop
			// 
			this.m_pnlTop.Controls.Add(this.m_cmdSummary);
			this.m_pnlTop.Controls.Add(this.m_cmdUp);
			this.m_pnlTop.Controls.Add(this.m_picWorking);
			this.m_pnlTop.Controls.Add(this.m_cmdBrowse);
			this.m_pnlTop.Controls.Add(this.m_lblPath);
			this.m_pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_pnlTop.Location = new System.Drawing.Point(0, 0);
			this.m_pnlTop.Name = "m_pnlTop";
			this.m_pnlTop.Size = new System.Drawing.Size(360, 56);
			this.m_pnlTop.TabIndex = 0;
			// 
			// m_cmdSummary
			// 
			this.m_cmdSummary.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.m_cmdSummary.Enabled = false;
			this.m_cmdSummary.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_cmdSummary.Location = new System.Drawing.Point(272, 32);
			this.m_cmdSummary.Name = "m_cmdSummary";
			this.m_cmdSummary.TabIndex = 2;
			this.m_cmdSummary.Text = "&Summary";
			this.m_cmdSummary.Click += new System.EventHandler(this.m_cmdSummary_Click);
			// 
			// m_cmdUp
			// 
			this.m_cmdUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.m_cmdUp.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.m_cmdUp.ImageIndex = 0;
			this.m_cmdUp.ImageList = this.m_imgUp;
			this.m_cmdUp.Location = new System.Drawing.Point(144, 32);
			this.m_cmdUp.Name = "m_cmdUp";
			this.m_cmdUp.Size = new System.Drawing.Size(32, 23);
			this.m_cmdUp.TabIndex = 3;
			this.m_cmdUp.Click += new System.EventHandler(this.UpOneLevel);
			// 
			// m_imgUp
			// 
			this.m_imgUp.ImageSize = new System.Drawing.Size(16, 16);
			this.m_imgUp.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_imgUp.ImageStream")));
			this.m_imgUp.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// m_picWorking
			// 
			this.m_picWorking.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.m_picWorking.Location = new System.Drawing.Point(320, 5);
			this.m_picWorking.Name = "m_picWorking";
			this.m_picWorking.Size = new System.Drawing.Size(23, 24);
			this.m_picWorking.TabIndex = 2;
			this.m_picWorking.TabStop = false;
			this.m_picWorking.Paint += new System.Windows.Forms.PaintEventHandler(this.DrawWorkingIcon);
			// 
			// m_cmdBrowse
			// 
			this.m_cmdBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.m_cmdBrowse.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_cmdBrowse.Location = new System.Drawing.Point(184, 32);
			this.m_cmdBrowse.Name = "m_cmdBrowse";
			this.m_cmdBrowse.Size = new System.Drawing.Size(80, 23);
			this.m_cmdBrowse.TabIndex = 1;
			this.m_cmdBrowse.Text = "&Browse...";
			this.m_cmdBrowse.Click += new System.EventHandler(this.BrowseForFolder);
			// 
			// m_lblPath
			// 
			this.m_lblPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.m_lblPath.Font = new System.Drawing.Font("ＭＳ Ｐゴシック", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.m_lblPath.Location = new System.Drawing.Point(8, 7);
			this.m_lblPath.Name = "m_lblPath";
			this.m_lblPath.Path = "";
			this.m_lblPath.Size = new System.Drawing.Size(304, 23);
			this.m_lblPath.TabIndex = 0;
			this.m_lblPath.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_pnlContent
			// 
			this.m_pnlContent.Controls.Add(this.m_lstPath);
			this.m_pnlContent.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_pnlContent.Location = new System.Drawing.Point(0, 56);
			this.m_pnlContent.Name = "m_pnlContent";
			this.m_pnlContent.Size = new System.Drawing.Size(360, 259);
			this.m_pnlContent.TabIndex = 2;
			// 
			// m_lstPath
			// 
			this.m_lstPath.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.m_lstPath.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
			this.m_lstPath.IntegralHeight = false;
			this.m_lstPath.Location = new System.Drawing.Point(8, 8);
			this.m_lstPath.Name = "m_lstPath";
			this.m_lstPath.Size = new System.Drawing.Size(344, 243);
			this.m_lstPath.TabIndex = 0;
			this.m_lstPath.Resize += new System.EventHandler(this.ListBoxResized);
			this.m_lstPath.MouseDown += new System.Windows.Forms.MouseEventHandler(this.m_lstPath_MouseDown);
			this.m_lstPath.DoubleClick += new System.EventHandler(this.LoadSubdir);
			this.m_lstPath.MeasureItem += new System.Windows.Forms.MeasureItemEventHandler(this.MeasureListItem);
			this.m_lstPath.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.DrawListItem);
			// 
			// m_tmrWorking
			// 
			this.m_tmrWorking.Interval = 2000;
			this.m_tmrWorking.Tick += new System.EventHandler(this.Tick);
			// 
			// m_tmrAnimator
			// 
			this.m_tmrAnimator.Tick += new System.EventHandler(this.Animate);
			// 
			// m_mnuFolder
			// 
			this.m_mnuFolder.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.m_mnuOpen});
			// 
			// m_mnuOpen
			// 
			this.m_mnuOpen.Index = 0;
			this.m_mnuOpen.Text = "開く";
			this.m_mnuOpen.Click += new System.EventHandler(this.m_mnuOpen_Click);
			// 
			// PFWindow
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(360, 315);
			this.Controls.Add(this.m_pnlContent);
			this.Controls.Add(this.m_pnlTop);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "PFWindow";
			this.Text = "PeekFolder";
			this.Closed += new System.EventHandler(this.ExitProgram);
			this.m_pnlTop.ResumeLayout(false);
			this.m_pnlContent.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.EnableVisualStyles();
			Application.Run(new PFWindow());
		}

		/// <summary>
		/// Fills the detail form from the folder being shown, using the counts and sizes of its
		/// direct files and of its direct subfolders.
		/// </summary>
		private void SetSummary(DetailForm frmD)
		{
			AnalyzedFolder cur = GetCurrentFolder();
			int fileCnt = cur.Files.Length;
			int folderCnt = cur.Folders.Length;
			int totalObjectsCnt = cur.TotalObjects;
			long sumFile = 0;
			long sumFolder = 0;
			FileInfo maxFile = null;
			FileInfo minFile = null;
			AnalyzedFolder maxFolder = null;
			AnalyzedFolder minFolder = null;

			foreach(FileInfo curFile in cur.Files){
				sumFile += AnalyzedFolder.GetFileLength(curFile);
				if(maxFile == null){
					maxFile = curFile;
				}else
					if(AnalyzedFolder.GetFileLength(curFile) > AnalyzedFolder.GetFileLength(maxFile)){
						maxFile = curFile;
					}
				if(minFile == null){
					minFile = curFile;
				}else 
					if(AnalyzedFolder.GetFileLength(curFile) < AnalyzedFolder.GetFileLength(minFile)){
					minFile = curFile;
				}
			}

			foreach(AnalyzedFolder curFolder in cur.Folders){
				sumFolder += curFolder.Size;
				if(maxFolder == null){
					maxFolder = curFolder;
				}else
					if(curFolder.Size > maxFolder.Size){
						maxFolder = curFolder;
					}
				if(minFolder == null){
					minFolder = curFolder;
				}else 
					if(curFolder.Size < minFolder.Size){
						minFolder = curFolder;
					}
			}

			long fileAvrg = 0;
			long folderAvrg = 0;

			// maxFile is set only when at least one file exists, so the division never runs with
			// fileCnt 0; for example, files of 100, 200 and 400 bytes give 700 / 3 = 233.
			if(maxFile != null){
				fileAvrg = (long)((float)sumFile / fileCnt);
			}

			if(maxFolder != null){
				folderAvrg = (long)((float)sumFolder / folderCnt);
			}

			frmD.FolderPath = cur.Path;
			// The total is the direct files plus each subfolder's Size.
			frmD.TotalSize = AnalyzedFolder.GetFileSizeString(sumFile + sumFolder);
			// The #,##0 format groups thousands, so 12345 shows as 12,345.
			frmD.FolderCnt = String.Format( "{0:#,##0}", folderCnt );
			frmD.FolderAverageSize = AnalyzedFolder.GetFileSizeString(folderAvrg);
			frmD.FileCnt = String.Format( "{0:#,##0}", fileCnt);
			frmD.FileAverageSize = AnalyzedFolder.GetFileSizeString(fileAvrg);
			frmD.TotalObjectsCnt = String.Format( "{0:#,##0}", totalObjectsCnt);
		}

		/// <summary>
		/// Resolves m_subfolder inside m_folder; if m_subfolder is null or GetFolder cannot find
		/// it, the root is returned instead of null.
		/// </summary>
		private AnalyzedFolder GetCurrentFolder()
		{
			AnalyzedFolder ret = m_folder;

			if(m_subfolder != null){
				ret = ret.GetFolder(m_subfolder);
				if(ret == null){
					ret = m_folder;
				}
			}
			return ret;
		}

		/// <summary>
		/// Sums the file lengths under dirInfo by recursing into each subdirectory.
		/// </summary>
		public long GetDirectorySize(DirectoryInfo dirInfo)
		{
			long size = 0;
			foreach(FileInfo curFile in dirInfo.GetFiles()){
				size += curFile.Length;
			}
			foreach(DirectoryInfo curDir in dirInfo.GetDirectories()){
				size += GetDirectorySize(curDir);
			}
			return size;
		}

		/// <summary>
		/// Resets the view to an empty tree for path and starts a new Populator thread on it;
		/// BrowseForFolder and UpOneLevel call AbortWork before calling it.
		/// </summary>
		private void LoadFolder(string path)
		{
			lock (this)
			{
				m_cmdSummary.Enabled = false;
				m_lstPath.Items.Clear();

				m_subfolder = null;
			
				m_lblPath.Path = path;

				// m_folder is replaced before the worker starts, so every AddFile and AddFolder
				// from the new worker lands in this tree.
				m_folder = new AnalyzedFolder(path);

				m_workerObject = new Populator(this, path);
				m_worker = new Thread( new ThreadStart(m_workerObject.Run) );
				m_worker.Start();

				// Working makes DrawFrame show the fading red circle; EndLoad turns it and both
				// timers off.
				m_animation.Working = true;
				m_tmrWorking.Enabled = true;
				m_tmrAnimator.Enabled = true;
			}
		}

		/// <summary>
		/// Marks a folder as fully scanned, which DrawListItem uses to stop greying it out; paths
		/// are compared case-insensitively through ToLower.
		/// </summary>
		public void SetFolderAnalyzed(string path)
		{
			// The root is matched without taking the lock; any other path is found through
			// GetFolder under the lock, and an unknown path is ignored.
			if(path.ToLower() == m_folder.Path.ToLower()){
				m_folder.Analyzed = true;
				return;
			}

			lock(this){
				AnalyzedFolder curFolder = m_folder.GetFolder(path);

				if(curFolder != null){
					curFolder.Analyzed = true;
				}
			}
		}

		/// <summary>
		/// Called by the worker for each subfolder it lists; parent is the folder being scanned, or
		/// null when that folder is the root.
		/// </summary>
		public void AddFolder(string parent, string path)
		{
			lock (this)
			{
				if(parent == null){
					m_folder.AddFolder(path);
				}else{
					// GetFolder(parent) can find parent because the worker adds each folder before
					// it scans that folder's contents.
					m_folder.GetFolder(parent).AddFolder(path);
				}
			}
		}

		public void AddFile(string path)
		{
			lock (this)
			{
				// The parent comes from the file path itself; for example, C:\a\b\x.txt gives
				// C:\a\b, which goes to the root if it matches m_folder.Path and otherwise to the
				// subfolder that GetFolder finds.
				string parent = Path.GetDirectoryName(path);

				if(parent.ToLower() == m_folder.Path.ToLower()){
					m_folder.AddFile(path);
				}else{
					m_folder.GetFolder(parent).AddFile(path);
				}
			}
		}

		private void AbortWork()
		{
			// Stop only sets a flag, which the worker checks between entries. Join then waits for
			// the worker to finish; the EndLoad it posts is dropped once LoadFolder starts another.
			if(m_worker != null){
				// m_worker is null when no scan is running, so in that case nothing is stopped or
				// joined.
				m_workerObject.Stop();
				m_worker.Join();
			}
		}

		/// <summary>
		/// Runs from the worker's finally, whether the scan finished or was stopped, and again on
		/// exit. Clearing m_worker keeps a later AbortWork from stopping or joining a finished
		/// thread. The worker's call is posted to the UI thread, which owns the timers and controls.
		/// </summary>
		public void EndLoad()
		{
			if(InvokeRequired){
				// The calling worker is captured so the posted call runs only if that thread is
				// still m_worker; after AbortWork and LoadFolder, m_worker refers to a newer
				// thread and the stale call does nothing.
				Thread worker = Thread.CurrentThread;
				BeginInvoke(new MethodInvoker(delegate{ if(m_worker == worker){ EndLoad(); } }));
				return;
			}
			lock (this)
			{
				m_animation.Working = false;
				m_tmrWorking.Enabled = false;
				m_tmrAnimator.Enabled = false;
				m_picWorking.Refresh();

				m_cmdSummary.Enabled = true;

				// A forced rebuild re-sorts the items even when their count is unchanged, so sizes
				// that grew during the scan end up in order.
				ShowFiles(true);

				m_worker = null;
				m_workerObject = null;
			}
		}

		/// <summary>
		/// Rebuilds the list from the folder being shown, sorted by FolderComparer. Without
		/// forceRefresh it rebuilds only when the folder holds more entries than the list, for
		/// example 12 found against 10 shown; otherwise it only repaints, so the bars and sizes
		/// update.
		/// </summary>
		private void ShowFiles(bool forceRefresh)
		{
			AnalyzedFolder cur = GetCurrentFolder();
			int expectedCount = cur.Files.Length + cur.Folders.Length;

			if(forceRefresh || expectedCount > m_lstPath.Items.Count){
				ArrayList items = new ArrayList();
				items.AddRange(cur.Files);
				items.AddRange(cur.Folders);
				items.Sort(new FolderComparer());
			
				m_lstPath.BeginUpdate();

				// Clearing and re-adding the items lets MeasureListItem measure them again from
				// index 0.
				m_lstPath.Items.Clear();
				foreach(object item in items){
					m_lstPath.Items.Add(item);
				}

				m_lstPath.EndUpdate();
			}
			m_lstPath.Refresh();
		}

		private void DrawWorkingIcon(object sender, PaintEventArgs e)
		{
			// The circle is inset by 2 pixels and shrunk by 6 in each dimension; a 23x24 box gives
			// a 17x18 circle at (2,2).
			m_animation.DrawFrame(new Rectangle(2, 2, m_picWorking.Width - 6, m_picWorking.Height - 6), e.Graphics);
		}

		private Icon m_iconFolder;
		/// <summary>
		/// Largest item size, which DrawListItem uses to scale the bars; MeasureListItem resets it
		/// at index 0.
		/// </summary>
		private long m_largestSize;
		/// <summary>
		/// Width of the widest size string, which sets the size column so that names line up across
		/// rows.
		/// </summary>
		private int m_largestSizeWidth;

		private void MeasureListItem(object sender, System.Windows.Forms.MeasureItemEventArgs e)
		{
			if(e.Index < 0 || e.Index >= m_lstPath.Items.Count){
				return;
			}

			object item = m_lstPath.Items[e.Index];
			Font font = m_lstPath.Font;

			string name = "";
			long size = 0;
			if(item is AnalyzedFolder){
				size = ((AnalyzedFolder)item).Size;
				name = ((AnalyzedFolder)item).Name;
			}else{
				size = AnalyzedFolder.GetFileLength((FileInfo)item);
				name = ((FileInfo)item).Name;
			}

			string sizeStr = AnalyzedFolder.GetFileSizeString(size) + " ";
			SizeF sizeSize = e.Graphics.MeasureString(sizeStr, font);
			// Index 0 restarts both maxima, so a rebuilt list does not keep values from an earlier
			// list.
			if(e.Index == 0){
				m_largestSize = size;
				m_largestSizeWidth = (int)sizeSize.Width;
			}else{
				if(size > m_largestSize){
					m_largestSize = size;
				}
				if(sizeSize.Width > m_largestSizeWidth){
					m_largestSizeWidth = (int)sizeSize.Width;
				}
			}

			// Row height is the name's text height plus 10, at least 20; for example, a 12-pixel
			// name gives 22.
			int height = (int)e.Graphics.MeasureString(name, font).Height;
			height = height + 10;
			height = Math.Max(20, height);
			e.ItemHeight = height;
			e.ItemWidth = m_lstPath.Width;
		}

		private void DrawListItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
		{
			if(e.Index < 0 || e.Index >= m_lstPath.Items.Count){
				return;
			}

			// The default drawing mechanism for list boxes of C# cannot draw well, so we must code in raw GDI+.
			object item = m_lstPath.Items[e.Index];
			Font font = e.Font;
			Color colorForeground = e.ForeColor;
			Color barForeground = Color.Green;
			Color barBackground = Color.LightGreen;
			string name = "";
			long size = 0;
			if(item is AnalyzedFolder){
				size = ((AnalyzedFolder)item).Size;
				name = ((AnalyzedFolder)item).Name;
				// Folders whose scan has not finished are greyed out, since their Size may still
				// grow.
				if(!((AnalyzedFolder)item).Analyzed){
					colorForeground = Color.LightGray;
					barBackground = Color.LightGray;
					barForeground = Color.DarkGray;
				}
			}else{
				size = AnalyzedFolder.GetFileLength((FileInfo)item);
				name = ((FileInfo)item).Name;
			}

			e.DrawBackground();

			if(item is AnalyzedFolder){
				Rectangle iconRectangle = new Rectangle(e.Bounds.Left + 5, e.Bounds.Top + 3, 10, 12);
				e.Graphics.DrawIcon(m_iconFolder, iconRectangle);
			}

			// The bar shows the item's share of m_largestSize; when the largest size is zero, the
			// bar stays empty instead of dividing by zero.
			float ratio = 0;
			if(m_largestSize != 0){
				ratio = (float)size / m_largestSize;
			}

			Rectangle barOutline = new Rectangle(e.Bounds.Left + 18, e.Bounds.Top + 5, 60, 10);
			Rectangle barInline = barOutline;
			barInline.Width = (int)(barInline.Width * ratio);
			// Shifting X by the unfilled width right-aligns the fill; for example, ratio 0.25
			// gives width 15, starting 45 pixels into the 60-pixel outline.
			barInline.X = barInline.X + (barOutline.Width - barInline.Width);
			SolidBrush barBrush = new SolidBrush(barBackground);
			Pen barPen = new Pen(barForeground);
			SolidBrush textBrush = new SolidBrush(colorForeground);
			e.Graphics.FillRectangle(barBrush, barInline);
			e.Graphics.DrawRectangle(barPen, barOutline);

			string sizeStr = AnalyzedFolder.GetFileSizeString(size) + " ";
			e.Graphics.DrawString(sizeStr, font, textBrush, new RectangleF(barOutline.Right + 5, barOutline.Top, m_largestSizeWidth, e.Bounds.Height - 10));

			// EllipsisPath shortens a long name by cutting text from its middle, so its end stays
			// visible.
			StringFormat options = new StringFormat(StringFormatFlags.FitBlackBox | StringFormatFlags.NoWrap);
			options.Trimming = StringTrimming.EllipsisPath;

			// The bold font is created here and disposed at the end along with the other GDI
			// objects.
			font = new Font(font, FontStyle.Bold);
			
			// The name starts after the bar, a 5-pixel gap, the widest size string and 5 more
			// pixels, so names align across rows.
			RectangleF nameRect = new RectangleF(barOutline.Right + 5 + m_largestSizeWidth + 5, barOutline.Top, e.Bounds.Width, e.Bounds.Height-10);
			nameRect.Width = e.Bounds.Width - (nameRect.Left + 5);
			e.Graphics.DrawString(name, font, textBrush, nameRect, options);
			barBrush.Dispose();
			barPen.Dispose();
			textBrush.Dispose();
			font.Dispose();
			options.Dispose();
		}

		private void Tick(object sender, EventArgs e)
		{
			// The lock keeps the worker from adding entries while the list is being rebuilt.
			lock (this)
			{
				ShowFiles(false);
			}
		}

		private void Animate(object sender, EventArgs e)
		{
			m_animation.AdvanceFrame();
			m_picWorking.Refresh();
		}

		/// <summary>
		/// Double-clicking a folder shows it from the tree already in memory without starting a new
		/// scan; double-clicking a file does nothing.
		/// </summary>
		private void LoadSubdir(object sender, EventArgs e)
		{
			lock (this)
			{
				if(m_lstPath.SelectedItem is AnalyzedFolder){
					m_subfolder = ((AnalyzedFolder)m_lstPath.SelectedItem).Path;
					m_lblPath.Path = m_subfolder;
					ShowFiles(true);
				}
			}
		}

		private void BrowseForFolder(object sender, EventArgs e)
		{
			FolderBrowserDialog openDlg = new FolderBrowserDialog();
			openDlg.Description = "中身を覗くフォルダを選んでください";
			openDlg.SelectedPath = m_lblPath.Path;
			openDlg.ShowNewFolderButton = false;
			if(openDlg.ShowDialog(this) == DialogResult.OK){
				string selectedPath = openDlg.SelectedPath;

				// A match with the root sets m_subfolder to null, so GetCurrentFolder returns
				// m_folder directly.
				if(selectedPath.ToLower() == m_folder.Path.ToLower() || m_folder.GetFolder(selectedPath) != null){
					// Subfolder of current folder //
					lock (this)
					{
						if(selectedPath.ToLower() == m_folder.Path.ToLower()){
							m_subfolder = null;
						}else{
							m_subfolder = selectedPath;
						}
						m_lblPath.Path = selectedPath;
						ShowFiles(true);
					}
				}else{
					// Completely new folder //
					AbortWork();
					LoadFolder(selectedPath);
				}
			}
		}

		private void UpOneLevel(object sender, EventArgs e)
		{
			// Directory.GetParent returns null at a drive root, so the button does nothing there;
			// going above the scanned root always starts a new scan.
			DirectoryInfo parent = Directory.GetParent(m_lblPath.Path);

			if(parent == null){
				return;
			}

			string parentPath = parent.FullName;

			if(parentPath.ToLower() == m_folder.Path.ToLower() || m_folder.GetFolder(parentPath) != null){
				// Subfolder of current folder //
				lock (this)
				{
					if(parentPath.ToLower() == m_folder.Path.ToLower()){
						m_subfolder = null;
					}else{
						m_subfolder = parentPath;
					}
					m_lblPath.Path = parentPath;
					ShowFiles(true);
				}
			}else{
				// Completely new folder //
				AbortWork();
				LoadFolder(parentPath);
			}

		}

		private void ExitProgram(object sender, EventArgs e)
		{
			// EndLoad runs here on the UI thread and turns the timers off before Environment.Exit
			// ends the process along with any running worker.
			EndLoad();
			System.Environment.Exit(0);
		}

		private void ListBoxResized(object sender, EventArgs e)
		{
			m_lstPath.Refresh();
		}

		/// <summary>
		/// Opens a non-modal detail form; the button is enabled only after a scan ends.
		/// </summary>
		private void m_cmdSummary_Click(object sender, EventArgs e)
		{
			DetailForm frmD = new DetailForm();
			SetSummary(frmD);
			frmD.Show();
		}

		private SystemMenu m_SystemMenu;

		private void m_mnuOpen_Click(object sender, System.EventArgs e)
		{
			System.Diagnostics.Process.Start( "explorer.exe",((AnalyzedFolder)m_lstPath.SelectedItem).Path);
		}

		/// <summary>
		/// A right-click selects the item under the pointer and attaches the folder menu only for
		/// folders, so the cast in m_mnuOpen_Click sees a folder.
		/// </summary>
		private void m_lstPath_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button == System.Windows.Forms.MouseButtons.Right){
				if(m_lstPath.IndexFromPoint(e.X, e.Y) != ListBox.NoMatches && m_lstPath.Items[m_lstPath.IndexFromPoint(e.X, e.Y)] is AnalyzedFolder){
					m_lstPath.SelectedIndex = m_lstPath.IndexFromPoint(e.X, e.Y);
					m_lstPath.ContextMenu = m_mnuFolder;
				}else{
					m_lstPath.ContextMenu = null;
				}
			}
		}

		private Button m_cmdSummary;
		private ImageList m_imgUp;
		private ContextMenu m_mnuFolder;
		private MenuItem m_mnuOpen;
		/// <summary>
		/// The Populator run by m_worker; AbortWork calls its Stop.
		/// </summary>
		private Populator m_workerObject;
	}

	/// <summary>
	/// Exception that is thrown when a ShellUI window does not have a system menu.
	/// </summary>
	public class NoSystemMenuException : Exception
	{
		/// <summary>
		/// Constructs a new NoSystemMenuException.
		/// </summary>
		public NoSystemMenuException( )
		{
		}
	}
}
