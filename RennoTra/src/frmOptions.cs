/*
 * Runs the Options dialog: on load it copies string settings from the shared configuration into
 * the controls and asks each attached add-in for its own options page, and on closing it writes
 * the control states back unless the dialog was cancelled. OnLoad calls LoadOptions, which fills
 * the controls, runs the enable-state handlers so dependent controls match the loaded values, and
 * then disables Apply. Later edits go through Field_Changed or the checkbox and radio handlers,
 * which re-enable Apply. OnClosing saves for OK and Apply, and for Apply (DialogResult.Ignore) it
 * also keeps the form open. The section list and the options panel share one index order: item i
 * in lstOptions is control i in pnlOptions.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using RennoTra.AddinInterface;
using RennoTra.Controls;

namespace RennoTra
{
	/// <summary>
	/// Summary description for frmOptions.
	/// </summary>
	public class frmOptions : RennoTra.Controls.FormBase
	{
		#region Members 

		/// <summary>
		/// Configuration taken from AddinManager.MainInstance in the constructor; every setting is
		/// a string read with a default by LoadOptions and written back by SaveOptions under the
		/// same key.
		/// </summary>
		private Configuration m_Config;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnApply;
		private System.Windows.Forms.ListBox lstOptions;
		private System.Windows.Forms.Label lblOptions;
		private System.Windows.Forms.Panel pnlOptions;
		private System.Windows.Forms.TabControl tbGeneral;
		private System.Windows.Forms.TabPage tbpBasic;
		private System.Windows.Forms.TabPage tbpTesting;
		private System.Windows.Forms.CheckBox chkMinToTray;
		private System.Windows.Forms.Label lblCards;
		private System.Windows.Forms.NumericUpDown spnCards;
		private System.Windows.Forms.CheckBox chkPortion;
		private System.Windows.Forms.CheckBox chkTesting;
		private System.Windows.Forms.GroupBox gbSequence;
		private System.Windows.Forms.RadioButton rbInOrder;
		private System.Windows.Forms.RadioButton rbRandom;
		private System.Windows.Forms.GroupBox gbLog;
		private System.Windows.Forms.RadioButton rbLUser;
		private System.Windows.Forms.RadioButton rbLProgram;
		private System.Windows.Forms.GroupBox gbPortionCreating;
		private System.Windows.Forms.RadioButton rbAddNewCard;
		private System.Windows.Forms.RadioButton rbCreateNewPortion;
		private System.Windows.Forms.Label lblPassPoints;
		private System.Windows.Forms.NumericUpDown numPassPoints;
		private System.Windows.Forms.Label lblPoints;
		private System.Windows.Forms.RadioButton rbPortionManually;
		private System.Windows.Forms.GroupBox gbStatistics;
		private System.Windows.Forms.RadioButton rbSProgram;
		private System.Windows.Forms.RadioButton rbSUser;
		private System.Windows.Forms.RadioButton rbLNotSave;
		private System.Windows.Forms.Label lblMinutes;
		private System.Windows.Forms.NumericUpDown numMinutes;
		private System.Windows.Forms.CheckBox chkClearLog;
		private System.Windows.Forms.NumericUpDown numCDays;
		private System.Windows.Forms.Label lblCDays;
		private System.Windows.Forms.GroupBox gbRunMethod;
		private System.Windows.Forms.RadioButton rbImmediately;
		private System.Windows.Forms.RadioButton rbConfirmation;
		private System.Windows.Forms.Label lblSeconds;
		private System.Windows.Forms.NumericUpDown numSecDelay;

		private System.ComponentModel.Container components = null;
		#endregion

		#region Constructor / Destructor

		/// <summary>
		/// Initializes a new instance of the <see cref="frmOptions"/> class.
		/// </summary>
		public frmOptions()
		{
			// Required for Windows Form Designer support
			InitializeComponent();
			
			// get configuration storage
			m_Config = AddinManager.MainInstance.Config;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				// components stays null unless the designer adds non-control components, so the
				// check avoids a null dereference.
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		#endregion  region Constructor / Destructor

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmOptions));
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOk = new System.Windows.Forms.Button();
			this.lstOptions = new System.Windows.Forms.ListBox();
			this.btnApply = new System.Windows.Forms.Button();
			this.lblOptions = new System.Windows.Forms.Label();
			this.pnlOptions = new System.Windows.Forms.Panel();
			this.tbGeneral = new System.Windows.Forms.TabControl();
			this.tbpBasic = new System.Windows.Forms.TabPage();
			this.lblCDays = new System.Windows.Forms.Label();
			this.numCDays = new System.Windows.Forms.NumericUpDown();
			this.chkClearLog = new System.Windows.Forms.CheckBox();
			this.gbStatistics = new System.Windows.Forms.GroupBox();
			this.rbSProgram = new System.Windows.Forms.RadioButton();
			this.rbSUser = new System.Windows.Forms.RadioButton();
			this.gbLog = new System.Windows.Forms.GroupBox();
			this.rbLNotSave = new System.Windows.Forms.RadioButton();
			this.rbLProgram = new System.Windows.Forms.RadioButton();
			this.rbLUser = new System.Windows.Forms.RadioButton();
			this.chkMinToTray = new System.Windows.Forms.CheckBox();
			this.tbpTesting = new System.Windows.Forms.TabPage();
			this.gbRunMethod = new System.Windows.Forms.GroupBox();
			this.numSecDelay = new System.Windows.Forms.NumericUpDown();
			this.rbImmediately = new System.Windows.Forms.RadioButton();
			this.rbConfirmation = new System.Windows.Forms.RadioButton();
			this.lblSeconds = new System.Windows.Forms.Label();
			this.lblMinutes = new System.Windows.Forms.Label();
			this.numMinutes = new System.Windows.Forms.NumericUpDown();
			this.lblPoints = new System.Windows.Forms.Label();
			this.numPassPoints = new System.Windows.Forms.NumericUpDown();
			this.gbPortionCreating = new System.Windows.Forms.GroupBox();
			this.rbCreateNewPortion = new System.Windows.Forms.RadioButton();
			this.rbAddNewCard = new System.Windows.Forms.RadioButton();
			this.rbPortionManually = new System.Windows.Forms.RadioButton();
			this.gbSequence = new System.Windows.Forms.GroupBox();
			this.rbRandom = new System.Windows.Forms.RadioButton();
			this.rbInOrder = new System.Windows.Forms.RadioButton();
			this.chkTesting = new System.Windows.Forms.CheckBox();
			this.lblCards = new System.Windows.Forms.Label();
			this.spnCards = new System.Windows.Forms.NumericUpDown();
			this.chkPortion = new System.Windows.Forms.CheckBox();
			this.lblPassPoints = new System.Windows.Forms.Label();
			this.pnlOptions.SuspendLayout();
			this.tbGeneral.SuspendLayout();
			this.tbpBasic.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numCDays)).BeginInit();
			this.gbStatistics.SuspendLayout();
			this.gbLog.SuspendLayout();
			this.tbpTesting.SuspendLayout();
			this.gbRunMethod.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numSecDelay)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numMinutes)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numPassPoints)).BeginInit();
			this.gbPortionCreating.SuspendLayout();
			this.gbSequence.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.spnCards)).BeginInit();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnCancel.Location = new System.Drawing.Point(416, 376);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(80, 24);
			this.btnCancel.TabIndex = 4;
			this.btnCancel.Text = "&Cancel";
			// 
			// btnOk
			// 
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnOk.Location = new System.Drawing.Point(328, 376);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(80, 24);
			this.btnOk.TabIndex = 3;
			this.btnOk.Text = "&OK";
			// 
			// lstOptions
			// 
			this.lstOptions.Items.AddRange(new object[] {
															"General"});
			this.lstOptions.Location = new System.Drawing.Point(8, 24);
			this.lstOptions.Name = "lstOptions";
			this.lstOptions.Size = new System.Drawing.Size(184, 342);
			this.lstOptions.TabIndex = 1;
			this.lstOptions.SelectedIndexChanged += new System.EventHandler(this.lstOptions_SelectedIndexChanged);
			// 
			// btnApply
			// 
			this.btnApply.DialogResult = System.Windows.Forms.DialogResult.Ignore;
			this.btnApply.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnApply.Location = new System.Drawing.Point(504, 376);
			this.btnApply.Name = "btnApply";
			this.btnApply.Size = new System.Drawing.Size(80, 24);
			this.btnApply.TabIndex = 5;
			this.btnApply.Text = "&Apply";
			// 
			// lblOptions
			// 
			this.lblOptions.Location = new System.Drawing.Point(8, 8);
			this.lblOptions.Name = "lblOptions";
			this.lblOptions.Size = new System.Drawing.Size(184, 16);
			this.lblOptions.TabIndex = 0;
			this.lblOptions.Text = "Sections:";
			// 
			// pnlOptions
			// 
			this.pnlOptions.Controls.Add(this.tbGeneral);
			this.pnlOptions.Location = new System.Drawing.Point(200, 8);
			this.pnlOptions.Name = "pnlOptions";
			this.pnlOptions.Size = new System.Drawing.Size(384, 360);
			this.pnlOptions.TabIndex = 2;
			// 
			// tbGeneral
			// 
			this.tbGeneral.Controls.Add(this.tbpBasic);
			this.tbGeneral.Controls.Add(this.tbpTesting);
			this.tbGeneral.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tbGeneral.Location = new System.Drawing.Point(0, 0);
			this.tbGeneral.Name = "tbGeneral";
			this.tbGeneral.SelectedIndex = 0;
			this.tbGeneral.Size = new System.Drawing.Size(384, 360);
			this.tbGeneral.TabIndex = 2;
			// 
			// tbpBasic
			// 
			this.tbpBasic.Controls.Add(this.lblCDays);
			this.tbpBasic.Controls.Add(this.numCDays);
			this.tbpBasic.Controls.Add(this.chkClearLog);
			this.tbpBasic.Controls.Add(this.gbStatistics);
			this.tbpBasic.Controls.Add(this.gbLog);
			this.tbpBasic.Controls.Add(this.chkMinToTray);
			this.tbpBasic.Location = new System.Drawing.Point(4, 22);
			this.tbpBasic.Name = "tbpBasic";
			this.tbpBasic.Size = new System.Drawing.Size(376, 334);
			this.tbpBasic.TabIndex = 0;
			this.tbpBasic.Text = "Basic Options";
			// 
			// lblCDays
			// 
			this.lblCDays.Location = new System.Drawing.Point(272, 124);
			this.lblCDays.Name = "lblCDays";
			this.lblCDays.Size = new System.Drawing.Size(96, 20);
			this.lblCDays.TabIndex = 4;
			this.lblCDays.Text = "Days";
			this.lblCDays.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// numCDays
			// 
			this.numCDays.Location = new System.Drawing.Point(192, 124);
			this.numCDays.Name = "numCDays";
			this.numCDays.Size = new System.Drawing.Size(72, 20);
			this.numCDays.TabIndex = 3;
			this.numCDays.Value = new System.Decimal(new int[] {
																   15,
																   0,
																   0,
																   0});
			this.numCDays.ValueChanged += new System.EventHandler(this.Field_Changed);
			// 
			// chkClearLog
			// 
			this.chkClearLog.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.chkClearLog.Location = new System.Drawing.Point(8, 128);
			this.chkClearLog.Name = "chkClearLog";
			this.chkClearLog.Size = new System.Drawing.Size(184, 16);
			this.chkClearLog.TabIndex = 2;
			this.chkClearLog.Text = "Delete Log files older then";
			this.chkClearLog.CheckedChanged += new System.EventHandler(this.chkClearLog_CheckedChanged);
			// 
			// gbStatistics
			// 
			this.gbStatistics.Controls.Add(this.rbSProgram);
			this.gbStatistics.Controls.Add(this.rbSUser);
			this.gbStatistics.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.gbStatistics.Location = new System.Drawing.Point(8, 152);
			this.gbStatistics.Name = "gbStatistics";
			this.gbStatistics.Size = new System.Drawing.Size(360, 64);
			this.gbStatistics.TabIndex = 5;
			this.gbStatistics.TabStop = false;
			this.gbStatistics.Text = "Save Statistics and Portions to";
			// 
			// rbSProgram
			// 
			this.rbSProgram.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbSProgram.Location = new System.Drawing.Point(104, 40);
			this.rbSProgram.Name = "rbSProgram";
			this.rbSProgram.Size = new System.Drawing.Size(176, 16);
			this.rbSProgram.TabIndex = 1;
			this.rbSProgram.Text = "Program Profile";
			this.rbSProgram.CheckedChanged += new System.EventHandler(this.Field_Changed);
			// 
			// rbSUser
			// 
			this.rbSUser.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbSUser.Location = new System.Drawing.Point(104, 16);
			this.rbSUser.Name = "rbSUser";
			this.rbSUser.Size = new System.Drawing.Size(176, 16);
			this.rbSUser.TabIndex = 0;
			this.rbSUser.Text = "User Profile";
			this.rbSUser.CheckedChanged += new System.EventHandler(this.Field_Changed);
			// 
			// gbLog
			// 
			this.gbLog.Controls.Add(this.rbLNotSave);
			this.gbLog.Controls.Add(this.rbLProgram);
			this.gbLog.Controls.Add(this.rbLUser);
			this.gbLog.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.gbLog.Location = new System.Drawing.Point(8, 32);
			this.gbLog.Name = "gbLog";
			this.gbLog.Size = new System.Drawing.Size(360, 88);
			this.gbLog.TabIndex = 1;
			this.gbLog.TabStop = false;
			this.gbLog.Text = "Save Log Files to";
			// 
			// rbLNotSave
			// 
			this.rbLNotSave.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbLNotSave.Location = new System.Drawing.Point(104, 64);
			this.rbLNotSave.Name = "rbLNotSave";
			this.rbLNotSave.Size = new System.Drawing.Size(176, 16);
			this.rbLNotSave.TabIndex = 2;
			this.rbLNotSave.Text = "Don\'t save Log";
			this.rbLNotSave.CheckedChanged += new System.EventHandler(this.Field_Changed);
			// 
			// rbLProgram
			// 
			this.rbLProgram.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbLProgram.Location = new System.Drawing.Point(104, 40);
			this.rbLProgram.Name = "rbLProgram";
			this.rbLProgram.Size = new System.Drawing.Size(176, 16);
			this.rbLProgram.TabIndex = 1;
			this.rbLProgram.Text = "Program Profile";
			this.rbLProgram.CheckedChanged += new System.EventHandler(this.Field_Changed);
			// 
			// rbLUser
			// 
			this.rbLUser.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbLUser.Location = new System.Drawing.Point(104, 16);
			this.rbLUser.Name = "rbLUser";
			this.rbLUser.Size = new System.Drawing.Size(176, 16);
			this.rbLUser.TabIndex = 0;
			this.rbLUser.Text = "User Profile";
			this.rbLUser.CheckedChanged += new System.EventHandler(this.Field_Changed);
			// 
			// chkMinToTray
			// 
			this.chkMinToTray.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.chkMinToTray.Location = new System.Drawing.Point(8, 8);
			this.chkMinToTray.Name = "chkMinToTray";
			this.chkMinToTray.Size = new System.Drawing.Size(240, 16);
			this.chkMinToTray.TabIndex = 0;
			this.chkMinToTray.Text = "Minimize to Tray";
			this.chkMinToTray.CheckedChanged += new System.EventHandler(this.Field_Changed);
			// 
			// tbpTesting
			// 
			this.tbpTesting.Controls.Add(this.gbRunMethod);
			this.tbpTesting.Controls.Add(this.lblMinutes);
			this.tbpTesting.Controls.Add(this.numMinutes);
			this.tbpTesting.Controls.Add(this.lblPoints);
			this.tbpTesting.Controls.Add(this.numPassPoints);
			this.tbpTesting.Controls.Add(this.gbPortionCreating);
			this.tbpTesting.Controls.Add(this.gbSequence);
			this.tbpTesting.Controls.Add(this.chkTesting);
			this.tbpTesting.Controls.Add(this.lblCards);
			this.tbpTesting.Controls.Add(this.spnCards);
			this.tbpTesting.Controls.Add(this.chkPortion);
			this.tbpTesting.Controls.Add(this.lblPassPoints);
			this.tbpTesting.Location = new System.Drawing.Point(4, 22);
			this.tbpTesting.Name = "tbpTesting";
			this.tbpTesting.Size = new System.Drawing.Size(376, 334);
			this.tbpTesting.TabIndex = 1;
			this.tbpTesting.Text = "Training Mode";
			// 
			// gbRunMethod
			// 
			this.gbRunMethod.Controls.Add(this.numSecDelay);
			this.gbRunMethod.Controls.Add(this.rbImmediately);
			this.gbRunMethod.Controls.Add(this.rbConfirmation);
			this.gbRunMethod.Controls.Add(this.lblSeconds);
			this.gbRunMethod.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.gbRunMethod.Location = new System.Drawing.Point(32, 256);
			this.gbRunMethod.Name = "gbRunMethod";
			this.gbRunMethod.Size = new System.Drawing.Size(336, 64);
			this.gbRunMethod.TabIndex = 11;
			this.gbRunMethod.TabStop = false;
			this.gbRunMethod.Text = "Before start training";
			// 
			// numSecDelay
			// 
			this.numSecDelay.Location = new System.Drawing.Point(168, 16);
			this.numSecDelay.Maximum = new System.Decimal(new int[] {
																		300,
																		0,
																		0,
																		0});
			this.numSecDelay.Minimum = new System.Decimal(new int[] {
																		1,
																		0,
																		0,
																		0});
			this.numSecDelay.Name = "numSecDelay";
			this.numSecDelay.Size = new System.Drawing.Size(72, 20);
			this.numSecDelay.TabIndex = 1;
			this.numSecDelay.Value = new System.Decimal(new int[] {
																	  60,
																	  0,
																	  0,
																	  0});
			this.numSecDelay.ValueChanged += new System.EventHandler(this.Field_Changed);
			// 
			// rbImmediately
			// 
			this.rbImmediately.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbImmediately.Location = new System.Drawing.Point(8, 40);
			this.rbImmediately.Name = "rbImmediately";
			this.rbImmediately.Size = new System.Drawing.Size(320, 16);
			this.rbImmediately.TabIndex = 3;
			this.rbImmediately.Text = "Run Training Immediately";
			// 
			// rbConfirmation
			// 
			this.rbConfirmation.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbConfirmation.Location = new System.Drawing.Point(8, 20);
			this.rbConfirmation.Name = "rbConfirmation";
			this.rbConfirmation.Size = new System.Drawing.Size(176, 16);
			this.rbConfirmation.TabIndex = 0;
			this.rbConfirmation.Text = "Show Message duration";
			this.rbConfirmation.CheckedChanged += new System.EventHandler(this.rbConfirmation_CheckedChanged);
			// 
			// lblSeconds
			// 
			this.lblSeconds.Location = new System.Drawing.Point(248, 16);
			this.lblSeconds.Name = "lblSeconds";
			this.lblSeconds.Size = new System.Drawing.Size(80, 20);
			this.lblSeconds.TabIndex = 2;
			this.lblSeconds.Text = "Seconds";
			this.lblSeconds.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblMinutes
			// 
			this.lblMinutes.Location = new System.Drawing.Point(280, 168);
			this.lblMinutes.Name = "lblMinutes";
			this.lblMinutes.Size = new System.Drawing.Size(88, 20);
			this.lblMinutes.TabIndex = 9;
			this.lblMinutes.Text = "Minutes";
			this.lblMinutes.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// numMinutes
			// 
			this.numMinutes.Location = new System.Drawing.Point(200, 168);
			this.numMinutes.Minimum = new System.Decimal(new int[] {
																	   1,
																	   0,
																	   0,
																	   0});
			this.numMinutes.Name = "numMinutes";
			this.numMinutes.Size = new System.Drawing.Size(72, 20);
			this.numMinutes.TabIndex = 8;
			this.numMinutes.Value = new System.Decimal(new int[] {
																	 15,
																	 0,
																	 0,
																	 0});
			this.numMinutes.ValueChanged += new System.EventHandler(this.Field_Changed);
			// 
			// lblPoints
			// 
			this.lblPoints.Location = new System.Drawing.Point(280, 8);
			this.lblPoints.Name = "lblPoints";
			this.lblPoints.Size = new System.Drawing.Size(88, 20);
			this.lblPoints.TabIndex = 2;
			this.lblPoints.Text = "Points";
			this.lblPoints.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// numPassPoints
			// 
			this.numPassPoints.Location = new System.Drawing.Point(200, 8);
			this.numPassPoints.Name = "numPassPoints";
			this.numPassPoints.Size = new System.Drawing.Size(72, 20);
			this.numPassPoints.TabIndex = 1;
			this.numPassPoints.Value = new System.Decimal(new int[] {
																		18,
																		0,
																		0,
																		0});
			this.numPassPoints.ValueChanged += new System.EventHandler(this.Field_Changed);
			// 
			// gbPortionCreating
			// 
			this.gbPortionCreating.Controls.Add(this.rbCreateNewPortion);
			this.gbPortionCreating.Controls.Add(this.rbAddNewCard);
			this.gbPortionCreating.Controls.Add(this.rbPortionManually);
			this.gbPortionCreating.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.gbPortionCreating.Location = new System.Drawing.Point(32, 64);
			this.gbPortionCreating.Name = "gbPortionCreating";
			this.gbPortionCreating.Size = new System.Drawing.Size(336, 88);
			this.gbPortionCreating.TabIndex = 6;
			this.gbPortionCreating.TabStop = false;
			this.gbPortionCreating.Text = "Portion Creation";
			// 
			// rbCreateNewPortion
			// 
			this.rbCreateNewPortion.Checked = true;
			this.rbCreateNewPortion.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbCreateNewPortion.Location = new System.Drawing.Point(8, 64);
			this.rbCreateNewPortion.Name = "rbCreateNewPortion";
			this.rbCreateNewPortion.Size = new System.Drawing.Size(320, 16);
			this.rbCreateNewPortion.TabIndex = 2;
			this.rbCreateNewPortion.TabStop = true;
			this.rbCreateNewPortion.Text = "Automatically after Portion is Memorized ";
			this.rbCreateNewPortion.CheckedChanged += new System.EventHandler(this.Field_Changed);
			// 
			// rbAddNewCard
			// 
			this.rbAddNewCard.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbAddNewCard.Location = new System.Drawing.Point(8, 40);
			this.rbAddNewCard.Name = "rbAddNewCard";
			this.rbAddNewCard.Size = new System.Drawing.Size(320, 16);
			this.rbAddNewCard.TabIndex = 1;
			this.rbAddNewCard.Text = "Automatically after Card is Memorized";
			this.rbAddNewCard.CheckedChanged += new System.EventHandler(this.Field_Changed);
			// 
			// rbPortionManually
			// 
			this.rbPortionManually.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbPortionManually.Location = new System.Drawing.Point(8, 16);
			this.rbPortionManually.Name = "rbPortionManually";
			this.rbPortionManually.Size = new System.Drawing.Size(320, 16);
			this.rbPortionManually.TabIndex = 0;
			this.rbPortionManually.Text = "Manually";
			this.rbPortionManually.CheckedChanged += new System.EventHandler(this.Field_Changed);
			// 
			// gbSequence
			// 
			this.gbSequence.Controls.Add(this.rbRandom);
			this.gbSequence.Controls.Add(this.rbInOrder);
			this.gbSequence.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.gbSequence.Location = new System.Drawing.Point(32, 192);
			this.gbSequence.Name = "gbSequence";
			this.gbSequence.Size = new System.Drawing.Size(336, 64);
			this.gbSequence.TabIndex = 10;
			this.gbSequence.TabStop = false;
			this.gbSequence.Text = "Sequence of Loading Tests";
			// 
			// rbRandom
			// 
			this.rbRandom.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbRandom.Location = new System.Drawing.Point(8, 40);
			this.rbRandom.Name = "rbRandom";
			this.rbRandom.Size = new System.Drawing.Size(176, 16);
			this.rbRandom.TabIndex = 1;
			this.rbRandom.Text = "Random";
			this.rbRandom.CheckedChanged += new System.EventHandler(this.Field_Changed);
			// 
			// rbInOrder
			// 
			this.rbInOrder.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbInOrder.Location = new System.Drawing.Point(8, 20);
			this.rbInOrder.Name = "rbInOrder";
			this.rbInOrder.Size = new System.Drawing.Size(176, 16);
			this.rbInOrder.TabIndex = 0;
			this.rbInOrder.Text = "In Order";
			this.rbInOrder.CheckedChanged += new System.EventHandler(this.Field_Changed);
			// 
			// chkTesting
			// 
			this.chkTesting.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.chkTesting.Location = new System.Drawing.Point(8, 168);
			this.chkTesting.Name = "chkTesting";
			this.chkTesting.Size = new System.Drawing.Size(192, 16);
			this.chkTesting.TabIndex = 7;
			this.chkTesting.Text = "Run Training every";
			this.chkTesting.CheckedChanged += new System.EventHandler(this.chkTesting_CheckedChanged);
			// 
			// lblCards
			// 
			this.lblCards.Location = new System.Drawing.Point(280, 40);
			this.lblCards.Name = "lblCards";
			this.lblCards.Size = new System.Drawing.Size(88, 20);
			this.lblCards.TabIndex = 5;
			this.lblCards.Text = "Cards";
			this.lblCards.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// spnCards
			// 
			this.spnCards.Location = new System.Drawing.Point(200, 40);
			this.spnCards.Minimum = new System.Decimal(new int[] {
																	 1,
																	 0,
																	 0,
																	 0});
			this.spnCards.Name = "spnCards";
			this.spnCards.Size = new System.Drawing.Size(72, 20);
			this.spnCards.TabIndex = 4;
			this.spnCards.Value = new System.Decimal(new int[] {
																   1,
																   0,
																   0,
																   0});
			this.spnCards.ValueChanged += new System.EventHandler(this.Field_Changed);
			// 
			// chkPortion
			// 
			this.chkPortion.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.chkPortion.Location = new System.Drawing.Point(8, 44);
			this.chkPortion.Name = "chkPortion";
			this.chkPortion.Size = new System.Drawing.Size(192, 16);
			this.chkPortion.TabIndex = 3;
			this.chkPortion.Text = "Enable Proportioning on";
			this.chkPortion.CheckedChanged += new System.EventHandler(this.chkPortion_CheckedChanged);
			// 
			// lblPassPoints
			// 
			this.lblPassPoints.Location = new System.Drawing.Point(8, 8);
			this.lblPassPoints.Name = "lblPassPoints";
			this.lblPassPoints.Size = new System.Drawing.Size(184, 20);
			this.lblPassPoints.TabIndex = 0;
			this.lblPassPoints.Text = "Cards are Memorized after:";
			this.lblPassPoints.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// frmOptions
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(594, 408);
			this.Controls.Add(this.pnlOptions);
			this.Controls.Add(this.lblOptions);
			this.Controls.Add(this.btnApply);
			this.Controls.Add(this.lstOptions);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmOptions";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Options";
			this.pnlOptions.ResumeLayout(false);
			this.tbGeneral.ResumeLayout(false);
			this.tbpBasic.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numCDays)).EndInit();
			this.gbStatistics.ResumeLayout(false);
			this.gbLog.ResumeLayout(false);
			this.tbpTesting.ResumeLayout(false);
			this.gbRunMethod.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numSecDelay)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numMinutes)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numPassPoints)).EndInit();
			this.gbPortionCreating.ResumeLayout(false);
			this.gbSequence.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.spnCards)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Form.Load"/> event.
		/// </summary>
		/// <param name="e">A <see cref="T:System.EventArgs"/> that contains the event data.</param>
		protected override void OnLoad(EventArgs e)
		{
			// Options are loaded each time the form's Load event is raised, which is after the
			// constructor has set m_Config.
			base.OnLoad (e);
			LoadOptions();
		}

		#region Load Configuration
		/// <summary>
		/// Loads the options.
		/// </summary>
		private void LoadOptions()
		{
			//Create sub-pages

			// Loop through add-ins checking if this add-in has configuration options
			Addins addins = AddinManager.Addins;
			// One message object is created per attached add-in inside the loop; the variables are
			// only declared here.
			AddinMessage msg;
			System.Windows.Forms.Form form;
			foreach(IAddin addin in addins)
			{
				if(addin.IsAttached)
				{
					// send configuration page creation msg to add-in
					msg = new AddinMessage("CreateOptionForm", this.btnApply);
					// The add-in answers through the message: if afterwards ObjectRef holds a
					// Form, that form becomes its options page; any other value means it has no
					// page.
					addin.ProcessMessage(msg);
					
					if(msg.ObjectRef is System.Windows.Forms.Form)
					{
						// add configuration page
						form = (System.Windows.Forms.Form)msg.ObjectRef;
						// A Form must have TopLevel set to false before it can be added as a child
						// control; removing the border and docking it to fill make it look like a
						// tab page inside the panel.
						form.TopLevel = false;
						form.FormBorderStyle = FormBorderStyle.None;
						form.Dock = System.Windows.Forms.DockStyle.Fill;
						pnlOptions.Controls.Add(form);
						form.Show();
						// The name is added in the same order as the form was appended to
						// pnlOptions, which keeps list index i matching panel control i (index 0
						// is "General" and tbGeneral).
						lstOptions.Items.Add(addin.Name);
					}
				}
			}

			//---Загрузка основных настроек приложения---

			//MinimizeToTray
			if(m_Config.GetSettingValue("MinimizeToTray", "No") == "Yes")
			{
				// Only "Yes" checks the box; the designer leaves it unchecked, so "No" or any
				// other text leaves it off.
				chkMinToTray.Checked = true;
			}
			
			//SaveLogHere
			switch(m_Config.GetSettingValue("SaveLogFiles", "UserProfile"))
			{
				// A value matching no case leaves all three log radio buttons unchecked, and
				// SaveOptions then leaves SaveLogFiles unchanged.
				case "UserProfile" : 
					rbLUser.Checked = true; 
					break;
				case "ProgramProfile" : 
					rbLProgram.Checked = true; 
					break;
				case "NotSave" : 
					rbLNotSave.Checked = true; 
					break;
			}			
			
			//deleteLog
			if(m_Config.GetSettingValue("DeleteLogFiles", "Yes") == "Yes")
			{
				chkClearLog.Checked = true;
			}
			//DeleteWhenDays
			numCDays.Value = Convert.ToDecimal(m_Config.GetSettingValue("LogFilesDaysCount", "15"));


			//SaveStatisticsHere
			switch(m_Config.GetSettingValue("SaveStatistics", "UserProfile"))
			{
				// Only two values are recognised here; anything else leaves both statistics
				// buttons unchecked, and the key is then not rewritten on save.
				case "UserProfile" : 
					rbSUser.Checked = true; 
					break;
				case "ProgramProfile" : 
					rbSProgram.Checked = true; 
					break;
			}
			
			//---Загрузка настроек Training mode---

			//PassingPoints
			numPassPoints.Value = Convert.ToDecimal(m_Config.GetSettingValue("PassingPoints", "18"));
			//Proportioning
			if(m_Config.GetSettingValue("EnableProportioning", "Yes") == "Yes")
			{
				chkPortion.Checked = true;
			}
			//ProportioningCardNum
			spnCards.Value = Convert.ToDecimal(m_Config.GetSettingValue("PortionCards", "30"));
			//ProportioningCreating
			switch(m_Config.GetSettingValue("PortionCreating", "AutomaticPortionCreate"))
			{
				// The designer pre-checks rbCreateNewPortion, so an unrecognised PortionCreating
				// value still shows that choice and saves as AutomaticPortionCreate.
				case "ManualPortionCreate" : 
					rbPortionManually.Checked = true;
					break;
						
				case "AutomaticAddNewCard" : 
					rbAddNewCard.Checked = true;
					break;
				case "AutomaticPortionCreate" : 
					rbCreateNewPortion.Checked = true; 
					break;
			}			
			//TestingMode
			if(m_Config.GetSettingValue("EnableTestingMode", "No") == "Yes")
			{
				chkTesting.Checked = true;
			}
			//TestingInterval
			numMinutes.Value = Convert.ToDecimal(m_Config.GetSettingValue("TestInterval", "15"));
			//SequenceOfLoadingTests
			switch(m_Config.GetSettingValue("SequenceLoadingTests", "Random"))
			{
				// An unrecognised value leaves both unchecked, and SaveOptions then writes
				// "Random" because it only tests rbInOrder.
				case "InOrder" : 
					rbInOrder.Checked = true; 
					break;
				case "Random" : 
					rbRandom.Checked = true; 
					break;
			}
			//NotifyTesting
			switch(m_Config.GetSettingValue("BeginTestingMode", "ShowMessage"))
			{
				// An unrecognised value leaves both unchecked, and SaveOptions then writes
				// "Immediately" because it only tests rbConfirmation.
				case "ShowMessage" : 
					rbConfirmation.Checked = true; 
					break;
				case "Immediately" : 
					rbImmediately.Checked = true; 
					break;
			}
			//DelayClose
			numSecDelay.Value = Convert.ToDecimal(m_Config.GetSettingValue("MessageCloseDelay", "20"));
			// Each numeric setting above passes through Convert.ToDecimal into a NumericUpDown,
			// which throws if the text is not a number or lies outside the control's
			// Minimum..Maximum; for example MessageCloseDelay must be 1..300. Selecting index 0
			// raises lstOptions_SelectedIndexChanged, which shows the General tabs and hides every
			// add-in page.
			lstOptions.SelectedIndex = 0;

			// Setting Checked above fires the handlers only when the value actually changes, so
			// they are called here to make the enabled states match the loaded values in every
			// case.
			chkPortion_CheckedChanged(null, null);
			chkTesting_CheckedChanged(null, null);
			chkClearLog_CheckedChanged (null, null);
			rbConfirmation_CheckedChanged(null, null);
			// The handlers and the Checked and Value assignments during loading have set Apply
			// enabled, so it is reset to show there are no unsaved changes yet.
			btnApply.Enabled = false;
			GC.Collect();
		}
		#endregion

		#region SaveConfiguration
		/// <summary>
		/// Handles the SelectedIndexChanged event of the lstOptions control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
		private void lstOptions_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// SelectedIndex is -1 when nothing is selected, and in that case the current page
			// stays visible.
			if (lstOptions.SelectedIndex >= 0)
			{
				foreach(Control control in pnlOptions.Controls)
					control.Hide();

				// This relies on the list and panel having the same order; a list index with no
				// matching panel control would throw.
				pnlOptions.Controls[lstOptions.SelectedIndex].Show();
			}
		}

		/// <summary>
		/// Saves the options.
		/// </summary>
		private bool SaveOptions()
		{
			//--Сохранение основных настроек--
			//Сохранение чекбоксов
			if (chkMinToTray.Checked)
				m_Config.SetSettingValue("MinimizeToTray", "Yes");
			else
				m_Config.SetSettingValue("MinimizeToTray", "No");

			//SaveLogHere
			if (rbLUser.Checked) m_Config.SetSettingValue("SaveLogFiles", "UserProfile");
			else if (rbLProgram.Checked) m_Config.SetSettingValue("SaveLogFiles", "ProgramProfile");
			else if (rbLNotSave.Checked) m_Config.SetSettingValue("SaveLogFiles", "NotSave");
			
			//deleteLog
			if (chkClearLog.Checked)
				m_Config.SetSettingValue("DeleteLogFiles", "Yes");
			else
				m_Config.SetSettingValue("DeleteLogFiles", "No");
			//DeleteWhenDays
			m_Config.SetSettingValue("LogFilesDaysCount", numCDays.Value.ToString());	

			//SaveStatisticsHere
			if (rbSUser.Checked) m_Config.SetSettingValue("SaveStatistics", "UserProfile");
			else if (rbSProgram.Checked) m_Config.SetSettingValue("SaveStatistics", "ProgramProfile");
			
			
			//---Сохранение настроек Training mode---
			//Proportioning
			if (chkPortion.Checked)
				m_Config.SetSettingValue("EnableProportioning", "Yes");
			else
				m_Config.SetSettingValue("EnableProportioning", "No");
			//PassingPoints
			m_Config.SetSettingValue("PassingPoints", numPassPoints.Value.ToString());
			//ProportioningCardNum
			m_Config.SetSettingValue("PortionCards", spnCards.Value.ToString());
			//ProportioningCreating
			if (rbPortionManually.Checked)			
				m_Config.SetSettingValue("PortionCreating", "ManualPortionCreate");
			else if (rbAddNewCard.Checked)			
				m_Config.SetSettingValue("PortionCreating", "AutomaticAddNewCard");
			else if (rbCreateNewPortion.Checked)			
				m_Config.SetSettingValue("PortionCreating", "AutomaticPortionCreate");
			//TestingMode
			if (chkTesting.Checked)
				m_Config.SetSettingValue("EnableTestingMode", "Yes");
			else
				m_Config.SetSettingValue("EnableTestingMode", "No");
			//TestingInterval
			m_Config.SetSettingValue("TestInterval", numMinutes.Value.ToString());
			
			//SequenceOfLoadingTests
			if (rbInOrder.Checked)
				m_Config.SetSettingValue("SequenceLoadingTests", "InOrder");
			else
				m_Config.SetSettingValue("SequenceLoadingTests", "Random");
			//NotifyTesting
			if (rbConfirmation.Checked)
				m_Config.SetSettingValue("BeginTestingMode", "ShowMessage");
			else
				m_Config.SetSettingValue("BeginTestingMode", "Immediately");
			//DelayClose
			m_Config.SetSettingValue("MessageCloseDelay", numSecDelay.Value.ToString()); 

			// All settings above are written as the same text values LoadOptions reads. The method
			// returns true in every case, and OnClosing does not use the result.
			btnApply.Enabled = false;
			return true;
		}
		#endregion

		/// <summary>
		/// Enables or disables the card count and the three portion-creation choices together with
		/// the checkbox; the group box itself stays enabled.
		/// </summary>
		private void chkPortion_CheckedChanged(object sender, System.EventArgs e)
		{
			if(chkPortion.Checked)
			{
				spnCards.Enabled = true;
				lblCards.Enabled = true;
				rbPortionManually.Enabled = true;
				rbAddNewCard.Enabled = true;
				rbCreateNewPortion.Enabled = true;
			}
			else
			{
				spnCards.Enabled = false;
				lblCards.Enabled = false;
				rbPortionManually.Enabled = false;
				rbAddNewCard.Enabled = false;
				rbCreateNewPortion.Enabled = false;
			}
			btnApply.Enabled = true;
		}

		private void chkTesting_CheckedChanged(object sender, System.EventArgs e)
		{
			if(chkTesting.Checked)
			{
				numMinutes.Enabled = true;
				lblMinutes.Enabled = true;
				rbInOrder.Enabled = true;
				rbRandom.Enabled = true;
				rbConfirmation.Enabled = true;
				// This runs after rbConfirmation.Enabled has been set, because that handler checks
				// Enabled; the delay field is therefore enabled only when training is on and the
				// message option is chosen. The null sender means Apply is not changed there.
				rbConfirmation_CheckedChanged(null, null);
				rbImmediately.Enabled = true;
			}
			else
			{
				numMinutes.Enabled = false;
				lblMinutes.Enabled = false;
				rbInOrder.Enabled = false;
				rbRandom.Enabled = false;
				rbConfirmation.Enabled = false;
				rbConfirmation_CheckedChanged(null, null);
				rbImmediately.Enabled = false;
			}
			btnApply.Enabled = true;
		}

		#region OnFormClosing
		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Form.Closing"></see> event.
		/// </summary>
		/// <param name="e">A <see cref="T:System.ComponentModel.CancelEventArgs"></see> that contains the event data.</param>
		protected override void OnClosing(CancelEventArgs e)
		{
			// DialogResult comes from the button pressed. Cancel skips saving, OK saves and
			// closes, and Apply (Ignore) saves and then sets e.Cancel so the dialog stays open.
			base.OnClosing (e);

			// if user canceled form, don't save
			if (DialogResult != DialogResult.Cancel)
				SaveOptions();

			// if user applied changes, don't close form yeat, but save
			if (DialogResult == DialogResult.Ignore)
				e.Cancel = true;
		}
		#endregion

		/// <summary>
		/// Handles the ChangedValue event of the SomeField controls.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
		private void Field_Changed(object sender, System.EventArgs e)
		{
			// Shared by every plain value control; it only marks that there are unsaved changes.
			btnApply.Enabled = true;
		}

		/// <summary>
		/// The day count is used only when old log deletion is on, so it is greyed out otherwise.
		/// </summary>
		private void chkClearLog_CheckedChanged(object sender, System.EventArgs e)
		{
			if(chkClearLog.Checked)
			{
				numCDays.Enabled = true;
				lblCDays.Enabled = true;
			}
			else
			{
				numCDays.Enabled = false;
				lblCDays.Enabled = false;
			}
			btnApply.Enabled = true;
		}

		private void rbConfirmation_CheckedChanged(object sender, System.EventArgs e)
		{
			// Both conditions are needed, so turning training off also greys out the delay even
			// while "Show Message" stays selected.
			if(rbConfirmation.Checked && rbConfirmation.Enabled)
			{
				numSecDelay.Enabled = true;
				lblSeconds.Enabled = true;
			}
			else
			{
				numSecDelay.Enabled = false;
				lblSeconds.Enabled = false;
			}
			// A null sender means the handler was called from code (LoadOptions or
			// chkTesting_CheckedChanged), and only a real click should mark changes as unsaved.
			if (sender != null)
				btnApply.Enabled = true;
		}
	}
}
