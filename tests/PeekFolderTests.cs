/*
 * Drives PFWindow and its helper types in-process, reaching private fields and methods by
 * reflection through Get and Call. A renamed member therefore breaks these tests at run time, not
 * at compile time. A fixture setup builds a tree of files of known size. Each test opens a fresh
 * window, waits for its scan, and reads what the list, path label and summary show. WaitForScan is
 * the sync point: it pumps messages until m_worker is cleared. The last tests check
 * AnalyzedFolder, FolderComparer and WorkingAnimation directly.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;

namespace PeekFolder.Tests
{
	/// <summary>
	/// PFWindow reads its folder from this process's command line, after a '|', so the tests run
	/// as their own program started with "|&lt;new folder&gt;", which they fill before each window.
	/// </summary>
	[TestFixture]
	public class PeekFolderTests
	{
		public static int Main(string[] args)
		{
			// The runner gets this assembly's path, and -domain=None keeps the tests in the
			// runner's own application domain.
			return NUnit.ConsoleRunner.Runner.Main(new string[]{ Assembly.GetExecutingAssembly().Location, "-domain=None", "-noresult", "-nologo" });
		}

		private string m_root;
		private PFWindow m_window;

		[TestFixtureSetUp]
		public void MakeFolder()
		{
			// The invariant culture fixes ',' as the thousands separator and '.' as the decimal
			// point, which expected texts such as "1,023 B" and "7.92 KB" rely on.
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
			// Takes the text after the first '|' up to any next '|'. With no '|' on the command
			// line, index 1 throws.
			m_root = Environment.CommandLine.Split(new Char[]{'|'})[1];
			Directory.CreateDirectory(Path.Combine(m_root, "sub/deeper"));
			Directory.CreateDirectory(Path.Combine(m_root, "empty"));
			// Sizes give the root 3000 + 10 bytes of its own, sub 5000, and deeper 100, so the
			// whole tree holds 8110 bytes.
			File.WriteAllBytes(Path.Combine(m_root, "big.bin"), new byte[3000]);
			File.WriteAllBytes(Path.Combine(m_root, "small.txt"), new byte[10]);
			File.WriteAllBytes(Path.Combine(m_root, "sub/a.dat"), new byte[5000]);
			File.WriteAllBytes(Path.Combine(m_root, "sub/deeper/b.dat"), new byte[100]);
		}

		[SetUp]
		public void OpenWindow()
		{
			// A new window per test. WaitForScan lets any scan it started finish, so each test
			// begins from a settled list.
			m_window = new PFWindow();
			m_window.Show();
			WaitForScan();
		}

		[TearDown]
		public void HideWindow()
		{
			// Closing it would end the process (ExitProgram).
			m_window.Hide();
		}

		private object Get(string field)
		{
			// A wrong field name makes GetField return null, so the call throws
			// NullReferenceException.
			return typeof(PFWindow).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m_window);
		}

		private void Call(object target, Type type, string method, params object[] args)
		{
			// Exceptions thrown inside the invoked method come back wrapped in
			// TargetInvocationException.
			type.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);
		}

		private void WaitForScan()
		{
			// Gives up after 30 seconds without failing the test. The final DoEvents handles
			// messages posted just as the worker ended.
			DateTime end = DateTime.Now.AddSeconds(30);
			while(Get("m_worker") != null && DateTime.Now < end){
				Application.DoEvents();
				Thread.Sleep(10);
			}
			Application.DoEvents();
		}

		private string Names()
		{
			string names = "";
			foreach(object item in ((ListBox)Get("m_lstPath")).Items){
				names += (item is AnalyzedFolder ? ((AnalyzedFolder)item).Name : ((FileInfo)item).Name) + " ";
			}
			return names.Trim();
		}

		private string PathShown
		{
			get { return ((PathLabel.PathLabel)Get("m_lblPath")).Path; }
		}

		private void DoubleClickRow(int index)
		{
			ListBox list = (ListBox)Get("m_lstPath");
			list.SelectedIndex = index;
			// OnDoubleClick is protected on Control, so it is called by reflection to raise
			// DoubleClick on the selected row.
			Call(list, typeof(Control), "OnDoubleClick", EventArgs.Empty);
		}

		private DetailForm OpenSummary()
		{
			((Button)Get("m_cmdSummary")).PerformClick();
			// Returns the first open DetailForm after the click, or null if none is open.
			foreach(Form form in Application.OpenForms){
				if(form is DetailForm){
					return (DetailForm)form;
				}
			}
			return null;
		}

		[Test]
		public void StartListsFilesAndFoldersLargestFirst()
		{
			Assert.AreEqual(m_root, PathShown);
			// Largest first: sub holds 5100 bytes, then big.bin 3000, small.txt 10, and the empty
			// folder 0.
			Assert.AreEqual("sub big.bin small.txt empty", Names());
			Assert.IsTrue(((Button)Get("m_cmdSummary")).Enabled);
		}

		[Test]
		public void DoubleClickShowsTheSubfolder()
		{
			DoubleClickRow(0);
			Assert.AreEqual(Path.Combine(m_root, "sub"), PathShown);
			Assert.AreEqual("a.dat deeper", Names());
		}

		[Test]
		public void UpMovesWithinTheTreeThenScansTheParent()
		{
			// Kept to check that going up from sub reuses the tree already scanned.
			object tree = Get("m_folder");
			DoubleClickRow(0);
			((Button)Get("m_cmdUp")).PerformClick();
			Assert.AreEqual(m_root, PathShown);
			Assert.AreSame(tree, Get("m_folder"));
			Assert.AreEqual("sub big.bin small.txt empty", Names());

			((Button)Get("m_cmdUp")).PerformClick();
			// From the root there is no parent in the tree, so a new scan of the parent folder
			// runs and replaces m_folder.
			WaitForScan();
			string parent = Path.GetDirectoryName(m_root);
			Assert.AreEqual(parent, PathShown);
			Assert.AreEqual(parent, ((AnalyzedFolder)Get("m_folder")).Path);
			Assert.AreEqual(Path.GetFileName(m_root), Names());
		}

		[Test]
		public void SummaryGivesTotalsAndAverages()
		{
			DetailForm summary = OpenSummary();
			Assert.AreEqual(m_root, summary.FolderPath);
			// 8110 / 1024 = 7.92 KB. The two folders sub and empty average (5100 + 0) / 2 = 2550
			// bytes, or 2.49 KB. The files big.bin and small.txt average 3010 / 2 = 1505 bytes, or
			// 1.47 KB. The seven objects are every file and folder under the root.
			Assert.AreEqual("7.92 KB", summary.TotalSize);
			Assert.AreEqual("2", summary.FolderCnt);
			Assert.AreEqual("2.49 KB", summary.FolderAverageSize);
			Assert.AreEqual("2", summary.FileCnt);
			Assert.AreEqual("1.47 KB", summary.FileAverageSize);
			Assert.AreEqual("7", summary.TotalObjectsCnt);
			summary.Close();

			// Row 3 is the empty folder.
			DoubleClickRow(3);
			summary = OpenSummary();
			Assert.AreEqual(Path.Combine(m_root, "empty"), summary.FolderPath);
			Assert.AreEqual("0 B", summary.TotalSize);
			Assert.AreEqual("0 B", summary.FolderAverageSize);
			Assert.AreEqual("0 B", summary.FileAverageSize);
			Assert.AreEqual("0", summary.TotalObjectsCnt);
			summary.Close();
		}

		[Test]
		public void AboutCommandOpensVersionInfo()
		{
			string shown = null;
			// WndProc opens the dialog modally and returns only once it is closed. The timer ticks
			// inside that modal loop, collects each control's Text, and closes the form.
			System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer();
			closer.Interval = 100;
			closer.Tick += delegate {
				foreach(Form form in Application.OpenForms){
					if(form is VersionInfo){
						closer.Stop();
						foreach(Control control in form.Controls){
							shown += control.Text + "\n";
						}
						form.Close();
						return;
					}
				}
			};
			closer.Start();
			// Calling WndProc directly delivers the message synchronously, so shown is filled by
			// the time the call returns.
			Call(m_window, typeof(PFWindow), "WndProc", Message.Create(m_window.Handle, (int)WindowMessages.wmSysCommand, new IntPtr(256), IntPtr.Zero));
			closer.Stop();
			StringAssert.Contains("PeekFolder\n", shown);
			StringAssert.Contains("Version " + typeof(PFWindow).Assembly.GetName().Version, shown);
		}

		/// <summary>
		/// Starts a scan of the test folder whose worker blocks on the window's lock at its first
		/// file, and stops it while it waits.
		/// </summary>
		private Thread StopScanAtFirstFile()
		{
			// The lock is held until Stop has been called, so the worker is still waiting when it
			// is told to stop.
			lock(m_window){
				Call(m_window, typeof(PFWindow), "LoadFolder", m_root);
				Thread worker = (Thread)Get("m_worker");
				// ThreadState is a flags value, so WaitSleepJoin is tested with a mask.
				while((worker.ThreadState & ThreadState.WaitSleepJoin) == 0){
					Thread.Sleep(1);
				}
				((Populator)Get("m_workerObject")).Stop();
				return worker;
			}
		}

		[Test]
		public void StopEndsTheScanPartWay()
		{
			Thread ui = Thread.CurrentThread;
			string offUiThread = "";
			((ListBox)Get("m_lstPath")).MeasureItem += delegate {
				if(Thread.CurrentThread != ui){
					offUiThread = "list rebuilt by the worker";
				}
			};
			StopScanAtFirstFile().Join();
			AnalyzedFolder tree = (AnalyzedFolder)Get("m_folder");
			// Stopped at its first entry, the tree holds exactly one file or folder and is not
			// marked analyzed.
			Assert.AreEqual(1, tree.Files.Length + tree.Folders.Length);
			Assert.IsFalse(tree.Analyzed);
			// The worker's end is posted to the UI thread.
			WaitForScan();
			Assert.IsNull(Get("m_worker"));
			Assert.IsTrue(((Button)Get("m_cmdSummary")).Enabled);
			Assert.AreEqual("", offUiThread);

			// Posted after a new scan has started, it leaves that scan running.
			StopScanAtFirstFile().Join();
			lock(m_window){
				// The old worker's posted end runs only at this DoEvents, after LoadFolder has set
				// a new m_worker, which must survive it.
				Call(m_window, typeof(PFWindow), "LoadFolder", m_root);
				Application.DoEvents();
				Assert.IsNotNull(Get("m_worker"));
			}
			WaitForScan();
		}

		[Test]
		public void ScanPassesOverAFolderThatIsGone()
		{
			// As when a folder is deleted after its parent listed it.
			Assert.DoesNotThrow(delegate { new Populator(m_window, Path.Combine(m_root, "gone")).Run(); });
		}

		[Test]
		public void AnalyzedFolderSizesCountsAndLookup()
		{
			AnalyzedFolder root = new AnalyzedFolder(m_root);
			root.AddFile(Path.Combine(m_root, "big.bin"));
			root.AddFolder(Path.Combine(m_root, "sub"));
			AnalyzedFolder sub = root.Folders[0];
			sub.AddFile(Path.Combine(m_root, "sub/a.dat"));
			sub.AddFolder(Path.Combine(m_root, "sub/deeper"));
			sub.Folders[0].AddFile(Path.Combine(m_root, "sub/deeper/b.dat"));

			// 3000 + 5000 + 100 = 8100 bytes. The five objects are big.bin, sub, a.dat, deeper and
			// b.dat.
			Assert.AreEqual(8100, root.Size);
			Assert.AreEqual(5, root.TotalObjects);
			// The lookup ignores case and searches nested folders. It finds neither the folder
			// itself nor a file.
			Assert.AreSame(sub.Folders[0], root.GetFolder(Path.Combine(m_root, "SUB/Deeper")));
			Assert.IsNull(root.GetFolder(m_root));
			Assert.IsNull(sub.GetFolder(Path.Combine(m_root, "big.bin")));

			// A file that cannot be read counts as 0; the rest of its folder still counts.
			sub.AddFile(Path.Combine(m_root, "missing"));
			// sub stays at 5000 + 100, and root stays at 8100.
			Assert.AreEqual(5100, sub.Size);
			Assert.AreEqual(8100, root.Size);
		}

		[Test]
		public void FileSizeStringAtUnitBoundaries()
		{
			// Below 1024 the value stays in bytes, with a group separator. 1024 * 1024 - 1 bytes
			// is 1023.999 KB, which rounds to 1,024.00 at two decimals yet remains in KB.
			Assert.AreEqual("1,023 B", AnalyzedFolder.GetFileSizeString(1023));
			Assert.AreEqual("1.00 KB", AnalyzedFolder.GetFileSizeString(1024));
			Assert.AreEqual("1,024.00 KB", AnalyzedFolder.GetFileSizeString(1024 * 1024 - 1));
			Assert.AreEqual("1.00 MB", AnalyzedFolder.GetFileSizeString(1024 * 1024));
			Assert.AreEqual("1.00 GB", AnalyzedFolder.GetFileSizeString(1024L * 1024 * 1024));
		}

		[Test]
		public void FolderComparerPutsLargerFirstAcrossKinds()
		{
			AnalyzedFolder folder = new AnalyzedFolder(m_root);
			folder.AddFile(Path.Combine(m_root, "big.bin"));
			AnalyzedFolder empty = new AnalyzedFolder(Path.Combine(m_root, "empty"));
			FileInfo small = new FileInfo(Path.Combine(m_root, "small.txt"));
			FileInfo big = new FileInfo(Path.Combine(m_root, "sub/a.dat"));
			FolderComparer comparer = new FolderComparer();

			// Size decides across kinds: the folder holding big.bin (3000) comes before small.txt
			// (10). A missing file sorts after one of 10 bytes.
			Assert.Less(comparer.Compare(folder, empty), 0);
			Assert.Less(comparer.Compare(folder, small), 0);
			Assert.Greater(comparer.Compare(small, folder), 0);
			Assert.Less(comparer.Compare(big, small), 0);
			Assert.Greater(comparer.Compare(new FileInfo(Path.Combine(m_root, "missing")), small), 0);
		}

		[Test]
		public void WorkingLightBouncesBetweenDarkAndLight()
		{
			// With 10 as the argument, the expected alphas rise from 0 at frame 0 to 255 at frame
			// 10, fall back to 0 at frame 20, and climb again to about 25 at frame 21.
			WorkingAnimation animation = new WorkingAnimation(10);
			animation.Working = true;
			int[] alphas = new int[22];
			for(int i = 0; i < alphas.Length; i++){
				Bitmap bitmap = new Bitmap(20, 20);
				animation.DrawFrame(new Rectangle(0, 0, 20, 20), Graphics.FromImage(bitmap));
				// Red over yellow: the green left shows how much red is laid on.
				alphas[i] = 255 - bitmap.GetPixel(10, 10).G;
				animation.AdvanceFrame();
			}
			// A tolerance of 2 allows for rounding when red is blended over the yellow.
			Assert.AreEqual(0, alphas[0], 2);
			Assert.AreEqual(127, alphas[5], 2);
			Assert.AreEqual(255, alphas[10], 2);
			Assert.AreEqual(127, alphas[15], 2);
			Assert.AreEqual(0, alphas[20], 2);
			Assert.AreEqual(25, alphas[21], 2);
		}
	}
}
