/*
 * Builds a small fixed dialog that reads its own assembly's title attribute and version when
 * constructed, and shows them above an OK button that closes it with DialogResult.OK.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace PeekFolder
{
	/// <summary>
	/// バージョン情報ダイアログ．
	/// プログラム名とアセンブリのバージョンを表示します．
	/// </summary>
	public class VersionInfo : Form
	{
		private Label m_lblTitle;
		private Label m_lblVersion;
		private Button m_cmdOK;

		public VersionInfo()
		{
			InitializeComponent();

			Assembly myAssembly = typeof(VersionInfo).Assembly;
			m_lblTitle.Text = ((AssemblyTitleAttribute)Attribute.GetCustomAttribute(myAssembly, typeof(AssemblyTitleAttribute))).Title;
			// Version.ToString gives all four parts, such as 1.0.0.0.
			m_lblVersion.Text = "Version " + myAssembly.GetName().Version;
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.m_lblTitle = new System.Windows.Forms.Label();
			this.m_lblVersion = new System.Windows.Forms.Label();
			this.m_cmdOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_lblTitle
			// 
			this.m_lblTitle.Font = new System.Drawing.Font("ＭＳ Ｐゴシック", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.m_lblTitle.Location = new System.Drawing.Point(16, 16);
			this.m_lblTitle.Name = "m_lblTitle";
			this.m_lblTitle.Size = new System.Drawing.Size(224, 24);
			this.m_lblTitle.TabIndex = 0;
			// 
			// m_lblVersion
			// 
			this.m_lblVersion.Location = new System.Drawing.Point(16, 48);
			this.m_lblVersion.Name = "m_lblVersion";
			this.m_lblVersion.Size = new System.Drawing.Size(224, 20);
			this.m_lblVersion.TabIndex = 1;
			// 
			// m_cmdOK
			// 
			this.m_cmdOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_cmdOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_cmdOK.Location = new System.Drawing.Point(168, 80);
			this.m_cmdOK.Name = "m_cmdOK";
			this.m_cmdOK.TabIndex = 2;
			this.m_cmdOK.Text = "OK";
			// 
			// VersionInfo
			// 
			this.AcceptButton = this.m_cmdOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(256, 115);
			this.Controls.Add(this.m_lblTitle);
			this.Controls.Add(this.m_lblVersion);
			this.Controls.Add(this.m_cmdOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "VersionInfo";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "バージョン情報";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
