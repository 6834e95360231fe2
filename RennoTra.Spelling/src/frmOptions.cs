/*
 * Shows the add-in's settings as a two-tab options page and moves them between its controls and
 * the host's Configuration store, keyed by the add-in instance. The constructor takes the host's
 * Apply button, OnLoad fills the controls from stored strings or defaults, and the control
 * handlers enable that button on edits. When the page gets a parent, it subscribes to that form's
 * Closing and Closed events. Closing writes the controls back unless the dialog result is Cancel,
 * and Closed removes both subscriptions. Values are stored as text: "Yes"/"No" flags, whole
 * numbers, font names, en-US font sizes and integer font styles.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;

namespace RennoTra.Spelling
{
    /// <summary>
    /// Options page hosted inside a parent dialog. It reads the add-in's settings into the controls
    /// on load and writes them back when the parent closes with any result other than Cancel. The
    /// Apply button belongs to the host and is only ever enabled here.
    /// </summary>
    public class frmOptions : System.Windows.Forms.Form
    {
        /// <summary>
        /// Settings store used by every read in LoadOptions and every write in SaveOptions.
        /// </summary>
        RennoTra.AddinInterface.Configuration m_Config;
        /// <summary>
        /// Owner passed as the first argument to each GetSettingValue and SetSettingValue call, so
        /// these keys belong to this add-in.
        /// </summary>
        RennoTra.AddinInterface.IAddin m_Addin;
        /// <summary>
        /// Button owned by the host dialog. This page only sets its Enabled state and never handles
        /// its click.
        /// </summary>
        System.Windows.Forms.Button m_btnApply;
        /// <summary>
        /// Stays false until LoadOptions has finished, and gates every write in SaveOptions.
        /// </summary>
        bool isLoaded = false;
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
        /// This button and rbUseVFonts sit in the same container, tbpFonts, so checking one makes
        /// WinForms clear the other.
        /// </summary>
        private System.Windows.Forms.RadioButton rbUseUFonts;
        private System.Windows.Forms.RadioButton rbUseVFonts;
        private System.Windows.Forms.GroupBox gbPoints;
        private System.Windows.Forms.NumericUpDown numBonus;
        private System.Windows.Forms.Label lblBonus;
        private System.Windows.Forms.Label lblPenalty;
        private System.Windows.Forms.NumericUpDown numPenalty;
        private System.Windows.Forms.CheckBox chkDoublePenalty;
        /// <summary>
        /// The designer sets this group to Visible = false, so the direction buttons are loaded and
        /// saved but never shown to the user.
        /// </summary>
        private System.Windows.Forms.GroupBox gbDirections;
        private System.Windows.Forms.RadioButton rbDirect;
        private System.Windows.Forms.RadioButton rbInverse;
        private System.Windows.Forms.RadioButton rbBoth;
        private System.Windows.Forms.NumericUpDown numTrainCards;
        private System.Windows.Forms.Label lblTrainCards;
        private System.Windows.Forms.GroupBox gbTips;
        private System.Windows.Forms.CheckBox chkShowTips;
        private System.Windows.Forms.CheckBox chkShowLettersCount;
        private System.Windows.Forms.CheckBox chkShowPercentLetters;
        /// <summary>
        /// The designer sets no Minimum or Maximum here, so this box and the other number boxes
        /// keep the library range of 0 to 100. A stored value outside that range makes the Value
        /// assignment in LoadOptions throw.
        /// </summary>
        private System.Windows.Forms.NumericUpDown numPercentLetters;
        private System.Windows.Forms.CheckBox chkShowFirstLetter;
        private System.Windows.Forms.Label lblLetterPercent;
        private System.Windows.Forms.CheckBox chkAutoKeyboard;
        private System.Windows.Forms.CheckBox chkRunExercise;
        /// <summary>
        /// Nothing is added to this container, so it stays null and the null check in Dispose skips
        /// it.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// ApplyButton must be a Button, because the cast throws for any other type.
        /// </summary>
        public frmOptions (object ApplyButton)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Both references are copied once from AddinManager's static members. Later changes to
            // those members do not reach this page.
            m_Config = RennoTra.AddinInterface.AddinManager.MainInstance.Config;
            m_Addin = RennoTra.AddinInterface.AddinManager.AddinInstance;
            
            
            // Handlers enable this button on every edit, so it must be set before the form loads.
            m_btnApply = (System.Windows.Forms.Button)ApplyButton;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // True only for an explicit Dispose call. Managed components are released only on that
            // path, not during finalization.
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            // The base Form disposal also disposes the child controls added in
            // InitializeComponent.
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
            this.chkAutoKeyboard = new System.Windows.Forms.CheckBox();
            this.numTrainCards = new System.Windows.Forms.NumericUpDown();
            this.lblTrainCards = new System.Windows.Forms.Label();
            this.gbTips = new System.Windows.Forms.GroupBox();
            this.chkShowFirstLetter = new System.Windows.Forms.CheckBox();
            this.lblLetterPercent = new System.Windows.Forms.Label();
            this.numPercentLetters = new System.Windows.Forms.NumericUpDown();
            this.chkShowPercentLetters = new System.Windows.Forms.CheckBox();
            this.chkShowLettersCount = new System.Windows.Forms.CheckBox();
            this.chkShowTips = new System.Windows.Forms.CheckBox();
            this.gbDirections = new System.Windows.Forms.GroupBox();
            this.rbBoth = new System.Windows.Forms.RadioButton();
            this.rbInverse = new System.Windows.Forms.RadioButton();
            this.rbDirect = new System.Windows.Forms.RadioButton();
            this.gbPoints = new System.Windows.Forms.GroupBox();
            this.numPenalty = new System.Windows.Forms.NumericUpDown();
            this.lblPenalty = new System.Windows.Forms.Label();
            this.chkDoublePenalty = new System.Windows.Forms.CheckBox();
            this.numBonus = new System.Windows.Forms.NumericUpDown();
            this.lblBonus = new System.Windows.Forms.Label();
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
            this.gbDirections.SuspendLayout();
            this.gbPoints.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numPenalty)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numBonus)).BeginInit();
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
            this.tbGeneral.TabIndex = 0;
            // 
            // tbpTSettings
            // 
            this.tbpTSettings.Controls.Add(this.chkRunExercise);
            this.tbpTSettings.Controls.Add(this.chkAutoKeyboard);
            this.tbpTSettings.Controls.Add(this.numTrainCards);
            this.tbpTSettings.Controls.Add(this.lblTrainCards);
            this.tbpTSettings.Controls.Add(this.gbTips);
            this.tbpTSettings.Controls.Add(this.gbDirections);
            this.tbpTSettings.Controls.Add(this.gbPoints);
            this.tbpTSettings.Location = new System.Drawing.Point(4, 22);
            this.tbpTSettings.Name = "tbpTSettings";
            this.tbpTSettings.Size = new System.Drawing.Size(376, 332);
            this.tbpTSettings.TabIndex = 0;
            this.tbpTSettings.Text = "Test Settings";
            // 
            // chkAutoKeyboard
            // 
            this.chkAutoKeyboard.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkAutoKeyboard.Location = new System.Drawing.Point(8, 8);
            this.chkAutoKeyboard.Name = "chkAutoKeyboard";
            this.chkAutoKeyboard.Size = new System.Drawing.Size(344, 16);
            this.chkAutoKeyboard.TabIndex = 0;
            this.chkAutoKeyboard.Text = "Enable Automatic Keyboard Switching";
            this.chkAutoKeyboard.CheckedChanged += new System.EventHandler(this.Field_Changed);
            // 
            // numTrainCards
            // 
            this.numTrainCards.Location = new System.Drawing.Point(208, 32);
            this.numTrainCards.Name = "numTrainCards";
            this.numTrainCards.Size = new System.Drawing.Size(72, 20);
            this.numTrainCards.TabIndex = 2;
            this.numTrainCards.Value = new decimal(new int[] {
																 15,
																 0,
																 0,
																 0});
            this.numTrainCards.ValueChanged += new System.EventHandler(this.Field_Changed);
            // 
            // lblTrainCards
            // 
            this.lblTrainCards.Location = new System.Drawing.Point(8, 32);
            this.lblTrainCards.Name = "lblTrainCards";
            this.lblTrainCards.Size = new System.Drawing.Size(192, 20);
            this.lblTrainCards.TabIndex = 1;
            this.lblTrainCards.Text = "Number of Cards for Training:";
            this.lblTrainCards.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // gbTips
            // 
            this.gbTips.Controls.Add(this.chkShowFirstLetter);
            this.gbTips.Controls.Add(this.lblLetterPercent);
            this.gbTips.Controls.Add(this.numPercentLetters);
            this.gbTips.Controls.Add(this.chkShowPercentLetters);
            this.gbTips.Controls.Add(this.chkShowLettersCount);
            this.gbTips.Controls.Add(this.chkShowTips);
            this.gbTips.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.gbTips.Location = new System.Drawing.Point(8, 144);
            this.gbTips.Name = "gbTips";
            this.gbTips.Size = new System.Drawing.Size(360, 112);
            this.gbTips.TabIndex = 5;
            this.gbTips.TabStop = false;
            this.gbTips.Text = "Tips";
            // 
            // chkShowFirstLetter
            // 
            this.chkShowFirstLetter.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkShowFirstLetter.Location = new System.Drawing.Point(32, 88);
            this.chkShowFirstLetter.Name = "chkShowFirstLetter";
            this.chkShowFirstLetter.Size = new System.Drawing.Size(320, 16);
            this.chkShowFirstLetter.TabIndex = 5;
            this.chkShowFirstLetter.Text = "Show first letter of the card";
            this.chkShowFirstLetter.CheckedChanged += new System.EventHandler(this.Field_Changed);
            // 
            // lblLetterPercent
            // 
            this.lblLetterPercent.Location = new System.Drawing.Point(200, 60);
            this.lblLetterPercent.Name = "lblLetterPercent";
            this.lblLetterPercent.Size = new System.Drawing.Size(152, 20);
            this.lblLetterPercent.TabIndex = 4;
            this.lblLetterPercent.Text = "% letters of the card";
            this.lblLetterPercent.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // numPercentLetters
            // 
            this.numPercentLetters.Location = new System.Drawing.Point(120, 60);
            this.numPercentLetters.Name = "numPercentLetters";
            this.numPercentLetters.Size = new System.Drawing.Size(72, 20);
            this.numPercentLetters.TabIndex = 3;
            this.numPercentLetters.Value = new decimal(new int[] {
																	 20,
																	 0,
																	 0,
																	 0});
            this.numPercentLetters.ValueChanged += new System.EventHandler(this.Field_Changed);
            // 
            // chkShowPercentLetters
            // 
            this.chkShowPercentLetters.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkShowPercentLetters.Location = new System.Drawing.Point(32, 64);
            this.chkShowPercentLetters.Name = "chkShowPercentLetters";
            this.chkShowPercentLetters.Size = new System.Drawing.Size(88, 16);
            this.chkShowPercentLetters.TabIndex = 2;
            this.chkShowPercentLetters.Text = "Show ";
            this.chkShowPercentLetters.CheckedChanged += new System.EventHandler(this.chkShowPercentLetters_CheckedChanged);
            // 
            // chkShowLettersCount
            // 
            this.chkShowLettersCount.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkShowLettersCount.Location = new System.Drawing.Point(32, 40);
            this.chkShowLettersCount.Name = "chkShowLettersCount";
            this.chkShowLettersCount.Size = new System.Drawing.Size(320, 16);
            this.chkShowLettersCount.TabIndex = 1;
            this.chkShowLettersCount.Text = "Show letters count for card";
            this.chkShowLettersCount.CheckedChanged += new System.EventHandler(this.Field_Changed);
            // 
            // chkShowTips
            // 
            this.chkShowTips.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkShowTips.Location = new System.Drawing.Point(8, 16);
            this.chkShowTips.Name = "chkShowTips";
            this.chkShowTips.Size = new System.Drawing.Size(344, 16);
            this.chkShowTips.TabIndex = 0;
            this.chkShowTips.Text = "Show Tips for being tested Card";
            this.chkShowTips.CheckedChanged += new System.EventHandler(this.chkShowTips_CheckedChanged);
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
            // gbPoints
            // 
            this.gbPoints.Controls.Add(this.numPenalty);
            this.gbPoints.Controls.Add(this.lblPenalty);
            this.gbPoints.Controls.Add(this.chkDoublePenalty);
            this.gbPoints.Controls.Add(this.numBonus);
            this.gbPoints.Controls.Add(this.lblBonus);
            this.gbPoints.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.gbPoints.Location = new System.Drawing.Point(8, 56);
            this.gbPoints.Name = "gbPoints";
            this.gbPoints.Size = new System.Drawing.Size(360, 88);
            this.gbPoints.TabIndex = 3;
            this.gbPoints.TabStop = false;
            this.gbPoints.Text = "Points";
            // 
            // numPenalty
            // 
            this.numPenalty.Location = new System.Drawing.Point(200, 40);
            this.numPenalty.Name = "numPenalty";
            this.numPenalty.Size = new System.Drawing.Size(72, 20);
            this.numPenalty.TabIndex = 3;
            this.numPenalty.Value = new decimal(new int[] {
															  4,
															  0,
															  0,
															  0});
            this.numPenalty.ValueChanged += new System.EventHandler(this.Field_Changed);
            // 
            // lblPenalty
            // 
            this.lblPenalty.Location = new System.Drawing.Point(8, 40);
            this.lblPenalty.Name = "lblPenalty";
            this.lblPenalty.Size = new System.Drawing.Size(184, 20);
            this.lblPenalty.TabIndex = 2;
            this.lblPenalty.Text = "Penalty for Wrong Answer:";
            this.lblPenalty.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // chkDoublePenalty
            // 
            this.chkDoublePenalty.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkDoublePenalty.Location = new System.Drawing.Point(8, 64);
            this.chkDoublePenalty.Name = "chkDoublePenalty";
            this.chkDoublePenalty.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.chkDoublePenalty.Size = new System.Drawing.Size(344, 16);
            this.chkDoublePenalty.TabIndex = 4;
            this.chkDoublePenalty.Text = "Double Penalty for Wrong Answer";
            this.chkDoublePenalty.CheckedChanged += new System.EventHandler(this.Field_Changed);
            // 
            // numBonus
            // 
            this.numBonus.Location = new System.Drawing.Point(200, 16);
            this.numBonus.Name = "numBonus";
            this.numBonus.Size = new System.Drawing.Size(72, 20);
            this.numBonus.TabIndex = 1;
            this.numBonus.Value = new decimal(new int[] {
															10,
															0,
															0,
															0});
            this.numBonus.ValueChanged += new System.EventHandler(this.Field_Changed);
            // 
            // lblBonus
            // 
            this.lblBonus.Location = new System.Drawing.Point(8, 16);
            this.lblBonus.Name = "lblBonus";
            this.lblBonus.Size = new System.Drawing.Size(184, 20);
            this.lblBonus.TabIndex = 0;
            this.lblBonus.Text = "Bonus for Right Answer:";
            this.lblBonus.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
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
            this.rbUseUFonts.Text = "Use User's Fonts";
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
            // chkRunExercise
            // 
            this.chkRunExercise.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkRunExercise.Location = new System.Drawing.Point(16, 264);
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
            this.gbDirections.ResumeLayout(false);
            this.gbPoints.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numPenalty)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numBonus)).EndInit();
            this.tbpFonts.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Load happens before the page is first shown and after the constructor has stored
        /// m_btnApply. LoadOptions can therefore read and restore the button's state.
        /// </summary>
        protected override void OnLoad(System.EventArgs e) 
        {
            // The base call raises the Load event, so any Load subscribers run before the controls
            // are filled.
            base.OnLoad (e);
            LoadOptions();
        }

        /// <summary>
        /// Each read uses a default that matches the designer value: TestingCards "15", Bonus "10",
        /// Penalty "4" and LettersPercentNumber "20". A missing key therefore shows the same
        /// numbers the designer set.
        /// </summary>
        void LoadOptions() 
        {
            // Setting controls below fires Field_Changed and the other handlers, which would turn
            // Apply on. The original state is kept here and restored at the end, so loading never
            // counts as an edit.
            bool ButtonState = m_btnApply.Enabled;
            // The designer leaves these boxes unchecked, so only "Yes" needs handling. Any other
            // stored text leaves the box off.
            if (m_Config.GetSettingValue (m_Addin, "AutoSwitchKeyboard", "Yes") == "Yes")
            {
                // This assignment raises Field_Changed, which enables Apply. The restore at the
                // end of this method undoes that.
                chkAutoKeyboard.Checked = true;
            }
            if (m_Config.GetSettingValue (m_Addin, "UseVocabularyFonts", "Yes") == "Yes")
            {
                // This raises rbUseVFonts_CheckedChanged, which disables the nine font controls.
                // The designer already left them disabled, so only Apply changes here.
                rbUseVFonts.Checked = true;
            }
            else rbUseUFonts.Checked = true;
            // Checking rbUseUFonts does not raise rbUseVFonts_CheckedChanged, because rbUseVFonts
            // was already unchecked. This block enables the font controls itself.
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
            // load Cards font
            try
            {
                // Each missing key falls back to the box's current font, so absent settings keep
                // the designer font. The size is read as en-US, and a comma is turned into a point
                // first, so "10,5" parses as 10.5. The style is the integer value of the FontStyle
                // flags, so 3 means Bold plus Italic.
                txtCardsFont.Font = new System.Drawing.Font(m_Config.GetSettingValue (m_Addin, "CardsFontFamily", txtCardsFont.Font.Name),
                    float.Parse(m_Config.GetSettingValue (m_Addin, "CardsFontSize", txtCardsFont.Font.Size.ToString(CultureInfo.CreateSpecificCulture("en-US"))).Replace(',', '.'), CultureInfo.CreateSpecificCulture("en-US")),
                    (System.Drawing.FontStyle)Convert.ToInt32 (m_Config.GetSettingValue (m_Addin, "CardsFontStyle", ((int)(txtCardsFont.Font.Style)).ToString())));
            }
            catch{};
            // The display text uses the current culture, and it is never parsed back.
            txtCardsFont.Text = txtCardsFont.Font.Name + "; "+ txtCardsFont.Font.Style.ToString() + "; " + 
                txtCardsFont.Font.Size.ToString() + " " + txtCardsFont.Font.Unit.ToString();

            // laod translations font
            try
            {
                // All three values are parsed before the Font is built. If any one fails, the
                // whole assignment is skipped and the box keeps its previous font, so family, size
                // and style are never mixed between stored and current values.
                txtTranlsFont.Font = new System.Drawing.Font(m_Config.GetSettingValue (m_Addin, "TranslationsFontFamily", txtTranlsFont.Font.Name),
                    float.Parse(m_Config.GetSettingValue (m_Addin, "TranslationsFontSize", txtTranlsFont.Font.Size.ToString(CultureInfo.CreateSpecificCulture("en-US"))).Replace(',', '.'), CultureInfo.CreateSpecificCulture("en-US")),
                    (System.Drawing.FontStyle)Convert.ToInt32 (m_Config.GetSettingValue (m_Addin, "TranslationsFontStyle", ((int)(txtTranlsFont.Font.Style)).ToString())));
            }
            catch{};
            // For example, a bold 10.5-point font shows as its family name followed by "; Bold;
            // 10.5 Point" under an en-US culture.
            txtTranlsFont.Text = txtTranlsFont.Font.Name + "; "+ txtTranlsFont.Font.Style.ToString() + "; " + 
                txtTranlsFont.Font.Size.ToString() + " " + txtTranlsFont.Font.Unit.ToString();

            // load transcriptions font
            try
            {
                txtTranscriptionsFont.Font = new System.Drawing.Font(m_Config.GetSettingValue (m_Addin, "TranscriptionsFontFamily", txtTranscriptionsFont.Font.Name),
                    float.Parse(m_Config.GetSettingValue (m_Addin, "TranscriptionsFontSize", txtTranscriptionsFont.Font.Size.ToString(CultureInfo.CreateSpecificCulture("en-US"))).Replace(',', '.'), CultureInfo.CreateSpecificCulture("en-US")),
                    (System.Drawing.FontStyle)Convert.ToInt32 (m_Config.GetSettingValue (m_Addin, "TranscriptionsFontStyle", ((int)(txtTranscriptionsFont.Font.Style)).ToString())));
            }
            catch{};
            txtTranscriptionsFont.Text = txtTranscriptionsFont.Font.Name + "; "+ txtTranscriptionsFont.Font.Style.ToString() + "; " + 
                txtTranscriptionsFont.Font.Size.ToString() + " " + txtTranscriptionsFont.Font.Unit.ToString();

            // load train settings
            numTrainCards.Value = Convert.ToDecimal (m_Config.GetSettingValue (m_Addin, "TestingCards", "15"));
            // Convert.ToDecimal parses with the current culture. These reads have no try block, so
            // non-numeric stored text throws out of LoadOptions.
            numBonus.Value = Convert.ToDecimal (m_Config.GetSettingValue (m_Addin, "Bonus", "10"));
            numPenalty.Value = Convert.ToDecimal (m_Config.GetSettingValue (m_Addin, "Penalty", "4"));
            // The default here is "No", unlike the tip flags below. The else branch is equivalent
            // to the designer state, which leaves the box unchecked.
            if (m_Config.GetSettingValue (m_Addin, "DoublePenalty", "No") == "Yes")
            {
                chkDoublePenalty.Checked = true;
            }
            else chkDoublePenalty.Checked = false;
            // An unrecognised value checks no direction button. SaveOptions then writes no
            // TestingDirection at all.
            switch (m_Config.GetSettingValue (m_Addin, "TestingDirection", "Both"))
            {
                // Matching is exact and case-sensitive, so a stored "direct" selects no button.
                case "Direct":
                    rbDirect.Checked = true;
                    break;
                case "Inverse":
                    rbInverse.Checked = true;
                    break;
                // A missing key returns the default "Both", so this is the case taken on a first
                // run.
                case "Both":
                    rbBoth.Checked = true;
                    break;
            }
            // Checking this box raises chkShowTips_CheckedChanged at this point, before the
            // percent box below has been loaded. The state that handler leaves behind is
            // recomputed at the end of this method.
            if (m_Config.GetSettingValue (m_Addin, "ShowTips", "Yes") == "Yes")
            {
                chkShowTips.Checked = true;
            }
            if (m_Config.GetSettingValue (m_Addin, "ShowLettersCount", "Yes") == "Yes")
            {
                chkShowLettersCount.Checked = true;
            }
            if (m_Config.GetSettingValue (m_Addin, "ShowLettersPercent", "Yes") == "Yes") 
            {
                // This raises chkShowPercentLetters_CheckedChanged, which enables the number box
                // and label even when tips are off.
                chkShowPercentLetters.Checked = true;
            }
            numPercentLetters.Value = Convert.ToDecimal (m_Config.GetSettingValue (m_Addin, "LettersPercentNumber", "20"));
            // Like DoublePenalty, this flag defaults to "No", so a missing key leaves the box
            // unchecked.
            if (m_Config.GetSettingValue (m_Addin, "ShowFirstLetter", "No") == "Yes") 
            {
                chkShowFirstLetter.Checked = true;
            }
            // Connect reads the same key with the same "Yes" default when it decides whether to
            // answer a test-mode message.
            if (m_Config.GetSettingValue (m_Addin, "RunExercise", "Yes") == "Yes") 
            {
                chkRunExercise.Checked = true;
            }
            else chkRunExercise.Checked = false;
            // A direct call brings the enabled states in line with the final check states.
            // Example: stored ShowTips "No" and ShowLettersPercent "Yes". The tips box never fired
            // its handler, and the percent handler enabled the number box, so this call disables
            // all the tip options.
            chkShowTips_CheckedChanged(null, null);
            // Apply returns to its pre-load state, which may be disabled, even though the handlers
            // above enabled it.
            m_btnApply.Enabled = ButtonState;
            // Only set once every control holds a stored value, so SaveOptions can tell a loaded
            // page apart from designer defaults.
            isLoaded = true;
        }

        /// <summary>
        /// This mirrors LoadOptions key for key. Check boxes become "Yes" or "No", number boxes
        /// become their decimal text, and each font becomes a family name, an en-US size and an
        /// integer style.
        /// </summary>
        bool SaveOptions()  
        {
            // If the page never loaded, the controls still hold designer values, and saving them
            // would overwrite the stored settings.
            if (isLoaded)
            {
                if (chkAutoKeyboard.Checked)
                {
                    m_Config.SetSettingValue (m_Addin, "AutoSwitchKeyboard", "Yes");
                }
                else m_Config.SetSettingValue (m_Addin, "AutoSwitchKeyboard", "No");
                if (rbUseVFonts.Checked) 
                { 
                    m_Config.SetSettingValue (m_Addin, "UseVocabularyFonts", "Yes");
                }
                else m_Config.SetSettingValue (m_Addin, "UseVocabularyFonts", "No");
                m_Config.SetSettingValue (m_Addin, "CardsFontFamily", txtCardsFont.Font.Name);
                // Sizes are written in en-US format so the parse in LoadOptions reads them back
                // under any culture.
                m_Config.SetSettingValue (m_Addin, "CardsFontSize", txtCardsFont.Font.Size.ToString (CultureInfo.CreateSpecificCulture("en-US")));
                // The style is written as the integer value of the FontStyle flags. For example,
                // Bold plus Underline is 1 + 4 = 5, which LoadOptions converts back with
                // Convert.ToInt32.
                m_Config.SetSettingValue (m_Addin, "CardsFontStyle", ((int)(txtCardsFont.Font.Style)).ToString());
                m_Config.SetSettingValue (m_Addin, "TranslationsFontFamily", txtTranlsFont.Font.Name);
                m_Config.SetSettingValue (m_Addin, "TranslationsFontSize", txtTranlsFont.Font.Size.ToString (CultureInfo.CreateSpecificCulture("en-US")));
                m_Config.SetSettingValue (m_Addin, "TranslationsFontStyle", ((int)(txtTranlsFont.Font.Style)).ToString());
                m_Config.SetSettingValue (m_Addin, "TranscriptionsFontFamily", txtTranscriptionsFont.Font.Name);
                m_Config.SetSettingValue (m_Addin, "TranscriptionsFontSize", txtTranscriptionsFont.Font.Size.ToString (CultureInfo.CreateSpecificCulture("en-US")));
                m_Config.SetSettingValue (m_Addin, "TranscriptionsFontStyle", ((int)(txtTranscriptionsFont.Font.Style)).ToString());
                // Values have no decimal places, so no culture-specific separator is written.
                m_Config.SetSettingValue (m_Addin, "TestingCards", numTrainCards.Value.ToString());
                m_Config.SetSettingValue (m_Addin, "Bonus", numBonus.Value.ToString());
                m_Config.SetSettingValue (m_Addin, "Penalty", numPenalty.Value.ToString());
                if (chkDoublePenalty.Checked) 
                {
                    m_Config.SetSettingValue (m_Addin, "DoublePenalty", "Yes");
                }
                else m_Config.SetSettingValue (m_Addin, "DoublePenalty", "No");
                // The three buttons share gbDirections, so at most one is checked and the order of
                // these tests does not change the result.
                if (rbDirect.Checked) m_Config.SetSettingValue (m_Addin, "TestingDirection", "Direct");
                else if (rbInverse.Checked) m_Config.SetSettingValue (m_Addin, "TestingDirection", "Inverse");
                else if (rbBoth.Checked) m_Config.SetSettingValue (m_Addin, "TestingDirection", "Both");
                if (chkShowTips.Checked) 
                {
                    m_Config.SetSettingValue (m_Addin, "ShowTips", "Yes");
                } 
                else m_Config.SetSettingValue (m_Addin, "ShowTips", "No");
                if (chkShowLettersCount.Checked) 
                {
                    m_Config.SetSettingValue (m_Addin, "ShowLettersCount", "Yes");
                } 
                else m_Config.SetSettingValue (m_Addin, "ShowLettersCount", "No");
                if (chkShowPercentLetters.Checked) 
                {
                    m_Config.SetSettingValue (m_Addin, "ShowLettersPercent", "Yes");
                } 
                else m_Config.SetSettingValue (m_Addin, "ShowLettersPercent", "No");
                m_Config.SetSettingValue (m_Addin, "LettersPercentNumber", numPercentLetters.Value.ToString());
                if (chkShowFirstLetter.Checked) 
                {
                    m_Config.SetSettingValue (m_Addin, "ShowFirstLetter", "Yes");
                } 
                else m_Config.SetSettingValue (m_Addin, "ShowFirstLetter", "No");
                if (chkRunExercise.Checked) 
                {
                    m_Config.SetSettingValue (m_Addin, "RunExercise", "Yes");
                } 
                else m_Config.SetSettingValue (m_Addin, "RunExercise", "No");
            }
            // The result is always true and the closing handler ignores it, so saving never blocks
            // the dialog from closing.
            return true;
        }

        /// <summary>
        /// ParentForm is the nearest form above this page, so the handlers attach to the dialog
        /// that hosts it, not to this form.
        /// </summary>
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged (e);
            // The page only learns about closing through its parent form, so it must be parented
            // before the dialog closes. Each parent change adds another subscription.
            // ParentForm_Closed removes them.
            this.ParentForm.Closing += new System.ComponentModel.CancelEventHandler (ParentForm_Closing);
            this.ParentForm.Closed += new EventHandler (ParentForm_Closed);
        }

        /// <summary>
        /// This runs before the dialog closes, while the controls still hold the user's edits. It
        /// never sets e.Cancel.
        /// </summary>
        void ParentForm_Closing (object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Any result except Cancel saves, including None when the dialog is closed another
            // way.
            if (this.ParentForm.DialogResult != DialogResult.Cancel)
            {
                SaveOptions();
            }
        }

        /// <summary>
        /// Once the dialog has closed, both handlers are detached, so the dialog's events no longer
        /// hold delegates that target this page.
        /// </summary>
        void ParentForm_Closed (object sender, EventArgs e)
        {
            // Removing a newly built delegate works because delegates compare equal when their
            // target and method match.
            this.ParentForm.Closing -= new System.ComponentModel.CancelEventHandler (ParentForm_Closing);
            this.ParentForm.Closed -= new EventHandler (ParentForm_Closed);
        }

        /// <summary>
        /// Most editable controls share this handler. The ones with their own handlers set Apply
        /// themselves.
        /// </summary>
        void Field_Changed (object sender, System.EventArgs e)
        {
            // This only ever turns Apply on. The only place on this page that can leave it off is
            // the restore at the end of LoadOptions.
            m_btnApply.Enabled = true;
        }


        /// <summary>
        /// Apply is enabled even when the font dialog is cancelled.
        /// </summary>
        private void btnCardsFont_Click(object sender, System.EventArgs e)
        {
            // A new dialog is created on each click, so no choice carries over between clicks
            // except the seeded font.
            FontDialog fD = new FontDialog();
            // Seeding the dialog with the current font opens it on the font already in effect.
            fD.Font = txtCardsFont.Font;
            // Only OK replaces the font, and Cancel leaves the box unchanged.
            if (fD.ShowDialog() == DialogResult.OK)
            {
                // The chosen font reaches the settings store only when SaveOptions later reads
                // txtCardsFont.Font as the dialog closes.
                txtCardsFont.Font = fD.Font;
                txtCardsFont.Text = txtCardsFont.Font.Name + "; "+ txtCardsFont.Font.Style.ToString() + "; " + 
                    txtCardsFont.Font.Size.ToString() + " " + txtCardsFont.Font.Unit.ToString();
            }
            m_btnApply.Enabled = true;
        }

        /// <summary>
        /// This has the same flow as btnCardsFont_Click, applied to the translations box.
        /// </summary>
        private void btnTranslsFont_Click(object sender, System.EventArgs e)
        {
            FontDialog fD = new FontDialog();
            fD.Font = txtTranlsFont.Font;
            if (fD.ShowDialog() == DialogResult.OK)
            {
                txtTranlsFont.Font = fD.Font;
                txtTranlsFont.Text = txtTranlsFont.Font.Name + "; "+ txtTranlsFont.Font.Style.ToString() + "; " + 
                    txtTranlsFont.Font.Size.ToString() + " " + txtTranlsFont.Font.Unit.ToString();
            }
            m_btnApply.Enabled = true;
        }

        /// <summary>
        /// rbUseUFonts has no handler. Because the two buttons always change together, this one
        /// handler covers both choices.
        /// </summary>
        private void rbUseVFonts_CheckedChanged(object sender, System.EventArgs e)
        {
            // Both branches set the same nine controls, so the font controls are enabled exactly
            // when user fonts are chosen. Checking rbUseUFonts clears rbUseVFonts, which raises
            // this handler with Checked false.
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

        private void btnTranscriptionsFont_Click(object sender, System.EventArgs e)
        {
            FontDialog fD = new FontDialog();
            fD.Font = txtTranscriptionsFont.Font;
            if (fD.ShowDialog() == DialogResult.OK)
            {
                txtTranscriptionsFont.Font = fD.Font;
                txtTranscriptionsFont.Text = txtTranscriptionsFont.Font.Name + "; "+ txtTranscriptionsFont.Font.Style.ToString() + "; " + 
                    txtTranscriptionsFont.Font.Size.ToString() + " " + txtTranscriptionsFont.Font.Unit.ToString();
            }
            m_btnApply.Enabled = true;
        }

        /// <summary>
        /// The percent controls are enabled only when their own box is also checked. Disabling
        /// ignores that box, so turning tips off greys out every tip option.
        /// </summary>
        private void chkShowTips_CheckedChanged(object sender, System.EventArgs e)
        {
            // Tips on re-enables the three sub-options but checks the percent box before touching
            // its number box and label.
            if (chkShowTips.Checked) 
            {
                chkShowLettersCount.Enabled = true;
                chkShowPercentLetters.Enabled = true;
                // When the percent box is unchecked, the number box and label keep their current
                // state, which that box's own handler normally left disabled.
                if (chkShowPercentLetters.Checked) 
                {
                    numPercentLetters.Enabled = true;
                    lblLetterPercent.Enabled = true;
                }
                chkShowFirstLetter.Enabled = true;
            }
            else
            {
                chkShowLettersCount.Enabled = false;
                chkShowPercentLetters.Enabled = false;
                numPercentLetters.Enabled = false;
                lblLetterPercent.Enabled = false;
                chkShowFirstLetter.Enabled = false;
            }
            m_btnApply.Enabled = true;
        }

        /// <summary>
        /// The user can toggle this box only while tips are on, because it is disabled otherwise.
        /// LoadOptions corrects any state set here during loading.
        /// </summary>
        private void chkShowPercentLetters_CheckedChanged(object sender, System.EventArgs e)
        {
            // The number box and label follow this box directly. The tips state is applied only
            // when chkShowTips_CheckedChanged runs.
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
    }
}
