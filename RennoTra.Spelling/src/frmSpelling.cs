/*
 * Runs a spelling drill. It shows a card's translations, or the card's word, and asks the user to
 * type the other side, then scores each attempt into the host's shared statistics. PreparePractice
 * reads the settings, resets the log and picks or builds a portion of cards. GetTestVariants then
 * draws one card, lays out its word and transcription, builds the tip letters and opens a child
 * log record. A right answer on Check, Skip and Memorized update statistics, the portion and the
 * log counters, then call GetTestVariants again; a wrong answer keeps the same card on screen. The
 * form runs standalone or embedded in a host window, and isEmbeded decides whether closing hides
 * it, whether the finish button shows, and whether a command bar item toggles the log panel.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Resources;
using System.Globalization;
using RennoTra.VocabularyData;
using RennoTra.AddinInterface;
using RennoTra.Controls;


namespace RennoTra.Spelling
{
	/// <summary>
	/// Implements Spelling Test for MemoPump Application.
	/// </summary>
	/// <remarks>
	/// This Test includes:
	/// * Show card with Word or Card description and Input field
	/// * Show some tips: hotkeys, number of letters, first letter
	/// * Check Answer, Skip or Show Answer
	/// * Wrong and Right answers counter
	/// * Bonus and Penalty add on card
	/// </remarks>
	public class frmSpelling : FormBase
	{
		#region Constants

		private const int DIRECTION_DIRECT = 0;
		private const int DIRECTION_INVERSE = 1;
		private const int DIRECTION_BOTH = 2;

		#endregion
		#region Componencts Or Design Section

		private System.Windows.Forms.ImageList imgListSmall;
		private System.Windows.Forms.ImageList imgListMidl;
		private System.Windows.Forms.GroupBox gbWord;
		private System.Windows.Forms.Panel pnlScores;
		private System.Windows.Forms.Label lblScores;
		private System.Windows.Forms.Label lblFScores;
		private System.Windows.Forms.Label lblWord;
		private System.Windows.Forms.Panel pnlBtns;
		private System.Windows.Forms.Button btnCheck;
		private System.Windows.Forms.Label lblSkip;
		private System.Windows.Forms.Button btnSkip;
		private System.Windows.Forms.Label lblMemorized;
		private System.Windows.Forms.Button btnMemorize;
		private System.Windows.Forms.Label lblNewPractice;
		private System.Windows.Forms.Button btnPractice;
		private System.Windows.Forms.Label lblFinish;
		private System.Windows.Forms.Button btnFinish;
        private System.Windows.Forms.GroupBox gbAnswer;
		private System.Windows.Forms.Panel pnlAnswer;
		private System.Windows.Forms.TextBox txtAnswer;
        private StatisticsLog stLog;
        private System.Windows.Forms.Splitter splt;
		private System.Windows.Forms.GroupBox gbWrongAnswers;
		private System.Windows.Forms.Panel pnlWrongAnswers;
		private System.Windows.Forms.Panel pnlTips;
		private System.Windows.Forms.Label lblShowAnswer;
		private System.Windows.Forms.Button btnShowAnswer;
		private System.Windows.Forms.RichTextBox rtxtAnswers;
		private System.Windows.Forms.Label lblRightBracket;
		private System.Windows.Forms.Label lblLeftBracket;
		private System.Windows.Forms.Label lblTranscription;
		private System.Windows.Forms.GroupBox gbTips;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

        #region Other app variables

		/// <summary>
		/// True while the form lives inside a host window. It is set at construction and flipped by
		/// the SHOW_AS_* messages. It gates the command bar item, the finish button, cancellation
		/// of closing and the update of the parent's minimum size.
		/// </summary>
		private bool isEmbeded;
		private Configuration m_Config;
		private Statistics m_Stat;
		private Card m_CardTest = null;
		/// <summary>
		/// Points added for a right answer. PreparePractice reads it and m_Penalty from add-in
		/// settings (defaults 10 and 4), and both are stored as Bonus and Penalty items under
		/// Testing in the statistics.
		/// </summary>
		private int m_Bonus = 0;
		private int m_Penalty = 0;
		/// <summary>
		/// When set, a wrong answer that matches another card's word also penalizes that other
		/// card.
		/// </summary>
		private bool m_DoublePenalty = false;
		/// <summary>
		/// Top-level log record for the current practice. Each shown card adds one child to its
		/// ChildStatItems.
		/// </summary>
		private StatItem m_StItem = null;
		/// <summary>
		/// Record of the card on screen. Check, Skip and Memorized append their outcome to its
		/// children.
		/// </summary>
		private StatItem m_StItemChild = null;
		/// <summary>
		/// Net points (bonuses minus penalties) at which a right answer counts the card as
		/// memorized and removes it from the portion; the default is 18.
		/// </summary>
		private int m_PassPoints = 0;

        private IAddin m_Addin;
        private IAddinCommunicate m_Inst;
        /// <summary>
        /// cFont is the studied language's font, tFont the native language's and trFont the
        /// transcription font. PreparePractice may replace them with custom fonts from the
        /// settings.
        /// </summary>
        private Font cFont = null;
        private Font tFont = null;
        private Font trFont = null;

        /// <summary>
        /// m_Cards holds the active language's cards; it is used for the empty checks and to look
        /// up a card that matches a wrong answer. m_Portion is the working subset, and an empty
        /// portion ends the practice.
        /// </summary>
        private Cards m_Cards;
        private Cards m_Portion;
        /// <summary>
        /// One label per character of the card word in the tips panel, in word order, or empty when
        /// no tips are shown. txtAnswer_KeyUp and btnShowAnswer_Click index it by character
        /// position, so whenever it is non-empty its length must equal the word length.
        /// </summary>
        private Label[] m_Letters;
        /// <summary>
        /// Label showing the word length. It is null when the letters-count tip is off, and then
        /// txtAnswer_KeyUp skips its length check.
        /// </summary>
        private Label m_LettersCount;
        /// <summary>
        /// Keyboard layout in effect when the user entered the answer box; txtAnswer_Leave restores
        /// it.
        /// </summary>
        private InputLanguage m_DefLang;

        #endregion
        /// <summary>
        /// Command bar checkbox that toggles the statistics log. It is created only for an embedded
        /// form, so a form built standalone has none until SHOW_AS_EMBEDED_FORM arrives.
        /// </summary>
        private CommandBarItem StatLogChk;

		#endregion

        /// <summary>
        /// Create new instance and initialize components
        /// </summary>
        /// <param name="toEmbed">Flag indicates that Spelling Test form must be
        /// embeded into another form</param>
        public frmSpelling(bool toEmbed)
		{
            // isEmbeded must be set before InitializeCommandbar runs, because that method returns
            // early for a standalone form.
            isEmbeded = toEmbed;
            InitializeComponent();

			// The host and add-in references are taken first, because the command bar setup and
			// PreparePractice read settings and statistics through them.
			m_Addin = AddinManager.AddinInstance;
			m_Inst = AddinManager.MainInstance;
			// Get Configuration File
			m_Config = m_Inst.Config;
			// Get Main Statistics File
			m_Stat = m_Inst.LogStatistics;
            InitializeCommandbar();
            // An embedded form hides the finish button together with its spacer label.
            if (isEmbeded)
            {
                btnFinish.Visible = false;
                lblFinish.Visible = false;
            }

            // Only a standalone form restores its own saved control state. The log control's state
            // is restored in both modes.
            if (!isEmbeded)
            {
                m_Inst.LoadControlState(m_Addin, this);
            }
            m_Inst.LoadControlState(m_Addin, stLog);

            // Starts with no tip labels, so handlers that read m_Letters.Length have an array even
            // if practice setup returns early.
            m_Letters = new Label[0];

			// Execute new Practice
			PreparePractice();
		}

        /// <summary>
        /// Initialize additionals elements on Vocabulary Window command bar
        /// </summary>
        private void InitializeCommandbar()
        {
            // Only an embedded form gets the Statistics Log item. A standalone form keeps the log
            // visibility set in the designer.
            if (!isEmbeded)
            {
                return;
            }

            // Statistics Log
            StatLogChk = new CommandBarItem("Statistics Log");
            // The item stays hidden until OnVisibleChanged shows it along with the form.
            StatLogChk.Visible = false;
            StatLogChk.Click += new EventHandler(StatLogChk_Click);
            // Get state from configuration file
            if (m_Config.GetSettingValue(m_Addin, "ShowStatistics", "Yes") == "Yes")
            {
                // The saved ShowStatistics value (default Yes) sets the start state. The log and
                // its splitter always change visibility together with the check mark.
                StatLogChk.Checked = true;
                stLog.Visible = true;
                splt.Visible = true;
            }
            else
            {
                StatLogChk.Checked = false;
                stLog.Visible = false;
                splt.Visible = false;
            }
            // Insert as 1-st after Cards Info.
            int Index = m_Addin.Controls.Add(new AddinControl(AddinControlPlace.MenuView, AddinControlStyle.Checkbox, StatLogChk));
            // Add returns the index of the new control, and that index fetches the control back so
            // it can be handed to the host.
            m_Inst.InsertControl(1, m_Addin.Controls[Index]);
        }

        /// <summary>
        /// Handles event when Statistics Log command bar item click
        /// </summary>
        /// <param name="sender">event sender object</param>
        /// <param name="e">event parameters</param>
        private void StatLogChk_Click(object sender, System.EventArgs e)
        {
            // Flips the item, the log and the splitter together so they stay in step.
            // OnVisibleChanged writes the Checked state back to ShowStatistics on the next show or
            // hide.
            if (StatLogChk.Checked)
            {
                stLog.Visible = false;
                splt.Visible = false;
                StatLogChk.Checked = false;
            }
            else
            {
                stLog.Visible = true;
                splt.Visible = true;
                StatLogChk.Checked = true;
            }
        }

        /// <summary>
        /// Handles event when form is closing
        /// </summary>
        /// <param name="e">event parameters</param>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			// Closing always minimizes and hides the window first. For a standalone form the close
			// is then cancelled, so the instance survives and can be shown again with its state.
			base.OnClosing(e);
            WindowState = FormWindowState.Minimized;
            Hide();
            // Cancel closing for not embeded instance of form
			if (!isEmbeded) e.Cancel = true;
		}

        /// <summary>
        /// PreProcess incoming messages
        /// </summary>
        /// <param name="aMessage">message object</param>
        /// <returns>Return message object</returns>
        public AddinMessage PreProcessMessage(AddinMessage aMessage)
		{
			
			// Handles host messages by ID and returns the same object. GET_* requests get their
			// answer through ObjectRef, and unknown IDs pass through unchanged.
			switch (aMessage.ID)
			{
				// Clear stat log
				case "LOG_CLEAR" : 
					stLog.ClearLog();
					break;

				// Provide icons for external data consumers
				case "GET_ICON" :
					aMessage.ObjectRef = Icon;
					break;
				case "GET_SMALL_ICON" :
					aMessage.ObjectRef = imgListSmall.Images[0];
					break;
				case "GET_MIDL_ICON" :
					aMessage.ObjectRef = imgListMidl.Images[0];
					break;

				// Language changed, prepare new practice
				case "LANGUAGE_CHANGED" :
					// A language change restarts the practice, so cards, fonts and the portion
					// follow the new language.
					PreparePractice();
					break;

				// Toggle testerform to embeded and single forms
				case "SHOW_AS_SINGLE_FORM" :
					btnFinish.Visible = true;
					lblFinish.Visible = true;
					// After this switch, isEmbeded stops OnVisibleChanged from touching the
					// command bar item and the parent form.
					isEmbeded = false;
					break;

				case "SHOW_AS_EMBEDED_FORM" :
					btnFinish.Visible = false;
					lblFinish.Visible = false;
					isEmbeded = true;
					// A form built standalone gets its command bar item when it is first embedded.
					if (StatLogChk == null) InitializeCommandbar();
					break;
			}
			return aMessage;

		}

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose( bool disposing )
		{
			// Disposing the designer container also disposes the two image lists created on it.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        /// <summary>
        /// Handle event when form visible property changed
        /// </summary>
        /// <param name="e">Event parameters</param>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // Hiding saves layout state and showing loads it. The form's own state is not saved at
            // zero width or height, so a collapsed size is never stored, while the log's state is
            // always saved.
            if (!Visible)
            {
                if (!(Width == 0) && !(Height == 0))
                    m_Inst.SaveControlState(m_Addin, this);
                m_Inst.SaveControlState(m_Addin, stLog);
            }
            else
            {
                m_Inst.LoadControlState(m_Addin, this);
            }

            // Save settings if this form embeded
            if (!isEmbeded)
                return;

            // The log toggle is saved on every show and hide, so the next embedded start restores
            // it.
            if (StatLogChk.Checked)
            {
                m_Config.SetSettingValue(m_Addin, "ShowStatistics", "Yes");
            }
            else
            {
                m_Config.SetSettingValue(m_Addin, "ShowStatistics", "No");
            }

            // Activate/Deactivate command bar items
            if (Visible)
            {
                // The command bar item is visible exactly while this view is visible.
                StatLogChk.Visible = true;
            }
            else
            {
                StatLogChk.Visible = false;
            }

            // Changed minimum size of Main form for  show correct embeded views
            // ParentForm must be Main form
            int hHeight = 0;
            // Sums the heights of the parent's other visible controls, skipping this form by hash
            // code, and sets the parent's minimum height to that sum plus this form's minimum
            // height. For example, with the designer's 640x400 minimum and two other visible
            // controls 24 and 22 pixels high, the parent gets 640x446. Hiding the form resets the
            // parent's minimum to 0x0.
            for (int i = 0; i < ParentForm.Controls.Count; i++)
            {
                Control ctl = ParentForm.Controls[i];
                if (ctl.Visible && ctl.GetHashCode() != this.GetHashCode())
                {
                    hHeight += ctl.Height;
                }
            }
            if (Visible)
            {
                ParentForm.MinimumSize = new Size(MinimumSize.Width, MinimumSize.Height + hHeight);
            }
            else
            {
                ParentForm.MinimumSize = new Size(0, 0);
            }
        }

        /// <summary>
        /// Prepare card portion and initialize statistics
        /// </summary>
        private void PreparePractice()
        {
            // No active language is treated like a language without a card list.
            if (m_Inst.ActiveLanguage != null)
                m_Cards = m_Inst.ActiveLanguage.Cards;
            else
                m_Cards = null;
            // Test for exist cards in language
            if (m_Cards == null)
            {
                // No card in language
                ResetControls();
                // The buttons are disabled here because GetTestVariants, which normally enables
                // them, is not reached.
                ShowPracticeSummary("There are no Cards for testing.", false);
                btnCheck.Enabled = false;
                btnShowAnswer.Enabled = false;
                btnSkip.Enabled = false;
                btnMemorize.Enabled = false;
                return;
            }
            // Initialize parameters from configuration file
            int PortionCards = Int32.Parse(m_Config.GetSettingValue("PortionCards", "30"));
            // Passing points is a shared setting read without the add-in argument, while bonus,
            // penalty and double penalty are read per add-in. Int32.Parse throws if a stored value
            // is not a whole number.
            m_PassPoints = Int32.Parse(m_Config.GetSettingValue("PassingPoints", "18")); // 18
            m_Bonus = Int32.Parse(m_Config.GetSettingValue(m_Addin, "Bonus", "10"));    // 10
            m_Penalty = Int32.Parse(m_Config.GetSettingValue(m_Addin, "Penalty", "4"));  // 4
            if (m_Config.GetSettingValue(m_Addin, "DoublePenalty", "No") == "Yes")
            {
                m_DoublePenalty = true;
            }
            else
            {
                m_DoublePenalty = false;
            }
            // Create new log records
            stLog.ClearStatistics();
            // The log is cleared and counting restarts at question 1. PlannedVariants comes from
            // TestingCards (default 15), and GetTestVariants ends the practice once stLog reports
            // no remaining variants.
            stLog.CurrentVariant = 1;
            stLog.PlannedVariants = Convert.ToInt32(m_Config.GetSettingValue(m_Addin, "TestingCards", "15"));

            // Initialize fonts
            cFont = m_Inst.ActiveLanguage.Font;
            // Fonts start from the vocabulary: cFont for the studied language and tFont for the
            // native language.
            tFont = m_Inst.ActiveVocabulary.NativeLanguage.Font;
            trFont = m_Inst.ActiveVocabulary.FontTranscription;

            // Apply custom fonts?
            if (m_Config.GetSettingValue(m_Addin, "UseVocabularyFonts", "Yes") == "No")
            {
                // Set custom fonts
                try
                {
                    // Each custom font is built from family, size and style settings that default
                    // to the vocabulary font's own values. The size is parsed as en-US after
                    // commas become dots, so a stored "10,5" gives 10.5, and the style is the
                    // integer value of FontStyle. If any part throws, the empty catch leaves the
                    // vocabulary font in place.
                    cFont = new Font(
                        m_Config.GetSettingValue(m_Addin, "CardsFontFamily", cFont.Name),
                        float.Parse(m_Config.GetSettingValue(m_Addin, "CardsFontSize", cFont.Size.ToString(new CultureInfo("en-US"))).Replace(',', '.'),
                            new CultureInfo("en-US")),
                        (FontStyle) Convert.ToInt32(m_Config.GetSettingValue(m_Addin, "CardsFontStyle", ((int)cFont.Style).ToString()))
                        );
                }
                catch {}
                // Translations font
                try
                {
                    // Same construction as the card font, applied to the translations font.
                    tFont = new Font(
                        m_Config.GetSettingValue(m_Addin, "TranslationsFontFamily", tFont.Name),
                        float.Parse(m_Config.GetSettingValue(m_Addin, "TranslationsFontSize", tFont.Size.ToString(new CultureInfo("en-US"))).Replace(',', '.'),
                            new CultureInfo("en-US")),
                        (FontStyle) Convert.ToInt32(m_Config.GetSettingValue(m_Addin, "TranslationsFontStyle", ((int)tFont.Style).ToString()))
                        );
                }
                catch {}
                // Transcriptions font
                try
                {
                    trFont = new Font(
                        m_Config.GetSettingValue(m_Addin, "TranscriptionsFontFamily", trFont.Name),
                        float.Parse(m_Config.GetSettingValue(m_Addin, "TranscriptionsFontSize", trFont.Size.ToString(new CultureInfo("en-US"))).Replace(',', '.'),
                            new CultureInfo("en-US")),
                        (FontStyle) Convert.ToInt32(m_Config.GetSettingValue(m_Addin, "TranscriptionsFontStyle", ((int)trFont.Style).ToString()))
                        );
                }
                catch {}
            }

            // Aply fonts to controls
            lblTranscription.Font = trFont;
            // The bracket labels keep their own font family but take the transcription's size and
            // style, so they match it.
            lblLeftBracket.Font = new System.Drawing.Font(lblLeftBracket.Font.FontFamily, trFont.Size, trFont.Style);
            lblRightBracket.Font = new System.Drawing.Font(lblRightBracket.Font.FontFamily, trFont.Size, trFont.Style);



            // Create/Restore Portion from Language
            if (m_Config.GetSettingValue("EnableProportioning", "Yes") == "Yes")
            {
                // Portion creating mode
                switch (m_Config.GetSettingValue("PortionCreating", "AutomaticPortionCreate"))
                {
                    // Nothing create, Use exist portion
                    case "ManualPortionCreate":
                        // Manual mode uses the language's existing portion as it is, even when it
                        // is empty.
                        m_Portion = m_Inst.ActiveLanguage.Portion;
                        break;
                    
                    // Create portion if needed and add new cards
                    case "AutomaticAddNewCard":
                        // RestorePortion gets the statistics, the portion size and the passing
                        // points and works on the language's portion; the result is read back from
                        // ActiveLanguage.Portion.
                        m_Inst.ActiveLanguage.RestorePortion(m_Stat, PortionCards, m_PassPoints); // 18
                        m_Portion = m_Inst.ActiveLanguage.Portion;
                        break;
                    
                    // Automatic New portion create
                    case "AutomaticPortionCreate":
                        // A new portion is created only when the current one has no cards, so an
                        // unfinished portion carries over between practices.
                        if (m_Inst.ActiveLanguage.Portion.GetCards(true).Count == 0)
                        {
                            // Create new portion from language
                            m_Inst.ActiveLanguage.Portion = 
                                m_Inst.ActiveLanguage.CreatePortion(m_Stat, 
								PortionCards,
                                m_PassPoints
                                );
                        }
                        m_Portion = m_Inst.ActiveLanguage.Portion;
                        break;
                }
            }
            else
            {
                // Create new portion
                m_Portion = m_Inst.ActiveLanguage.CreatePortion(
                    m_Stat, stLog.PlannedVariants, m_PassPoints); // 18
            }
            // No cards in portion and portion is created automatically
            if (m_Portion.GetCards(true).Count == 0 &&
                m_Config.GetSettingValue("PortionCreating", "AutomaticPortionCreate") != "ManualPortionCreate")
            {
                // An empty portion outside manual mode ends the practice before any log record is
                // written. Manual mode goes on to GetTestVariants, which reports the empty portion
                // itself.
                ShowPracticeSummary("You are Memorized all Cards for " + m_Inst.ActiveLanguage.Name + " language in this Vocabulary!", false);
                m_Letters = new Label[0];
                return;
            }
            // Stat item for summary
            m_StItem = new StatItem("Begin practice: Spelling");
            // Each setting is added to m_StItem and echoed to the text log from the stored value,
            // so the log shows exactly what was recorded.
            stLog.AddTextLog(m_StItem.Action + "\n", FontStyle.Bold);
            m_StItem.Values.Add("Date", DateTime.Now);
            stLog.TextLogReset();
            stLog.AddTextLog("\tDate: " + m_StItem.Values["Date"] + "  ");
            m_StItem.Values.Add("Number of Questions", stLog.PlannedVariants);
            stLog.AddTextLog("Number of Questions: " + m_StItem.Values["Number of Questions"] + "  ");
            // The recorded direction comes from the TestingDirection setting, while
            // GetTestVariants picks the direction from the host's DIRECTION parameter.
            m_StItem.Values.Add("Test Direction",  m_Config.GetSettingValue(m_Addin, "TestingDirection", "Both"));
            stLog.AddTextLog("Test Direction: " + m_StItem.Values["Test Direction"] + "\n");
            m_StItem.Values.Add("Passed Points", m_PassPoints);
            stLog.AddTextLog("\tPassed Points: " + m_StItem.Values["Passed Points"] + "  ");
            m_StItem.Values.Add("Bonus for Right Answer", m_Bonus);
            stLog.AddTextLog("Bonus for Right Answer: " + m_StItem.Values["Bonus for Right Answer"] + "  ");
            m_StItem.Values.Add("Penalty for Wrong Answer", m_Penalty);
            stLog.AddTextLog("Penalty for Wrong Answer: " + m_StItem.Values["Penalty for Wrong Answer"] + "  ");
            m_StItem.Values.Add("Double Penalty", m_DoublePenalty);
            stLog.AddTextLog("Double Penalty: " + m_StItem.Values["Double Penalty"] + "\n");
            // Save log record
            m_Stat.Stats.Add(m_StItem);
            // The record joins the shared statistics before its child list exists. GetTestVariants
            // appends one child per shown card, so the list must be created before that call.
            m_StItem.ChildStatItems = new StatItems();
            // Execute to New variant
            GetTestVariants();
        }

        /// <summary>
        /// Reset controls to initial state
        /// </summary>
        private void ResetControls()
        {
            // Reset fields
            lblWord.Text = string.Empty;
            lblTranscription.Text = string.Empty;
            txtAnswer.Clear();
            // Clear letters
            m_Letters = new Label[0];
            // Dropping the labels array and the count label keeps the key handler from marking the
            // previous card's labels; the panel's controls are cleared in the same step.
            m_LettersCount = null;
            pnlTips.SuspendLayout();
            pnlTips.Controls.Clear();
            pnlTips.ResumeLayout();
            // Clear rtf box conatains passed answers
            rtxtAnswers.Clear();
            // Clear points
            lblFScores.Text = "0";
            lblFScores.ForeColor = System.Drawing.Color.Black;
            lblLeftBracket.Visible = false;
            lblRightBracket.Visible = false;
            // The brackets and the transcription stay hidden until GetTestVariants finds a
            // transcription.
            lblTranscription.Visible = false;
        }

        /// <summary>
        /// Get variants and preparing to test
        /// </summary>
        private void GetTestVariants()
        {
            // Every draw starts from a blank card area, tips panel and answer list, so the
            // wrong-answer history lasts only while the same card is on screen.
            ResetControls();
            if (m_Cards == null)
            {
                // No card in language
                ShowPracticeSummary("There are no Cards for testing.", false);
                btnCheck.Enabled = false;
                btnShowAnswer.Enabled = false;
                btnSkip.Enabled = false;
                btnMemorize.Enabled = false;
                return;
            }
            if (m_Cards.Count == 0)
            {
                // No card in language
                ShowPracticeSummary("There are no Cards for testing.", false);
                btnCheck.Enabled = false;
                btnShowAnswer.Enabled = false;
                btnSkip.Enabled = false;
                btnMemorize.Enabled = false;
                return;
            }
            // An empty portion ends the practice with summary counters. The message depends on the
            // portion mode, and the buttons stay disabled until New Practice.
            if (m_Portion.GetCards(true).Count == 0)
            {
                // No cards in portion
                if (m_Config.GetSettingValue("PortionCreating", "AutomaticPortionCreate") == "ManualPortionCreate")
                {
                    // Need to create portion
                    ShowPracticeSummary("You have memorized all Cards in this Portion. Create new Portion and try again!", true);
                }
                else if (m_Config.GetSettingValue("PortionCreating", "AutomaticPortionCreate") == "AutomaticAddNewCard")
                {
                    // True number memorized
                    ShowPracticeSummary("You have memorized all Cards in this Portion. Begin new Pracice for creating new Portion!", true);
                    // The portion is read again from the language after the end message.
                    m_Portion = m_Inst.ActiveLanguage.Portion;
                }
                else if (m_Config.GetSettingValue("PortionCreating", "AutomaticPortionCreate") == "AutomaticPortionCreate")
                {
                    // True number memorized
                    ShowPracticeSummary("You have memorized all Cards in this Portion. Begin new Pracice for creating new Portion!", true);
                    m_Portion = m_Inst.ActiveLanguage.Portion;
                }
				// Disable buttons
                btnCheck.Enabled = false;
                btnShowAnswer.Enabled = false;
                btnSkip.Enabled = false;
                btnMemorize.Enabled = false;
                return;
            }
            // Once the log reports no remaining questions, the practice ends successfully with the
            // summary shown.
            if(stLog.RemainingVariants <= 0)
            {
                ShowPracticeSummary("You have finished Practice Successfully!", true);
                btnCheck.Enabled = false;
                btnShowAnswer.Enabled = false;
                btnSkip.Enabled = false;
                btnMemorize.Enabled = false;
                return;
            }

            // Seeded from the current millisecond; it is used only to pick a direction in Both
            // mode.
            Random rnd = new Random(DateTime.Now.Millisecond);
            Cards testCards = null;
            // The host's DIRECTION parameter (default Direct) selects the call. Direct asks
            // GetTestingVariants for one variant with true, Inverse with false, and Both flips a
            // coin with rnd.Next(2).
            switch ((string)m_Inst.GetParameter("DIRECTION", "Direct"))
            {
                case "Direct":
                    testCards = m_Inst.ActiveLanguage.GetTestingVariants(true, 1);
                    break;
                case "Inverse":
                    testCards = m_Inst.ActiveLanguage.GetTestingVariants(false, 1);
                    break;
                case "Both":
                    if (rnd.Next(2) == 1)
                        testCards = m_Inst.ActiveLanguage.GetTestingVariants(true, 1);
                    else
                        testCards = m_Inst.ActiveLanguage.GetTestingVariants(false, 1);
                    break;
            }
            // An empty result leaves m_CardTest null, and the check below then ends the practice
            // instead of indexing an empty list.
            if (testCards.Count > 0)
            {
                m_CardTest = testCards[0];
            }
            else
            {
                m_CardTest = null;
            }
			
            // No card in language
            if (m_CardTest == null)
            {
                ShowPracticeSummary("There are no Cards for testing.", false);
                btnCheck.Enabled = false;
                btnShowAnswer.Enabled = false;
                btnSkip.Enabled = false;
                btnMemorize.Enabled = false;
                return;
            }
            // Correct controls state
            btnCheck.Enabled = true;
            btnShowAnswer.Enabled = true;
            btnSkip.Enabled = true;
            btnMemorize.Enabled = true;

            // Showing card to test
            foreach(Translation tslt in m_CardTest.Translations)
            {
                // All translations of the card are joined with ", " into the word label, and the
                // non-empty transcriptions are joined the same way into the transcription label. A
                // card with translations A and B shows "A, B".
                if (lblWord.Text.Length > 0)
                {
                    lblWord.Text += ", " + tslt.Text;
                }
                else
                {
                    lblWord.Text = tslt.Text;
                }
                // Add transcriptions
                if (tslt.Transcription.Length > 0)
                {
                    if (lblTranscription.Text.Length > 0)
                    {
                        lblTranscription.Text += ", " + tslt.Transcription;
                    }
                    else
                    {
                        lblTranscription.Text = tslt.Transcription;
                    }
                }
            }
            // Location controls
            if (lblTranscription.Text.Length > 0)
            {
                // With a transcription, the word label auto-sizes and is centred vertically in its
                // group box. The brackets and transcription then follow from left to right,
                // starting 8 pixels after the word and aligned with its bottom edge; the
                // transcription sits 2 pixels lower than the brackets.
                this.lblWord.AutoSize = true;
                lblWord.Location = new System.Drawing.Point(lblWord.Left, (gbWord.Height - lblWord.Height) / 2);
                lblWord.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                lblLeftBracket.Location = new System.Drawing.Point(8 + lblWord.Left + lblWord.Width, lblWord.Top + lblWord.Height - lblLeftBracket.Height);
                lblTranscription.Location = new System.Drawing.Point(8 + lblWord.Left + lblWord.Width + lblLeftBracket.Width, lblWord.Top + lblWord.Height - lblTranscription.Height + 2);
                lblRightBracket.Location = new System.Drawing.Point(8 + lblWord.Left + lblWord.Width + lblLeftBracket.Width + lblTranscription.Width, lblWord.Top + lblWord.Height - lblRightBracket.Height);
                lblLeftBracket.Visible = true;
                lblTranscription.Visible = true;
                lblRightBracket.Visible = true;
            }
            else
            {
                // Without a transcription, the word label takes a fixed box 32 pixels high that
                // reaches the scores panel and stretches with the form.
                this.lblWord.AutoSize = false;
                lblWord.Location = new System.Drawing.Point(lblWord.Left, 16);
                lblWord.Size = new Size(pnlScores.Left - lblWord.Left, 32);
                lblWord.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            }

            // If in Cards cell we have card for check assign otherwize
            // if we have card translation to check assign it. Application
            // determines to this card, change color and font according
            // with practice direction
            int points = 0;
            // A direct card shows its translations in the native font and takes the answer in the
            // studied language's font; an inverse card swaps the two. Both branches score the card
            // the same way: the sum of Testing bonuses minus Testing penalties, or 0 when the card
            // has no record. For example, two right answers at 10 and one wrong at 4 give 16,
            // still below the default 18.
            if (m_CardTest.IsDirect)
            {
                // Change colour and font for cards and input                
                lblWord.Font = tFont;
                txtAnswer.Font = cFont;
                // Calculete points
                if (m_Stat[m_Inst.ActiveLanguage, m_CardTest] != null)
                {
                    points = m_Stat[m_Inst.ActiveLanguage, m_CardTest].Sum("Testing", "Bonus") -
                        m_Stat[m_Inst.ActiveLanguage, m_CardTest].Sum("Testing", "Penalty");
                }
            }
            else
            {
                // Change colour and font for cards and input
                lblWord.Font = cFont;
                txtAnswer.Font = tFont;
                // Calculete points
                if (m_Stat[m_Inst.ActiveLanguage, m_CardTest] != null)
                {
                    points = m_Stat[m_Inst.ActiveLanguage, m_CardTest].Sum("Testing", "Bonus") -
                        m_Stat[m_Inst.ActiveLanguage, m_CardTest].Sum("Testing", "Penalty");
                }
            }
            lblFScores.Text = points.ToString();
            lblFScores.ForeColor = System.Drawing.Color.Black;
            // Score colour is red below zero, green above zero and black at zero.
            if (points < 0)
            {
                lblFScores.ForeColor = System.Drawing.Color.Red;
            }
            else if (points > 0)
            {
                lblFScores.ForeColor = System.Drawing.Color.Green;
            }

            // Show tips
            ShowTips();

            // Each shown card gets a child record holding the displayed text. Its own child list
            // collects the outcomes that the button handlers add through m_StItemChild.
            StatItem subItem = null;
            // Log and summary
            subItem = new StatItem("Show Card");
            subItem.Values.Add("Card", lblWord.Text);
            stLog.TextLogReset();
            stLog.AddTextLog("Show Card:", FontStyle.Underline);
            // The logged card text uses the same font the word label received above.
            if (m_CardTest.IsDirect)
            {
                stLog.AddTextLog(" " + lblWord.Text, tFont);
            }
            else
            {
                stLog.AddTextLog(" " + lblWord.Text, cFont);
            }
            stLog.AddTextLog("\n", null);
            subItem.ChildStatItems = new StatItems();
            m_StItem.ChildStatItems.Add(subItem);
            // m_StItemChild must point at this record before any handler runs. The direct
            // txtAnswer_Enter call below passes no sender, so it switches the keyboard for the new
            // card without overwriting the saved layout.
            m_StItemChild = subItem;

            // Set keyboard layout
            txtAnswer_Enter(null, null);

        }

        /// <summary>
        /// Handles click on skip button
        /// </summary>
        /// <param name="sender">Object raised event</param>
        /// <param name="e">Event arguments</param>
        private void btnSkip_Click(object sender, System.EventArgs e)
        {
            // Summary and log
            m_StItemChild.ChildStatItems.Add(new StatItem("Skipped"));
            // Skipping advances CurrentVariant but not ProcessedVariants, and ShowPracticeSummary
            // derives the skipped count from that gap. A skipped card gets no statistics or
            // portion change.
            stLog.CurrentVariant++;
            stLog.AddTextLog("\t", null);
            stLog.AddTextLog("Skipped", FontStyle.Underline);
            stLog.AddTextLog("\n", null);
            GetTestVariants();
        }

        /// <summary>
        /// Used to check answer
        /// </summary>
        /// <param name="sender">Object raised event</param>
        /// <param name="e">Event arguments</param>
        private void btnCheck_Click(object sender, System.EventArgs e)
        {
            // subItem collects this attempt's outcome and is appended to the current card's record
            // at the end of either branch.
            StatItem subItem = new StatItem();
            Language language = null;
            language = m_Inst.ActiveLanguage;

            // Create Message
            Cards crds = new Cards(false);
            // crds starts with the tested card and may gain the card matched by a wrong answer. It
            // is sent with UpdateCardsInfo at the end.
            crds.Add(m_CardTest);

            string originalWord = m_CardTest.Word.ToLower();
            string inputedWord = txtAnswer.Text.ToLower();
            Font wordFont = null;
            int points = 0;
            // -10001 marks that no points were computed for a matched answer card; the log step
            // for a wrong answer compares against it.
            int pointsAnServ = -10001;
            
            // Remove unneeded charrs
            originalWord = originalWord.Replace(" ", string.Empty);
            originalWord = originalWord.Replace(",", string.Empty);
            originalWord = originalWord.Replace(";", string.Empty);
            inputedWord = inputedWord.Replace(" ", string.Empty);
            inputedWord = inputedWord.Replace(",", string.Empty);
            inputedWord = inputedWord.Replace(";", string.Empty);

            // The comparison ignores case as well as spaces, commas and semicolons on both sides.
            // A word "New York" matches a typed "newyork", and "a, b" matches "ab".
            if (originalWord == inputedWord)
            {
                // Right Answer
                if (!m_CardTest.IsDirect)
                {
                    // Add stat record
                    m_Stat.Add(language, m_CardTest).Add(new StatItem("Testing", true, "Bonus", m_Bonus));
                    // After the bonus is recorded, points holds the card's net total including
                    // that bonus.
                    points = m_Stat[language, m_CardTest].Sum("Testing", "Bonus") - m_Stat[language, m_CardTest].Sum("Testing", "Penalty");
                    // Add stat record to additional translations
                    foreach (Translation tslt in m_CardTest.Translations)
                    {
                        // Each translation gets the same bonus under an entry keyed by its text.
                        // The flag is true here and false in the direct branch, that is, the
                        // opposite of the card's IsDirect.
                        m_Stat.Add(language, true, tslt.Text).Add(new StatItem("Testing", true, "Bonus", m_Bonus));
                    }
                    // wordFont is the font the answer was typed in, and it is used to log the
                    // answer.
                    wordFont = tFont;
                }
                else
                {
                    m_Stat.Add(language, m_CardTest).Add(new StatItem("Testing", true, "Bonus", m_Bonus));
                    points = m_Stat[language, m_CardTest].Sum("Testing", "Bonus") - m_Stat[language, m_CardTest].Sum("Testing", "Penalty");
                    // Add stat record to additional translations
                    foreach (Translation tslt in m_CardTest.Translations)
                    {
                        m_Stat.Add(language, false, tslt.Text).Add(new StatItem("Testing", true, "Bonus", m_Bonus));
                    }
                    wordFont = cFont;
                }

                subItem.Action = "Right Answer";
                subItem.Values.Add("Answer", txtAnswer.Text);

                // Log Summary and details
                stLog.ProcessedVariants++;
                // A right answer counts as processed and moves on to the next question.
                stLog.CurrentVariant++;
                stLog.RightAnswers++;
                stLog.AddTextLog("\tRight Answer: ", null);
                stLog.AddTextLog(txtAnswer.Text, wordFont, System.Drawing.Color.Green);
                stLog.AddTextLog("  Points: " + points, null, System.Drawing.Color.Empty);
                // Check for pass points
                if (points >= m_PassPoints)
                {
                    // Remove memorized cards
                    if (!m_CardTest.IsDirect)
                    {
                        // Reaching the passing points removes the card from the portion, together
                        // with every portion card found by a translation's text in the opposite
                        // direction. With the defaults, a card at 8 points answered right rises by
                        // 10 to 18, which equals 18, so it is memorized.
                        foreach (Translation tslt in m_CardTest.Translations)
                        {
                            // Remove fromPortion
                            int TIndex = language.Portion.GetCard(tslt.Text, true, true);
                            if (TIndex >= 0)
                            {
                                language.Portion.RemoveAt(TIndex);
                            }
                        }
                    }
                    else
                    {
                        foreach (Translation tslt in m_CardTest.Translations)
                        {
                            // Remove fromPortion
                            int TIndex = language.Portion.GetCard(tslt.Text, false, true);
                            if (TIndex >= 0)
                            {
                                language.Portion.RemoveAt(TIndex);
                            }
                        }
                    }
                    // Remove card
                    if (language.Portion.GetCard(m_CardTest) >= 0)
                    {
                        // The card is removed only when GetCard finds it in the portion.
                        language.Portion.Remove(m_CardTest);
                    }

                    // Log
                    stLog.MemorizedVariants++;
                    stLog.AddTextLog("   ", null);
                    stLog.AddTextLog("Memorized", FontStyle.Underline);
                }
                stLog.AddTextLog("\n", null);
                m_StItemChild.ChildStatItems.Add(subItem);

                // Only a right answer moves to a new card. The message below is still raised,
                // after the next card has been drawn.
                GetTestVariants();
            }
            else
            {
                // Wrong answer
                if (!m_CardTest.IsDirect)
                {
                    // A wrong answer records the penalty on the card and on each translation, with
                    // the same direction flags as the bonus case. It also removes the
                    // translations' cards from the portion but keeps the card itself.
                    m_Stat.Add(language, m_CardTest).Add(new StatItem("Testing", true, "Penalty", m_Penalty));
                    points = m_Stat[language, m_CardTest].Sum("Testing", "Bonus") - m_Stat[language, m_CardTest].Sum("Testing", "Penalty");
                    foreach (Translation tslt in m_CardTest.Translations)
                    {
                        m_Stat.Add(language, true, tslt.Text).Add(new StatItem("Testing", true, "Penalty", m_Penalty));
                        // Remove fromPortion
                        int TIndex = language.Portion.GetCard(tslt.Text, true, true);
                        if (TIndex >= 0)
                        {
                            language.Portion.RemoveAt(TIndex);
                        }
                    }
                    wordFont = tFont;
                }
                else
                {
                    m_Stat.Add(language, m_CardTest).Add(new StatItem("Testing", true, "Penalty", m_Penalty));
                    points = m_Stat[language, m_CardTest].Sum("Testing", "Bonus") - m_Stat[language, m_CardTest].Sum("Testing", "Penalty");
                    foreach (Translation tslt in m_CardTest.Translations)
                    {
                        m_Stat.Add(language, false, tslt.Text).Add(new StatItem("Testing", true, "Penalty", m_Penalty));
                        // Remove fromPortion
                        int TIndex = language.Portion.GetCard(tslt.Text, false, true);
                        if (TIndex >= 0)
                        {
                            language.Portion.RemoveAt(TIndex);
                        }
                    }
                    wordFont = cFont;
                }
                subItem.Action = "Wrong Answer";
                subItem.Values.Add("Answer", txtAnswer.Text);

                // Log Summary and details
                stLog.WrongAnswers++;
                // WrongAnswers rises, but neither CurrentVariant nor ProcessedVariants does, so
                // the same card stays on screen for another try.
                stLog.AddTextLog("\tWrong Answer: ", null);
                stLog.AddTextLog(txtAnswer.Text, wordFont, System.Drawing.Color.Red);
                stLog.TextLogReset();

                // invCard is a card from all of the language's cards whose text matches the typed
                // answer. The lookup uses flag false for an inverse card and true for a direct
                // one, and a negative index means no match.
                Card invCard = null;
                if (m_CardTest.IsDirect == false)
                {
                    // Card on card side and card for check
                    int CardIndex = m_Cards.GetCard(txtAnswer.Text, false, true);
                    if (CardIndex >= 0)
                    {
                        invCard = m_Cards[CardIndex];
                    }
                }
                else
                {
                    // Card on translation and card for check on translation side
                    int CardIndex = m_Cards.GetCard(txtAnswer.Text, true, true);
                    if (CardIndex >= 0)
                    {
                        invCard = m_Cards[CardIndex];
                    }
                }

                // With double penalty on, the matched card is penalized as well, its net points
                // are computed for the log, and it is added to the update message.
                if (m_DoublePenalty && invCard != null)
                {
                    // Create message
                    crds.Add(invCard);
                    m_Stat.Add(language, invCard).Add(new StatItem("Testing", true, "Penalty", m_Penalty));
                    pointsAnServ = m_Stat[language, invCard].Sum("Testing", "Bonus") -
                        m_Stat[language, invCard].Sum("Testing", "Penalty");
                }

                // The matched card's word is logged in the word label's font, and the attempt
                // records the tested card's word.
                if (invCard != null)
                {
                    // Log
                    stLog.AddTextLog(" - ", null, System.Drawing.Color.Empty);
                    stLog.AddTextLog(invCard.Word, lblWord.Font);
                    subItem.Values.Add("Card", m_CardTest.Word);
                }

                // The log shows both scores only when points for the answer card were actually
                // computed.
                if (m_DoublePenalty && pointsAnServ != -10001)
                {
                    stLog.AddTextLog("  Card Points: " + points + "  Answer Points: " + pointsAnServ, null);
                }
                else
                {
                    stLog.AddTextLog("  Card Points: " + points, null);
                }
                stLog.AddTextLog("\n");

                // Update scores
                lblFScores.Text = points.ToString();
                // The score label is updated at once, because the card stays on screen.
                lblFScores.ForeColor = System.Drawing.Color.Black;
                if (points > 0)
                {
                    lblFScores.ForeColor = System.Drawing.Color.Green;
                }
                else if (points < 0)
                {
                    lblFScores.ForeColor = System.Drawing.Color.Red;
                }
                // Wrong answers field colorized passd chars
                ShowWrongAnswer(invCard);
                // ShowWrongAnswer marks the typed text against the tested card's word before the
                // attempt is recorded on the current card.
                m_StItemChild.ChildStatItems.Add(subItem);
            }
            // Both outcomes end by sending UpdateCardsInfo with crds to the host through
            // RaiseMessage.
            AddinMessage mes = new AddinMessage("UpdateCardsInfo", crds);
            m_Inst.RaiseMessage(mes);

        }

        /// <summary>
        /// Handle click on Memorized button
        /// </summary>
        /// <param name="sender">Object raised event</param>
        /// <param name="e">Event arguments</param>
        private void btnMemorize_Click(object sender, System.EventArgs e)
        {
            Language language = null;
            // Marking a card memorized adds a bonus equal to the passing points, not the normal
            // bonus, to the card and to each translation. From 0 points that reaches the default
            // 18 exactly. The translations' cards leave the portion first, then the card itself.
            language = m_Inst.ActiveLanguage;
            // Add stat record
            if (!m_CardTest.IsDirect)
            {
                // Origin card stat
                m_Stat.Add(language, m_CardTest).Add(new StatItem("Testing", true, "Bonus", m_PassPoints));
                // Translations stats
                foreach (Translation tslt in m_CardTest.Translations)
                {
                    m_Stat.Add(language, true, tslt.Text).Add(new StatItem("Testing", true, "Bonus", m_PassPoints)); // 18
                    // Remove
                    int PortionIndx = language.Portion.GetCard(tslt.Text, true, true);
                    if (PortionIndx >= 0)
                    {
                        language.Portion.RemoveAt(PortionIndx);
                    }
                }
            }
            else
            {
                m_Stat.Add(language, m_CardTest).Add(new StatItem("Testing", true, "Bonus", m_PassPoints));
                foreach (Translation tslt in m_CardTest.Translations)
                {
                    m_Stat.Add(language, false, tslt.Text).Add(new StatItem("Testing", true, "Bonus", m_PassPoints)); // 18
                    // Remove
                    int PortionIndx = language.Portion.GetCard(tslt.Text, false, true);
                    if (PortionIndx >= 0)
                    {
                        language.Portion.RemoveAt(PortionIndx);
                    }
                }
            }
            language.Portion.Remove(m_CardTest);
            // For log record
            stLog.MemorizedVariants++;
            // Memorized counts as processed and advances the question, like a right answer.
            stLog.ProcessedVariants++;
            stLog.CurrentVariant++;
            // Log summary
            stLog.AddTextLog("\t", null);
            stLog.AddTextLog("Memorized", FontStyle.Underline);
            stLog.AddTextLog("\n", null);
            m_StItemChild.ChildStatItems.Add(new StatItem("Memorized"));
            // Create Message
            Cards crds = new Cards(false);
            crds.Add(m_CardTest);
            // GetTestVariants replaces m_CardTest, so the stats, removals and message above must
            // come before it.
            GetTestVariants();

            // Message
            AddinMessage mes = new AddinMessage("UpdateCardsInfo", crds);
            m_Inst.RaiseMessage(mes);
        }

        /// <summary>
        /// Handle click on new Practice button
        /// </summary>
        /// <param name="sender">Object raised event</param>
        /// <param name="e">Event arguments</param>
        private void btnPractice_Click(object sender, System.EventArgs e)
		{

            // Restarts from the beginning: settings, portion, log counters and a new top-level
            // record.
            PreparePractice();
			return;
		}

        /// <summary>
        /// Show wrong answer in colorized manner
        /// </summary>
        /// <param name="card">Card for showing</param>
        private void ShowWrongAnswer(Card card)
        {
            // The font matches the answer box, which uses the studied language's font for a direct
            // card.
            Font wordFont;
            if (m_CardTest.IsDirect)
            {
                wordFont = cFont;
            }
            else
            {
                wordFont = tFont;
            }
            // Earlier wrong answers for this card are kept, and a ",\t" separator in the box's
            // default font goes before each new one.
            if (rtxtAnswers.Text.Length > 0)
            {
                rtxtAnswers.SelectionFont = rtxtAnswers.Font.Clone() as Font;
                rtxtAnswers.SelectedText = ",\t";
            }
            rtxtAnswers.SelectionFont = wordFont;
            string ansWord = txtAnswer.Text;
            string crdWord = m_CardTest.Word;
            // Each typed character is inserted in turn. It is red where it differs, ignoring case,
            // from the card word's character at the same position, or where it runs past the
            // word's end. For the word "house", the answer "hoose" has only its third character
            // red, and "houses" has its final s red.
            for (int i = 0; i < ansWord.Length; i++)
            {
                if (i < crdWord.Length)
                {
                    if (crdWord[i].ToString().ToLower() == ansWord[i].ToString().ToLower())
                    {
                        rtxtAnswers.SelectionColor = rtxtAnswers.ForeColor;
                    }
                    else
                    {
                        rtxtAnswers.SelectionColor = Color.Red;
                    }
                }
                else
                {
                    rtxtAnswers.SelectionColor = Color.Red;
                }
                rtxtAnswers.SelectedText = ansWord[i].ToString();
            }
        }

        /// <summary>
        /// Show tips for current variant
        /// </summary>
        private void ShowTips()
        {
            // Builds the tip row for the current card: an optional letters count, and one label
            // per character of the word with some characters revealed.
            if (m_CardTest == null)
            {
                return;
            }
            // With tips off no labels are created. m_Letters stays empty and m_LettersCount null,
            // so txtAnswer_KeyUp then marks nothing.
            if (m_Config.GetSettingValue(m_Addin, "ShowTips", "Yes") == "No")
            {
                return;
            }
            bool ShowFirstLetter = false;
            if (m_Config.GetSettingValue(m_Addin, "ShowFirstLetter", "No") == "Yes")
            {
                ShowFirstLetter = true;
            }
            Font ltrFont;
            // Tip letters use the answer's font, so revealed characters look as they do when
            // typed.
            if (m_CardTest.IsDirect)
            {
                ltrFont = cFont;
            }
            else
            {
                ltrFont = tFont;
            }
            string word = m_CardTest.Word;

            pnlTips.SuspendLayout();
            // Add letters count
            if (m_Config.GetSettingValue(m_Addin, "ShowLettersCount", "Yes") == "Yes")
            {
                // Number of lettes
                Label lbl = new Label();
                // The count label shows the raw word length and is kept in m_LettersCount for the
                // key handler. A title label and a 16-pixel spacer follow it.
                lbl.AutoSize = true;
                lbl.TextAlign = ContentAlignment.MiddleCenter;
                lbl.Font = new Font(lbl.Font, FontStyle.Bold);
                lbl.Text = m_CardTest.Word.Length.ToString();
                lbl.Dock = DockStyle.Left;
                m_LettersCount = lbl;
                pnlTips.Controls.Add(lbl);
                // Title
                lbl = new Label();
                lbl.AutoSize = true;
                lbl.TextAlign = ContentAlignment.MiddleRight;
                lbl.Text = "Letters Count:";
                lbl.Dock = DockStyle.Left;
                pnlTips.Controls.Add(lbl);
                // Space
                lbl = new Label();
                lbl.Size = new Size(16, 0);
                lbl.Dock = DockStyle.Left;
                pnlTips.Controls.Add(lbl);
            }
            // Show Frist Letter first in array
            if (ShowFirstLetter)
            {
                // Hidden characters show '*' in the Symbol font, and separators show as
                // themselves, with ';' displayed as ','. Only the first label then gets the real
                // first character in the normal font.
                m_Letters = new Label[word.Length];
                for (int i = 0; i < word.Length; i ++)
                {
                    Label lbl = new Label();
                    lbl.AutoSize = true;
                    lbl.Font = ltrFont;
                    if (word[i] == ' ')
                    {
                        lbl.Text = " ";
                    }
                    else if (word[i] == ',')
                    {
                        lbl.Text = ",";
                    }
                    else if (word[i] == ';')
                    {
                        lbl.Text = ",";
                    }
                    else
                    {
                        lbl.Font = new Font("Symbol", ltrFont.Size, ltrFont.Style);
                        lbl.Text = "*";
                    }
                    lbl.Dock = DockStyle.Left;
                    m_Letters[i] = lbl;
                }
                // The check leaves an empty word with an empty array instead of failing on
                // Substring.
                if(m_Letters.Length > 0)
				{
					m_Letters[0].Text = word.Substring(0, 1);
					m_Letters[0].Font = ltrFont;
				}                    
            }

            bool ShowPercents = false;
            if (m_Config.GetSettingValue(m_Addin, "ShowLettersPercent", "Yes") == "Yes")
            {
                ShowPercents = true;
            }
            // LettersPercentNumber (default 20) is the share of characters to reveal. It is read
            // even when the percent tip is off.
            int PercentsCount = Convert.ToInt32(m_Config.GetSettingValue(m_Addin, "LettersPercentNumber", "20"));
            // Show percents letters
            if (ShowPercents && PercentsCount > 0)
            {
                // Prepare default array
                if (m_Letters.Length == 0)
                {
                    // Builds an all-hidden row if the first-letter step did not build one.
                    m_Letters = new Label[word.Length];
                    for (int i = 0; i < word.Length; i++)
                    {
                        Label lbl = new Label();
                        lbl.AutoSize = true;
                        lbl.Font = new Font("Symbol", ltrFont.Size, ltrFont.Style);
                        lbl.Text = "*";
                        lbl.Dock = DockStyle.Left;
                        m_Letters[i] = lbl;
                    }
                }
                // Percents letters
                Random rnd = new Random(DateTime.Now.Millisecond);
                // Calculate
                int Count = word.Length * PercentsCount / 100;
                // Count uses integer division, so a 7-character word at 20% reveals 1 character
                // and a 4-character word reveals none. arr mirrors the word with '*' for hidden
                // characters. With the first letter shown, that letter is filled in beforehand and
                // counts toward Count, so a 10-character word at 20% reveals it plus one random
                // character.
                char[] arr = new string('*', word.Length).ToCharArray();
                // Remove first letter from random select
                int range = 0;
                if (ShowFirstLetter)
                {
                    range = 1;
                    if (arr.Length > 0)
                    {
                        arr[0] = word[0];
                    }
                }
                // Make Mask array
                for (int i = range; i < Count; )
                {
                    // Each pass picks a random start and walks forward until it finds a position
                    // not yet revealed, wrapping back to range rather than 0. That position is
                    // revealed and counted, so an already revealed start passes its turn to the
                    // next free position.
                    int RndIndx = rnd.Next(0, word.Length);
                    // Find free space, in additional char array '*' mean free space
                    int h = RndIndx;
                    do
                    {
                        if (arr[h] != word[h])
                        {
                            arr[h] = word[h];
                            i++;
                            break;
                        }
                        h++;
                        if (h == word.Length)
                        {
                            h = range;
                        }
                    } while (h != RndIndx);
                }
                // Apply Mask array to char array
                for (int i = range; i < arr.Length; i++)
                {
                    // Separators are applied after masking, with ';' shown as ','. Any label whose
                    // character is not '*' switches from the Symbol font to the answer font.
                    if (word[i] == ' ')
                    {
                        arr[i] = ' ';
                    }
                    else if (word[i] == ',')
                    {
                        arr[i] = ',';
                    }
                    else if (word[i] == ';')
                    {
                        arr[i] = ',';
                    }
                    m_Letters[i].Text = arr[i].ToString();
                    if (arr[i] != '*')
                    {
                        m_Letters[i].Font = ltrFont;
                    }
                }
            }

            // Layout letters from end to start
            for (int i = m_Letters.Length - 1; i >= 0; i--)
            {
                // A left-docked label added later sits further left. Adding the labels from the
                // last character back therefore puts the word's first character leftmost, and the
                // letters count labels added earlier end up to the right of the row.
                pnlTips.Controls.Add(m_Letters[i]);
            }
            pnlTips.ResumeLayout();
        }

        /// <summary>
        /// Shows practice summary
        /// </summary>
        /// <param name="message">Message to display</param>
        /// <param name="ShowSummary">Flag, show or not topopulate summary</param>
        private void ShowPracticeSummary(string message, bool ShowSummary)
        {
            // Replaces the answers box with a 14-point bold message. With ShowSummary, the
            // counters follow, each on its own indented line.
            rtxtAnswers.Clear();
            rtxtAnswers.SelectionFont = new Font(rtxtAnswers.Font.FontFamily, 14, FontStyle.Bold);
            rtxtAnswers.SelectedText = message;
            if (!ShowSummary) return;
            rtxtAnswers.SelectionFont = rtxtAnswers.Font.Clone() as Font;
            rtxtAnswers.SelectedText = "\n\t";
            // Summary
            rtxtAnswers.SelectionFont = new Font(rtxtAnswers.Font.FontFamily, 12, FontStyle.Underline);
            rtxtAnswers.SelectedText = "Practice Summary:";
            rtxtAnswers.SelectionFont = rtxtAnswers.Font.Clone() as Font;
            rtxtAnswers.SelectedText = "\n\t\t";
            // For example, three right answers, one memorized card and one skip leave
            // CurrentVariant at 6 and ProcessedVariants at 4, so Skipped shows 1.
            rtxtAnswers.SelectedText = "Cards Processed: " + stLog.ProcessedVariants.ToString();
            rtxtAnswers.SelectedText = "\n\t\t";
            // Skipped is CurrentVariant (which starts at 1) minus 1 minus ProcessedVariants.
            rtxtAnswers.SelectedText = "Cards Skipped: " + Convert.ToString(stLog.CurrentVariant - 1 - stLog.ProcessedVariants);
            rtxtAnswers.SelectedText = "\n\t\t";
            rtxtAnswers.SelectedText = "Right Answers: " + stLog.RightAnswers.ToString();
            rtxtAnswers.SelectedText = "\n\t\t";
            rtxtAnswers.SelectedText = "Wrong Answers: " + stLog.WrongAnswers.ToString();
            rtxtAnswers.SelectedText = "\n\t\t";
            rtxtAnswers.SelectedText = "Memorized Cards: " + stLog.MemorizedVariants.ToString();
            rtxtAnswers.SelectedText = "\n\t\t";
        }
        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmSpelling));
            this.imgListSmall = new System.Windows.Forms.ImageList(this.components);
            this.imgListMidl = new System.Windows.Forms.ImageList(this.components);
            this.gbWord = new System.Windows.Forms.GroupBox();
            this.lblRightBracket = new System.Windows.Forms.Label();
            this.lblLeftBracket = new System.Windows.Forms.Label();
            this.lblTranscription = new System.Windows.Forms.Label();
            this.pnlScores = new System.Windows.Forms.Panel();
            this.lblScores = new System.Windows.Forms.Label();
            this.lblFScores = new System.Windows.Forms.Label();
            this.lblWord = new System.Windows.Forms.Label();
            this.pnlBtns = new System.Windows.Forms.Panel();
            this.btnCheck = new System.Windows.Forms.Button();
            this.lblShowAnswer = new System.Windows.Forms.Label();
            this.btnShowAnswer = new System.Windows.Forms.Button();
            this.lblSkip = new System.Windows.Forms.Label();
            this.btnSkip = new System.Windows.Forms.Button();
            this.lblMemorized = new System.Windows.Forms.Label();
            this.btnMemorize = new System.Windows.Forms.Button();
            this.lblNewPractice = new System.Windows.Forms.Label();
            this.btnPractice = new System.Windows.Forms.Button();
            this.lblFinish = new System.Windows.Forms.Label();
            this.btnFinish = new System.Windows.Forms.Button();
            this.gbAnswer = new System.Windows.Forms.GroupBox();
            this.pnlAnswer = new System.Windows.Forms.Panel();
            this.txtAnswer = new System.Windows.Forms.TextBox();
            this.gbTips = new System.Windows.Forms.GroupBox();
            this.pnlTips = new System.Windows.Forms.Panel();
            this.stLog = new RennoTra.Controls.StatisticsLog();
            this.gbWrongAnswers = new System.Windows.Forms.GroupBox();
            this.pnlWrongAnswers = new System.Windows.Forms.Panel();
            this.rtxtAnswers = new System.Windows.Forms.RichTextBox();
            this.splt = new System.Windows.Forms.Splitter();
            this.gbWord.SuspendLayout();
            this.pnlScores.SuspendLayout();
            this.pnlBtns.SuspendLayout();
            this.gbAnswer.SuspendLayout();
            this.pnlAnswer.SuspendLayout();
            this.gbTips.SuspendLayout();
            this.gbWrongAnswers.SuspendLayout();
            this.pnlWrongAnswers.SuspendLayout();
            this.SuspendLayout();
            // 
            // imgListSmall
            // 
            this.imgListSmall.ImageSize = new System.Drawing.Size(16, 16);
            this.imgListSmall.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgListSmall.ImageStream")));
            this.imgListSmall.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // imgListMidl
            // 
            this.imgListMidl.ImageSize = new System.Drawing.Size(24, 24);
            this.imgListMidl.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgListMidl.ImageStream")));
            this.imgListMidl.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // gbWord
            // 
            this.gbWord.Controls.Add(this.lblRightBracket);
            this.gbWord.Controls.Add(this.lblLeftBracket);
            this.gbWord.Controls.Add(this.lblTranscription);
            this.gbWord.Controls.Add(this.pnlScores);
            this.gbWord.Controls.Add(this.lblWord);
            this.gbWord.Dock = System.Windows.Forms.DockStyle.Top;
            this.gbWord.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.gbWord.Location = new System.Drawing.Point(8, 8);
            this.gbWord.Name = "gbWord";
            this.gbWord.Size = new System.Drawing.Size(616, 56);
            this.gbWord.TabIndex = 0;
            this.gbWord.TabStop = false;
            this.gbWord.Text = "Word";
            // 
            // lblRightBracket
            // 
            this.lblRightBracket.AutoSize = true;
            this.lblRightBracket.Location = new System.Drawing.Point(136, 24);
            this.lblRightBracket.Name = "lblRightBracket";
            this.lblRightBracket.Size = new System.Drawing.Size(7, 16);
            this.lblRightBracket.TabIndex = 6;
            this.lblRightBracket.Text = "]";
            this.lblRightBracket.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblRightBracket.Visible = false;
            // 
            // lblLeftBracket
            // 
            this.lblLeftBracket.AutoSize = true;
            this.lblLeftBracket.Location = new System.Drawing.Point(64, 24);
            this.lblLeftBracket.Name = "lblLeftBracket";
            this.lblLeftBracket.Size = new System.Drawing.Size(7, 16);
            this.lblLeftBracket.TabIndex = 4;
            this.lblLeftBracket.Text = "[";
            this.lblLeftBracket.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblLeftBracket.Visible = false;
            // 
            // lblTranscription
            // 
            this.lblTranscription.AutoSize = true;
            this.lblTranscription.Location = new System.Drawing.Point(72, 24);
            this.lblTranscription.Name = "lblTranscription";
            this.lblTranscription.Size = new System.Drawing.Size(0, 16);
            this.lblTranscription.TabIndex = 5;
            this.lblTranscription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTranscription.Visible = false;
            // 
            // pnlScores
            // 
            this.pnlScores.Controls.Add(this.lblScores);
            this.pnlScores.Controls.Add(this.lblFScores);
            this.pnlScores.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlScores.DockPadding.Bottom = 8;
            this.pnlScores.DockPadding.Right = 8;
            this.pnlScores.Location = new System.Drawing.Point(461, 16);
            this.pnlScores.Name = "pnlScores";
            this.pnlScores.Size = new System.Drawing.Size(152, 37);
            this.pnlScores.TabIndex = 2;
            // 
            // lblScores
            // 
            this.lblScores.AutoSize = true;
            this.lblScores.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblScores.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            this.lblScores.Location = new System.Drawing.Point(57, 0);
            this.lblScores.Name = "lblScores";
            this.lblScores.Size = new System.Drawing.Size(67, 25);
            this.lblScores.TabIndex = 0;
            this.lblScores.Text = "Points:";
            this.lblScores.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblFScores
            // 
            this.lblFScores.AutoSize = true;
            this.lblFScores.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblFScores.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblFScores.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            this.lblFScores.Location = new System.Drawing.Point(124, 0);
            this.lblFScores.Name = "lblFScores";
            this.lblFScores.Size = new System.Drawing.Size(20, 28);
            this.lblFScores.TabIndex = 1;
            this.lblFScores.Text = "0";
            this.lblFScores.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblWord
            // 
            this.lblWord.Location = new System.Drawing.Point(8, 16);
            this.lblWord.Name = "lblWord";
            this.lblWord.Size = new System.Drawing.Size(104, 32);
            this.lblWord.TabIndex = 0;
            this.lblWord.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlBtns
            // 
            this.pnlBtns.Controls.Add(this.btnCheck);
            this.pnlBtns.Controls.Add(this.lblShowAnswer);
            this.pnlBtns.Controls.Add(this.btnShowAnswer);
            this.pnlBtns.Controls.Add(this.lblSkip);
            this.pnlBtns.Controls.Add(this.btnSkip);
            this.pnlBtns.Controls.Add(this.lblMemorized);
            this.pnlBtns.Controls.Add(this.btnMemorize);
            this.pnlBtns.Controls.Add(this.lblNewPractice);
            this.pnlBtns.Controls.Add(this.btnPractice);
            this.pnlBtns.Controls.Add(this.lblFinish);
            this.pnlBtns.Controls.Add(this.btnFinish);
            this.pnlBtns.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlBtns.DockPadding.Bottom = 8;
            this.pnlBtns.DockPadding.Left = 8;
            this.pnlBtns.DockPadding.Top = 8;
            this.pnlBtns.Location = new System.Drawing.Point(8, 326);
            this.pnlBtns.Name = "pnlBtns";
            this.pnlBtns.Size = new System.Drawing.Size(616, 40);
            this.pnlBtns.TabIndex = 6;
            // 
            // btnCheck
            // 
            this.btnCheck.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnCheck.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnCheck.Enabled = false;
            this.btnCheck.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnCheck.Location = new System.Drawing.Point(64, 8);
            this.btnCheck.Name = "btnCheck";
            this.btnCheck.Size = new System.Drawing.Size(80, 24);
            this.btnCheck.TabIndex = 0;
            this.btnCheck.Text = "&Check";
            this.btnCheck.Click += new System.EventHandler(this.btnCheck_Click);
            // 
            // lblShowAnswer
            // 
            this.lblShowAnswer.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblShowAnswer.Location = new System.Drawing.Point(144, 8);
            this.lblShowAnswer.Name = "lblShowAnswer";
            this.lblShowAnswer.Size = new System.Drawing.Size(8, 24);
            this.lblShowAnswer.TabIndex = 9;
            // 
            // btnShowAnswer
            // 
            this.btnShowAnswer.DialogResult = System.Windows.Forms.DialogResult.Abort;
            this.btnShowAnswer.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnShowAnswer.Enabled = false;
            this.btnShowAnswer.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnShowAnswer.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.btnShowAnswer.Location = new System.Drawing.Point(152, 8);
            this.btnShowAnswer.Name = "btnShowAnswer";
            this.btnShowAnswer.Size = new System.Drawing.Size(96, 24);
            this.btnShowAnswer.TabIndex = 1;
            this.btnShowAnswer.Text = "&Show Answer";
            this.btnShowAnswer.Click += new System.EventHandler(this.btnShowAnswer_Click);
            // 
            // lblSkip
            // 
            this.lblSkip.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblSkip.Location = new System.Drawing.Point(248, 8);
            this.lblSkip.Name = "lblSkip";
            this.lblSkip.Size = new System.Drawing.Size(8, 24);
            this.lblSkip.TabIndex = 5;
            // 
            // btnSkip
            // 
            this.btnSkip.DialogResult = System.Windows.Forms.DialogResult.Ignore;
            this.btnSkip.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnSkip.Enabled = false;
            this.btnSkip.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnSkip.Location = new System.Drawing.Point(256, 8);
            this.btnSkip.Name = "btnSkip";
            this.btnSkip.Size = new System.Drawing.Size(80, 24);
            this.btnSkip.TabIndex = 2;
            this.btnSkip.Text = "S&kip";
            this.btnSkip.Click += new System.EventHandler(this.btnSkip_Click);
            // 
            // lblMemorized
            // 
            this.lblMemorized.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblMemorized.Location = new System.Drawing.Point(336, 8);
            this.lblMemorized.Name = "lblMemorized";
            this.lblMemorized.Size = new System.Drawing.Size(8, 24);
            this.lblMemorized.TabIndex = 6;
            // 
            // btnMemorize
            // 
            this.btnMemorize.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.btnMemorize.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnMemorize.Enabled = false;
            this.btnMemorize.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnMemorize.Location = new System.Drawing.Point(344, 8);
            this.btnMemorize.Name = "btnMemorize";
            this.btnMemorize.Size = new System.Drawing.Size(80, 24);
            this.btnMemorize.TabIndex = 3;
            this.btnMemorize.Text = "&Memorized";
            this.btnMemorize.Click += new System.EventHandler(this.btnMemorize_Click);
            // 
            // lblNewPractice
            // 
            this.lblNewPractice.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblNewPractice.Location = new System.Drawing.Point(424, 8);
            this.lblNewPractice.Name = "lblNewPractice";
            this.lblNewPractice.Size = new System.Drawing.Size(8, 24);
            this.lblNewPractice.TabIndex = 7;
            // 
            // btnPractice
            // 
            this.btnPractice.DialogResult = System.Windows.Forms.DialogResult.Abort;
            this.btnPractice.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnPractice.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnPractice.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.btnPractice.Location = new System.Drawing.Point(432, 8);
            this.btnPractice.Name = "btnPractice";
            this.btnPractice.Size = new System.Drawing.Size(96, 24);
            this.btnPractice.TabIndex = 4;
            this.btnPractice.Text = "&New Practice";
            this.btnPractice.Click += new System.EventHandler(this.btnPractice_Click);
            // 
            // lblFinish
            // 
            this.lblFinish.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblFinish.Location = new System.Drawing.Point(528, 8);
            this.lblFinish.Name = "lblFinish";
            this.lblFinish.Size = new System.Drawing.Size(8, 24);
            this.lblFinish.TabIndex = 8;
            // 
            // btnFinish
            // 
            this.btnFinish.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnFinish.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnFinish.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnFinish.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.btnFinish.Location = new System.Drawing.Point(536, 8);
            this.btnFinish.Name = "btnFinish";
            this.btnFinish.Size = new System.Drawing.Size(80, 24);
            this.btnFinish.TabIndex = 5;
            this.btnFinish.Text = "Cl&ose";
            this.btnFinish.Click += new System.EventHandler(this.btnFinish_Click);
            // 
            // gbAnswer
            // 
            this.gbAnswer.Controls.Add(this.pnlAnswer);
            this.gbAnswer.Dock = System.Windows.Forms.DockStyle.Top;
            this.gbAnswer.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.gbAnswer.Location = new System.Drawing.Point(8, 64);
            this.gbAnswer.Name = "gbAnswer";
            this.gbAnswer.Size = new System.Drawing.Size(616, 64);
            this.gbAnswer.TabIndex = 1;
            this.gbAnswer.TabStop = false;
            this.gbAnswer.Text = "Answer";
            // 
            // pnlAnswer
            // 
            this.pnlAnswer.Controls.Add(this.txtAnswer);
            this.pnlAnswer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlAnswer.DockPadding.Bottom = 8;
            this.pnlAnswer.DockPadding.Left = 8;
            this.pnlAnswer.DockPadding.Right = 8;
            this.pnlAnswer.Location = new System.Drawing.Point(3, 16);
            this.pnlAnswer.Name = "pnlAnswer";
            this.pnlAnswer.Size = new System.Drawing.Size(610, 45);
            this.pnlAnswer.TabIndex = 0;
            // 
            // txtAnswer
            // 
            this.txtAnswer.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.txtAnswer.Location = new System.Drawing.Point(8, 17);
            this.txtAnswer.Name = "txtAnswer";
            this.txtAnswer.Size = new System.Drawing.Size(594, 20);
            this.txtAnswer.TabIndex = 0;
            this.txtAnswer.Text = "";
            this.txtAnswer.MouseDown += new System.Windows.Forms.MouseEventHandler(this.txtAnswer_MouseDown);
            this.txtAnswer.Leave += new System.EventHandler(this.txtAnswer_Leave);
            this.txtAnswer.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txtAnswer_KeyUp);
            this.txtAnswer.Enter += new System.EventHandler(this.txtAnswer_Enter);
            // 
            // gbTips
            // 
            this.gbTips.Controls.Add(this.pnlTips);
            this.gbTips.Dock = System.Windows.Forms.DockStyle.Top;
            this.gbTips.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.gbTips.Location = new System.Drawing.Point(8, 128);
            this.gbTips.Name = "gbTips";
            this.gbTips.Size = new System.Drawing.Size(616, 56);
            this.gbTips.TabIndex = 2;
            this.gbTips.TabStop = false;
            this.gbTips.Text = "Tips";
            // 
            // pnlTips
            // 
            this.pnlTips.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlTips.DockPadding.Bottom = 8;
            this.pnlTips.DockPadding.Left = 8;
            this.pnlTips.DockPadding.Right = 8;
            this.pnlTips.Location = new System.Drawing.Point(3, 16);
            this.pnlTips.Name = "pnlTips";
            this.pnlTips.Size = new System.Drawing.Size(610, 37);
            this.pnlTips.TabIndex = 0;
            // 
            // stLog
            // 
            this.stLog.CurrentVariant = 0;
            this.stLog.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.stLog.Location = new System.Drawing.Point(8, 246);
            this.stLog.MemorizedVariants = 0;
            this.stLog.Name = "stLog";
            this.stLog.PlannedVariants = 0;
            this.stLog.ProcessedVariants = 0;
            this.stLog.RightAnswers = 0;
            this.stLog.Size = new System.Drawing.Size(616, 80);
            this.stLog.TabIndex = 5;
            this.stLog.TabStop = false;
            this.stLog.WrongAnswers = 0;
            // 
            // gbWrongAnswers
            // 
            this.gbWrongAnswers.Controls.Add(this.pnlWrongAnswers);
            this.gbWrongAnswers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbWrongAnswers.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.gbWrongAnswers.Location = new System.Drawing.Point(8, 184);
            this.gbWrongAnswers.Name = "gbWrongAnswers";
            this.gbWrongAnswers.Size = new System.Drawing.Size(616, 59);
            this.gbWrongAnswers.TabIndex = 3;
            this.gbWrongAnswers.TabStop = false;
            this.gbWrongAnswers.Text = "Wrong Answers";
            // 
            // pnlWrongAnswers
            // 
            this.pnlWrongAnswers.AutoScroll = true;
            this.pnlWrongAnswers.Controls.Add(this.rtxtAnswers);
            this.pnlWrongAnswers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlWrongAnswers.DockPadding.Bottom = 8;
            this.pnlWrongAnswers.DockPadding.Left = 8;
            this.pnlWrongAnswers.DockPadding.Right = 8;
            this.pnlWrongAnswers.Location = new System.Drawing.Point(3, 16);
            this.pnlWrongAnswers.Name = "pnlWrongAnswers";
            this.pnlWrongAnswers.Size = new System.Drawing.Size(610, 40);
            this.pnlWrongAnswers.TabIndex = 0;
            // 
            // rtxtAnswers
            // 
            this.rtxtAnswers.BackColor = System.Drawing.SystemColors.Control;
            this.rtxtAnswers.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.rtxtAnswers.Cursor = System.Windows.Forms.Cursors.Default;
            this.rtxtAnswers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rtxtAnswers.Location = new System.Drawing.Point(8, 0);
            this.rtxtAnswers.Name = "rtxtAnswers";
            this.rtxtAnswers.ReadOnly = true;
            this.rtxtAnswers.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
            this.rtxtAnswers.Size = new System.Drawing.Size(594, 32);
            this.rtxtAnswers.TabIndex = 0;
            this.rtxtAnswers.TabStop = false;
            this.rtxtAnswers.Text = "";
            // 
            // splt
            // 
            this.splt.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.splt.Location = new System.Drawing.Point(8, 243);
            this.splt.MinExtra = 100;
            this.splt.MinSize = 100;
            this.splt.Name = "splt";
            this.splt.Size = new System.Drawing.Size(616, 3);
            this.splt.TabIndex = 4;
            this.splt.TabStop = false;
            // 
            // frmSpelling
            // 
            this.AcceptButton = this.btnCheck;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.btnFinish;
            this.ClientSize = new System.Drawing.Size(632, 366);
            this.Controls.Add(this.gbWrongAnswers);
            this.Controls.Add(this.splt);
            this.Controls.Add(this.stLog);
            this.Controls.Add(this.gbTips);
            this.Controls.Add(this.gbAnswer);
            this.Controls.Add(this.pnlBtns);
            this.Controls.Add(this.gbWord);
            this.DockPadding.Left = 8;
            this.DockPadding.Right = 8;
            this.DockPadding.Top = 8;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(640, 400);
            this.Name = "frmSpelling";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "MemoPump - Spelling";
            this.gbWord.ResumeLayout(false);
            this.pnlScores.ResumeLayout(false);
            this.pnlBtns.ResumeLayout(false);
            this.gbAnswer.ResumeLayout(false);
            this.pnlAnswer.ResumeLayout(false);
            this.gbTips.ResumeLayout(false);
            this.gbWrongAnswers.ResumeLayout(false);
            this.pnlWrongAnswers.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion


        /// <summary>
        /// Handles mouse event
        /// </summary>
        /// <param name="sender">Event sender object</param>
        /// <param name="e">Event parameters</param>
        private void txtAnswer_MouseDown(
            object sender, System.Windows.Forms.MouseEventArgs e
            )
        {
            // Refresh marking of current input position
            if (e.Button == MouseButtons.Left)
            {
                // A left click moves the caret, so the letter marking is redone. KeyUp ignores its
                // arguments, so null is passed.
                txtAnswer_KeyUp(null, null);
            }
        }

        /// <summary>
        /// Handle KeyUp event for input field in test spelling form
        /// </summary>
        /// <param name="sender">Event object sender</param>
        /// <param name="e">Event parameters</param>
        private void txtAnswer_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Let rectangle to mark current input field character
            int index = txtAnswer.SelectionStart;
            // Each letter label is reset first. It is then struck out in red when it shows a
            // revealed character that differs, ignoring case, from the typed character at the same
            // position. Hidden '*' labels and separator labels are never struck, and positions
            // past the typed text return to the answer box's style.
            FontStyle oldStyle = txtAnswer.Font.Style;
            for (int i = 0; i < m_Letters.Length; i++)
            {
                // Compare case-independent
                m_Letters[i].ForeColor = Color.FromKnownColor(KnownColor.ControlText);
                if(i < txtAnswer.Text.Length)
                {
                    if (m_Letters[i].Text.ToLower() != txtAnswer.Text[i].ToString().ToLower() &&
                        m_Letters[i].Text != "*" && m_Letters[i].Text != "," && m_Letters[i].Text != ";"
                        )
                    {
                        m_Letters[i].Font = new Font(m_Letters[i].Font, FontStyle.Strikeout);
                        m_Letters[i].ForeColor = Color.Red;
                    }
                    else
                    {
                        m_Letters[i].Font = new Font(m_Letters[i].Font, oldStyle);
                    }
                }
                else
                {
                    m_Letters[i].Font = new Font(m_Letters[i].Font, oldStyle);
                }
            }
            // With no tip labels there is nothing to mark, but the letters count below is still
            // checked. btnShowAnswer_Click builds the labels on demand.
            if (m_Letters.Length > 0)
            {
                // The caret can sit past the last label when more is typed than the word has. It is
                // clamped to the last label.
                if (index >= m_Letters.Length)
                    index = m_Letters.Length - 1;
                // Bold or underlined
                if (m_Letters[index].Font.Style == FontStyle.Bold)
                {
                    // When the answer box style is bold, every reset label is already bold, so the
                    // caret label is underlined instead to stay distinct.
                    m_Letters[index].Font = new Font(m_Letters[index].Font, FontStyle.Underline);
                }
                else
                {
                    m_Letters[index].Font = new Font(m_Letters[index].Font, FontStyle.Bold);
                }
            }

            // To check is-letters-count variant exists
            if(m_LettersCount == null)
            {
                return;
            }
            // The count check compares lengths after removing spaces, commas and semicolons from
            // both sides, as btnCheck_Click does. For "ice cream", typing "icecrem" gives 7
            // against 8, so the count turns red and struck out.
            string originalWord = m_CardTest.Word;
            string inputedWord = txtAnswer.Text;
            // Remove unneeded charrs
            originalWord = originalWord.Replace(" ", string.Empty);
            originalWord = originalWord.Replace(",", string.Empty);
            originalWord = originalWord.Replace(";", string.Empty);
            inputedWord = inputedWord.Replace(" ", string.Empty);
            inputedWord = inputedWord.Replace(",", string.Empty);
            inputedWord = inputedWord.Replace(";", string.Empty);
            if(originalWord.Length == inputedWord.Length)
            {
                m_LettersCount.ForeColor = Color.FromKnownColor(KnownColor.ControlText);
                m_LettersCount.Font = new Font(m_LettersCount.Font, FontStyle.Bold);
            }
            else
            {
                m_LettersCount.ForeColor = Color.Red;
                m_LettersCount.Font = new Font(m_LettersCount.Font, FontStyle.Strikeout);
            }
        }

        /// <summary>
        /// Handles clic on show answer button
        /// </summary>
        /// <param name="sender">Event sender object</param>
        /// <param name="e">Parameters of event</param>
        private void btnShowAnswer_Click(object sender, System.EventArgs e)
        {
            // Colorized all
            Font actFont = null;
            // Reveals the whole word in the answer font without scoring; only the log records the
            // prompt.
            if (m_CardTest.IsDirect)
            {
                actFont = cFont;
            }
            else
            {
                actFont = tFont;
            }
            string AnsString = m_CardTest.Word;
            if (m_Letters.Length == 0)
            {
                // Need to create while
                pnlTips.SuspendLayout();
                // With no tip labels, a full row is built and added from the last character back,
                // so the first character sits leftmost as in ShowTips.
                m_Letters = new Label[AnsString.Length];
                for (int i = 0; i < AnsString.Length; i++)
                {
                    Label lbl = new Label();
                    lbl.AutoSize = true;
                    lbl.Dock = DockStyle.Left;
                    m_Letters[i] = lbl;
                }
                for (int i = m_Letters.Length - 1; i >= 0; i--)
                {
                    m_Letters[i].Font = actFont;
                    m_Letters[i].Text = AnsString[i].ToString();
                    pnlTips.Controls.Add(m_Letters[i]);
                }
                pnlTips.ResumeLayout();
            }
            else
            {
                // Existing labels are overwritten one per character. Their count matches the word
                // because ShowTips built them from the same card's word.
                for (int i = 0; i < m_Letters.Length; i++)
                {
                    m_Letters[i].Font = actFont;
                    m_Letters[i].Text = AnsString[i].ToString();
                }
            }
            stLog.AddTextLog("\t", null);
            stLog.AddTextLog("Prompted Answer:", FontStyle.Underline);
            stLog.AddTextLog(" ", null);
            stLog.AddTextLog(AnsString, actFont);
            stLog.AddTextLog("\n", null);

        }

        /// <summary>
        /// Handle Enter event for input field in practice form
        /// </summary>
        /// <param name="sender">Event object sender</param>
        /// <param name="e">Event parameters</param>
        private void txtAnswer_Enter(object sender, System.EventArgs e)
        {
            // The layout the box is entered with is kept so txtAnswer_Leave can restore it. A direct
            // call for the next card (no sender) keeps it, since the layout may already be switched.
            if (sender != null)
                m_DefLang = InputLanguage.CurrentInputLanguage;
            if (m_CardTest == null)
                return;
            // Switch keyboard language
            if (m_Config.GetSettingValue(m_Addin, "AutoSwitchKeyboard", "Yes") == "Yes")
            {
                // The answer is typed in the studied language for a direct card and in the native
                // language otherwise. The installed layout whose culture English name equals that
                // language's Keyboard value is selected, and nothing changes when none matches.
                Language lang = null;
                if (m_CardTest.IsDirect)
                {
                    lang = m_Inst.ActiveLanguage;
                }
                else
                {
                    lang = m_Inst.ActiveVocabulary.NativeLanguage;
                }
                // Change input language if possible
                if (lang != null)
                {
                    InputLanguage newLang = null;
                    foreach (InputLanguage i in InputLanguage.InstalledInputLanguages)
                    {
                        if (i.Culture.EnglishName == lang.Keyboard)
                        {
                            newLang = i;
                            break;
                        }
                    }
                    if (newLang != null)
                    {
                        InputLanguage.CurrentInputLanguage = newLang;
                    }
                }
            }
        }

        /// <summary>
        /// Handle Leave event for input field in practice form
        /// </summary>
        /// <param name="sender">Event object sender</param>
        /// <param name="e">Event parameters</param>
        private void txtAnswer_Leave(object sender, System.EventArgs e)
        {
            // Restore input language
            InputLanguage.CurrentInputLanguage = m_DefLang;
        }

        /// <summary>
        /// Handls click on finish button
        /// </summary>
        /// <param name="sender">Event sender object</param>
        /// <param name="e">Envent parameters</param>
        private void btnFinish_Click(object sender, System.EventArgs e)
        {
            // Save state from opened via vocabulary view
            m_Inst.SaveControlState(m_Addin, this);
            // Like OnClosing, finishing saves the layout and then minimizes and hides, so the form
            // instance stays available.
            WindowState = FormWindowState.Minimized;
            Hide();
        }
    }
}
