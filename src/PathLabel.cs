/*
 * A Label that keeps the full path in Path and paints it itself, trimming a long path in the
 * middle.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PathLabel
{
	/// <summary>
	/// フォルダのパスを表示するラベル．
	/// 入りきらないパスは途中を省略して描きますが，Path は設定されたパスをそのまま返します．
	/// </summary>
	public class PathLabel : Label
	{
		private string m_path = "";

		public string Path
		{
			get
			{
				return m_path;
			}
			set
			{
				m_path = value;
				// Text gets the same string, but OnPaint draws m_path instead.
				Text = value;
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// Shortened with a path ellipsis, as DrawListItem shortens names.
			StringFormat options = new StringFormat(StringFormatFlags.NoWrap);
			// EllipsisPath removes the middle and keeps as much of the last segment as fits.
			options.Trimming = StringTrimming.EllipsisPath;
			options.LineAlignment = StringAlignment.Center;
			e.Graphics.DrawString(m_path, Font, new SolidBrush(ForeColor), ClientRectangle, options);
		}
	}
}
