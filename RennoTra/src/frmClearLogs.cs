/*
 * Dialog that, when closed with OK, clears the current session's log statistics and/or deletes
 * .log files from the configured log folder. The checkbox and radio handlers enable each dependent
 * control only while it applies. OnClosing calls ImplementActions, and a false result cancels the
 * close, so the dialog stays open after a deletion error.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using RennoTra.Controls;
using RennoTra.AddinInterface;

namespace RennoTra
{
	public class frmClearLogs : FormBase
	{
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.CheckBox chkClearLogInfo;
		private System.Windows.Forms.RadioButton rbDelLogFilesOlder;
		private System.Windows.Forms.RadioButton rbDelLogFilesAll;
		private System.Windows.Forms.CheckBox chkDelLogFiles;
		private System.Windows.Forms.DateTimePicker dtpDate;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public frmClearLogs()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOk = new System.Windows.Forms.Button();
			this.chkClearLogInfo = new System.Windows.Forms.CheckBox();
			this.rbDelLogFilesOlder = new System.Windows.Forms.RadioButton();
			this.rbDelLogFilesAll = new System.Windows.Forms.RadioButton();
			this.chkDelLogFiles = new System.Windows.Forms.CheckBox();
			this.dtpDate = new System.Windows.Forms.DateTimePicker();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnCancel.Location = new System.Drawing.Point(296, 112);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(80, 24);
			this.btnCancel.TabIndex = 6;
			this.btnCancel.Text = "&Cancel";
			// 
			// btnOk
			// 
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnOk.Location = new System.Drawing.Point(208, 112);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(80, 24);
			this.btnOk.TabIndex = 5;
			this.btnOk.Text = "&OK";
			// 
			// chkClearLogInfo
			// 
			this.chkClearLogInfo.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkClearLogInfo.Location = new System.Drawing.Point(8, 8);
			this.chkClearLogInfo.Name = "chkClearLogInfo";
			this.chkClearLogInfo.Size = new System.Drawing.Size(368, 16);
			this.chkClearLogInfo.TabIndex = 0;
			this.chkClearLogInfo.Text = "Clear Log Information for Current Session";
			// 
			// rbDelLogFilesOlder
			// 
			this.rbDelLogFilesOlder.Checked = true;
			this.rbDelLogFilesOlder.Enabled = false;
			this.rbDelLogFilesOlder.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbDelLogFilesOlder.Location = new System.Drawing.Point(24, 80);
			this.rbDelLogFilesOlder.Name = "rbDelLogFilesOlder";
			this.rbDelLogFilesOlder.Size = new System.Drawing.Size(216, 16);
			this.rbDelLogFilesOlder.TabIndex = 3;
			this.rbDelLogFilesOlder.TabStop = true;
			this.rbDelLogFilesOlder.Text = "Delete Log Files Older then";
			this.rbDelLogFilesOlder.CheckedChanged += new System.EventHandler(this.rbDelLogFilesOlder_CheckedChanged);
			// 
			// rbDelLogFilesAll
			// 
			this.rbDelLogFilesAll.Enabled = false;
			this.rbDelLogFilesAll.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbDelLogFilesAll.Location = new System.Drawing.Point(24, 56);
			this.rbDelLogFilesAll.Name = "rbDelLogFilesAll";
			this.rbDelLogFilesAll.Size = new System.Drawing.Size(360, 16);
			this.rbDelLogFilesAll.TabIndex = 2;
			this.rbDelLogFilesAll.Text = "Delete All Log Files";
			// 
			// chkDelLogFiles
			// 
			this.chkDelLogFiles.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkDelLogFiles.Location = new System.Drawing.Point(9, 32);
			this.chkDelLogFiles.Name = "chkDelLogFiles";
			this.chkDelLogFiles.Size = new System.Drawing.Size(368, 16);
			this.chkDelLogFiles.TabIndex = 1;
			this.chkDelLogFiles.Text = "Delete Log Files";
			this.chkDelLogFiles.CheckedChanged += new System.EventHandler(this.chkDelLogFiles_CheckedChanged);
			// 
			// dtpDate
			// 
			this.dtpDate.Enabled = false;
			this.dtpDate.Location = new System.Drawing.Point(232, 76);
			this.dtpDate.Name = "dtpDate";
			this.dtpDate.Size = new System.Drawing.Size(144, 20);
			this.dtpDate.TabIndex = 4;
			// 
			// frmClearLogs
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(386, 144);
			this.Controls.Add(this.dtpDate);
			this.Controls.Add(this.chkDelLogFiles);
			this.Controls.Add(this.rbDelLogFilesOlder);
			this.Controls.Add(this.rbDelLogFilesAll);
			this.Controls.Add(this.chkClearLogInfo);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmClearLogs";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Clear Log Information";
			this.ResumeLayout(false);

		}
		#endregion

		private void chkDelLogFiles_CheckedChanged(object sender, System.EventArgs e)
		{
			if (chkDelLogFiles.Checked)
			{
				rbDelLogFilesAll.Enabled = true;
				rbDelLogFilesOlder.Enabled = true;
				// The date picker is re-enabled only if the "older" option is still selected,
				// matching what rbDelLogFilesOlder_CheckedChanged does.
				if (rbDelLogFilesOlder.Checked) dtpDate.Enabled = true;
			}
			else
			{
				rbDelLogFilesAll.Enabled = false;
				rbDelLogFilesOlder.Enabled = false;
				dtpDate.Enabled = false;
			}
		}

		private void rbDelLogFilesOlder_CheckedChanged(object sender, System.EventArgs e)
		{
			if (rbDelLogFilesOlder.Checked)
				dtpDate.Enabled = true;
			else dtpDate.Enabled = false;
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			base.OnClosing (e);
			// Actions run only for OK; Cancel or the close box closes the dialog without changes.
			if (this.DialogResult == DialogResult.OK)
				if (!ImplementActions()) e.Cancel = true;
		}
		
		private bool ImplementActions()
		{
			bool _retval = true;
			IAddinCommunicate amc = AddinManager.MainInstance;
			if (chkClearLogInfo.Checked)
			{
				// Statistics are cleared before any file is deleted, so a later delete failure
				// does not undo this step.
				amc.LogStatistics.Stats.Clear();
				amc.RaiseMessage (new AddinMessage("LOG_CLEAR"));
			}

			if (chkDelLogFiles.Checked)
			{
				DirectoryInfo _dirInfo = null;
				// The setting defaults to UserProfile. Any value other than the two cases leaves
				// _dirInfo null, so no files are deleted and the method still returns true.
				switch(amc.Config.GetSettingValue("SaveLogFiles","UserProfile"))
				{
					case "UserProfile":
						_dirInfo = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)
							+ "\\RennoTra");
						break;
					case "ProgramProfile": 
						_dirInfo = new DirectoryInfo( Environment.CurrentDirectory + 
							"\\Profiles\\\\" + 
							Environment.UserDomainName + "." + 
							Environment.UserName);
						break;
				}
				if (_dirInfo != null && _dirInfo.Exists)
				{
					FileInfo[] filesInfo = _dirInfo.GetFiles("*.log");
					try
					{
						if (rbDelLogFilesAll.Checked)
						{
							for(int i=0; i<filesInfo.Length; i++) filesInfo[i].Delete();
						}
						else
						{
							string _strOld;
							_strOld = dtpDate.Value.ToString("yyyyMMdd");
							// File names are expected to start with yyyyMMdd. Comparing that
							// fixed-width digit prefix as a string follows date order, so a result
							// of <= 0 deletes files dated on or before the picked day. A name
							// shorter than eight characters makes Substring throw, which lands in
							// the catch.
							for(int i=0; i<filesInfo.Length; i++)
								if (filesInfo[i].Name.Substring(0,8).CompareTo(_strOld)<=0)
									filesInfo[i].Delete();
						}
					}
					catch
					{
						// Any exception stops the loop, and files already deleted stay deleted.
						// Returning false keeps the dialog open.
						MessageBox.Show("Can't delete Log Files!","Delete Error",
							MessageBoxButtons.OK, MessageBoxIcon.Warning);
						_retval = false;
                    }
				}
			}
			return _retval;
		}
	}
}
