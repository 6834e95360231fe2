/*
 * Shows and stores the puzzle add-in's settings. When the page loads, each setting is read from
 * the host configuration by key, with a default, and applied to the controls; then the enabled
 * state that event handlers would not set is fixed by hand, the Apply button's earlier state is
 * restored, and isLoaded is set. After that, the change handlers keep dependent fields enabled or
 * disabled and switch on the host's Apply button. When the parent form closes with any result but
 * Cancel, SaveOptions writes the control values back as strings under the same keys. Font settings
 * are stored as family, an en-US size and an integer style.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using RennoTra.AddinInterface;

namespace RennoTra.Puzzle
{
	/// <summary>
	/// Options page hosted inside a parent dialog. It loads its values from the host configuration
	/// when shown and writes them back when the parent closes without Cancel. The host's Apply
	/// button is enabled on any edit.
	/// </summary>
	public class frmOptions : System.Windows.Forms.Form
	{
		/// <summary>
		/// The host's Apply button, passed in through the constructor. Every change handler sets it
		/// to enabled, and LoadOptions puts back whatever state it had before loading.
		/// </summary>
		private System.Windows.Forms.Button m_btnApply;
		#region " Private Data Members "

		/// <summary>
		/// The host configuration that every read and write on this page goes through.
		/// </summary>
		private RennoTra.AddinInterface.Configuration m_Config;
		/// <summary>
		/// Passed as the first argument to every GetSettingValue and SetSettingValue call on this
		/// page, so all keys here are read and written under it.
		/// </summary>
		private IAddin m_Addin;

		#endregion

		#region Designer 
        private System.Windows.Forms.TabControl tbGeneral;
        private System.Windows.Forms.TabPage tbpTSettings;
        private System.Windows.Forms.NumericUpDown numTrainCards;
        private System.Windows.Forms.Label lblTrainCards;
        private System.Windows.Forms.GroupBox gbTips;
        private System.Windows.Forms.CheckBox chkShowFirstLetter;
        private System.Windows.Forms.Label lblLetterPercent;
        private System.Windows.Forms.NumericUpDown numPercentLetters;
        private System.Windows.Forms.CheckBox chkShowPercentLetters;
        private System.Windows.Forms.TabPage tbpFonts;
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
        private System.Windows.Forms.GroupBox gbTestingMode;
        private System.Windows.Forms.Label lblPenaltyHangman;
        private System.Windows.Forms.Label lblBonusHangman;
        private System.Windows.Forms.Label lblPenaltyPuzzle;
        private System.Windows.Forms.Label lblBonusPuzzle;
        private System.Windows.Forms.RadioButton rbHangman;
        private System.Windows.Forms.RadioButton rbPuzzle;
        private System.Windows.Forms.NumericUpDown numPenaltyHangman;
        private System.Windows.Forms.NumericUpDown numPenaltyPuzzle;
        private System.Windows.Forms.NumericUpDown numBonusPuzzle;
        private System.Windows.Forms.NumericUpDown numBonusHangman;
        private System.Windows.Forms.NumericUpDown numNumberOfAttempts;
        private System.Windows.Forms.Label lblNumberOfAttempts;
        private System.Windows.Forms.CheckBox chkShowTips;
        /// <summary>
        /// The "Points" captions next to the Hangman bonus and penalty inputs; they are enabled and
        /// disabled together with those inputs.
        /// </summary>
        private System.Windows.Forms.Label lblPH2;
        private System.Windows.Forms.Label lblPH1;
        /// <summary>
        /// The "Points" captions next to the Puzzle bonus and penalty inputs; they follow the
        /// Puzzle radio button's state.
        /// </summary>
        private System.Windows.Forms.Label lblPP2;
        private System.Windows.Forms.Label lblPP1;
        private System.Windows.Forms.CheckBox chkRunExercise;
		/// <summary>
		/// Set only at the end of LoadOptions. It keeps SaveOptions from writing designer defaults
		/// over stored settings when this page was never loaded.
		/// </summary>
		private bool isLoaded = false;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#endregion

		#region " Constructors "

		/// <summary>
		/// ApplyButton must be a Button, or the cast throws. Config and addin are taken from
		/// AddinManager once, at construction.
		/// </summary>
		public frmOptions(object ApplyButton)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			//
			// Init
			//
			m_Config = RennoTra.AddinInterface.AddinManager.MainInstance.Config;
			// Read once here, so the same value is used for every settings key for the life of
			// this page.
			m_Addin = RennoTra.AddinInterface.AddinManager.AddinInstance;
			m_btnApply = (System.Windows.Forms.Button) ApplyButton;
			
		}

		#endregion
		#region " Destructors "

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// InitializeComponent never assigns components, so this branch runs only if
				// something else sets it.
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion
		#region " Methods "

		#region " Designer generated code "

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.tbGeneral = new System.Windows.Forms.TabControl();
            this.tbpTSettings = new System.Windows.Forms.TabPage();
            this.numTrainCards = new System.Windows.Forms.NumericUpDown();
            this.lblTrainCards = new System.Windows.Forms.Label();
            this.gbTips = new System.Windows.Forms.GroupBox();
            this.chkShowTips = new System.Windows.Forms.CheckBox();
            this.chkShowFirstLetter = new System.Windows.Forms.CheckBox();
            this.lblLetterPercent = new System.Windows.Forms.Label();
            this.numPercentLetters = new System.Windows.Forms.NumericUpDown();
            this.chkShowPercentLetters = new System.Windows.Forms.CheckBox();
            this.gbTestingMode = new System.Windows.Forms.GroupBox();
            this.lblPH2 = new System.Windows.Forms.Label();
            this.lblPH1 = new System.Windows.Forms.Label();
            this.lblPP2 = new System.Windows.Forms.Label();
            this.lblPP1 = new System.Windows.Forms.Label();
            this.numNumberOfAttempts = new System.Windows.Forms.NumericUpDown();
            this.lblNumberOfAttempts = new System.Windows.Forms.Label();
            this.numPenaltyHangman = new System.Windows.Forms.NumericUpDown();
            this.lblPenaltyHangman = new System.Windows.Forms.Label();
            this.numBonusHangman = new System.Windows.Forms.NumericUpDown();
            this.lblBonusHangman = new System.Windows.Forms.Label();
            this.numPenaltyPuzzle = new System.Windows.Forms.NumericUpDown();
            this.lblPenaltyPuzzle = new System.Windows.Forms.Label();
            this.numBonusPuzzle = new System.Windows.Forms.NumericUpDown();
            this.lblBonusPuzzle = new System.Windows.Forms.Label();
            this.rbHangman = new System.Windows.Forms.RadioButton();
            this.rbPuzzle = new System.Windows.Forms.RadioButton();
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
            this.chkRunExercise = new System.Windows.Forms.CheckBox();
            this.tbGeneral.SuspendLayout();
            this.tbpTSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numTrainCards)).BeginInit();
            this.gbTips.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numPercentLetters)).BeginInit();
            this.gbTestingMode.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numNumberOfAttempts)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numPenaltyHangman)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numBonusHangman)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numPenaltyPuzzle)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numBonusPuzzle)).BeginInit();
            this.tbpFonts.SuspendLayout();
            this.SuspendLayout();
            // 
            // tbGeneral
            // 
            this.tbGeneral.Controls.Add(this.tbpTSettings);
            this.tbGeneral.Controls.Add(this.tbpFonts);
            this.tbGeneral.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbGeneral.Location = new System.Drawing.Point(0, 0);
            this.tbGeneral.Name = "tbGeneral";
            this.tbGeneral.SelectedIndex = 0;
            this.tbGeneral.Size = new System.Drawing.Size(384, 358);
            this.tbGeneral.TabIndex = 1;
            // 
            // tbpTSettings
            // 
            this.tbpTSettings.Controls.Add(this.chkRunExercise);
            this.tbpTSettings.Controls.Add(this.numTrainCards);
            this.tbpTSettings.Controls.Add(this.lblTrainCards);
            this.tbpTSettings.Controls.Add(this.gbTips);
            this.tbpTSettings.Controls.Add(this.gbTestingMode);
            this.tbpTSettings.Location = new System.Drawing.Point(4, 22);
            this.tbpTSettings.Name = "tbpTSettings";
            this.tbpTSettings.Size = new System.Drawing.Size(376, 332);
            this.tbpTSettings.TabIndex = 0;
            this.tbpTSettings.Text = "Test Settings";
            // 
            // numTrainCards
            // 
            this.numTrainCards.Location = new System.Drawing.Point(216, 8);
            this.numTrainCards.Name = "numTrainCards";
            this.numTrainCards.Size = new System.Drawing.Size(72, 20);
            this.numTrainCards.TabIndex = 1;
            this.numTrainCards.Value = new decimal(new int[] {
            15,
            0,
            0,
            0});
            this.numTrainCards.ValueChanged += new System.EventHandler(this.Field_Changed);
            // 
            // lblTrainCards
            // 
            this.lblTrainCards.Location = new System.Drawing.Point(16, 8);
            this.lblTrainCards.Name = "lblTrainCards";
            this.lblTrainCards.Size = new System.Drawing.Size(192, 20);
            this.lblTrainCards.TabIndex = 0;
            this.lblTrainCards.Text = "Number of Cards for Training:";
            this.lblTrainCards.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // gbTips
            // 
            this.gbTips.Controls.Add(this.chkShowTips);
            this.gbTips.Controls.Add(this.chkShowFirstLetter);
            this.gbTips.Controls.Add(this.lblLetterPercent);
            this.gbTips.Controls.Add(this.numPercentLetters);
            this.gbTips.Controls.Add(this.chkShowPercentLetters);
            this.gbTips.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.gbTips.Location = new System.Drawing.Point(8, 216);
            this.gbTips.Name = "gbTips";
            this.gbTips.Size = new System.Drawing.Size(360, 88);
            this.gbTips.TabIndex = 3;
            this.gbTips.TabStop = false;
            this.gbTips.Text = "Tips";
            // 
            // chkShowTips
            // 
            this.chkShowTips.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.chkShowTips.Location = new System.Drawing.Point(8, 16);
            this.chkShowTips.Name = "chkShowTips";
            this.chkShowTips.Size = new System.Drawing.Size(344, 16);
            this.chkShowTips.TabIndex = 0;
            this.chkShowTips.Text = "Show Tips for being tested Card";
            this.chkShowTips.CheckedChanged += new System.EventHandler(this.chkShowTips_CheckedChanged);
            // 
            // chkShowFirstLetter
            // 
            this.chkShowFirstLetter.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.chkShowFirstLetter.Location = new System.Drawing.Point(32, 64);
            this.chkShowFirstLetter.Name = "chkShowFirstLetter";
            this.chkShowFirstLetter.Size = new System.Drawing.Size(320, 16);
            this.chkShowFirstLetter.TabIndex = 4;
            this.chkShowFirstLetter.Text = "Show first letter of the card";
            // 
            // lblLetterPercent
            // 
            this.lblLetterPercent.Location = new System.Drawing.Point(224, 36);
            this.lblLetterPercent.Name = "lblLetterPercent";
            this.lblLetterPercent.Size = new System.Drawing.Size(128, 20);
            this.lblLetterPercent.TabIndex = 3;
            this.lblLetterPercent.Text = "% letters of the card";
            this.lblLetterPercent.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // numPercentLetters
            // 
            this.numPercentLetters.Location = new System.Drawing.Point(144, 36);
            this.numPercentLetters.Name = "numPercentLetters";
            this.numPercentLetters.Size = new System.Drawing.Size(72, 20);
            this.numPercentLetters.TabIndex = 2;
            this.numPercentLetters.Value = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.numPercentLetters.ValueChanged += new System.EventHandler(this.Field_Changed);
            // 
            // chkShowPercentLetters
            // 
            this.chkShowPercentLetters.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.chkShowPercentLetters.Location = new System.Drawing.Point(32, 40);
            this.chkShowPercentLetters.Name = "chkShowPercentLetters";
            this.chkShowPercentLetters.Size = new System.Drawing.Size(104, 16);
            this.chkShowPercentLetters.TabIndex = 1;
            this.chkShowPercentLetters.Text = "Show ";
            this.chkShowPercentLetters.CheckedChanged += new System.EventHandler(this.chkShowPercentLetters_CheckedChanged);
            // 
            // gbTestingMode
            // 
            this.gbTestingMode.Controls.Add(this.lblPH2);
            this.gbTestingMode.Controls.Add(this.lblPH1);
            this.gbTestingMode.Controls.Add(this.lblPP2);
            this.gbTestingMode.Controls.Add(this.lblPP1);
            this.gbTestingMode.Controls.Add(this.numNumberOfAttempts);
            this.gbTestingMode.Controls.Add(this.lblNumberOfAttempts);
            this.gbTestingMode.Controls.Add(this.numPenaltyHangman);
            this.gbTestingMode.Controls.Add(this.lblPenaltyHangman);
            this.gbTestingMode.Controls.Add(this.numBonusHangman);
            this.gbTestingMode.Controls.Add(this.lblBonusHangman);
            this.gbTestingMode.Controls.Add(this.numPenaltyPuzzle);
            this.gbTestingMode.Controls.Add(this.lblPenaltyPuzzle);
            this.gbTestingMode.Controls.Add(this.numBonusPuzzle);
            this.gbTestingMode.Controls.Add(this.lblBonusPuzzle);
            this.gbTestingMode.Controls.Add(this.rbHangman);
            this.gbTestingMode.Controls.Add(this.rbPuzzle);
            this.gbTestingMode.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.gbTestingMode.Location = new System.Drawing.Point(8, 32);
            this.gbTestingMode.Name = "gbTestingMode";
            this.gbTestingMode.Size = new System.Drawing.Size(360, 184);
            this.gbTestingMode.TabIndex = 2;
            this.gbTestingMode.TabStop = false;
            this.gbTestingMode.Text = "Testing Mode";
            // 
            // lblPH2
            // 
            this.lblPH2.Location = new System.Drawing.Point(288, 132);
            this.lblPH2.Name = "lblPH2";
            this.lblPH2.Size = new System.Drawing.Size(64, 16);
            this.lblPH2.TabIndex = 13;
            this.lblPH2.Text = "Points";
            // 
            // lblPH1
            // 
            this.lblPH1.Location = new System.Drawing.Point(288, 108);
            this.lblPH1.Name = "lblPH1";
            this.lblPH1.Size = new System.Drawing.Size(64, 16);
            this.lblPH1.TabIndex = 10;
            this.lblPH1.Text = "Points";
            // 
            // lblPP2
            // 
            this.lblPP2.Location = new System.Drawing.Point(288, 60);
            this.lblPP2.Name = "lblPP2";
            this.lblPP2.Size = new System.Drawing.Size(64, 16);
            this.lblPP2.TabIndex = 6;
            this.lblPP2.Text = "Points";
            // 
            // lblPP1
            // 
            this.lblPP1.Location = new System.Drawing.Point(288, 36);
            this.lblPP1.Name = "lblPP1";
            this.lblPP1.Size = new System.Drawing.Size(64, 16);
            this.lblPP1.TabIndex = 3;
            this.lblPP1.Text = "Points";
            // 
            // numNumberOfAttempts
            // 
            this.numNumberOfAttempts.Location = new System.Drawing.Point(208, 152);
            this.numNumberOfAttempts.Name = "numNumberOfAttempts";
            this.numNumberOfAttempts.Size = new System.Drawing.Size(72, 20);
            this.numNumberOfAttempts.TabIndex = 15;
            this.numNumberOfAttempts.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.numNumberOfAttempts.ValueChanged += new System.EventHandler(this.Field_Changed);
            // 
            // lblNumberOfAttempts
            // 
            this.lblNumberOfAttempts.Location = new System.Drawing.Point(16, 152);
            this.lblNumberOfAttempts.Name = "lblNumberOfAttempts";
            this.lblNumberOfAttempts.Size = new System.Drawing.Size(184, 20);
            this.lblNumberOfAttempts.TabIndex = 14;
            this.lblNumberOfAttempts.Text = "Number Of Attempts:";
            this.lblNumberOfAttempts.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // numPenaltyHangman
            // 
            this.numPenaltyHangman.Location = new System.Drawing.Point(208, 128);
            this.numPenaltyHangman.Name = "numPenaltyHangman";
            this.numPenaltyHangman.Size = new System.Drawing.Size(72, 20);
            this.numPenaltyHangman.TabIndex = 12;
            this.numPenaltyHangman.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.numPenaltyHangman.ValueChanged += new System.EventHandler(this.Field_Changed);
            // 
            // lblPenaltyHangman
            // 
            this.lblPenaltyHangman.Location = new System.Drawing.Point(16, 128);
            this.lblPenaltyHangman.Name = "lblPenaltyHangman";
            this.lblPenaltyHangman.Size = new System.Drawing.Size(184, 20);
            this.lblPenaltyHangman.TabIndex = 11;
            this.lblPenaltyHangman.Text = "Penalty for Wrong Answer:";
            this.lblPenaltyHangman.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // numBonusHangman
            // 
            this.numBonusHangman.Location = new System.Drawing.Point(208, 104);
            this.numBonusHangman.Name = "numBonusHangman";
            this.numBonusHangman.Size = new System.Drawing.Size(72, 20);
            this.numBonusHangman.TabIndex = 9;
            this.numBonusHangman.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numBonusHangman.ValueChanged += new System.EventHandler(this.Field_Changed);
            // 
            // lblBonusHangman
            // 
            this.lblBonusHangman.Location = new System.Drawing.Point(16, 104);
            this.lblBonusHangman.Name = "lblBonusHangman";
            this.lblBonusHangman.Size = new System.Drawing.Size(184, 20);
            this.lblBonusHangman.TabIndex = 8;
            this.lblBonusHangman.Text = "Bonus for Right Answer:";
            this.lblBonusHangman.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // numPenaltyPuzzle
            // 
            this.numPenaltyPuzzle.Location = new System.Drawing.Point(208, 56);
            this.numPenaltyPuzzle.Name = "numPenaltyPuzzle";
            this.numPenaltyPuzzle.Size = new System.Drawing.Size(72, 20);
            this.numPenaltyPuzzle.TabIndex = 5;
            this.numPenaltyPuzzle.Value = new decimal(new int[] {
            4,
            0,
            0,
            0});
            this.numPenaltyPuzzle.ValueChanged += new System.EventHandler(this.Field_Changed);
            // 
            // lblPenaltyPuzzle
            // 
            this.lblPenaltyPuzzle.Location = new System.Drawing.Point(16, 56);
            this.lblPenaltyPuzzle.Name = "lblPenaltyPuzzle";
            this.lblPenaltyPuzzle.Size = new System.Drawing.Size(184, 20);
            this.lblPenaltyPuzzle.TabIndex = 4;
            this.lblPenaltyPuzzle.Text = "Penalty for Wrong Answer:";
            this.lblPenaltyPuzzle.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // numBonusPuzzle
            // 
            this.numBonusPuzzle.Location = new System.Drawing.Point(208, 32);
            this.numBonusPuzzle.Name = "numBonusPuzzle";
            this.numBonusPuzzle.Size = new System.Drawing.Size(72, 20);
            this.numBonusPuzzle.TabIndex = 2;
            this.numBonusPuzzle.Value = new decimal(new int[] {
            6,
            0,
            0,
            0});
            this.numBonusPuzzle.ValueChanged += new System.EventHandler(this.Field_Changed);
            // 
            // lblBonusPuzzle
            // 
            this.lblBonusPuzzle.Location = new System.Drawing.Point(16, 32);
            this.lblBonusPuzzle.Name = "lblBonusPuzzle";
            this.lblBonusPuzzle.Size = new System.Drawing.Size(184, 20);
            this.lblBonusPuzzle.TabIndex = 1;
            this.lblBonusPuzzle.Text = "Bonus for Right Answer:";
            this.lblBonusPuzzle.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // rbHangman
            // 
            this.rbHangman.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.rbHangman.Location = new System.Drawing.Point(8, 88);
            this.rbHangman.Name = "rbHangman";
            this.rbHangman.Size = new System.Drawing.Size(272, 16);
            this.rbHangman.TabIndex = 7;
            this.rbHangman.Text = "Hangman";
            this.rbHangman.CheckedChanged += new System.EventHandler(this.rbHangman_CheckedChanged);
            // 
            // rbPuzzle
            // 
            this.rbPuzzle.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.rbPuzzle.Location = new System.Drawing.Point(8, 16);
            this.rbPuzzle.Name = "rbPuzzle";
            this.rbPuzzle.Size = new System.Drawing.Size(272, 16);
            this.rbPuzzle.TabIndex = 0;
            this.rbPuzzle.Text = "Puzzle";
            this.rbPuzzle.CheckedChanged += new System.EventHandler(this.rbPuzzle_CheckedChanged);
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
            this.tbpFonts.Visible = false;
            // 
            // btnTranscriptionsFont
            // 
            this.btnTranscriptionsFont.Enabled = false;
            this.btnTranscriptionsFont.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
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
            this.btnTranslsFont.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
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
            this.btnCardsFont.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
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
            this.rbUseUFonts.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.rbUseUFonts.Location = new System.Drawing.Point(8, 32);
            this.rbUseUFonts.Name = "rbUseUFonts";
            this.rbUseUFonts.Size = new System.Drawing.Size(328, 16);
            this.rbUseUFonts.TabIndex = 1;
            this.rbUseUFonts.Text = "Use User\'s Fonts";
            // 
            // rbUseVFonts
            // 
            this.rbUseVFonts.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.rbUseVFonts.Location = new System.Drawing.Point(8, 8);
            this.rbUseVFonts.Name = "rbUseVFonts";
            this.rbUseVFonts.Size = new System.Drawing.Size(328, 16);
            this.rbUseVFonts.TabIndex = 0;
            this.rbUseVFonts.Text = "Use Vocabulary Fonts";
            this.rbUseVFonts.CheckedChanged += new System.EventHandler(this.rbUseVFonts_CheckedChanged);
            // 
            // chkRunExercise
            // 
            this.chkRunExercise.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.chkRunExercise.Location = new System.Drawing.Point(16, 312);
            this.chkRunExercise.Name = "chkRunExercise";
            this.chkRunExercise.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.chkRunExercise.Size = new System.Drawing.Size(344, 16);
            this.chkRunExercise.TabIndex = 4;
            this.chkRunExercise.Text = "Run Exercise by timer ";
            this.chkRunExercise.CheckedChanged += new System.EventHandler(this.Field_Changed);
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
            this.tbpTSettings.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numTrainCards)).EndInit();
            this.gbTips.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numPercentLetters)).EndInit();
            this.gbTestingMode.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numNumberOfAttempts)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numPenaltyHangman)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numBonusHangman)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numPenaltyPuzzle)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numBonusPuzzle)).EndInit();
            this.tbpFonts.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

		#region " Form Event handlers "

		/// <summary>
		/// Options are read here rather than in the constructor, so the settings are fresh each
		/// time the page is shown.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			// The base call runs first, so any Load subscribers run before the controls are filled
			// from the configuration.
			base.OnLoad (e);
			LoadOptions();
		}
		#endregion

		#region " Custom Methods "		

		/// <summary>
		/// Reads every key with a fallback default and applies it. If any step outside the font try
		/// blocks throws, for example a numeric value out of range, the method stops before
		/// isLoaded is set, and SaveOptions will then write nothing.
		/// </summary>
		private void LoadOptions() 
		{
			// Setting control values below fires handlers that enable Apply. The prior state is
			// restored at the end, so loading does not look like an edit.
			bool ButtonState = m_btnApply.Enabled;
			//Load Last State of The Configuration
			if (m_Config.GetSettingValue(m_Addin, "UseVocabularyFonts", "Yes") == "Yes")
			{
				// Checking this box fires rbUseVFonts_CheckedChanged. That handler disables the
				// font fields, which the designer already left disabled, and turns on Apply; Apply
				// is put back at the end.
				rbUseVFonts.Checked = true;			
			}
			else
			{
				// Any stored value other than "Yes", not only "No", selects user fonts.
				rbUseUFonts.Checked = true;			
			}
			// Both radio buttons start unchecked. Checking rbUseUFonts leaves rbUseVFonts
			// unchanged, so its handler never runs and the fields are enabled here instead.
			if(rbUseUFonts.Checked)
			{
				lblCardsFont.Enabled = true;
				txtCardsFont.Enabled = true;
				btnCardsFont.Enabled = true;			
				lblTranlsFont.Enabled = true;
				txtTranlsFont.Enabled = true;
				btnTranslsFont.Enabled = true;			
				lblTranscriptionsFont.Enabled = true;
				txtTranscriptionsFont.Enabled = true;
				btnTranscriptionsFont.Enabled = true;
			}
			// Any failure here leaves the designer font in place: a bad family, size or style.
			// Missing keys default to the current font's own values.
			try
			{
				// The size is parsed as en-US after commas become dots, so "12,5" written under a
				// comma culture reads as 12.5. The style is stored as the integer flag value, e.g.
				// Bold|Italic = 3.
				txtCardsFont.Font = new Font(m_Config.GetSettingValue(m_Addin, "CardsFontFamily", txtCardsFont.Font.Name), float.Parse(m_Config.GetSettingValue(m_Addin, "CardsFontSize", txtCardsFont.Font.Size.ToString(new CultureInfo("en-US"))).Replace(',', '.'), new CultureInfo("en-US")), (FontStyle) Convert.ToInt32(m_Config.GetSettingValue(m_Addin, "CardsFontStyle", ((int) txtCardsFont.Font.Style).ToString())));
			}
			catch
			{
			}
			// Built after the try, so the text shows whichever font was applied. Current culture
			// is used because the text is for display only.
			txtCardsFont.Text = txtCardsFont.Font.Name + "; " + txtCardsFont.Font.Style.ToString() + "; " + txtCardsFont.Font.Size.ToString() + " " + txtCardsFont.Font.Unit.ToString();
			try
			{
				// Same pattern as the cards font, using the Translations keys. For example, a
				// stored style of "1" gives Bold.
				txtTranlsFont.Font = new Font(m_Config.GetSettingValue(m_Addin, "TranslationsFontFamily", txtTranlsFont.Font.Name), float.Parse(m_Config.GetSettingValue(m_Addin, "TranslationsFontSize", txtTranlsFont.Font.Size.ToString(new CultureInfo("en-US"))).Replace(',', '.'), new CultureInfo("en-US")), (FontStyle) Convert.ToInt32(m_Config.GetSettingValue(m_Addin, "TranslationsFontStyle", ((int) txtTranlsFont.Font.Style).ToString())));
			}
			catch
			{
			}
			txtTranlsFont.Text = txtTranlsFont.Font.Name + "; " + txtTranlsFont.Font.Style.ToString() + "; " + txtTranlsFont.Font.Size.ToString() + " " + txtTranlsFont.Font.Unit.ToString();
			try
			{
				// Same pattern again, using the Transcriptions keys. A family name the system does
				// not have, or an unparsable size, falls into the empty catch.
				txtTranscriptionsFont.Font = new Font(m_Config.GetSettingValue(m_Addin, "TranscriptionsFontFamily", txtTranscriptionsFont.Font.Name), float.Parse(m_Config.GetSettingValue(m_Addin, "TranscriptionsFontSize", txtTranscriptionsFont.Font.Size.ToString(new CultureInfo("en-US"))).Replace(',', '.'), new CultureInfo("en-US")), (FontStyle) Convert.ToInt32(m_Config.GetSettingValue(m_Addin, "TranscriptionsFontStyle", ((int) txtTranscriptionsFont.Font.Style).ToString())));
			}
			catch
			{
			}
			txtTranscriptionsFont.Text = txtTranscriptionsFont.Font.Name + "; " + txtTranscriptionsFont.Font.Style.ToString() + "; " + txtTranscriptionsFont.Font.Size.ToString() + " " + txtTranscriptionsFont.Font.Unit.ToString();
			// Convert.ToDecimal uses the current culture. No Minimum or Maximum is set, so
			// NumericUpDown's range is 0 to 100, and a stored value outside it makes the Value
			// setter throw.
			numTrainCards.Value = Convert.ToDecimal(m_Config.GetSettingValue(m_Addin, "TestingCards", "15"));
			// The defaults here match the designer values. When a key is missing the value does
			// not change, so ValueChanged, and with it Field_Changed, does not fire.
			numBonusPuzzle.Value = Convert.ToDecimal(m_Config.GetSettingValue(m_Addin, "BonusPuzzle", "6"));
			numPenaltyPuzzle.Value = Convert.ToDecimal(m_Config.GetSettingValue(m_Addin, "PenaltyPuzzle", "4"));
			numBonusHangman.Value = Convert.ToDecimal(m_Config.GetSettingValue(m_Addin, "BonusHangman", "10"));
			numPenaltyHangman.Value = Convert.ToDecimal(m_Config.GetSettingValue(m_Addin, "PenaltyHangman", "2"));
			numPenaltyHangman.Value = Convert.ToDecimal(m_Config.GetSettingValue(m_Addin, "PenaltyHangman", "2"));
			numNumberOfAttempts.Value = Convert.ToDecimal(m_Config.GetSettingValue(m_Addin, "NumberOfAttempts", "5"));
			// Any other stored mode checks neither radio button and leaves all score fields
			// enabled.
			switch (m_Config.GetSettingValue(m_Addin, "TestingMode", "Puzzle"))
			{
				// Checking rbPuzzle does not change rbHangman, which is already unchecked. Its
				// handler never fires, so the Hangman fields are disabled by hand.
				case "Puzzle" :
					// Fires rbPuzzle_CheckedChanged. That handler enables the Puzzle fields, which
					// are already enabled, and turns on Apply.
					rbPuzzle.Checked = true;
					lblBonusHangman.Enabled = false;
					numBonusHangman.Enabled = false;
					lblPenaltyHangman.Enabled = false;
					numPenaltyHangman.Enabled = false;
					lblNumberOfAttempts.Enabled = false;
					numNumberOfAttempts.Enabled = false;
					lblPH1.Enabled = false;
					lblPH2.Enabled = false;

					break;
				case "Hangman" :
					// Fires rbHangman_CheckedChanged, which enables the Hangman fields. rbPuzzle
					// stays unchecked and its handler does not run, so the Puzzle fields are
					// disabled here by hand.
					rbHangman.Checked = true;
					lblBonusPuzzle.Enabled = false;
					numBonusPuzzle.Enabled = false;
					lblPenaltyPuzzle.Enabled = false;
					numPenaltyPuzzle.Enabled = false;
					lblPP1.Enabled = false;
					lblPP2.Enabled = false;
					break;
			}
			// Only "Yes" changes the box. Any other value keeps the designer default, which is
			// unchecked.
			if (m_Config.GetSettingValue(m_Addin, "ShowTips", "Yes") == "Yes")
			{
				// Fires chkShowTips_CheckedChanged while chkShowPercentLetters is still unchecked,
				// so this call leaves the percent input disabled. The direct call near the end of
				// the method sets it right.
				chkShowTips.Checked = true;
			}
			if (m_Config.GetSettingValue(m_Addin, "ShowLettersPercent", "Yes") == "Yes")
			{
				// Fires chkShowPercentLetters_CheckedChanged, which enables the percent input even
				// when Show Tips is off. The final chkShowTips_CheckedChanged call disables it
				// again in that case.
				chkShowPercentLetters.Checked = true;
			}
			// Stored with the same default as the designer, 20. Like the other numeric fields it
			// must lie within 0 to 100.
			numPercentLetters.Value = Convert.ToDecimal(m_Config.GetSettingValue(m_Addin, "LettersPercentNumber", "20"));
			// Unlike the other tip keys, this one defaults to "No", so the box stays unchecked
			// when the key is missing.
			if (m_Config.GetSettingValue(m_Addin, "ShowFirstLetter", "No") == "Yes")
			{
				chkShowFirstLetter.Checked = true;
			}
			if(m_Config.GetSettingValue(m_Addin, "RunExercise", "Yes") == "Yes")
			{
				// Checking the box fires Field_Changed through CheckedChanged. Apply is restored
				// below, so this does not count as an edit.
				chkRunExercise.Checked = true;
			}
			else
			{
				// The box already starts unchecked, so this assignment raises no event.
				chkRunExercise.Checked = false;
			}
			// Called directly because, when ShowTips is not "Yes", the box never changes and its
			// handler never runs. It must follow the ShowLettersPercent load, since it reads that
			// box.
			chkShowTips_CheckedChanged(null, null);
			// Undoes every Apply enable caused by the assignments above. If Apply was disabled
			// before loading, it is disabled again.
			m_btnApply.Enabled = ButtonState;
			// Reached only when every step above has finished without an exception.
			isLoaded = true;
		}

		/// <summary>
		/// Always returns true. It writes nothing unless LoadOptions has completed.
		/// </summary>
		private bool SaveOptions()
		{
			//Saving The State
			if (isLoaded)
			{
				// LoadOptions always checks one of the two font radio buttons, so "No" here means
				// user fonts were chosen.
				if (rbUseVFonts.Checked)
				{
					m_Config.SetSettingValue(m_Addin,"UseVocabularyFonts", "Yes");
				}
				else
				{
					m_Config.SetSettingValue(m_Addin,"UseVocabularyFonts", "No");
				}
				m_Config.SetSettingValue(m_Addin,"CardsFontFamily", txtCardsFont.Font.Name);
				// Written in en-US so LoadOptions parses it back with a dot, e.g. "9.75".
				m_Config.SetSettingValue(m_Addin,"CardsFontSize", txtCardsFont.Font.Size.ToString(new CultureInfo("en-US"))); 
				// Style is written as its integer flags. For example, Bold|Underline is stored as
				// "5", which LoadOptions turns back with Convert.ToInt32.
				m_Config.SetSettingValue(m_Addin,"CardsFontStyle", ((int) txtCardsFont.Font.Style).ToString()); 
				m_Config.SetSettingValue(m_Addin,"TranslationsFontFamily", txtTranlsFont.Font.Name);
				m_Config.SetSettingValue(m_Addin,"TranslationsFontSize", txtTranlsFont.Font.Size.ToString(new CultureInfo("en-US"))); 
				m_Config.SetSettingValue(m_Addin,"TranslationsFontStyle", ((int) txtTranlsFont.Font.Style).ToString()); 
				m_Config.SetSettingValue(m_Addin,"TranscriptionsFontFamily", txtTranscriptionsFont.Font.Name);
				m_Config.SetSettingValue(m_Addin,"TranscriptionsFontSize", txtTranscriptionsFont.Font.Size.ToString(new CultureInfo("en-US"))); 
				m_Config.SetSettingValue(m_Addin,"TranscriptionsFontStyle", ((int) txtTranscriptionsFont.Font.Style).ToString()); 
				// Decimal.ToString uses the current culture, and LoadOptions reads the value back
				// with Convert.ToDecimal in the current culture, so the two match on the same
				// machine.
				m_Config.SetSettingValue(m_Addin,"TestingCards", numTrainCards.Value.ToString());
				m_Config.SetSettingValue(m_Addin,"BonusPuzzle", numBonusPuzzle.Value.ToString());
				m_Config.SetSettingValue(m_Addin,"PenaltyPuzzle", numPenaltyPuzzle.Value.ToString());
				m_Config.SetSettingValue(m_Addin,"BonusHangman", numBonusHangman.Value.ToString());
				m_Config.SetSettingValue(m_Addin,"PenaltyHangman", numPenaltyHangman.Value.ToString());
				m_Config.SetSettingValue(m_Addin,"NumberOfAttempts", numNumberOfAttempts.Value.ToString());
				// If neither mode is checked, TestingMode is not written and the stored value
				// stays as it was.
				if(rbPuzzle.Checked)
				{
					// These strings must match the case labels in LoadOptions. Any other text
					// would leave both radio buttons unchecked on the next load.
					m_Config.SetSettingValue(m_Addin,"TestingMode", "Puzzle" );
				}
				else
				{
					if(rbHangman.Checked)
					{
						m_Config.SetSettingValue(m_Addin,"TestingMode", "Hangman");
					}
				}
				// Each Yes/No pair mirrors LoadOptions, which treats only "Yes" as checked.
				if(chkShowTips.Checked)
				{
					m_Config.SetSettingValue(m_Addin,"ShowTips", "Yes");
				}
				else
				{
					m_Config.SetSettingValue(m_Addin,"ShowTips", "No");
				}
				if(chkShowPercentLetters.Checked)
				{
					m_Config.SetSettingValue(m_Addin,"ShowLettersPercent", "Yes");
				}
				else
				{
					m_Config.SetSettingValue(m_Addin,"ShowLettersPercent", "No");
				}
				// Saved even when the percent input is disabled, so the last value is kept for
				// when it is enabled again.
				m_Config.SetSettingValue(m_Addin,"LettersPercentNumber", numPercentLetters.Value.ToString());
				if(chkShowFirstLetter.Checked)
				{
					m_Config.SetSettingValue(m_Addin,"ShowFirstLetter", "Yes");
				}
				else
				{
					m_Config.SetSettingValue(m_Addin,"ShowFirstLetter", "No");
				}
				// Connect.ProcessMessage reads this key before it answers RUN_TEST_MODE. "No"
				// makes it skip the test run.
				if(chkRunExercise.Checked)
				{
					m_Config.SetSettingValue(m_Addin,"RunExercise", "Yes");
				}
				else
				{
					m_Config.SetSettingValue(m_Addin,"RunExercise", "No");
				}
			}

			// The result is not used by ParentForm_Closing.
			return true;
		}
		
	    /// <summary>
	    /// Runs each time a parent is set, and adds a pair of handlers each time.
	    /// </summary>
	    protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged (e);
			// ParentForm is null when the page has no form above it, for example after it has been
			// taken out of its container. In that case no handlers are added.
			if (this.ParentForm != null)
			{
				this.ParentForm.Closing += new CancelEventHandler(ParentForm_Closing);
				this.ParentForm.Closed += new EventHandler(ParentForm_Closed);
			}
		}

		/// <summary>
		/// Closing comes before Closed, so the save runs while the controls and their fonts still
		/// exist.
		/// </summary>
		private void ParentForm_Closing(object sender, CancelEventArgs e)
		{
			// Anything but Cancel saves, including DialogResult.None from closing the window
			// directly.
			if (this.ParentForm.DialogResult != DialogResult.Cancel)
			{
				// Saves directly to the configuration whether or not Apply was enabled.
				// SaveOptions itself skips writing if loading never completed.
				SaveOptions();
			}
		}

		/// <summary>
		/// Detaching lets the parent drop its reference to this page. Removal with new delegate
		/// instances works because delegates compare equal by target and method.
		/// </summary>
		private void ParentForm_Closed(object sender, EventArgs e)
		{
			// Uses ParentForm again, so this relies on the page still being parented when the
			// parent closes.
			this.ParentForm.Closing -= new CancelEventHandler(ParentForm_Closing);
			this.ParentForm.Closed -= new EventHandler(ParentForm_Closed);
		}
		#endregion
		#endregion

		#region " Event Handlers "
        /// <summary>
        /// Shared by numeric fields and the timer checkbox. Any change marks the page as needing
        /// Apply.
        /// </summary>
        private void Field_Changed(object sender, System.EventArgs e)
        {
            // Used for changes that don't affect other controls' enabled state, so it only turns
            // on Apply.
            m_btnApply.Enabled = true;
        }
        /// <summary>
        /// The dialog opens on the current font. On Cancel the font is kept, but Apply is still
        /// enabled.
        /// </summary>
        private void btnCardsFont_Click(object sender, System.EventArgs e)
        {
            // A new dialog is created on every click.
            FontDialog FontDlg = new FontDialog();
            // The dialog opens on the font currently shown in the text box, which is the one
            // SaveOptions will write.
            FontDlg.Font = txtCardsFont.Font;
            if (FontDlg.ShowDialog() == DialogResult.OK)
            {
                txtCardsFont.Font = FontDlg.Font;
                txtCardsFont.Text = txtCardsFont.Font.Name + "; " + txtCardsFont.Font.Style.ToString() + "; " + txtCardsFont.Font.Size.ToString() + " " + txtCardsFont.Font.Unit.ToString();
            }
            m_btnApply.Enabled = true;
        }

        /// <summary>
        /// Works the same way as btnCardsFont_Click, for the translations font box.
        /// </summary>
        private void btnTranslsFont_Click(object sender, System.EventArgs e)
        {
            FontDialog FontDlg = new FontDialog();
            FontDlg.Font = txtTranlsFont.Font;
            if (FontDlg.ShowDialog() == DialogResult.OK)
            {
                txtTranlsFont.Font = FontDlg.Font;
                txtTranlsFont.Text = txtTranlsFont.Font.Name + "; " + txtTranlsFont.Font.Style.ToString() + "; " + txtTranlsFont.Font.Size.ToString() + " " + txtTranlsFont.Font.Unit.ToString();
            }
            m_btnApply.Enabled = true;
        }

        /// <summary>
        /// Transcription fields are included here, as in the load path.
        /// </summary>
        private void rbUseVFonts_CheckedChanged(object sender, System.EventArgs e)
        {
            // Runs both when this button is checked and when it is unchecked by rbUseUFonts. Both
            // buttons sit in the same container, so switching either way runs this handler.
            if (rbUseVFonts.Checked)
            {
                lblTranscriptionsFont.Enabled = false;
                txtTranscriptionsFont.Enabled = false;
                btnTranscriptionsFont.Enabled = false;			
                lblCardsFont.Enabled = false;
                txtCardsFont.Enabled = false;
                btnCardsFont.Enabled = false;			
                lblTranlsFont.Enabled = false;
                txtTranlsFont.Enabled = false;
                btnTranslsFont.Enabled = false;			
            }
            else
            {
                lblTranscriptionsFont.Enabled = true;
                txtTranscriptionsFont.Enabled = true;
                btnTranscriptionsFont.Enabled = true;			
                lblCardsFont.Enabled = true;
                txtCardsFont.Enabled = true;
                btnCardsFont.Enabled = true;			
                lblTranlsFont.Enabled = true;
                txtTranlsFont.Enabled = true;
                btnTranslsFont.Enabled = true;			
            }
            m_btnApply.Enabled = true;
        }
		/// <summary>
		/// Works the same way as btnCardsFont_Click, for the transcriptions font box.
		/// </summary>
		private void btnTranscriptionsFont_Click(object sender, System.EventArgs e)
		{
			FontDialog FontDlg = new FontDialog();
			FontDlg.Font = txtTranscriptionsFont.Font;
			if (FontDlg.ShowDialog() == DialogResult.OK)
			{
				txtTranscriptionsFont.Font = FontDlg.Font;
				txtTranscriptionsFont.Text = txtTranscriptionsFont.Font.Name + "; " + txtTranscriptionsFont.Font.Style.ToString() + "; " + txtTranscriptionsFont.Font.Size.ToString() + " " + txtTranscriptionsFont.Font.Unit.ToString();
			}
			m_btnApply.Enabled = true;
		}
		/// <summary>
		/// rbPuzzle and rbHangman share a group box. Switching mode runs this handler and
		/// rbHangman_CheckedChanged, one for each branch, so exactly one mode's fields stay
		/// enabled.
		/// </summary>
		private void rbPuzzle_CheckedChanged(object sender, System.EventArgs e)
		{
			if (rbPuzzle.Checked)
			{
				lblBonusPuzzle.Enabled = true;
				numBonusPuzzle.Enabled = true;
				lblPenaltyPuzzle.Enabled = true;
				numPenaltyPuzzle.Enabled = true;
				lblPP1.Enabled = true;
				lblPP2.Enabled = true;
			}
			else
			{
				lblBonusPuzzle.Enabled = false;
				numBonusPuzzle.Enabled = false;
				lblPenaltyPuzzle.Enabled = false;
				numPenaltyPuzzle.Enabled = false;
				lblPP1.Enabled = false;
				lblPP2.Enabled = false;
			}
			m_btnApply.Enabled = true;
		}

		/// <summary>
		/// Also covers the attempts input, which has no counterpart in Puzzle mode.
		/// </summary>
		private void rbHangman_CheckedChanged(object sender, System.EventArgs e)
		{
			if (rbHangman.Checked)
			{
				lblBonusHangman.Enabled = true;
				numBonusHangman.Enabled = true;
				lblPenaltyHangman.Enabled = true;
				numPenaltyHangman.Enabled = true;
				lblNumberOfAttempts.Enabled = true;
				numNumberOfAttempts.Enabled = true;
				lblPH1.Enabled = true;
				lblPH2.Enabled = true;
			}
			else
			{
				lblBonusHangman.Enabled = false;
				numBonusHangman.Enabled = false;
				lblPenaltyHangman.Enabled = false;
				numPenaltyHangman.Enabled = false;
				lblNumberOfAttempts.Enabled = false;
				numNumberOfAttempts.Enabled = false;
				lblPH1.Enabled = false;
				lblPH2.Enabled = false;
			}
			m_btnApply.Enabled = true;
		}

		/// <summary>
		/// The percent input is enabled only when both Show Tips and the percent box are checked.
		/// Unchecking Show Tips disables every tip option.
		/// </summary>
		private void chkShowTips_CheckedChanged(object sender, System.EventArgs e)
		{
			if (chkShowTips.Checked)
			{
				chkShowPercentLetters.Enabled = true;
				// When Show Tips is turned back on, the percent input is enabled only if its box
				// is checked; otherwise it stays disabled from before.
				if(chkShowPercentLetters.Checked)
				{
					numPercentLetters.Enabled = true;
					lblLetterPercent.Enabled = true;
				}
				chkShowFirstLetter.Enabled = true;
			}
			else
			{
				chkShowPercentLetters.Enabled = false;
				numPercentLetters.Enabled = false;
				lblLetterPercent.Enabled = false;
				chkShowFirstLetter.Enabled = false;
			}
			m_btnApply.Enabled = true;
		}

		/// <summary>
		/// Does not look at chkShowTips. Users can click this box only while Show Tips is checked,
		/// because chkShowTips_CheckedChanged disables it otherwise.
		/// </summary>
		private void chkShowPercentLetters_CheckedChanged(object sender, System.EventArgs e)
		{
			if (chkShowPercentLetters.Checked)
			{
				numPercentLetters.Enabled = true;
				lblLetterPercent.Enabled = true;
			}
			else
			{
				numPercentLetters.Enabled = false;
				lblLetterPercent.Enabled = false;
			}
			m_btnApply.Enabled = true;
		}
		#endregion
	}
}
