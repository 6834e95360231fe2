using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using RennoTra.Controls;

namespace RennoTra
{
	/// <summary>
	/// Notice shown before a training starts (Training Mode "Show Message duration"). It closes
	/// itself after the given number of seconds; the host starts the training when it is closed.
	/// </summary>
	public class frmTrainingMessage : FormBase
	{
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Label lblMessage;
		private System.Windows.Forms.Timer tmrClose;
		private System.ComponentModel.IContainer components;

		public frmTrainingMessage(int seconds)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			lblMessage.Text = "The training starts in " + seconds.ToString() + " seconds.";
			tmrClose.Interval = seconds * 1000;
			tmrClose.Enabled = true;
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
			this.components = new System.ComponentModel.Container();
			this.btnOk = new System.Windows.Forms.Button();
			this.lblMessage = new System.Windows.Forms.Label();
			this.tmrClose = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// btnOk
			// 
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnOk.Location = new System.Drawing.Point(128, 48);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(80, 24);
			this.btnOk.TabIndex = 1;
			this.btnOk.Text = "&OK";
			// 
			// lblMessage
			// 
			this.lblMessage.Location = new System.Drawing.Point(8, 8);
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Size = new System.Drawing.Size(320, 32);
			this.lblMessage.TabIndex = 0;
			this.lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// tmrClose
			// 
			this.tmrClose.Tick += new System.EventHandler(this.tmrClose_Tick);
			// 
			// frmTrainingMessage
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(336, 80);
			this.Controls.Add(this.lblMessage);
			this.Controls.Add(this.btnOk);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmTrainingMessage";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Training";
			this.ResumeLayout(false);

		}
		#endregion

		private void tmrClose_Tick(object sender, System.EventArgs e)
		{
			tmrClose.Enabled = false;
			this.DialogResult = DialogResult.OK;
		}
	}
}
