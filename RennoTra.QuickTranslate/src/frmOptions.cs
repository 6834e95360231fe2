/*
 * Shows an options page for the add-in: it reads the add-in's settings from the shared
 * configuration into the controls, and it writes them back when the parent form closes with any
 * result other than Cancel. The host passes in its Apply button, and most edits switch that button
 * on. The order of calls is as follows. The constructor wires the handlers. OnParentChanged hooks
 * the parent form's Closing and Closed events. OnLoad fills the controls. SaveOptions runs on
 * Closing, but only after loading has finished. Check-box and radio handlers enable or disable the
 * controls that depend on them, and LoadOptions also calls them directly.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;
using RennoTra.AddinInterface;

namespace RennoTra.QuickTranslate
{
	/// <summary>
	/// Summary description for frmOptions.
	/// </summary>
	public class frmOptions : System.Windows.Forms.Form
	{
		#region variables
		/// <summary>
		/// String store for every setting. Values are read with GetSettingValue and written with
		/// SetSettingValue, keyed by m_Addin and a setting name, and each read supplies its own
		/// default.
		/// </summary>
		private Configuration		m_Config;
		/// <summary>
		/// Key for every setting, and receiver of the OPTIONS_CHANGED message after a save.
		/// </summary>
		private IAddin				m_Addin;
		/// <summary>
		/// Belongs to the host, not this form. It is cast from the constructor argument, and edits
		/// here only ever enable it.
		/// </summary>
		private System.Windows.Forms.Button m_btnApply;
		private System.Windows.Forms.Button btnTranscriptionsFont;
		private System.Windows.Forms.TextBox txtTranscriptionsFont;
		private System.Windows.Forms.Label lblTranscriptionsFont;
		private System.Windows.Forms.Button btnTranslsFont;
		private System.Windows.Forms.TextBox txtTranlsFont;
		private System.Windows.Forms.Label lblTranlsFont;
		private System.Windows.Forms.Button btnCardsFont;
		private System.Windows.Forms.TextBox txtCardsFont;
		private System.Windows.Forms.Label lblCardsFont;
		private System.Windows.Forms.RadioButton rbUseUFonts;
		private System.Windows.Forms.RadioButton rbUseVFonts;
		private System.Windows.Forms.CheckBox chkPenaltyView;
		/// <summary>
		/// Becomes true only at the end of LoadOptions. Until then SaveOptions writes nothing, so a
		/// close before loading cannot overwrite stored settings with designer defaults.
		/// </summary>
		private bool isLoaded = false;
		private System.Windows.Forms.NumericUpDown numPView;
		private System.Windows.Forms.Label lblPoints;
		private System.Windows.Forms.Label lblHistoryLength;
		private System.Windows.Forms.NumericUpDown numHLength;
		private System.Windows.Forms.Label lblCards;
		private System.Windows.Forms.CheckBox chkAutoCompl;
		private System.Windows.Forms.CheckBox chkAutoSel;
		private System.Windows.Forms.GroupBox gbHotKeys;
		private System.Windows.Forms.RadioButton rbMouse;
		private System.Windows.Forms.RadioButton rbKeyboard;
		private System.Windows.Forms.CheckBox chkEnableHotKeys;
		private System.Windows.Forms.ComboBox cmbMButtons;
		private System.Windows.Forms.Label lblM;
		private System.Windows.Forms.ComboBox cmbMFKeys;
		private System.Windows.Forms.TextBox txtKHKeys;
		private System.Windows.Forms.TabControl tbGeneral;
        private System.Windows.Forms.TabPage tbpFonts;
        private System.Windows.Forms.TabPage tbpSettings;
        private System.Windows.Forms.Label lblDistance;
        private System.Windows.Forms.NumericUpDown numDistance;
		/// <summary>
		/// The container for a required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		#endregion

		#region constructor
		/// <summary>
		/// ApplyButton must be a Button, because the cast throws InvalidCastException for any other
		/// type.
		/// </summary>
		public frmOptions(object ApplyButton)
		{
			InitializeComponent();

			// These are added on top of the designer's handlers. The designer's handler updates
			// the dependent controls, and this one also turns on Apply.
			this.chkPenaltyView.CheckedChanged		+= new System.EventHandler(this.Field_Changed);
			this.chkEnableHotKeys.CheckedChanged	+= new System.EventHandler(this.Field_Changed);
			this.rbMouse.CheckedChanged				+= new System.EventHandler(this.Field_Changed);
			this.rbKeyboard.CheckedChanged			+= new System.EventHandler(this.Field_Changed);

			// Reads the static AddinManager instances once, so they must be set before the form is
			// constructed.
			this.m_Config	= AddinManager.MainInstance.Config;
			this.m_Addin	= AddinManager.AddinInstance;	
			this.m_btnApply	= (System.Windows.Forms.Button)ApplyButton;
		}
		#endregion

		#region Dispose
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
		#endregion
		

		/// <summary>
		/// Builds the layout. The items of cmbMFKeys and cmbMButtons must match the parts stored in
		/// MouseKeys, because LoadOptions looks them up by text and SaveOptions stores their Text.
		/// txtKHKeys is read-only and is filled only by its KeyDown handler. The font rows start
		/// disabled.
		/// </summary>
		private void InitializeComponent()
		{
			this.tbGeneral = new System.Windows.Forms.TabControl();
			this.tbpSettings = new System.Windows.Forms.TabPage();
			this.numDistance = new System.Windows.Forms.NumericUpDown();
			this.lblDistance = new System.Windows.Forms.Label();
			this.gbHotKeys = new System.Windows.Forms.GroupBox();
			this.txtKHKeys = new System.Windows.Forms.TextBox();
			this.cmbMButtons = new System.Windows.Forms.ComboBox();
			this.lblM = new System.Windows.Forms.Label();
			this.cmbMFKeys = new System.Windows.Forms.ComboBox();
			this.rbKeyboard = new System.Windows.Forms.RadioButton();
			this.chkEnableHotKeys = new System.Windows.Forms.CheckBox();
			this.rbMouse = new System.Windows.Forms.RadioButton();
			this.chkAutoSel = new System.Windows.Forms.CheckBox();
			this.chkAutoCompl = new System.Windows.Forms.CheckBox();
			this.lblCards = new System.Windows.Forms.Label();
			this.lblPoints = new System.Windows.Forms.Label();
			this.numPView = new System.Windows.Forms.NumericUpDown();
			this.lblHistoryLength = new System.Windows.Forms.Label();
			this.chkPenaltyView = new System.Windows.Forms.CheckBox();
			this.numHLength = new System.Windows.Forms.NumericUpDown();
			this.tbpFonts = new System.Windows.Forms.TabPage();
			this.btnTranscriptionsFont = new System.Windows.Forms.Button();
			this.txtTranscriptionsFont = new System.Windows.Forms.TextBox();
			this.lblTranscriptionsFont = new System.Windows.Forms.Label();
			this.btnTranslsFont = new System.Windows.Forms.Button();
			this.txtTranlsFont = new System.Windows.Forms.TextBox();
			this.lblTranlsFont = new System.Windows.Forms.Label();
			this.btnCardsFont = new System.Windows.Forms.Button();
			this.txtCardsFont = new System.Windows.Forms.TextBox();
			this.lblCardsFont = new System.Windows.Forms.Label();
			this.rbUseUFonts = new System.Windows.Forms.RadioButton();
			this.rbUseVFonts = new System.Windows.Forms.RadioButton();
			this.tbGeneral.SuspendLayout();
			this.tbpSettings.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numDistance)).BeginInit();
			this.gbHotKeys.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numPView)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numHLength)).BeginInit();
			this.tbpFonts.SuspendLayout();
			this.SuspendLayout();
			// 
			// tbGeneral
			// 
			this.tbGeneral.Controls.Add(this.tbpSettings);
			this.tbGeneral.Controls.Add(this.tbpFonts);
			this.tbGeneral.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tbGeneral.Location = new System.Drawing.Point(0, 0);
			this.tbGeneral.Name = "tbGeneral";
			this.tbGeneral.SelectedIndex = 0;
			this.tbGeneral.Size = new System.Drawing.Size(384, 358);
			this.tbGeneral.TabIndex = 0;
			// 
			// tbpSettings
			// 
			this.tbpSettings.Controls.Add(this.numDistance);
			this.tbpSettings.Controls.Add(this.lblDistance);
			this.tbpSettings.Controls.Add(this.gbHotKeys);
			this.tbpSettings.Controls.Add(this.chkAutoSel);
			this.tbpSettings.Controls.Add(this.chkAutoCompl);
			this.tbpSettings.Controls.Add(this.lblCards);
			this.tbpSettings.Controls.Add(this.lblPoints);
			this.tbpSettings.Controls.Add(this.numPView);
			this.tbpSettings.Controls.Add(this.lblHistoryLength);
			this.tbpSettings.Controls.Add(this.chkPenaltyView);
			this.tbpSettings.Controls.Add(this.numHLength);
			this.tbpSettings.Location = new System.Drawing.Point(4, 22);
			this.tbpSettings.Name = "tbpSettings";
			this.tbpSettings.Size = new System.Drawing.Size(376, 332);
			this.tbpSettings.TabIndex = 0;
			this.tbpSettings.Text = "Settings";
			// 
			// numDistance
			// 
			this.numDistance.DecimalPlaces = 2;
			this.numDistance.Location = new System.Drawing.Point(208, 56);
			this.numDistance.Maximum = new System.Decimal(new int[] {
            9,
            0,
            0,
            65536});
			this.numDistance.Minimum = new System.Decimal(new int[] {
            1,
            0,
            0,
            65536});
			this.numDistance.Name = "numDistance";
			this.numDistance.Size = new System.Drawing.Size(72, 20);
			this.numDistance.TabIndex = 7;
			this.numDistance.Value = new System.Decimal(new int[] {
            33,
            0,
            0,
            131072});
			this.numDistance.ValueChanged += new System.EventHandler(this.Field_Changed);
			// 
			// lblDistance
			// 
			this.lblDistance.Location = new System.Drawing.Point(8, 56);
			this.lblDistance.Name = "lblDistance";
			this.lblDistance.Size = new System.Drawing.Size(192, 20);
			this.lblDistance.TabIndex = 6;
			this.lblDistance.Text = "Search Edit Distance:";
			this.lblDistance.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// gbHotKeys
			// 
			this.gbHotKeys.Controls.Add(this.txtKHKeys);
			this.gbHotKeys.Controls.Add(this.cmbMButtons);
			this.gbHotKeys.Controls.Add(this.lblM);
			this.gbHotKeys.Controls.Add(this.cmbMFKeys);
			this.gbHotKeys.Controls.Add(this.rbKeyboard);
			this.gbHotKeys.Controls.Add(this.chkEnableHotKeys);
			this.gbHotKeys.Controls.Add(this.rbMouse);
			this.gbHotKeys.Location = new System.Drawing.Point(8, 136);
			this.gbHotKeys.Name = "gbHotKeys";
			this.gbHotKeys.Size = new System.Drawing.Size(360, 104);
			this.gbHotKeys.TabIndex = 10;
			this.gbHotKeys.TabStop = false;
			this.gbHotKeys.Text = "Hot Key Settings";
			// 
			// txtKHKeys
			// 
			this.txtKHKeys.BackColor = System.Drawing.SystemColors.Window;
			this.txtKHKeys.Location = new System.Drawing.Point(136, 72);
			this.txtKHKeys.Name = "txtKHKeys";
			this.txtKHKeys.ReadOnly = true;
			this.txtKHKeys.Size = new System.Drawing.Size(184, 20);
			this.txtKHKeys.TabIndex = 6;
			this.txtKHKeys.Text = "txtKHKeys";
			this.txtKHKeys.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtKHKeys_KeyDown);
			this.txtKHKeys.TextChanged += new System.EventHandler(this.Field_Changed);
			// 
			// cmbMButtons
			// 
			this.cmbMButtons.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbMButtons.ItemHeight = 13;
			this.cmbMButtons.Items.AddRange(new object[] {
            "Left Button",
            "Middle Button",
            "Right Button"});
			this.cmbMButtons.Location = new System.Drawing.Point(216, 40);
			this.cmbMButtons.Name = "cmbMButtons";
			this.cmbMButtons.Size = new System.Drawing.Size(104, 21);
			this.cmbMButtons.TabIndex = 4;
			this.cmbMButtons.SelectedIndexChanged += new System.EventHandler(this.Field_Changed);
			// 
			// lblM
			// 
			this.lblM.Location = new System.Drawing.Point(200, 40);
			this.lblM.Name = "lblM";
			this.lblM.Size = new System.Drawing.Size(16, 21);
			this.lblM.TabIndex = 3;
			this.lblM.Text = "+";
			this.lblM.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// cmbMFKeys
			// 
			this.cmbMFKeys.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbMFKeys.ItemHeight = 13;
			this.cmbMFKeys.Items.AddRange(new object[] {
            "Ctrl",
            "Alt",
            "Shift"});
			this.cmbMFKeys.Location = new System.Drawing.Point(136, 40);
			this.cmbMFKeys.Name = "cmbMFKeys";
			this.cmbMFKeys.Size = new System.Drawing.Size(64, 21);
			this.cmbMFKeys.TabIndex = 2;
			this.cmbMFKeys.SelectedIndexChanged += new System.EventHandler(this.Field_Changed);
			// 
			// rbKeyboard
			// 
			this.rbKeyboard.Location = new System.Drawing.Point(32, 74);
			this.rbKeyboard.Name = "rbKeyboard";
			this.rbKeyboard.Size = new System.Drawing.Size(104, 16);
			this.rbKeyboard.TabIndex = 5;
			this.rbKeyboard.Text = "Keyboard";
			this.rbKeyboard.CheckedChanged += new System.EventHandler(this.rbMK_CheckedChanged);
			// 
			// chkEnableHotKeys
			// 
			this.chkEnableHotKeys.Location = new System.Drawing.Point(8, 16);
			this.chkEnableHotKeys.Name = "chkEnableHotKeys";
			this.chkEnableHotKeys.Size = new System.Drawing.Size(344, 24);
			this.chkEnableHotKeys.TabIndex = 0;
			this.chkEnableHotKeys.Text = "Enable call translation using Hot Keys bellow ";
			this.chkEnableHotKeys.CheckedChanged += new System.EventHandler(this.chkEnableHotKeys_CheckedChanged);
			// 
			// rbMouse
			// 
			this.rbMouse.Checked = true;
			this.rbMouse.Location = new System.Drawing.Point(32, 42);
			this.rbMouse.Name = "rbMouse";
			this.rbMouse.Size = new System.Drawing.Size(104, 16);
			this.rbMouse.TabIndex = 1;
			this.rbMouse.TabStop = true;
			this.rbMouse.Text = "Mouse";
			this.rbMouse.CheckedChanged += new System.EventHandler(this.rbMK_CheckedChanged);
			// 
			// chkAutoSel
			// 
			this.chkAutoSel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkAutoSel.Location = new System.Drawing.Point(8, 112);
			this.chkAutoSel.Name = "chkAutoSel";
			this.chkAutoSel.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.chkAutoSel.Size = new System.Drawing.Size(352, 16);
			this.chkAutoSel.TabIndex = 9;
			this.chkAutoSel.Text = "Enable Auto Select for entered card";
			this.chkAutoSel.CheckedChanged += new System.EventHandler(this.Field_Changed);
			// 
			// chkAutoCompl
			// 
			this.chkAutoCompl.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkAutoCompl.Location = new System.Drawing.Point(8, 88);
			this.chkAutoCompl.Name = "chkAutoCompl";
			this.chkAutoCompl.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.chkAutoCompl.Size = new System.Drawing.Size(352, 16);
			this.chkAutoCompl.TabIndex = 8;
			this.chkAutoCompl.Text = "Enable Auto Completion for search card ";
			this.chkAutoCompl.CheckedChanged += new System.EventHandler(this.Field_Changed);
			// 
			// lblCards
			// 
			this.lblCards.Location = new System.Drawing.Point(288, 36);
			this.lblCards.Name = "lblCards";
			this.lblCards.Size = new System.Drawing.Size(72, 16);
			this.lblCards.TabIndex = 5;
			this.lblCards.Text = "Cards";
			// 
			// lblPoints
			// 
			this.lblPoints.Location = new System.Drawing.Point(288, 12);
			this.lblPoints.Name = "lblPoints";
			this.lblPoints.Size = new System.Drawing.Size(72, 16);
			this.lblPoints.TabIndex = 2;
			this.lblPoints.Text = "Points";
			// 
			// numPView
			// 
			this.numPView.Location = new System.Drawing.Point(208, 8);
			this.numPView.Name = "numPView";
			this.numPView.Size = new System.Drawing.Size(72, 20);
			this.numPView.TabIndex = 1;
			this.numPView.Value = new System.Decimal(new int[] {
            2,
            0,
            0,
            0});
			this.numPView.ValueChanged += new System.EventHandler(this.Field_Changed);
			// 
			// lblHistoryLength
			// 
			this.lblHistoryLength.Location = new System.Drawing.Point(8, 32);
			this.lblHistoryLength.Name = "lblHistoryLength";
			this.lblHistoryLength.Size = new System.Drawing.Size(192, 20);
			this.lblHistoryLength.TabIndex = 3;
			this.lblHistoryLength.Text = "History Length:";
			this.lblHistoryLength.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// chkPenaltyView
			// 
			this.chkPenaltyView.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkPenaltyView.Location = new System.Drawing.Point(8, 12);
			this.chkPenaltyView.Name = "chkPenaltyView";
			this.chkPenaltyView.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.chkPenaltyView.Size = new System.Drawing.Size(200, 16);
			this.chkPenaltyView.TabIndex = 0;
			this.chkPenaltyView.Text = "Enable Penalty for each View";
			this.chkPenaltyView.CheckedChanged += new System.EventHandler(this.chkPenaltyView_CheckedChanged);
			// 
			// numHLength
			// 
			this.numHLength.Location = new System.Drawing.Point(208, 32);
			this.numHLength.Name = "numHLength";
			this.numHLength.Size = new System.Drawing.Size(72, 20);
			this.numHLength.TabIndex = 4;
			this.numHLength.Value = new System.Decimal(new int[] {
            20,
            0,
            0,
            0});
			this.numHLength.ValueChanged += new System.EventHandler(this.Field_Changed);
			// 
			// tbpFonts
			// 
			this.tbpFonts.Controls.Add(this.btnTranscriptionsFont);
			this.tbpFonts.Controls.Add(this.txtTranscriptionsFont);
			this.tbpFonts.Controls.Add(this.lblTranscriptionsFont);
			this.tbpFonts.Controls.Add(this.btnTranslsFont);
			this.tbpFonts.Controls.Add(this.txtTranlsFont);
			this.tbpFonts.Controls.Add(this.lblTranlsFont);
			this.tbpFonts.Controls.Add(this.btnCardsFont);
			this.tbpFonts.Controls.Add(this.txtCardsFont);
			this.tbpFonts.Controls.Add(this.lblCardsFont);
			this.tbpFonts.Controls.Add(this.rbUseUFonts);
			this.tbpFonts.Controls.Add(this.rbUseVFonts);
			this.tbpFonts.Location = new System.Drawing.Point(4, 22);
			this.tbpFonts.Name = "tbpFonts";
			this.tbpFonts.Size = new System.Drawing.Size(376, 332);
			this.tbpFonts.TabIndex = 1;
			this.tbpFonts.Text = "Fonts";
			// 
			// btnTranscriptionsFont
			// 
			this.btnTranscriptionsFont.Enabled = false;
			this.btnTranscriptionsFont.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnTranscriptionsFont.Location = new System.Drawing.Point(344, 72);
			this.btnTranscriptionsFont.Name = "btnTranscriptionsFont";
			this.btnTranscriptionsFont.Size = new System.Drawing.Size(24, 32);
			this.btnTranscriptionsFont.TabIndex = 4;
			this.btnTranscriptionsFont.Text = "...";
			this.btnTranscriptionsFont.Click += new System.EventHandler(this.btnTranscriptionsFont_Click);
			// 
			// txtTranscriptionsFont
			// 
			this.txtTranscriptionsFont.AutoSize = false;
			this.txtTranscriptionsFont.Enabled = false;
			this.txtTranscriptionsFont.Location = new System.Drawing.Point(24, 72);
			this.txtTranscriptionsFont.Name = "txtTranscriptionsFont";
			this.txtTranscriptionsFont.ReadOnly = true;
			this.txtTranscriptionsFont.Size = new System.Drawing.Size(318, 32);
			this.txtTranscriptionsFont.TabIndex = 3;
			this.txtTranscriptionsFont.Text = "";
			// 
			// lblTranscriptionsFont
			// 
			this.lblTranscriptionsFont.Enabled = false;
			this.lblTranscriptionsFont.Location = new System.Drawing.Point(24, 56);
			this.lblTranscriptionsFont.Name = "lblTranscriptionsFont";
			this.lblTranscriptionsFont.Size = new System.Drawing.Size(320, 16);
			this.lblTranscriptionsFont.TabIndex = 2;
			this.lblTranscriptionsFont.Text = "Transcription Font";
			// 
			// btnTranslsFont
			// 
			this.btnTranslsFont.Enabled = false;
			this.btnTranslsFont.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnTranslsFont.Location = new System.Drawing.Point(344, 192);
			this.btnTranslsFont.Name = "btnTranslsFont";
			this.btnTranslsFont.Size = new System.Drawing.Size(24, 40);
			this.btnTranslsFont.TabIndex = 10;
			this.btnTranslsFont.Text = "...";
			this.btnTranslsFont.Click += new System.EventHandler(this.btnTranslsFont_Click);
			// 
			// txtTranlsFont
			// 
			this.txtTranlsFont.AutoSize = false;
			this.txtTranlsFont.Enabled = false;
			this.txtTranlsFont.Location = new System.Drawing.Point(24, 192);
			this.txtTranlsFont.Name = "txtTranlsFont";
			this.txtTranlsFont.ReadOnly = true;
			this.txtTranlsFont.Size = new System.Drawing.Size(318, 40);
			this.txtTranlsFont.TabIndex = 9;
			this.txtTranlsFont.Text = "";
			// 
			// lblTranlsFont
			// 
			this.lblTranlsFont.Enabled = false;
			this.lblTranlsFont.Location = new System.Drawing.Point(24, 176);
			this.lblTranlsFont.Name = "lblTranlsFont";
			this.lblTranlsFont.Size = new System.Drawing.Size(320, 16);
			this.lblTranlsFont.TabIndex = 8;
			this.lblTranlsFont.Text = "Translations Font";
			// 
			// btnCardsFont
			// 
			this.btnCardsFont.Enabled = false;
			this.btnCardsFont.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnCardsFont.Location = new System.Drawing.Point(344, 128);
			this.btnCardsFont.Name = "btnCardsFont";
			this.btnCardsFont.Size = new System.Drawing.Size(24, 40);
			this.btnCardsFont.TabIndex = 7;
			this.btnCardsFont.Text = "...";
			this.btnCardsFont.Click += new System.EventHandler(this.btnCardsFont_Click);
			// 
			// txtCardsFont
			// 
			this.txtCardsFont.AutoSize = false;
			this.txtCardsFont.Enabled = false;
			this.txtCardsFont.Location = new System.Drawing.Point(24, 128);
			this.txtCardsFont.Name = "txtCardsFont";
			this.txtCardsFont.ReadOnly = true;
			this.txtCardsFont.Size = new System.Drawing.Size(318, 40);
			this.txtCardsFont.TabIndex = 6;
			this.txtCardsFont.Text = "";
			// 
			// lblCardsFont
			// 
			this.lblCardsFont.Enabled = false;
			this.lblCardsFont.Location = new System.Drawing.Point(24, 112);
			this.lblCardsFont.Name = "lblCardsFont";
			this.lblCardsFont.Size = new System.Drawing.Size(312, 16);
			this.lblCardsFont.TabIndex = 5;
			this.lblCardsFont.Text = "Cards Font";
			// 
			// rbUseUFonts
			// 
			this.rbUseUFonts.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbUseUFonts.Location = new System.Drawing.Point(8, 32);
			this.rbUseUFonts.Name = "rbUseUFonts";
			this.rbUseUFonts.Size = new System.Drawing.Size(328, 16);
			this.rbUseUFonts.TabIndex = 1;
			this.rbUseUFonts.Text = "Use User\'s Fonts";
			// 
			// rbUseVFonts
			// 
			this.rbUseVFonts.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbUseVFonts.Location = new System.Drawing.Point(8, 8);
			this.rbUseVFonts.Name = "rbUseVFonts";
			this.rbUseVFonts.Size = new System.Drawing.Size(328, 16);
			this.rbUseVFonts.TabIndex = 0;
			this.rbUseVFonts.Text = "Use Vocabulary Fonts";
			this.rbUseVFonts.CheckedChanged += new System.EventHandler(this.rbUseVFonts_CheckedChanged);
			// 
			// frmOptions
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(384, 358);
			this.Controls.Add(this.tbGeneral);
			this.Name = "frmOptions";
			this.ShowInTaskbar = false;
			this.Text = "frmOptions";
			this.tbGeneral.ResumeLayout(false);
			this.tbpSettings.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numDistance)).EndInit();
			this.gbHotKeys.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numPView)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numHLength)).EndInit();
			this.tbpFonts.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#region OnLoad
		/// <summary>
		/// base.OnLoad raises the Load event first, so Load subscribers see the designer values
		/// before LoadOptions replaces them.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
			LoadOptions();
		}
		#endregion

		#region LoadOptions
		/// <summary>
		/// Setting controls fires Field_Changed, which would switch Apply on. The current Apply
		/// state is therefore saved here and restored at the end, so loading alone never marks the
		/// page as changed.
		/// </summary>
		private void LoadOptions()
		{
			bool tmp = this.m_btnApply.Enabled;

			// Picks the first item as a starting choice. If the stored MouseKeys part is not found
			// later, FindString returns -1 and that clears the selection.
			if( this.cmbMFKeys.Items.Count > 0 )
				this.cmbMFKeys.SelectedIndex = 0;

			if( this.cmbMButtons.Items.Count > 0 )
				this.cmbMButtons.SelectedIndex = 0;

			// Only the exact string "Yes", or a missing key, selects vocabulary fonts. Any other
			// value selects user fonts.
			if(m_Config.GetSettingValue(m_Addin, "UseVocabularyFonts", "Yes") == "Yes")
				this.rbUseVFonts.Checked = true;
			else
				this.rbUseUFonts.Checked = true;
		
			// When user fonts are chosen, rbUseVFonts stays unchecked, so its CheckedChanged
			// handler never runs. These rows therefore have to be enabled by hand.
			if(this.rbUseUFonts.Checked)
			{
				this.lblTranscriptionsFont.Enabled	= true;
				this.txtTranscriptionsFont.Enabled	= true;
				this.btnTranscriptionsFont.Enabled	= true;
				this.lblCardsFont.Enabled			= true;
				this.txtCardsFont.Enabled			= true;
				this.btnCardsFont.Enabled			= true;
				this.lblTranlsFont.Enabled			= true;
				this.txtTranlsFont.Enabled			= true;
				this.btnTranslsFont.Enabled			= true;
			}

			// A missing key falls back to the text box's current font. Commas in the size are
			// turned into dots before the en-US parse, so "10,5" reads as 10.5. The style is the
			// integer value of the FontStyle flags, for example "Arial", "12", "1" gives Arial 12
			// Bold. Any exception leaves the previous font unchanged.
			try 
			{	this.txtCardsFont.Font	= new Font(  
					m_Config.GetSettingValue(m_Addin, "CardsFontFamily", this.txtCardsFont.Font.Name),	
					float.Parse(m_Config.GetSettingValue(
						m_Addin, "CardsFontSize", this.txtCardsFont.Font.Size.ToString(
						new CultureInfo("en-US"))).Replace(',', '.'),new CultureInfo("en-US")),
					(FontStyle)Convert.ToInt32( 
					m_Config.GetSettingValue(m_Addin, "CardsFontStyle", ((int)this.txtCardsFont.Font.Style).ToString()))); 
			}
			catch 
			{   }

			// Shows the font as name, style, size and unit, for example "Arial; Bold; 12 Point".
			// The size here uses the current culture, unlike the stored value.
			this.txtCardsFont.Text	= this.txtCardsFont.Font.Name+"; "+this.txtCardsFont.Font.Style.ToString()+"; "+this.txtCardsFont.Font.Size.ToString()+" "+this.txtCardsFont.Font.Unit.ToString();			
			
			try 
			{   this.txtTranlsFont.Font = new Font(  
					m_Config.GetSettingValue(m_Addin, "TranslationsFontFamily", this.txtTranlsFont.Font.Name),	
					float.Parse(m_Config.GetSettingValue(
					m_Addin, "TranslationsFontSize", this.txtTranlsFont.Font.Size.ToString(
					new CultureInfo("en-US"))).Replace(',','.'),new CultureInfo("en-US")),
					(FontStyle)Convert.ToInt32( 
					m_Config.GetSettingValue(m_Addin, "TranslationsFontStyle", ((int)this.txtTranlsFont.Font.Style).ToString()))); 
			}
			catch 
			{   }
			
			this.txtTranlsFont.Text	= this.txtTranlsFont.Font.Name+"; "+this.txtTranlsFont.Font.Style.ToString()+"; "+this.txtTranlsFont.Font.Size.ToString()+" "+this.txtTranlsFont.Font.Unit.ToString();
			
			try 
			{   this.txtTranscriptionsFont.Font = new Font(  
					m_Config.GetSettingValue(m_Addin, "TranscriptionsFontFamily", this.txtTranscriptionsFont.Font.Name),	
					float.Parse(m_Config.GetSettingValue(
					m_Addin, "TranscriptionsFontSize", this.txtTranscriptionsFont.Font.Size.ToString(
					new CultureInfo("en-US"))).Replace(',','.'),new CultureInfo("en-US")),
					(FontStyle)Convert.ToInt32( 
					m_Config.GetSettingValue(m_Addin, "TranscriptionsFontStyle", ((int)this.txtTranscriptionsFont.Font.Style).ToString()))); 
			}
			catch 
			{   }

			this.txtTranscriptionsFont.Text	= this.txtTranscriptionsFont.Font.Name+"; "+this.txtTranscriptionsFont.Font.Style.ToString()+"; "+this.txtTranscriptionsFont.Font.Size.ToString()+" "+this.txtTranscriptionsFont.Font.Unit.ToString();

			// A missing key means "No", and only "Yes" turns the check box on.
			if(m_Config.GetSettingValue(m_Addin, "EnablePenaltyView", "No") == "Yes")
				this.chkPenaltyView.Checked = true;
			else
				this.chkPenaltyView.Checked = false;
			// Convert.ToDecimal parses with the current culture. A value outside numPView's range
			// makes the assignment throw ArgumentOutOfRangeException.
			this.numPView.Value = Convert.ToDecimal(m_Config.GetSettingValue(m_Addin, "PenaltyView", "2"));
			// Called directly because setting Checked to the value it already has raises no
			// CheckedChanged. Without this call, numPView and lblPoints could stay out of step
			// with the check box.
			this.chkPenaltyView_CheckedChanged(null, null);

			this.numHLength.Value = Convert.ToDecimal(m_Config.GetSettingValue(m_Addin, "HistoryLength", "20"));

			// Set distance
			this.numDistance.Value = decimal.Parse(m_Config.GetSettingValue(m_Addin, "EditDistance", "0.33"), new CultureInfo("en-US"));

			// AutoCompletion and AutoSelection below both default to "Yes".
			if(m_Config.GetSettingValue(m_Addin, "AutoCompletion", "Yes") == "Yes")
				this.chkAutoCompl.Checked = true;
			else
				this.chkAutoCompl.Checked = false;

			if(m_Config.GetSettingValue(m_Addin, "AutoSelection", "Yes") == "Yes")
				this.chkAutoSel.Checked = true;
			else
				this.chkAutoSel.Checked = false;

            if (m_Config.GetSettingValue(m_Addin, "EnableHotKeys", "No") == "Yes")
				this.chkEnableHotKeys.Checked = true;
			else
				this.chkEnableHotKeys.Checked = false;

			// A value that is neither "Mouse" nor "Keyboard" leaves the designer's default,
			// rbMouse checked.
			if(m_Config.GetSettingValue(m_Addin, "HotKeysDevice", "Mouse") == "Mouse")
				this.rbMouse.Checked = true;
			else
			{
				if(m_Config.GetSettingValue(m_Addin, "HotKeysDevice", "Mouse") == "Keyboard")
					this.rbKeyboard.Checked = true;
			}

			string[] sArr;
			// Splits the stored value into a modifier and a button, for example "Shift+Left
			// Button" becomes ["Shift", "Left Button"]. A value with no '+' has no second element,
			// so sArr[1] throws IndexOutOfRangeException.
			sArr = m_Config.GetSettingValue(m_Addin, "MouseKeys", "Shift+Left Button").Split(new char[]{'+'});
			// FindString matches the start of an item's text without regard to case.
			this.cmbMFKeys.SelectedIndex = this.cmbMFKeys.FindString(sArr[0]);
			this.cmbMButtons.SelectedIndex = this.cmbMButtons.FindString(sArr[1]);
			
			// Stored as the same text that txtKHKeys_KeyDown builds, for example "Ctrl+Shift+A".
			this.txtKHKeys.Text = m_Config.GetSettingValue(m_Addin, "KeyboardKeys", "Ctrl+Shift+A");

			// Syncs the hot key controls directly, for the same reason as the penalty check box
			// above.
			this.chkEnableHotKeys_CheckedChanged(null, null);

			this.m_btnApply.Enabled = tmp;
			
			// From here on, closing the parent saves the controls' values.
			this.isLoaded = true;
		}
		#endregion

		#region SaveOptions
		/// <summary>
		/// Writes each setting in the format LoadOptions reads and then sends one OPTIONS_CHANGED
		/// message. It returns true whether or not anything was written.
		/// </summary>
		private bool SaveOptions()
		{
			if(isLoaded)
			{
				if(this.rbUseVFonts.Checked)
					m_Config.SetSettingValue(this.m_Addin, "UseVocabularyFonts", "Yes");
				else
					m_Config.SetSettingValue(this.m_Addin, "UseVocabularyFonts", "No");

				// The three fonts are stored even when vocabulary fonts are selected. The size
				// uses en-US formatting to match the en-US parse in LoadOptions.
				m_Config.SetSettingValue(m_Addin, "CardsFontFamily", txtCardsFont.Font.Name);
				m_Config.SetSettingValue(m_Addin, "CardsFontSize", txtCardsFont.Font.Size.ToString(new CultureInfo("en-US")));
				m_Config.SetSettingValue(m_Addin, "CardsFontStyle", ((int)txtCardsFont.Font.Style).ToString());
				m_Config.SetSettingValue(m_Addin, "TranslationsFontFamily", txtTranlsFont.Font.Name);
				m_Config.SetSettingValue(m_Addin, "TranslationsFontSize", txtTranlsFont.Font.Size.ToString(new CultureInfo("en-US")));
				m_Config.SetSettingValue(m_Addin, "TranslationsFontStyle", ((int)txtTranlsFont.Font.Style).ToString());
				m_Config.SetSettingValue(m_Addin, "TranscriptionsFontFamily", txtTranscriptionsFont.Font.Name);
				m_Config.SetSettingValue(m_Addin, "TranscriptionsFontSize", txtTranscriptionsFont.Font.Size.ToString(new CultureInfo("en-US")));
				m_Config.SetSettingValue(m_Addin, "TranscriptionsFontStyle", ((int)txtTranscriptionsFont.Font.Style).ToString());

				if(this.chkPenaltyView.Checked)
					m_Config.SetSettingValue(this.m_Addin, "EnablePenaltyView", "Yes");
				else
					m_Config.SetSettingValue(this.m_Addin, "EnablePenaltyView", "No");

				m_Config.SetSettingValue(this.m_Addin, "PenaltyView", this.numPView.Value.ToString());
				m_Config.SetSettingValue(this.m_Addin, "HistoryLength", this.numHLength.Value.ToString());
				// Uses en-US formatting so that decimal.Parse in LoadOptions reads it back, for
				// example "0.33".
				m_Config.SetSettingValue(this.m_Addin, "EditDistance", this.numDistance.Value.ToString(new CultureInfo("en-US")));

				if(this.chkAutoCompl.Checked)
					m_Config.SetSettingValue(this.m_Addin, "AutoCompletion", "Yes");
				else
					m_Config.SetSettingValue(this.m_Addin, "AutoCompletion", "No");

				if(this.chkAutoSel.Checked)
					m_Config.SetSettingValue(this.m_Addin, "AutoSelection", "Yes");
				else
					m_Config.SetSettingValue(this.m_Addin, "AutoSelection", "No");

                if (this.chkEnableHotKeys.Checked)
					m_Config.SetSettingValue(this.m_Addin, "EnableHotKeys", "Yes");
				else
					m_Config.SetSettingValue(this.m_Addin, "EnableHotKeys", "No");
				
				// Any state other than rbMouse checked is saved as "Keyboard".
				if(this.rbMouse.Checked)
					m_Config.SetSettingValue(m_Addin, "HotKeysDevice", "Mouse");
				else
					m_Config.SetSettingValue(m_Addin, "HotKeysDevice", "Keyboard");

				// Rebuilds the "modifier+button" form that LoadOptions splits on '+'.
				m_Config.SetSettingValue(m_Addin, "MouseKeys", this.cmbMFKeys.Text+"+"+this.cmbMButtons.Text);
				m_Config.SetSettingValue(m_Addin, "KeyboardKeys", this.txtKHKeys.Text);

				// Send a message about options changes
				m_Addin.ProcessMessage(new AddinMessage("OPTIONS_CHANGED"));				
			}
			return true;
		}
		#endregion

		#region Form Events
		/// <summary>
		/// This form lives inside a parent form, and the parent's closing drives the save.
		/// ParentForm must be non-null whenever the parent changes, and each call adds another pair
		/// of handlers.
		/// </summary>
		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged (e);

			this.ParentForm.Closing += new System.ComponentModel.CancelEventHandler(this.ParentForm_Closing);
			this.ParentForm.Closed	+= new EventHandler(this.ParentForm_Closed);
		}

		/// <summary>
		/// Cancel discards the changes. Any other result saves, including None when the window is
		/// simply closed.
		/// </summary>
		private void ParentForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{		
			if(this.ParentForm.DialogResult != DialogResult.Cancel)
				SaveOptions();
		}

		/// <summary>
		/// Removes both handlers. A new delegate built from the same target and method is equal to
		/// the subscribed one, so the removal matches.
		/// </summary>
		private void ParentForm_Closed(object sender, EventArgs e)
		{
			this.ParentForm.Closing	-= new System.ComponentModel.CancelEventHandler(this.ParentForm_Closing);
			this.ParentForm.Closed	-= new EventHandler(this.ParentForm_Closed);
		}
		#endregion

		#region Necessary Evants
		/// <summary>
		/// Shared by most value controls, so any edit makes Apply available.
		/// </summary>
		private void Field_Changed(object sender, EventArgs e)
		{		
			this.m_btnApply.Enabled = true;
		}

		/// <summary>
		/// A new font is applied only when the dialog returns OK, but Apply is enabled even after a
		/// cancel.
		/// </summary>
		private void btnCardsFont_Click(object sender, EventArgs e)
		{
			FontDialog FontDlg = new FontDialog();
			FontDlg.Font	= this.txtCardsFont.Font;
			if(FontDlg.ShowDialog() == DialogResult.OK)
			{
				this.txtCardsFont.Font	= FontDlg.Font;
				this.txtCardsFont.Text	= this.txtCardsFont.Font.Name+"; "+this.txtCardsFont.Font.Style.ToString()+"; "+this.txtCardsFont.Font.Size.ToString()+" "+this.txtCardsFont.Font.Unit.ToString();
			}

			this.m_btnApply.Enabled = true;
		}

		private void btnTranslsFont_Click(object sender, EventArgs e)
		{
			FontDialog FontDlg = new FontDialog();
			FontDlg.Font	= this.txtTranlsFont.Font;
			if(FontDlg.ShowDialog() == DialogResult.OK)
			{
				this.txtTranlsFont.Font	= FontDlg.Font;
				this.txtTranlsFont.Text	= this.txtTranlsFont.Font.Name+"; "+this.txtTranlsFont.Font.Style.ToString()+"; "+this.txtTranlsFont.Font.Size.ToString()+" "+this.txtTranlsFont.Font.Unit.ToString();
			}

			this.m_btnApply.Enabled = true;
		}

		/// <summary>
		/// Runs on both checking and unchecking. Choosing user fonts unchecks this button, which is
		/// in the same container, and so reaches the else branch.
		/// </summary>
		private void rbUseVFonts_CheckedChanged(object sender, System.EventArgs e)
		{
			if(this.rbUseVFonts.Checked)
			{
				this.lblTranscriptionsFont.Enabled	= false;
				this.txtTranscriptionsFont.Enabled	= false;
				this.btnTranscriptionsFont.Enabled	= false;
				this.lblCardsFont.Enabled			= false;
				this.txtCardsFont.Enabled			= false;
				this.btnCardsFont.Enabled			= false;
				this.lblTranlsFont.Enabled			= false;
				this.txtTranlsFont.Enabled			= false;
				this.btnTranslsFont.Enabled			= false;
			}
			else
			{
				this.lblTranscriptionsFont.Enabled	= true;
				this.txtTranscriptionsFont.Enabled	= true;
				this.btnTranscriptionsFont.Enabled	= true;
				this.lblCardsFont.Enabled			= true;
				this.txtCardsFont.Enabled			= true;
				this.btnCardsFont.Enabled			= true;
				this.lblTranlsFont.Enabled			= true;
				this.txtTranlsFont.Enabled			= true;
				this.btnTranslsFont.Enabled			= true;
			}
			this.m_btnApply.Enabled = true;
		}

		private void btnTranscriptionsFont_Click(object sender, EventArgs e)
		{
			FontDialog FontDlg = new FontDialog();
			FontDlg.Font	= this.txtTranscriptionsFont.Font;
			if(FontDlg.ShowDialog() == DialogResult.OK)
			{
				this.txtTranscriptionsFont.Font	= FontDlg.Font;
				this.txtTranscriptionsFont.Text	= this.txtTranscriptionsFont.Font.Name+"; "+this.txtTranscriptionsFont.Font.Style.ToString()+"; "+this.txtTranscriptionsFont.Font.Size.ToString()+" "+this.txtTranscriptionsFont.Font.Unit.ToString();
			}

			this.m_btnApply.Enabled = true;
		}

		/// <summary>
		/// Only toggles the dependent controls. Apply is enabled by the Field_Changed handler that
		/// the constructor adds.
		/// </summary>
		private void chkPenaltyView_CheckedChanged(object sender, System.EventArgs e)
		{
			if(this.chkPenaltyView.Checked)
			{
				this.numPView.Enabled	= true;
				this.lblPoints.Enabled	= true;
			}
			else
			{
				this.numPView.Enabled	= false;
				this.lblPoints.Enabled	= false;
			}
		}

		/// <summary>
		/// When hot keys are on, rbMK_CheckedChanged decides which of the mouse and keyboard
		/// controls to enable. When they are off, all of them are disabled.
		/// </summary>
		private void chkEnableHotKeys_CheckedChanged(object sender, System.EventArgs e)
		{
			if(this.chkEnableHotKeys.Checked)
			{
				this.rbMouse.Enabled	= true;
				this.rbKeyboard.Enabled	= true;
				this.rbMK_CheckedChanged(null, null);
			}
			else
			{
				this.rbMouse.Enabled		= false;
				this.cmbMFKeys.Enabled		= false;
				this.lblM.Enabled			= false;
				this.cmbMButtons.Enabled	= false;
				this.rbKeyboard.Enabled		= false;

				this.txtKHKeys.Enabled		= false;
				// The Control colour makes the read-only box look disabled, since the designer
				// gave it the Window colour.
				this.txtKHKeys.BackColor	= System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Control); 
			}
		}

		/// <summary>
		/// Shared by both radio buttons. The last branch covers neither being checked.
		/// </summary>
		private void rbMK_CheckedChanged(object sender, System.EventArgs e)
		{
			if(this.rbMouse.Checked)
			{
				this.cmbMFKeys.Enabled		= true;
				this.lblM.Enabled			= true;
				this.cmbMButtons.Enabled	= true;
	
				this.txtKHKeys.Enabled		= false;
				this.txtKHKeys.BackColor	= System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Control); 
			}
			else
			{
				if(this.rbKeyboard.Checked)
				{
					this.txtKHKeys.Enabled		= true;
					this.txtKHKeys.BackColor	= System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Window);

					this.cmbMFKeys.Enabled		= false;
					this.lblM.Enabled			= false;
					this.cmbMButtons.Enabled	= false;
				}
				else
				{
					this.cmbMFKeys.Enabled		= false;
					this.lblM.Enabled			= false;
					this.cmbMButtons.Enabled	= false;
		
					this.txtKHKeys.Enabled		= false;
					this.txtKHKeys.BackColor	= System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Control); 
				}
			}
		}

		/// <summary>
		/// Records the pressed combination as text, with modifiers first in the order Ctrl, Alt,
		/// Shift. For example, A with Ctrl and Shift held gives "Ctrl+Shift+A", and Ctrl alone
		/// gives "Ctrl". Each change to Text raises TextChanged, which enables Apply.
		/// </summary>
		private void txtKHKeys_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			this.txtKHKeys.Text = String.Empty;

			if(e.Control)
				this.txtKHKeys.Text = "Ctrl";
			if(e.Alt)
			{
				if(this.txtKHKeys.Text.Length > 0)
					this.txtKHKeys.Text += "+";
				this.txtKHKeys.Text += "Alt";
			}
			if(e.Shift)
			{
				if(this.txtKHKeys.Text.Length > 0)
					this.txtKHKeys.Text += "+";
				this.txtKHKeys.Text += "Shift";
			}
			
			// Keys.Menu is the key code of Alt. A modifier key pressed on its own adds no key
			// name.
			if(e.KeyCode != Keys.ControlKey && e.KeyCode != Keys.Menu && e.KeyCode != Keys.ShiftKey)
			{
				if(this.txtKHKeys.Text.Length > 0)
					this.txtKHKeys.Text += "+";
				this.txtKHKeys.Text += e.KeyCode.ToString();
			}

			// Selecting everything makes the next key press visibly replace the whole combination.
			this.txtKHKeys.SelectAll();
		}
		#endregion
	}
}
