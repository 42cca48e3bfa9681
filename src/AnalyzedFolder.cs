using System;
using System.IO;
using System.Collections;

namespace PeekFolder
{
	/// <summary>
	/// the analyzed folder represents a folder and its size
	/// </summary>
	public class AnalyzedFolder
	{
		/// <summary>
		/// m_analyzed shows if the folder is fully analyzed or it has to be
		/// analyzed 
		/// </summary>
		private bool m_analyzed;
		/// <summary>
		/// Is the folder fully analyzed or only goes up to the first level ?
		/// </summary>
		public bool Analyzed { get { return m_analyzed; } set { m_analyzed = value; } }
		/// <summary>
		/// m_files contains the fileinfo instances for all the files in this folder
		/// </summary>
		private ArrayList m_files = new ArrayList();
		/// <summary>
		/// m_folders contains the analyzedfolders instances for all subfolders
		/// </summary>
		private ArrayList m_folders = new ArrayList();
		/// <summary>
		/// m_path is the full path for the analysed folder
		/// </summary>
		private string m_path;
		
		public AnalyzedFolder(string path)
		{
			m_path = path;
		}
		/// <summary>
		/// Path returns the full path of the analyzedFolder
		/// </summary>
		public string Path
		{
			get 
			{
				return m_path;
			}
		}

		/// <summary>
		/// Name is the name of the analyzefolder.
		/// </summary>
		public string Name
		{
			get
			{
				return System.IO.Path.GetFileName(Path);
			}
		}

		/// <summary>
		/// Files returns an array of the FileInfos with the stats for all the files in Path
		/// </summary>
		public FileInfo[] Files
		{
			get 
			{
				// Returns a new array each call, so changing it does not change m_files.
				return (FileInfo[])m_files.ToArray(typeof(FileInfo));
			}
		}

		/// <summary>
		/// Folder returns an array of the sub-AnalyzedFolder for this AnalyzedFolder
		/// </summary>
		public AnalyzedFolder[] Folders
		{
			get
			{
				return (AnalyzedFolder[]) m_folders.ToArray(typeof(AnalyzedFolder));
			}
		}

		/// <summary>
		/// GetFolder returns the AnalyzedFolder from Folders which has path for its path.
		/// </summary>
		/// <param name="path">is the path for the AnalyzedFolder which the method returns</param>
		/// <returns>will return the AnalyzedFolder instance for path if it exists otherwise
		/// returns null</returns>
		public AnalyzedFolder GetFolder(string path)
		{
			// Only descendants are searched; passing this folder's own path returns null.
			foreach(AnalyzedFolder analyzedFolder in m_folders)
			{
				// Match is case-insensitive, and a hit on a child is returned before its own
				// subfolders are searched.
				if(analyzedFolder.Path.ToLower() == path.ToLower())
					return analyzedFolder;
				else
				{
					// Recurses depth-first, so the first match in subfolder order wins; null means
					// no folder anywhere below matched.
					AnalyzedFolder a = analyzedFolder.GetFolder(path);
					if(a != null)
						return a;
				}
			}
			return null;
		}
		/// <summary>
		/// AddFolder adds another AnalyzedFolder to the Folders contained in this AnalyzedFolder
		/// </summary>
		/// <param name="path">the full path for the new AnalyzedFolder</param>
		public void AddFolder(string path)
		{
			m_folders.Add(new AnalyzedFolder(path));
		}
		/// <summary>
		/// AddFile adds another FileInfo to the Files for this AnalyzedFolder
		/// </summary>
		/// <param name="fullname">the full filename for the new FileInfo</param>
		public void AddFile(string fullname)
		{
			// FileInfo is built from the name only; nothing here checks that the file exists.
			m_files.Add(new FileInfo(fullname));
		}
		/// <summary>
		/// Size is the total size in byte for all the subfolders and files contained
		/// in this AnalyzedFolder.
		/// </summary>
		public Int64 Size
		{
			get	
			{
				try
				{
					long size = 0;
					foreach(AnalyzedFolder folder in m_folders)
					{
						// Recursive total over all subfolders, so Size walks the whole subtree
						// each time it is read.
						size += folder.Size;
					}
					foreach(FileInfo file in m_files)
					{
						size += GetFileLength(file);
					}
					return size;
				}
				catch
				{
					// A file that can no longer be read counts as 0 (GetFileLength); any other
					// failure makes the whole total zero, not a partial sum.
					return 0;
				}
			}
		}

		/// <summary>
		/// TotalObjects returns the total number of files and folders contained in this 
		/// AnalyzedFolder
		/// </summary>
		public Int32 TotalObjects
		{
			get
			{
				try
				{
					// Counts direct files and folders here, then adds every subfolder's own count,
					// e.g. 2 files, 1 folder holding 3 files gives 6.
					int size = m_files.Count + m_folders.Count;
					foreach(AnalyzedFolder folder in m_folders)
					{
						size += folder.TotalObjects;
					}
					return size;
				}
				catch
				{
					return 0;
				}
			}
		}
		/// <summary>
		/// GetFileLength returns the size of file in byte, or 0 when it can no longer be read,
		/// e.g. it was deleted after the scan listed it.
		/// </summary>
		public static Int64 GetFileLength(FileInfo file)
		{
			try
			{
				return file.Length;
			}
			catch
			{
				return 0;
			}
		}
		/// <summary>
		/// GetFileSizeString returns a formatted string of fileSize
		/// </summary>
		/// <param name="fileSize">the file size in byte</param>
		/// <returns>a string representation of fileSize, formated to reflect the 
		/// size ie. MB, KB or GB.</returns>
		public static string GetFileSizeString(Int64 fileSize)
		{
			// 1536 bytes gives "1.50 KB"; 1023 stays "1,023 B".
			if(fileSize < 1024)
				return string.Format("{0:#,##0} B", fileSize);
			else if (fileSize < 1024*1024)
				return string.Format("{0:#,##0.00} KB", fileSize/1024.0);
			else if (fileSize < 1024*1024*1024)
				return string.Format("{0:#,##0.00} MB", fileSize/(1024.0*1024.0));
			else 
				return string.Format("{0:#,##0.00} GB", fileSize/(1024.0*1024.0*1024.0));
		}
	}
}
