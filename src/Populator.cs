/*
 * Scans a folder tree on a worker thread and reports each file and subfolder to PFWindow. The scan
 * lists a folder's files and subfolders, then recurses into each subfolder, and marks a folder
 * analyzed after its subtree is done. EndLoad runs in a finally block, so the window resets even
 * when the scan is stopped or throws.
 */
using System;
using System.Security;
using System.IO;

namespace PeekFolder
{
	/// <summary>
	/// MainWindow.cs からワーカスレッドを切り離した．
	/// 委譲スレッドは，フォルダ内を再帰的に探索して，
	/// UIを持つメインスレッドに対して情報を伝える．
	/// </summary>
	public class Populator
	{
		private PFWindow m_ui;
		private string m_root;
		/// <summary>
		/// Set by Stop from the UI thread and checked before each entry.
		/// </summary>
		private bool m_stop;

		public Populator(PFWindow ui, string root)
		{
			m_ui = ui;
			m_root = root;
		}

		public void Stop()
		{
			m_stop = true;
		}

		public void Run()
		{
			try{
				AnalyzeFolder(null, m_root);
			}finally{
				m_ui.EndLoad();
			}
		}

		private void AnalyzeFolder(string parent, string path)
		{
			if(m_stop){
				return;
			}

			try{
				foreach(string curFilePath in Directory.GetFiles(path)){
					if(m_stop){
						return;
					}
					m_ui.AddFile(curFilePath);
				}

				string[] folders = Directory.GetDirectories(path);

				foreach(string curSubFolderPath in folders){
					if(m_stop){
						return;
					}
					m_ui.AddFolder(parent, curSubFolderPath);
				}

				foreach(string curSubFolderPath in folders){
					AnalyzeFolder(curSubFolderPath, curSubFolderPath);
				}
			}catch(UnauthorizedAccessException){
				// アクセスできないフォルダの中身 //
			}catch(DirectoryNotFoundException){
				// 探索中に消えたフォルダ //
			}

			m_ui.SetFolderAnalyzed(path);
		}
	}
}
