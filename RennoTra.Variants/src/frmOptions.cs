/*
 * Lets the user edit the add-in's training and font settings on two tabs, and tracks edits through
 * an Apply button that belongs to the host form. The constructor takes the shared configuration
 * and the add-in instance from AddinManager and keeps the host's Apply button. OnLoad then runs
 * LoadOptions, which fills every control, puts back the Apply state and sets isLoaded.
 * OnParentChanged hooks the host form's Closing and Closed events: Closing calls SaveOptions
 * unless the result is Cancel, and Closed unhooks both events. The radio button handlers enable or
 * disable the controls that belong to the chosen option and mark the page as changed.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;
using RennoTra.AddinInterface;

namespace RennoTra.Variants
{
	/// <summary>
	/// Options page hosted inside another form. It reads the add-in's settings from the shared
	/// configuration when loaded and writes them back when the hosting form closes with any result
	/// other than Cancel.
	/// </summary>
	public class frmOptions : System.Windows.Forms.Form
	{
		/// <summary>
		/// Every read in LoadOptions and every write in SaveOptions goes through this object, with
		/// m_Addin as the owner of each key.
		/// </summary>
		private Configuration m_Config;
		/// <summary>
		/// Passed as the first argument of every GetSettingValue and SetSettingValue call, so all
		/// keys here are scoped to this add-in.
		/// </summary>
		private IAddin m_Addin;
		/// <summary>
		/// Set only as the last step of LoadOptions. If any step before it throws, for example a
		/// numeric Value out of range, it stays false and SaveOptions writes nothing.
		/// </summary>
		private bool isLoaded = false;

		/// <summary>
		/// The page only sets this button's Enabled property, and uses it as the "has unsaved
		/// changes" marker. It never turns it off except to restore the state saved at the start of
		/// LoadOptions.
		/// </summary>
		private System.Windows.Forms.Button m_btnApply;
		private System.Windows.Forms.TabControl tbGeneral;
		private System.Windows.Forms.TabPage tbpTSettings;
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
		/// <summary>
		/// Paired with rbUseVFonts. Only rbUseVFonts has a CheckedChanged handler.
		/// </summary>
		private System.Windows.Forms.RadioButton rbUseUFonts;
		private System.Windows.Forms.RadioButton rbUseVFonts;
		private System.Windows.Forms.GroupBox gbDirections;
		/// <summary>
		/// The three direction buttons live in gbDirections, which the designer hides. They are
		/// still loaded and saved.
		/// </summary>
		private System.Windows.Forms.RadioButton rbDirect;
		private System.Windows.Forms.RadioButton rbInverse;
		private System.Windows.Forms.RadioButton rbBoth;
		private System.Windows.Forms.NumericUpDown numTrainCards;
		private System.Windows.Forms.Label lblTrainCards;
		private System.Windows.Forms.NumericUpDown numVariants;
		private System.Windows.Forms.Label lblVariants;
		/// <summary>
		/// Captioned "By Translations". It maps to the TestingMode value "OneOfTranslations".
		/// </summary>
		private System.Windows.Forms.RadioButton rbIndTransls;
		/// <summary>
		/// Captioned "By Cards", but it maps to the TestingMode value "AllTranslations". Go by the
		/// setting value, not the caption.
		/// </summary>
		private System.Windows.Forms.RadioButton rbAllTransls;
		private System.Windows.Forms.GroupBox gbAnswers;
		private System.Windows.Forms.CheckBox chkDoublePenalty;
		private System.Windows.Forms.NumericUpDown numPenaltyByCards;
		private System.Windows.Forms.Label lblPenaltyByCards;
		private System.Windows.Forms.NumericUpDown numBonusByCards;
		private System.Windows.Forms.Label lblBonusByCards;
		private System.Windows.Forms.NumericUpDown numPenaltyByTransl;
		private System.Windows.Forms.Label lblPenaltyByTransl;
		private System.Windows.Forms.NumericUpDown numBonusByTransl;
		private System.Windows.Forms.Label lblBonusByTransl;
		private System.Windows.Forms.Label lblPT2;
		private System.Windows.Forms.Label lblPT1;
		private System.Windows.Forms.Label lblPC2;
		private System.Windows.Forms.Label lblPC1;
		private System.Windows.Forms.CheckBox chkRunExercise;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// ApplyButton must be a Button, or the cast throws. AddinManager must already hold the
		/// main instance and the add-in instance before this form is built.
		/// </summary>
		public frmOptions(object ApplyButton)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			
			// Read once here. Both fields must be non-null before OnLoad, or LoadOptions fails on
			// its first call.
			m_Config = AddinManager.MainInstance.Config;
			m_Addin = AddinManager.AddinInstance;

			// The page does not own this button. The host form creates it, and this page only
			// toggles it.
			m_btnApply = (Button)ApplyButton;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// InitializeComponent never assigns components, so it stays null. The child controls
			// are released through base.Dispose, because they sit in Controls.
			if( disposing )
			{
				if( components != null )
					components.Dispose();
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
			this.tbGeneral = new System.Windows.Forms.TabControl();
			this.tbpTSettings = new System.Windows.Forms.TabPage();
			this.chkDoublePenalty = new System.Windows.Forms.CheckBox();
			this.numVariants = new System.Windows.Forms.NumericUpDown();
			this.lblVariants = new System.Windows.Forms.Label();
			this.numTrainCards = new System.Windows.Forms.NumericUpDown();
			this.lblTrainCards = new System.Windows.Forms.Label();
			this.gbAnswers = new System.Windows.Forms.GroupBox();
			this.lblPT2 = new System.Windows.Forms.Label();
			this.lblPT1 = new System.Windows.Forms.Label();
			this.lblPC2 = new System.Windows.Forms.Label();
			this.lblPC1 = new System.Windows.Forms.Label();
			this.numPenaltyByTransl = new System.Windows.Forms.NumericUpDown();
			this.lblPenaltyByTransl = new System.Windows.Forms.Label();
			this.numBonusByTransl = new System.Windows.Forms.NumericUpDown();
			this.lblBonusByTransl = new System.Windows.Forms.Label();
			this.numPenaltyByCards = new System.Windows.Forms.NumericUpDown();
			this.lblPenaltyByCards = new System.Windows.Forms.Label();
			this.numBonusByCards = new System.Windows.Forms.NumericUpDown();
			this.lblBonusByCards = new System.Windows.Forms.Label();
			this.rbIndTransls = new System.Windows.Forms.RadioButton();
			this.rbAllTransls = new System.Windows.Forms.RadioButton();
			this.gbDirections = new System.Windows.Forms.GroupBox();
			this.rbBoth = new System.Windows.Forms.RadioButton();
			this.rbInverse = new System.Windows.Forms.RadioButton();
			this.rbDirect = new System.Windows.Forms.RadioButton();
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
			((System.ComponentModel.ISupportInitialize)(this.numVariants)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numTrainCards)).BeginInit();
			this.gbAnswers.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numPenaltyByTransl)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numBonusByTransl)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numPenaltyByCards)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numBonusByCards)).BeginInit();
			this.gbDirections.SuspendLayout();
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
			this.tbGeneral.Size = new System.Drawing.Size(384, 350);
			this.tbGeneral.TabIndex = 1;
			// 
			// tbpTSettings
			// 
			this.tbpTSettings.Controls.Add(this.chkRunExercise);
			this.tbpTSettings.Controls.Add(this.chkDoublePenalty);
			this.tbpTSettings.Controls.Add(this.numVariants);
			this.tbpTSettings.Controls.Add(this.lblVariants);
			this.tbpTSettings.Controls.Add(this.numTrainCards);
			this.tbpTSettings.Controls.Add(this.lblTrainCards);
			this.tbpTSettings.Controls.Add(this.gbAnswers);
			this.tbpTSettings.Controls.Add(this.gbDirections);
			this.tbpTSettings.Location = new System.Drawing.Point(4, 22);
			this.tbpTSettings.Name = "tbpTSettings";
							this.tbpTSettings.Size = new System.Drawing.Size(376, 324);
			this.tbpTSettings.TabIndex = 0;
			this.tbpTSettings.Text = "Test Settings";
			// 
			// chkDoublePenalty
			// 
			this.chkDoublePenalty.Location = new System.Drawing.Point(8, 224);
			this.chkDoublePenalty.Name = "chkDoublePenalty";
			this.chkDoublePenalty.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.chkDoublePenalty.Size = new System.Drawing.Size(360, 16);
			this.chkDoublePenalty.TabIndex = 5;
			this.chkDoublePenalty.Text = "Double Penalty for Wrong Answer";
			// 
			// numVariants
			// 
			this.numVariants.Location = new System.Drawing.Point(208, 32);
			this.numVariants.Name = "numVariants";
			this.numVariants.Size = new System.Drawing.Size(72, 20);
			this.numVariants.TabIndex = 3;
			this.numVariants.Value = new System.Decimal(new int[] {
																	  5,
																	  0,
																	  0,
																	  0});
			// 
			// lblVariants
			// 
			this.lblVariants.Location = new System.Drawing.Point(8, 32);
			this.lblVariants.Name = "lblVariants";
			this.lblVariants.Size = new System.Drawing.Size(192, 20);
			this.lblVariants.TabIndex = 2;
			this.lblVariants.Text = "Number of Variants for Answer:";
			this.lblVariants.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// numTrainCards
			// 
			this.numTrainCards.Location = new System.Drawing.Point(208, 8);
			this.numTrainCards.Name = "numTrainCards";
			this.numTrainCards.Size = new System.Drawing.Size(72, 20);
			this.numTrainCards.TabIndex = 1;
			this.numTrainCards.Value = new System.Decimal(new int[] {
																		15,
																		0,
																		0,
																		0});
			this.numTrainCards.ValueChanged += new System.EventHandler(this.Field_Changed);
			// 
			// lblTrainCards
			// 
			this.lblTrainCards.Location = new System.Drawing.Point(8, 8);
			this.lblTrainCards.Name = "lblTrainCards";
			this.lblTrainCards.Size = new System.Drawing.Size(192, 20);
			this.lblTrainCards.TabIndex = 0;
			this.lblTrainCards.Text = "Number of Cards for Training:";
			this.lblTrainCards.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// gbAnswers
			// 
			this.gbAnswers.Controls.Add(this.lblPT2);
			this.gbAnswers.Controls.Add(this.lblPT1);
			this.gbAnswers.Controls.Add(this.lblPC2);
			this.gbAnswers.Controls.Add(this.lblPC1);
			this.gbAnswers.Controls.Add(this.numPenaltyByTransl);
			this.gbAnswers.Controls.Add(this.lblPenaltyByTransl);
			this.gbAnswers.Controls.Add(this.numBonusByTransl);
			this.gbAnswers.Controls.Add(this.lblBonusByTransl);
			this.gbAnswers.Controls.Add(this.numPenaltyByCards);
			this.gbAnswers.Controls.Add(this.lblPenaltyByCards);
			this.gbAnswers.Controls.Add(this.numBonusByCards);
			this.gbAnswers.Controls.Add(this.lblBonusByCards);
			this.gbAnswers.Controls.Add(this.rbIndTransls);
			this.gbAnswers.Controls.Add(this.rbAllTransls);
			this.gbAnswers.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gbAnswers.Location = new System.Drawing.Point(8, 56);
			this.gbAnswers.Name = "gbAnswers";
			this.gbAnswers.Size = new System.Drawing.Size(360, 160);
			this.gbAnswers.TabIndex = 4;
			this.gbAnswers.TabStop = false;
			this.gbAnswers.Text = "Answer Variants";
			// 
			// lblPT2
			// 
			this.lblPT2.Location = new System.Drawing.Point(288, 132);
			this.lblPT2.Name = "lblPT2";
			this.lblPT2.Size = new System.Drawing.Size(64, 16);
			this.lblPT2.TabIndex = 13;
			this.lblPT2.Text = "Points";
			// 
			// lblPT1
			// 
			this.lblPT1.Location = new System.Drawing.Point(288, 108);
			this.lblPT1.Name = "lblPT1";
			this.lblPT1.Size = new System.Drawing.Size(64, 16);
			this.lblPT1.TabIndex = 10;
			this.lblPT1.Text = "Points";
			// 
			// lblPC2
			// 
			this.lblPC2.Location = new System.Drawing.Point(288, 60);
			this.lblPC2.Name = "lblPC2";
			this.lblPC2.Size = new System.Drawing.Size(64, 16);
			this.lblPC2.TabIndex = 6;
			this.lblPC2.Text = "Points";
			// 
			// lblPC1
			// 
			this.lblPC1.Location = new System.Drawing.Point(288, 36);
			this.lblPC1.Name = "lblPC1";
			this.lblPC1.Size = new System.Drawing.Size(64, 16);
			this.lblPC1.TabIndex = 3;
			this.lblPC1.Text = "Points";
			// 
			// numPenaltyByTransl
			// 
			this.numPenaltyByTransl.Location = new System.Drawing.Point(208, 128);
			this.numPenaltyByTransl.Name = "numPenaltyByTransl";
			this.numPenaltyByTransl.Size = new System.Drawing.Size(72, 20);
			this.numPenaltyByTransl.TabIndex = 12;
			this.numPenaltyByTransl.Value = new System.Decimal(new int[] {
																			 2,
																			 0,
																			 0,
																			 0});
			// 
			// lblPenaltyByTransl
			// 
			this.lblPenaltyByTransl.Location = new System.Drawing.Point(16, 128);
			this.lblPenaltyByTransl.Name = "lblPenaltyByTransl";
			this.lblPenaltyByTransl.Size = new System.Drawing.Size(184, 20);
			this.lblPenaltyByTransl.TabIndex = 11;
			this.lblPenaltyByTransl.Text = "Penalty for Wrong Answer:";
			this.lblPenaltyByTransl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// numBonusByTransl
			// 
			this.numBonusByTransl.Location = new System.Drawing.Point(208, 104);
			this.numBonusByTransl.Name = "numBonusByTransl";
			this.numBonusByTransl.Size = new System.Drawing.Size(72, 20);
			this.numBonusByTransl.TabIndex = 9;
			this.numBonusByTransl.Value = new System.Decimal(new int[] {
																		   10,
																		   0,
																		   0,
																		   0});
			// 
			// lblBonusByTransl
			// 
			this.lblBonusByTransl.Location = new System.Drawing.Point(16, 104);
			this.lblBonusByTransl.Name = "lblBonusByTransl";
			this.lblBonusByTransl.Size = new System.Drawing.Size(184, 20);
			this.lblBonusByTransl.TabIndex = 8;
			this.lblBonusByTransl.Text = "Bonus for Right Answer:";
			this.lblBonusByTransl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// numPenaltyByCards
			// 
			this.numPenaltyByCards.Location = new System.Drawing.Point(208, 56);
			this.numPenaltyByCards.Name = "numPenaltyByCards";
			this.numPenaltyByCards.Size = new System.Drawing.Size(72, 20);
			this.numPenaltyByCards.TabIndex = 5;
			this.numPenaltyByCards.Value = new System.Decimal(new int[] {
																			4,
																			0,
																			0,
																			0});
			// 
			// lblPenaltyByCards
			// 
			this.lblPenaltyByCards.Location = new System.Drawing.Point(16, 56);
			this.lblPenaltyByCards.Name = "lblPenaltyByCards";
			this.lblPenaltyByCards.Size = new System.Drawing.Size(184, 20);
			this.lblPenaltyByCards.TabIndex = 4;
			this.lblPenaltyByCards.Text = "Penalty for Wrong Answer:";
			this.lblPenaltyByCards.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// numBonusByCards
			// 
			this.numBonusByCards.Location = new System.Drawing.Point(208, 32);
			this.numBonusByCards.Name = "numBonusByCards";
			this.numBonusByCards.Size = new System.Drawing.Size(72, 20);
			this.numBonusByCards.TabIndex = 2;
			this.numBonusByCards.Value = new System.Decimal(new int[] {
																		  6,
																		  0,
																		  0,
																		  0});
			// 
			// lblBonusByCards
			// 
			this.lblBonusByCards.Location = new System.Drawing.Point(16, 32);
			this.lblBonusByCards.Name = "lblBonusByCards";
			this.lblBonusByCards.Size = new System.Drawing.Size(184, 20);
			this.lblBonusByCards.TabIndex = 1;
			this.lblBonusByCards.Text = "Bonus for Right Answer:";
			this.lblBonusByCards.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// rbIndTransls
			// 
			this.rbIndTransls.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbIndTransls.Location = new System.Drawing.Point(8, 88);
			this.rbIndTransls.Name = "rbIndTransls";
			this.rbIndTransls.Size = new System.Drawing.Size(272, 16);
			this.rbIndTransls.TabIndex = 7;
			this.rbIndTransls.Text = "By Translations";
			this.rbIndTransls.CheckedChanged += new System.EventHandler(this.rbIndTransls_CheckedChanged);
			// 
			// rbAllTransls
			// 
			this.rbAllTransls.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbAllTransls.Location = new System.Drawing.Point(8, 16);
			this.rbAllTransls.Name = "rbAllTransls";
			this.rbAllTransls.Size = new System.Drawing.Size(272, 16);
			this.rbAllTransls.TabIndex = 0;
			this.rbAllTransls.Text = "By Cards";
			this.rbAllTransls.CheckedChanged += new System.EventHandler(this.rbAllTransls_CheckedChanged);
			// 
			// gbDirections
			// 
			this.gbDirections.Controls.Add(this.rbBoth);
			this.gbDirections.Controls.Add(this.rbInverse);
			this.gbDirections.Controls.Add(this.rbDirect);
			this.gbDirections.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gbDirections.Location = new System.Drawing.Point(8, 296);
			this.gbDirections.Name = "gbDirections";
			this.gbDirections.Size = new System.Drawing.Size(360, 72);
			this.gbDirections.TabIndex = 4;
			this.gbDirections.TabStop = false;
			this.gbDirections.Text = "Testing Direction";
			this.gbDirections.Visible = false;
			// 
			// rbBoth
			// 
			this.rbBoth.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbBoth.Location = new System.Drawing.Point(112, 48);
			this.rbBoth.Name = "rbBoth";
			this.rbBoth.Size = new System.Drawing.Size(168, 16);
			this.rbBoth.TabIndex = 2;
			this.rbBoth.Text = "Both";
			this.rbBoth.CheckedChanged += new System.EventHandler(this.Field_Changed);
			// 
			// rbInverse
			// 
			this.rbInverse.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbInverse.Location = new System.Drawing.Point(112, 32);
			this.rbInverse.Name = "rbInverse";
			this.rbInverse.Size = new System.Drawing.Size(168, 16);
			this.rbInverse.TabIndex = 1;
			this.rbInverse.Text = "Inverse";
			this.rbInverse.CheckedChanged += new System.EventHandler(this.Field_Changed);
			// 
			// rbDirect
			// 
			this.rbDirect.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbDirect.Location = new System.Drawing.Point(112, 16);
			this.rbDirect.Name = "rbDirect";
			this.rbDirect.Size = new System.Drawing.Size(168, 16);
			this.rbDirect.TabIndex = 0;
			this.rbDirect.Text = "Direct";
			this.rbDirect.CheckedChanged += new System.EventHandler(this.Field_Changed);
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
							this.tbpFonts.Size = new System.Drawing.Size(376, 324);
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
			this.lblCardsFont.Size = new System.Drawing.Size(320, 16);
			this.lblCardsFont.TabIndex = 5;
			this.lblCardsFont.Text = "Cards Font";
			// 
			// rbUseUFonts
			// 
			this.rbUseUFonts.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbUseUFonts.Location = new System.Drawing.Point(8, 32);
			this.rbUseUFonts.Name = "rbUseUFonts";
			this.rbUseUFonts.Size = new System.Drawing.Size(360, 16);
			this.rbUseUFonts.TabIndex = 1;
			this.rbUseUFonts.Text = "Use User\'s Fonts";
			// 
			// rbUseVFonts
			// 
			this.rbUseVFonts.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbUseVFonts.Location = new System.Drawing.Point(8, 8);
			this.rbUseVFonts.Name = "rbUseVFonts";
			this.rbUseVFonts.Size = new System.Drawing.Size(360, 16);
			this.rbUseVFonts.TabIndex = 0;
			this.rbUseVFonts.Text = "Use Vocabulary Fonts";
			this.rbUseVFonts.CheckedChanged += new System.EventHandler(this.rbUseVFonts_CheckedChanged);
			// 
			// chkRunExercise
			// 
			this.chkRunExercise.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkRunExercise.Location = new System.Drawing.Point(8, 248);
			this.chkRunExercise.Name = "chkRunExercise";
			this.chkRunExercise.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.chkRunExercise.Size = new System.Drawing.Size(344, 16);
			this.chkRunExercise.TabIndex = 6;
			this.chkRunExercise.Text = "Run Exercise by timer ";
			this.chkRunExercise.CheckedChanged += new System.EventHandler(this.Field_Changed);
			// 
			// frmOptions
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(384, 350);
			this.Controls.Add(this.tbGeneral);
			this.Name = "frmOptions";
			this.ShowInTaskbar = false;
			this.Text = "frmOptions";
			this.tbGeneral.ResumeLayout(false);
			this.tbpTSettings.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numVariants)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numTrainCards)).EndInit();
			this.gbAnswers.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numPenaltyByTransl)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numBonusByTransl)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numPenaltyByCards)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numBonusByCards)).EndInit();
			this.gbDirections.ResumeLayout(false);
			this.tbpFonts.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Loading is deferred to OnLoad because the host form shows the page after construction.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);

            // Runs after base.OnLoad, so Load event subscribers see the designer defaults, not the
            // stored settings.
            LoadOptions();
		}

        /// <summary>
        /// Each read passes a default that matches the designer's initial value, for example "15"
        /// for TestingCards and "5" for VariantsCount. A missing key therefore shows the same
        /// numbers as a fresh form.
        /// </summary>
        private void LoadOptions()
        {
			// Setting the controls below fires their change handlers, and those handlers enable
			// Apply. The earlier state is kept so it can be put back once loading ends.
			bool bv_IsChanged = m_btnApply.Enabled;
            // The comparison is exact and case-sensitive, so a stored "yes" or "YES" selects user
            // fonts.
            if (m_Config.GetSettingValue(m_Addin, "UseVocabularyFonts", "Yes") == "Yes")
            {
                rbUseVFonts.Checked = true;
            }
            else
            {
                rbUseUFonts.Checked = true;
            }
            // The handler on rbUseVFonts runs only when that button's own state changes. When
            // neither button was checked, checking rbUseUFonts does not run it, so the font
            // controls are enabled here instead.
            if (rbUseUFonts.Checked)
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
            try
            {
                // The size is parsed with en-US after turning ',' into '.', so both "10,5" and
                // "10.5" give 10.5. The style is stored as the integer FontStyle flags, so
                // Bold|Italic is 3. On any bad or missing part, the empty catch keeps the font the
                // box already had.
                txtCardsFont.Font = new Font(m_Config.GetSettingValue(m_Addin, "CardsFontFamily", txtCardsFont.Font.Name),
                    float.Parse(m_Config.GetSettingValue(m_Addin, "CardsFontSize", txtCardsFont.Font.Size.ToString(new CultureInfo("en-US"))).Replace(',', '.'), new CultureInfo("en-US")),
                    (FontStyle)System.Convert.ToInt32(m_Config.GetSettingValue(m_Addin, "CardsFontStyle", ((int)txtCardsFont.Font.Style).ToString())));
            }
            catch { }
            // Shows the font as text, for example "Arial; Bold; 10 Point".
            txtCardsFont.Text = txtCardsFont.Font.Name + "; " +
                                txtCardsFont.Font.Style.ToString() + "; " +
                                txtCardsFont.Font.Size.ToString() + " " +
                                txtCardsFont.Font.Unit.ToString();
            // Same parse-or-keep pattern as the cards font. Each default is the box's current
            // font, so a missing key rebuilds the font the box already had.
            try
            {
                txtTranlsFont.Font = new Font(m_Config.GetSettingValue(m_Addin, "TranslationsFontFamily", txtTranlsFont.Font.Name),
                    float.Parse(m_Config.GetSettingValue(m_Addin, "TranslationsFontSize", txtTranlsFont.Font.Size.ToString(new CultureInfo("en-US"))).Replace(',', '.'), new CultureInfo("en-US")),
                    (FontStyle)System.Convert.ToInt32(m_Config.GetSettingValue(m_Addin, "TranslationsFontStyle", ((int)txtTranlsFont.Font.Style).ToString())));
            }
            catch { }
            // Unlike the stored size, the displayed size uses the current culture, so in a culture
            // with a decimal comma 10.5 shows as "10,5".
            txtTranlsFont.Text = txtTranlsFont.Font.Name + "; " +
                                txtTranlsFont.Font.Style.ToString() + "; " +
                                txtTranlsFont.Font.Size.ToString() + " " +
                                txtTranlsFont.Font.Unit.ToString();
            try
            {
                txtTranscriptionsFont.Font = new Font(m_Config.GetSettingValue(m_Addin, "TranscriptionsFontFamily", txtTranscriptionsFont.Font.Name),
                    float.Parse(m_Config.GetSettingValue(m_Addin, "TranscriptionsFontSize", txtTranscriptionsFont.Font.Size.ToString(new CultureInfo("en-US"))).Replace(',', '.'), new CultureInfo("en-US")),
                    (FontStyle)System.Convert.ToInt32(m_Config.GetSettingValue(m_Addin, "TranscriptionsFontStyle", ((int)txtTranscriptionsFont.Font.Style).ToString())));
            }
            catch { }
            txtTranscriptionsFont.Text = txtTranscriptionsFont.Font.Name + "; " +
                                txtTranscriptionsFont.Font.Style.ToString() + "; " +
                                txtTranscriptionsFont.Font.Size.ToString() + " " +
                                txtTranscriptionsFont.Font.Unit.ToString();
            // Convert.ToDecimal uses the current culture. A value outside the control's Minimum
            // and Maximum makes the Value setter throw, and that exception is not caught here.
            numTrainCards.Value = System.Convert.ToDecimal(m_Config.GetSettingValue(m_Addin, "TestingCards", "15"));
            // Only an exact "Yes" checks the box. Any other stored text, including a missing key,
            // counts as "No".
            if (m_Config.GetSettingValue(m_Addin, "DoublePenalty", "No") == "Yes")
            {
                chkDoublePenalty.Checked = true;
            }
            else
            {
                chkDoublePenalty.Checked = false;
            }
            // Unlike DoublePenalty, this defaults to "Yes". Checking the box fires Field_Changed,
            // but the Apply state is put back at the end.
            if (m_Config.GetSettingValue(m_Addin, "RunExercise", "Yes") == "Yes")
            {
                chkRunExercise.Checked = true;
            }
            else
            {
                chkRunExercise.Checked = false;
            }
            // An unrecognised value leaves all three direction buttons unchecked. SaveOptions then
            // writes no TestingDirection. The direction group is hidden, so the user cannot change
            // this choice.
            switch (m_Config.GetSettingValue(m_Addin, "TestingDirection", "Both"))
            {
                case "Direct":
                    // Checking a direction button fires Field_Changed. This is harmless here,
                    // because Apply is restored later.
                    rbDirect.Checked = true;
                    break;
                case "Inverse":
                    rbInverse.Checked = true;
                    break;
                case "Both":
                    rbBoth.Checked = true;
                    break;
            }
            // The key names use "Transls" while the control names use "Transl". They must match
            // the keys in SaveOptions exactly, or a saved value is never read back.
            numBonusByCards.Value = System.Convert.ToDecimal(m_Config.GetSettingValue(m_Addin, "BonusByCards", "6"));
            numPenaltyByCards.Value = System.Convert.ToDecimal(m_Config.GetSettingValue(m_Addin, "PenaltyByCards", "4"));
            numBonusByTransl.Value = System.Convert.ToDecimal(m_Config.GetSettingValue(m_Addin, "BonusByTransls", "10"));
            numPenaltyByTransl.Value = System.Convert.ToDecimal(m_Config.GetSettingValue(m_Addin, "PenaltyByTransls", "2"));

            // An unrecognised mode leaves both buttons unchecked and both point groups enabled.
            // SaveOptions then writes no TestingMode.
            switch (m_Config.GetSettingValue(m_Addin, "TestingMode", "AllTranslations"))
            {
                // The TestingMode strings here must match the ones written in SaveOptions:
                // "AllTranslations" for rbAllTransls and "OneOfTranslations" for rbIndTransls.
                case "AllTranslations":
                    rbAllTransls.Checked = true;
					// Checking rbAllTransls runs its own handler, and that handler enables the
					// card controls. rbIndTransls does not change state, so its handler does not
					// run, and the translation controls have to be disabled here.
					lblBonusByTransl.Enabled = false;
					numBonusByTransl.Enabled = false;
					lblPenaltyByTransl.Enabled = false;
					numPenaltyByTransl.Enabled = false;
					lblPT1.Enabled = false;
					lblPT2.Enabled = false;
                    break;
                case "OneOfTranslations":
                    rbIndTransls.Checked = true;
					// The same pairing in reverse: the handler for rbIndTransls enables the
					// translation controls, so only the card controls are disabled here.
					lblBonusByCards.Enabled = false;
					numBonusByCards.Enabled = false;
					lblPenaltyByCards.Enabled = false;
					numPenaltyByCards.Enabled = false;
					lblPC1.Enabled = false;
					lblPC2.Enabled = false;
                    break;
            }
            // Read last. If this throws, every control is already filled but isLoaded stays false,
            // so the page will not save.
            numVariants.Value = System.Convert.ToDecimal(m_Config.GetSettingValue(m_Addin, "VariantsCount", "5"));
			// Puts back the Apply state from before loading, so only changes made by the user mark
			// the page as changed.
			m_btnApply.Enabled = bv_IsChanged;
			// SaveOptions writes nothing until this is set. A page that was never loaded therefore
			// cannot overwrite the stored settings with the designer defaults.
			isLoaded = true;
        }

        /// <summary>
        /// Writes every setting each time, not only the ones the user changed. The bool result is
        /// ignored by ParentForm_Closing.
        /// </summary>
        private bool SaveOptions()
        {
			if (isLoaded)
			{
				// Writes "No" whenever rbUseVFonts is unchecked. LoadOptions always checks one of
				// the two buttons, so this means user fonts.
				if (rbUseVFonts.Checked)
				{
					m_Config.SetSettingValue(m_Addin, "UseVocabularyFonts", "Yes");
				}
				else
				{
					m_Config.SetSettingValue(m_Addin, "UseVocabularyFonts", "No");
				}
				// The three fonts are saved even while vocabulary fonts are selected, so the
				// user's choice survives a later switch back.
				m_Config.SetSettingValue(m_Addin, "CardsFontFamily", txtCardsFont.Font.Name);
				// Sizes are written with en-US so that LoadOptions can parse them whatever the
				// user's culture is.
				m_Config.SetSettingValue(m_Addin, "CardsFontSize", txtCardsFont.Font.Size.ToString(new CultureInfo("en-US")));
				// The FontStyle flags are written as an integer, for example Bold|Underline = 1|4
				// = "5". LoadOptions converts it back with Convert.ToInt32.
				m_Config.SetSettingValue(m_Addin, "CardsFontStyle", ((int)txtCardsFont.Font.Style).ToString());
				m_Config.SetSettingValue(m_Addin, "TranslationsFontFamily", txtTranlsFont.Font.Name);
				m_Config.SetSettingValue(m_Addin, "TranslationsFontSize", txtTranlsFont.Font.Size.ToString(new CultureInfo("en-US")));
				m_Config.SetSettingValue(m_Addin, "TranslationsFontStyle", ((int)txtTranlsFont.Font.Style).ToString());
				m_Config.SetSettingValue(m_Addin, "TranscriptionsFontFamily", txtTranscriptionsFont.Font.Name);
				m_Config.SetSettingValue(m_Addin, "TranscriptionsFontSize", txtTranscriptionsFont.Font.Size.ToString(new CultureInfo("en-US")));
				m_Config.SetSettingValue(m_Addin, "TranscriptionsFontStyle", ((int)txtTranscriptionsFont.Font.Style).ToString());
				// The numeric values are written with the current culture. At the controls'
				// default of zero decimal places they are whole numbers such as "15".
				m_Config.SetSettingValue(m_Addin, "TestingCards", numTrainCards.Value.ToString());
				// Written as exactly "Yes" or "No", which are the two strings LoadOptions compares
				// against.
				if (chkDoublePenalty.Checked)
				{
					m_Config.SetSettingValue(m_Addin, "DoublePenalty", "Yes");
				}
				else
				{
					m_Config.SetSettingValue(m_Addin, "DoublePenalty", "No");
				}
				if (chkRunExercise.Checked)
				{
					m_Config.SetSettingValue(m_Addin, "RunExercise", "Yes");
				}
				else
				{
					m_Config.SetSettingValue(m_Addin, "RunExercise", "No");
				}
				// Checks Direct, then Inverse, then Both. If none is checked, the stored
				// TestingDirection is left as it was.
				if (rbDirect.Checked)
				{
					m_Config.SetSettingValue(m_Addin, "TestingDirection", "Direct");
				}
				else
				{
					if (rbInverse.Checked)
					{
						m_Config.SetSettingValue(m_Addin, "TestingDirection", "Inverse");
					}
					else
					{
						if (rbBoth.Checked)
						{
							m_Config.SetSettingValue(m_Addin, "TestingDirection", "Both");
						}
					}
				}
				// Both point pairs are saved whatever the mode. Disabled controls still hold their
				// values, so switching mode later restores them.
				m_Config.SetSettingValue(m_Addin, "BonusByCards", numBonusByCards.Value.ToString());
				m_Config.SetSettingValue(m_Addin, "PenaltyByCards", numPenaltyByCards.Value.ToString());
				m_Config.SetSettingValue(m_Addin, "BonusByTransls", numBonusByTransl.Value.ToString());
				m_Config.SetSettingValue(m_Addin, "PenaltyByTransls", numPenaltyByTransl.Value.ToString());
				// Mirrors the direction chain: with neither mode button checked, the stored
				// TestingMode is left untouched.
				if (rbAllTransls.Checked)
				{
					m_Config.SetSettingValue(m_Addin, "TestingMode", "AllTranslations");
				}
				else
				{
					if (rbIndTransls.Checked)
					{
						m_Config.SetSettingValue(m_Addin, "TestingMode", "OneOfTranslations");
					}
				}
				m_Config.SetSettingValue(m_Addin, "VariantsCount", numVariants.Value.ToString());
			}
			// Always returns true, even when nothing was written.
			return true;
        }

		/// <summary>
		/// ParentForm is the form that contains this page. The events hooked here drive saving and
		/// cleanup.
		/// </summary>
		protected override void OnParentChanged(System.EventArgs e)
		{
			base.OnParentChanged(e);
			
			// The page is shown inside another form, so saving follows that form's closing. Each
			// parent change adds one more subscription.
			ParentForm.Closing += new System.ComponentModel.CancelEventHandler(ParentForm_Closing);
			// Paired with Closing so that ParentForm_Closed can remove both subscriptions once the
			// host has closed.
			ParentForm.Closed += new EventHandler(ParentForm_Closed);
		}

		/// <summary>
		/// Runs during the host's Closing event, before its controls are disposed, so the control
		/// values can still be read.
		/// </summary>
		private void ParentForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Saves on every result except Cancel. This includes None, the result when the window
			// is closed from its title bar.
			if (ParentForm.DialogResult != DialogResult.Cancel)
			{
				// Does not set e.Cancel, so saving never blocks the host from closing.
				SaveOptions();
			}
		}

		/// <summary>
		/// Runs after the host has closed. Later parent changes would subscribe again through
		/// OnParentChanged.
		/// </summary>
		private void ParentForm_Closed(object sender, EventArgs e)
		{
			// A new delegate over the same target and method compares equal, so these lines remove
			// the handlers added in OnParentChanged.
			ParentForm.Closing -= new System.ComponentModel.CancelEventHandler(ParentForm_Closing);
			ParentForm.Closed -= new EventHandler(ParentForm_Closed);
		}


		/// <summary>
		/// Wired to numTrainCards.ValueChanged, chkRunExercise and the three direction buttons. It
		/// only ever enables Apply, so the host must disable Apply again after it saves.
		/// </summary>
		private void Field_Changed(object sender, System.EventArgs e)
		{
			m_btnApply.Enabled = true;
		}

        /// <summary>
        /// A new FontDialog is created on each click. Only the text box font changes here;
        /// SaveOptions reads it later from txtCardsFont.Font.
        /// </summary>
        private void btnCardsFont_Click(object sender, System.EventArgs e)
        {
            FontDialog fDlg = new FontDialog();
            // The dialog starts from the current font. If the dialog is cancelled, the font stays
            // as it was, but Apply is still enabled below.
            fDlg.Font = txtCardsFont.Font;
            // Only OK copies the chosen font back and refreshes the "Name; Style; Size Unit" text.
            if (fDlg.ShowDialog() == DialogResult.OK)
            {
                txtCardsFont.Font = fDlg.Font;
                txtCardsFont.Text = txtCardsFont.Font.Name + "; " +
                                txtCardsFont.Font.Style.ToString() + "; " +
                                txtCardsFont.Font.Size.ToString() + " " +
                                txtCardsFont.Font.Unit.ToString();
            }
			m_btnApply.Enabled = true;
        }

        /// <summary>
        /// Same flow as btnCardsFont_Click, applied to the translations font box.
        /// </summary>
        private void btnTranslsFont_Click(object sender, System.EventArgs e)
        {
            FontDialog fDlg = new FontDialog();
            fDlg.Font = txtTranlsFont.Font;
            // On OK the translations box takes the dialog's font, and SaveOptions later stores it
            // under the TranslationsFont keys.
            if (fDlg.ShowDialog() == DialogResult.OK)
            {
                txtTranlsFont.Font = fDlg.Font;
                txtTranlsFont.Text = txtTranlsFont.Font.Name + "; " +
                                txtTranlsFont.Font.Style.ToString() + "; " +
                                txtTranlsFont.Font.Size.ToString() + " " +
                                txtTranlsFont.Font.Unit.ToString();
            }
			m_btnApply.Enabled = true;
        }

        /// <summary>
        /// Both font radio buttons sit in the same tab page, so switching between them always
        /// changes rbUseVFonts. This one handler therefore covers both buttons.
        /// </summary>
        private void rbUseVFonts_CheckedChanged(object sender, System.EventArgs e)
        {
            // When checked, all nine font controls are disabled together, so none of the three
            // font pickers can be opened.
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
			// Set for both directions of the change, so either switch between the two font buttons
			// counts as an edit.
			m_btnApply.Enabled = true;
        }

        /// <summary>
        /// Same flow as btnCardsFont_Click, applied to the transcriptions font box and its
        /// TranscriptionsFont keys.
        /// </summary>
        private void btnTranscriptionsFont_Click(object sender, System.EventArgs e)
        {
            FontDialog fDlg = new FontDialog();
            fDlg.Font = txtTranscriptionsFont.Font;
            if (fDlg.ShowDialog() == DialogResult.OK)
            {
                txtTranscriptionsFont.Font = fDlg.Font;
                txtTranscriptionsFont.Text = txtTranscriptionsFont.Font.Name + "; " +
                                txtTranscriptionsFont.Font.Style.ToString() + "; " +
                                txtTranscriptionsFont.Font.Size.ToString() + " " +
                                txtTranscriptionsFont.Font.Unit.ToString();

            }
			m_btnApply.Enabled = true;
        }

        /// <summary>
        /// Turns the card bonus and penalty controls on or off to match this button. The
        /// translation controls are handled by the handler for rbIndTransls.
        /// </summary>
        private void rbAllTransls_CheckedChanged(object sender, System.EventArgs e)
        {
            // Both mode buttons sit in gbAnswers, so a user switch fires this handler and
            // rbIndTransls_CheckedChanged once each.
            if (rbAllTransls.Checked)
            {
				lblBonusByCards.Enabled = true;
				numBonusByCards.Enabled = true;
				lblPenaltyByCards.Enabled = true;
				numPenaltyByCards.Enabled = true;
				lblPC1.Enabled = true;
				lblPC2.Enabled = true;
            }
            else
            {
				lblBonusByCards.Enabled = false;
				numBonusByCards.Enabled = false;
				lblPenaltyByCards.Enabled = false;
				numPenaltyByCards.Enabled = false;
				lblPC1.Enabled = false;
				lblPC2.Enabled = false;
            }
			// Runs on both the check and the uncheck, so one switch sets Apply twice with the same
			// result.
			m_btnApply.Enabled = true;
        }

        /// <summary>
        /// Mirror of rbAllTransls_CheckedChanged for the translation bonus and penalty controls.
        /// </summary>
        private void rbIndTransls_CheckedChanged(object sender, System.EventArgs e)
        {
            // When checked, the translation point controls and their two "Points" labels are
            // enabled. When unchecked, they are disabled.
            if (rbIndTransls.Checked)
            {
				lblBonusByTransl.Enabled = true;
				numBonusByTransl.Enabled = true;
				lblPenaltyByTransl.Enabled = true;
				numPenaltyByTransl.Enabled = true;
				lblPT1.Enabled = true;
				lblPT2.Enabled = true;
            }
            else
            {
				lblBonusByTransl.Enabled = false;
				numBonusByTransl.Enabled = false;
				lblPenaltyByTransl.Enabled = false;
				numPenaltyByTransl.Enabled = false;
				lblPT1.Enabled = false;
				lblPT2.Enabled = false;
			}
			// Marks the page as changed. During LoadOptions this is undone when the saved Apply
			// state is restored.
			m_btnApply.Enabled = true;
		}
	}
}
