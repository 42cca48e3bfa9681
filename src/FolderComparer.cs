/*
 * Orders a mixed list of AnalyzedFolder and FileInfo items by size, largest first, so ShowFiles
 * can sort files and folders together in one list.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;

namespace PeekFolder
{
	/// <summary>
	/// フォルダ，ファイルのサイズで比較する比較クラス
	/// </summary>
	public class FolderComparer : IComparer 
	{
		public int Compare(object x, object y){

			if(x is AnalyzedFolder && y is AnalyzedFolder){
				// Negating CompareTo reverses the order: for sizes 10 and 30, CompareTo gives -1,
				// negated to 1, so the 30 sorts first.
				return (-1) * ((AnalyzedFolder)x).Size.CompareTo(((AnalyzedFolder)y).Size);
			}

			if(x is AnalyzedFolder && y is FileInfo){
				return (-1) * ((AnalyzedFolder)x).Size.CompareTo(AnalyzedFolder.GetFileLength((FileInfo)y));
			}

			if(x is FileInfo && y is AnalyzedFolder){
				return (-1) * AnalyzedFolder.GetFileLength((FileInfo)x).CompareTo(((AnalyzedFolder)y).Size);
			}

			return (-1) * AnalyzedFolder.GetFileLength((FileInfo)x).CompareTo(AnalyzedFolder.GetFileLength((FileInfo)y));
		}
	}
}
