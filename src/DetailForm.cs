/*
 * Shows a fixed-size dialog of seven caption and value label pairs, one pair per row at 24-pixel
 * steps. Each public string property reads or writes the Text of one value label directly, with no
 * field of its own. Callers therefore pass text that is already formatted, and what a property
 * returns is whatever was last set on its label.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PeekFolder
{
	/// <summary>
	/// 表示中のフォルダの集計 (Summary) を表示するウィンドウ．
	/// 値は PFWindow.SetSummary が文字列で設定します．
	/// </summary>
	public class DetailForm : Form
	{
		private Label m_lblFolderPathCaption;
		private Label m_lblFolderPath;
		private Label m_lblTotalSizeCaption;
		private Label m_lblTotalSize;
		private Label m_lblFolderCntCaption;
		private Label m_lblFolderCnt;
		private Label m_lblFolderAverageSizeCaption;
		private Label m_lblFolderAverageSize;
		private Label m_lblFileCntCaption;
		private Label m_lblFileCnt;
		private Label m_lblFileAverageSizeCaption;
		private Label m_lblFileAverageSize;
		private Label m_lblTotalObjectsCntCaption;
		private Label m_lblTotalObjectsCnt;

		public string FolderPath { get { return m_lblFolderPath.Text; } set { m_lblFolderPath.Text = value; } }
		public string TotalSize { get { return m_lblTotalSize.Text; } set { m_lblTotalSize.Text = value; } }
		public string FolderCnt { get { return m_lblFolderCnt.Text; } set { m_lblFolderCnt.Text = value; } }
		public string FolderAverageSize { get { return m_lblFolderAverageSize.Text; } set { m_lblFolderAverageSize.Text = value; } }
		public string FileCnt { get { return m_lblFileCnt.Text; } set { m_lblFileCnt.Text = value; } }
		public string FileAverageSize { get { return m_lblFileAverageSize.Text; } set { m_lblFileAverageSize.Text = value; } }
		public string TotalObjectsCnt { get { return m_lblTotalObjectsCnt.Text; } set { m_lblTotalObjectsCnt.Text = value; } }

		public DetailForm()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Captions sit at x 8 and values at x 144 in the same row. The value labels get no Text
		/// here, so they stay blank until their property is set.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_lblFolderPathCaption = new System.Windows.Forms.Label();
			this.m_lblFolderPath = new System.Windows.Forms.Label();
			this.m_lblTotalSizeCaption = new System.Windows.Forms.Label();
			this.m_lblTotalSize = new System.Windows.Forms.Label();
			this.m_lblFolderCntCaption = new System.Windows.Forms.Label();
			this.m_lblFolderCnt = new System.Windows.Forms.Label();
			this.m_lblFolderAverageSizeCaption = new System.Windows.Forms.Label();
			this.m_lblFolderAverageSize = new System.Windows.Forms.Label();
			this.m_lblFileCntCaption = new System.Windows.Forms.Label();
			this.m_lblFileCnt = new System.Windows.Forms.Label();
			this.m_lblFileAverageSizeCaption = new System.Windows.Forms.Label();
			this.m_lblFileAverageSize = new System.Windows.Forms.Label();
			this.m_lblTotalObjectsCntCaption = new System.Windows.Forms.Label();
			this.m_lblTotalObjectsCnt = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// m_lblFolderPathCaption
			// 
			this.m_lblFolderPathCaption.Location = new System.Drawing.Point(8, 8);
			this.m_lblFolderPathCaption.Name = "m_lblFolderPathCaption";
			this.m_lblFolderPathCaption.Size = new System.Drawing.Size(128, 20);
			this.m_lblFolderPathCaption.TabIndex = 0;
			this.m_lblFolderPathCaption.Text = "フォルダ";
			// 
			// m_lblFolderPath
			// 
			this.m_lblFolderPath.Location = new System.Drawing.Point(144, 8);
			this.m_lblFolderPath.Name = "m_lblFolderPath";
			this.m_lblFolderPath.Size = new System.Drawing.Size(240, 20);
			this.m_lblFolderPath.TabIndex = 1;
			// 
			// m_lblTotalSizeCaption
			// 
			this.m_lblTotalSizeCaption.Location = new System.Drawing.Point(8, 32);
			this.m_lblTotalSizeCaption.Name = "m_lblTotalSizeCaption";
			this.m_lblTotalSizeCaption.Size = new System.Drawing.Size(128, 20);
			this.m_lblTotalSizeCaption.TabIndex = 2;
			this.m_lblTotalSizeCaption.Text = "合計サイズ";
			// 
			// m_lblTotalSize
			// 
			this.m_lblTotalSize.Location = new System.Drawing.Point(144, 32);
			this.m_lblTotalSize.Name = "m_lblTotalSize";
			this.m_lblTotalSize.Size = new System.Drawing.Size(240, 20);
			this.m_lblTotalSize.TabIndex = 3;
			// 
			// m_lblFolderCntCaption
			// 
			this.m_lblFolderCntCaption.Location = new System.Drawing.Point(8, 56);
			this.m_lblFolderCntCaption.Name = "m_lblFolderCntCaption";
			this.m_lblFolderCntCaption.Size = new System.Drawing.Size(128, 20);
			this.m_lblFolderCntCaption.TabIndex = 4;
			this.m_lblFolderCntCaption.Text = "フォルダ数";
			// 
			// m_lblFolderCnt
			// 
			this.m_lblFolderCnt.Location = new System.Drawing.Point(144, 56);
			this.m_lblFolderCnt.Name = "m_lblFolderCnt";
			this.m_lblFolderCnt.Size = new System.Drawing.Size(240, 20);
			this.m_lblFolderCnt.TabIndex = 5;
			// 
			// m_lblFolderAverageSizeCaption
			// 
			this.m_lblFolderAverageSizeCaption.Location = new System.Drawing.Point(8, 80);
			this.m_lblFolderAverageSizeCaption.Name = "m_lblFolderAverageSizeCaption";
			this.m_lblFolderAverageSizeCaption.Size = new System.Drawing.Size(128, 20);
			this.m_lblFolderAverageSizeCaption.TabIndex = 6;
			this.m_lblFolderAverageSizeCaption.Text = "フォルダの平均サイズ";
			// 
			// m_lblFolderAverageSize
			// 
			this.m_lblFolderAverageSize.Location = new System.Drawing.Point(144, 80);
			this.m_lblFolderAverageSize.Name = "m_lblFolderAverageSize";
			this.m_lblFolderAverageSize.Size = new System.Drawing.Size(240, 20);
			this.m_lblFolderAverageSize.TabIndex = 7;
			// 
			// m_lblFileCntCaption
			// 
			this.m_lblFileCntCaption.Location = new System.Drawing.Point(8, 104);
			this.m_lblFileCntCaption.Name = "m_lblFileCntCaption";
			this.m_lblFileCntCaption.Size = new System.Drawing.Size(128, 20);
			this.m_lblFileCntCaption.TabIndex = 8;
			this.m_lblFileCntCaption.Text = "ファイル数";
			// 
			// m_lblFileCnt
			// 
			this.m_lblFileCnt.Location = new System.Drawing.Point(144, 104);
			this.m_lblFileCnt.Name = "m_lblFileCnt";
			this.m_lblFileCnt.Size = new System.Drawing.Size(240, 20);
			this.m_lblFileCnt.TabIndex = 9;
			// 
			// m_lblFileAverageSizeCaption
			// 
			this.m_lblFileAverageSizeCaption.Location = new System.Drawing.Point(8, 128);
			this.m_lblFileAverageSizeCaption.Name = "m_lblFileAverageSizeCaption";
			this.m_lblFileAverageSizeCaption.Size = new System.Drawing.Size(128, 20);
			this.m_lblFileAverageSizeCaption.TabIndex = 10;
			this.m_lblFileAverageSizeCaption.Text = "ファイルの平均サイズ";
			// 
			// m_lblFileAverageSize
			// 
			this.m_lblFileAverageSize.Location = new System.Drawing.Point(144, 128);
			this.m_lblFileAverageSize.Name = "m_lblFileAverageSize";
			this.m_lblFileAverageSize.Size = new System.Drawing.Size(240, 20);
			this.m_lblFileAverageSize.TabIndex = 11;
			// 
			// m_lblTotalObjectsCntCaption
			// 
			this.m_lblTotalObjectsCntCaption.Location = new System.Drawing.Point(8, 152);
			this.m_lblTotalObjectsCntCaption.Name = "m_lblTotalObjectsCntCaption";
			this.m_lblTotalObjectsCntCaption.Size = new System.Drawing.Size(128, 20);
			this.m_lblTotalObjectsCntCaption.TabIndex = 12;
			this.m_lblTotalObjectsCntCaption.Text = "全オブジェクト数";
			// 
			// m_lblTotalObjectsCnt
			// 
			this.m_lblTotalObjectsCnt.Location = new System.Drawing.Point(144, 152);
			this.m_lblTotalObjectsCnt.Name = "m_lblTotalObjectsCnt";
			this.m_lblTotalObjectsCnt.Size = new System.Drawing.Size(240, 20);
			this.m_lblTotalObjectsCnt.TabIndex = 13;
			// 
			// DetailForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(392, 176);
			this.Controls.Add(this.m_lblFolderPathCaption);
			this.Controls.Add(this.m_lblFolderPath);
			this.Controls.Add(this.m_lblTotalSizeCaption);
			this.Controls.Add(this.m_lblTotalSize);
			this.Controls.Add(this.m_lblFolderCntCaption);
			this.Controls.Add(this.m_lblFolderCnt);
			this.Controls.Add(this.m_lblFolderAverageSizeCaption);
			this.Controls.Add(this.m_lblFolderAverageSize);
			this.Controls.Add(this.m_lblFileCntCaption);
			this.Controls.Add(this.m_lblFileCnt);
			this.Controls.Add(this.m_lblFileAverageSizeCaption);
			this.Controls.Add(this.m_lblFileAverageSize);
			this.Controls.Add(this.m_lblTotalObjectsCntCaption);
			this.Controls.Add(this.m_lblTotalObjectsCnt);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DetailForm";
			this.Text = "Summary";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
