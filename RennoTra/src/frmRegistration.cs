/*
 * Loads the SerialNo and Code settings into two text boxes when the dialog is built, and writes
 * both boxes back through the same AddinManager.MainInstance configuration when it closes with OK.
 * The buttons' DialogResult values decide at closing whether anything is stored.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using RennoTra.Controls;
using RennoTra.AddinInterface;

namespace RennoTra
{
	/// <summary>
	/// Registration dialog (SHOW_REGISTRATION_DIALOG, Tools > Register...). It only stores the
	/// top-level settings SerialNo and Code; whether they register the copy is decided by
	/// AddinManager.IsRegistered where they are read.
	/// </summary>
	public class frmRegistration : FormBase
	{
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Label lblSerialNo;
		private System.Windows.Forms.TextBox txtSerialNo;
		private System.Windows.Forms.Label lblCode;
		private System.Windows.Forms.TextBox txtCode;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public frmRegistration()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// This runs after InitializeComponent, because the boxes must exist before they are
			// filled; a setting with no stored value shows as an empty box.
			IAddinCommunicate amc = AddinManager.MainInstance;
			txtSerialNo.Text = amc.Config.GetSettingValue("SerialNo", string.Empty);
			txtCode.Text = amc.Config.GetSettingValue("Code", string.Empty);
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
			this.lblSerialNo = new System.Windows.Forms.Label();
			this.txtSerialNo = new System.Windows.Forms.TextBox();
			this.lblCode = new System.Windows.Forms.Label();
			this.txtCode = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnCancel.Location = new System.Drawing.Point(296, 72);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(80, 24);
			this.btnCancel.TabIndex = 5;
			this.btnCancel.Text = "&Cancel";
			// 
			// btnOk
			// 
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnOk.Location = new System.Drawing.Point(208, 72);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(80, 24);
			this.btnOk.TabIndex = 4;
			this.btnOk.Text = "&OK";
			// 
			// lblSerialNo
			// 
			this.lblSerialNo.Location = new System.Drawing.Point(8, 12);
			this.lblSerialNo.Name = "lblSerialNo";
			this.lblSerialNo.Size = new System.Drawing.Size(96, 16);
			this.lblSerialNo.TabIndex = 0;
			this.lblSerialNo.Text = "&Serial Number:";
			// 
			// txtSerialNo
			// 
			this.txtSerialNo.Location = new System.Drawing.Point(112, 8);
			this.txtSerialNo.Name = "txtSerialNo";
			this.txtSerialNo.Size = new System.Drawing.Size(264, 20);
			this.txtSerialNo.TabIndex = 1;
			// 
			// lblCode
			// 
			this.lblCode.Location = new System.Drawing.Point(8, 42);
			this.lblCode.Name = "lblCode";
			this.lblCode.Size = new System.Drawing.Size(96, 16);
			this.lblCode.TabIndex = 2;
			this.lblCode.Text = "C&ode:";
			// 
			// txtCode
			// 
			this.txtCode.Location = new System.Drawing.Point(112, 38);
			this.txtCode.Name = "txtCode";
			this.txtCode.Size = new System.Drawing.Size(264, 20);
			this.txtCode.TabIndex = 3;
			// 
			// frmRegistration
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(386, 104);
			this.Controls.Add(this.txtCode);
			this.Controls.Add(this.lblCode);
			this.Controls.Add(this.txtSerialNo);
			this.Controls.Add(this.lblSerialNo);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmRegistration";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Registration";
			this.ResumeLayout(false);

		}
		#endregion

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			// The base handler raises Closing first, and the values below are stored even if a
			// Closing handler sets Cancel.
			base.OnClosing (e);
			// Only OK stores the fields; Cancel, Esc and the title bar's X keep the old values.
			if (this.DialogResult == DialogResult.OK)
			{
				IAddinCommunicate amc = AddinManager.MainInstance;
				// Text is stored exactly as typed, with no trimming or check, so an empty box
				// stores an empty string.
				amc.Config.SetSettingValue("SerialNo", txtSerialNo.Text);
				amc.Config.SetSettingValue("Code", txtCode.Text);
			}
		}
	}
}
