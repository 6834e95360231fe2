/*
 * Runs a multiple-choice vocabulary drill inside an add-in host. It shows one card's word, offers
 * answer variants drawn from a small set of cards, scores the reply and records it.
 * PreparePractice reads the settings, fonts and card portion and opens a session statistics item.
 * GetTestVariants then builds each question, and the Check, Skip and Memorized buttons record the
 * result and call GetTestVariants again. The fields m_PTest and lblWord.Tag and the Tag of each
 * answer control tie a displayed answer back to its card, while stLog keeps the running counters
 * the summary reads. Host messages switch the form between standalone and embedded use.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using RennoTra.Controls;
using RennoTra.AddinInterface;
using RennoTra.VocabularyData;

namespace RennoTra.Variants
{
	/// <summary>
	/// A practice form whose settings, statistics and active language all come from the host
	/// through AddinManager.
	/// </summary>
	public class frmVariants : Controls.FormBase
	{
		const int DIRECTION_DIRECT = 0x00;		// Оriginal language > Native language
		const int DIRECTION_INVERSE = 0x01;		// Native language > Оriginal language
		const int DIRECTION_BOTH = 0x02;		// Оriginal language > Native language // Native language > Оriginal language

		/// <summary>
		/// True while the form sits inside the host window; it hides the Close button, enables the
		/// Statistics Log menu item and decides whether closing is cancelled.
		/// </summary>
		bool isEmbeded;
		AddinInterface.Configuration m_Config;
		VocabularyData.Statistics m_Stat;
		/// <summary>
		/// Cards offered for the current question; GetTestVariants replaces it each time, and
		/// lblWord.Tag and the Tag of every answer control are indexes into it.
		/// </summary>
		VocabularyData.Cards m_PTest;
		/// <summary>
		/// Number of variants requested for each question, from the VariantsCount setting (default
		/// 5).
		/// </summary>
		int m_VCount;
		/// <summary>
		/// Points added to or taken from a card for a right or wrong answer; only the two known
		/// testing modes set them, so any other TestingMode value keeps the earlier values.
		/// </summary>
		int m_Bonus;
		int m_Penalty;
		/// <summary>
		/// When set, a wrong pick also penalizes the card the picked answer belongs to, not only
		/// the card being asked.
		/// </summary>
		bool m_DoublePenalty;
		
		/// <summary>
		/// Session record opened by PreparePractice and stored in m_Stat; each shown card becomes
		/// one of its children.
		/// </summary>
		VocabularyData.StatItem m_StItem;
		/// <summary>
		/// Record of the card now on screen; answers, skips and memorize actions are added to it as
		/// children.
		/// </summary>
		VocabularyData.StatItem m_StItemChild;

		/// <summary>
		/// Either AllTranslations, with one radio button per card holding all of its translations,
		/// or OneOfTranslations, with one check box per translation where all the right ones must
		/// be ticked.
		/// </summary>
		string m_TestingMode;
		/// <summary>
		/// Score a card must reach, bonus sum minus penalty sum, to be removed from the portion.
		/// </summary>
		int m_PassPoints;
		/// <summary>
		/// Width of the widest answer row built for the current question, transcription included;
		/// OneOfTranslations uses it as the left edge of the hint shown beside a wrong pick.
		/// </summary>
		int m_MaxAnswerWidth;
		AddinInterface.IAddin m_Addin;
		AddinInterface.IAddinCommunicate m_Inst;
		/// <summary>
		/// Menu check item for the statistics log; it exists only once the form has been embedded.
		/// </summary>
		private Controls.CommandBarItem StatLogChk;
		/// <summary>
		/// Fonts for original-language words, native-language translations and transcriptions;
		/// PreparePractice takes them from the vocabulary and may replace them from settings.
		/// </summary>
		System.Drawing.Font cFont, tFont, trFont;

		#region Constructor, Destructor and Initialization

		/// <summary>
		/// All cards of the active language; used to check that there is anything to test and to
		/// look up transcriptions of answer words.
		/// </summary>
		VocabularyData.Cards m_Cards;
		/// <summary>
		/// The working subset of cards; cards leave it when memorized, and an empty portion ends
		/// the practice.
		/// </summary>
		VocabularyData.Cards m_Portion;

		private System.Windows.Forms.GroupBox gbWord;
		private System.Windows.Forms.GroupBox gbVariants;
		private System.Windows.Forms.Panel pnlVariants;
		private System.Windows.Forms.Label lblWord;
		private System.Windows.Forms.Label lblTranscription;
		private System.Windows.Forms.Splitter splt;
		private System.Windows.Forms.ImageList imgListSmall;
		private System.Windows.Forms.ImageList imgListMidl;
		private System.Windows.Forms.Panel pnlScores;
		private System.Windows.Forms.Label lblScores;
		private System.Windows.Forms.Label lblFScores;
		private System.Windows.Forms.Button btnPractice;
		private System.Windows.Forms.Button btnFinish;
		private System.Windows.Forms.Button btnCheck;
		private System.Windows.Forms.Button btnSkip;
		private System.Windows.Forms.Button btnMemorize;
		private System.Windows.Forms.Panel pnlBtns;
		private System.Windows.Forms.Label lblFinish;
		private System.Windows.Forms.Label lblNewPractice;
		private System.Windows.Forms.Label lblMemorized;
		private System.Windows.Forms.Label lblSkip;
		private Controls.StatisticsLog stLog;
		private System.Windows.Forms.Label lblLeftBracket;
		private System.Windows.Forms.Label lblRightBracket;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label lblFTranses;
		private System.Windows.Forms.Label lblTranses;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Order matters here: the controls must exist before InitializeCommandbar and state
		/// loading touch them, and the host references must be set before PreparePractice reads
		/// settings and the active language. Saved form state is applied only when standalone, but
		/// the statistics log state is loaded in both modes.
		/// </summary>
		public frmVariants(bool toEmbed)
		{
			isEmbeded = toEmbed;

			InitializeComponent();

			this.m_Addin = AddinManager.AddinInstance;
			this.m_Inst = AddinManager.MainInstance;
			m_Config = m_Inst.Config;
			m_Stat = m_Inst.LogStatistics;
			
			this.InitializeCommandbar();
			if(isEmbeded)
			{
				btnFinish.Visible = false;
				lblFinish.Visible = false;
			}

			// Load form statae
			if(!isEmbeded) m_Inst.LoadControlState(m_Addin, this);
			m_Inst.LoadControlState(m_Addin, this.stLog);

			PreparePractice();
		}

		/// <summary>
		/// The menu check item is made when the form is first embedded, at construction or by
		/// message. OnVisibleChanged returns before touching it when isEmbeded is false.
		/// </summary>
		private void InitializeCommandbar()
		{
			if(!isEmbeded) return;

			this.StatLogChk = new CommandBarItem("Statistics Log");
			this.StatLogChk.Visible = false;
			this.StatLogChk.Click+=new EventHandler(StatLogChk_Click);

			// The setting defaults to "Yes", so the log and its splitter are shown unless the user
			// turned them off.
			if(m_Config.GetSettingValue(this.m_Addin, "ShowStatistics", "Yes") == "Yes")
			{
				this.StatLogChk.Checked = true;
				stLog.Visible = true;
				splt.Visible = true;
			}
			else
			{
				this.StatLogChk.Checked = false;
				stLog.Visible = false;
				splt.Visible = false;
			}

			// Registers the item as a View-menu check box with the add-in, then hands the new
			// control, found by the index Add returns, to the host at position 1.
			m_Inst.InsertControl(1, this.m_Addin.Controls[this.m_Addin.Controls.Add(new AddinControl(AddinControlPlace.MenuView, AddinControlStyle.Checkbox, this.StatLogChk))]);
		}

		/// <summary>
		/// Toggles the log and the splitter together and flips the check mark by hand; the
		/// ShowStatistics setting itself is written in OnVisibleChanged.
		/// </summary>
		private void StatLogChk_Click(object sender, EventArgs e)
		{
			if(this.StatLogChk.Checked)
			{
				stLog.Visible = false;
				splt.Visible = false;
				this.StatLogChk.Checked = false;
			}
			else
			{
				stLog.Visible = true;
				splt.Visible = true;
				this.StatLogChk.Checked = true;
			}
		}
		
		/// <summary>
		/// Every close minimizes and hides the form; a standalone form then cancels the close so
		/// the same instance can be shown again, while an embedded one lets it go ahead.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing (e);

			this.WindowState = FormWindowState.Minimized;
			this.Hide();

			if(!isEmbeded) e.Cancel = true;
		}

		/// <summary>
		/// Answers host messages in place: icon requests fill ObjectRef, and the same message
		/// object is returned, with unknown IDs passing through unchanged.
		/// </summary>
		public AddinMessage PreProcessMessage(AddinMessage aMessage)
		{
			switch(aMessage.ID)
			{
				case "LOG_CLEAR":
				{
					stLog.ClearLog();
					break;
				}
				case "GET_ICON":
				{
					aMessage.ObjectRef = this.Icon;
					break;
				}
				case "GET_SMALL_ICON":
				{
					aMessage.ObjectRef = this.imgListSmall.Images[0];
					break;
				}
				case "GET_MIDL_ICON":
				{
					aMessage.ObjectRef = this.imgListMidl.Images[0];
					break;
				}
				case "LANGUAGE_CHANGED":
				{
					// A new language means new cards and fonts, so the whole session starts over.
					PreparePractice();
					break;
				}
				case "SHOW_AS_SINGLE_FORM":
				{
					btnFinish.Visible = true;
					lblFinish.Visible = true;
					isEmbeded = false;
					break;
				}
				case "SHOW_AS_EMBEDED_FORM":
				{
					btnFinish.Visible = false;
					lblFinish.Visible = false;
					isEmbeded = true;
					// A form first built standalone has no menu item yet; it is created once, on
					// the first switch to embedded mode, so that OnVisibleChanged can use it.
					if (this.StatLogChk == null) InitializeCommandbar();
					break;
				}

				default:
				{
					break;
				}
			}

			return aMessage;
		}

		/// <summary>
		/// Starts a new session. It resolves the cards, reads numbers and fonts from settings,
		/// picks the portion by the PortionCreating mode, logs a session header, then shows the
		/// first question. When there is no language or no cards it returns early with the answer
		/// buttons disabled.
		/// </summary>
		private void PreparePractice()
		{
			if(m_Inst.ActiveLanguage != null)
			{
				m_Cards = m_Inst.ActiveLanguage.Cards;
			}
			else
			{
				m_Cards = null;
			}

			if(m_Cards == null)
			{
				ResetControls();
				ShowPracticeSummary("There are no Cards for testing.", false);
				btnCheck.Enabled = false;
				btnSkip.Enabled = false;
				btnMemorize.Enabled = false;
				
				return;
			}
			
			// int.Parse throws FormatException for a non-numeric setting, and nothing here catches
			// it. PortionCards and PassingPoints are read without the add-in argument, unlike the
			// add-in's own settings below.
			int vocCount = int.Parse(m_Config.GetSettingValue("PortionCards", "30"));
			m_PassPoints = int.Parse(m_Config.GetSettingValue("PassingPoints", "18"));
			m_VCount = int.Parse(m_Config.GetSettingValue(this.m_Addin, "VariantsCount", "5"));

			// Метод проверки
			m_TestingMode = m_Config.GetSettingValue(this.m_Addin, "TestingMode", "AllTranslations");

			// With the defaults, a right answer gives 6 points in AllTranslations, so three right
			// answers reach the passing score of 18; OneOfTranslations gives 10, so two are
			// enough.
			switch(m_TestingMode)
			{
				case "AllTranslations":
				{
					this.m_Bonus = int.Parse(m_Config.GetSettingValue(this.m_Addin, "BonusByCards", "6"));
					this.m_Penalty = int.Parse(m_Config.GetSettingValue(this.m_Addin, "PenaltyByCards", "4"));

					// отображать счетчик переводов
					this.lblTranses.Visible = false;
					this.lblFTranses.Visible = false;

					break;
				}
				case "OneOfTranslations":
				{
					this.m_Bonus = int.Parse(m_Config.GetSettingValue(this.m_Addin, "BonusByTransls", "10"));
					this.m_Penalty = int.Parse(m_Config.GetSettingValue(this.m_Addin, "PenaltyByTransls", "2"));

					// отображать счетчик переводов
					this.lblTranses.Visible = true;
					this.lblFTranses.Visible = true;

					break;
				}
			}

			// штраф составов
			if(m_Config.GetSettingValue(this.m_Addin, "DoublePenalty", "No") == "Yes")
			{
				this.m_DoublePenalty = true;
			}
			else
			{
				this.m_DoublePenalty = false;
			}

			//Totals
			stLog.ClearStatistics();
			// CurrentVariant counts cards shown, starting from 1; skipped cards in the summary are
			// CurrentVariant - 1 - ProcessedVariants.
			stLog.CurrentVariant = 1;
			stLog.PlannedVariants = int.Parse(m_Config.GetSettingValue(m_Addin, "TestingCards", "15"));
			
			cFont = m_Inst.ActiveLanguage.Font;
			tFont = m_Inst.ActiveVocabulary.NativeLanguage.Font;
			trFont =  m_Inst.ActiveVocabulary.FontTranscription;

			// Each custom font is built in its own try block, so a family, size or style setting
			// that cannot be parsed or used leaves only that font at its vocabulary value. A size
			// stored as "12,5" becomes "12.5" and is parsed with en-US rules, so either separator
			// gives 12.5.
			if(m_Config.GetSettingValue(this.m_Addin, "UseVocabularyFonts", "Yes") == "No")
			{
				try
				{
					cFont = new Font(m_Config.GetSettingValue(this.m_Addin, "CardsFontFamily", cFont.Name),
						float.Parse(m_Config.GetSettingValue(this.m_Addin, "CardsFontSize", cFont.Size.ToString(new System.Globalization.CultureInfo("en-US"))).Replace(',', '.'), new System.Globalization.CultureInfo("en-US")),
						(FontStyle)Convert.ToInt32(m_Config.GetSettingValue(this.m_Addin, "CardsFontStyle", ((int)cFont.Style).ToString())));
				}
				catch
				{}
				try
				{
					tFont = new Font(m_Config.GetSettingValue(this.m_Addin, "TranslationsFontFamily", tFont.Name),
						float.Parse(m_Config.GetSettingValue(this.m_Addin, "TranslationsFontSize", tFont.Size.ToString(new System.Globalization.CultureInfo("en-US"))).Replace(',', '.'), new System.Globalization.CultureInfo("en-US")),
						(FontStyle)Convert.ToInt32(m_Config.GetSettingValue(this.m_Addin, "TranslationsFontStyle", ((int)tFont.Style).ToString())));
				}
				catch
				{}
				try
				{
					trFont = new Font(m_Config.GetSettingValue(this.m_Addin, "TranscriptionsFontFamily", trFont.Name),
						float.Parse(m_Config.GetSettingValue(this.m_Addin, "TranscriptionsFontSize", trFont.Size.ToString(new System.Globalization.CultureInfo("en-US"))).Replace(',', '.'), new System.Globalization.CultureInfo("en-US")),
						(FontStyle)Convert.ToInt32(m_Config.GetSettingValue(this.m_Addin, "TranscriptionsFontStyle", ((int)trFont.Style).ToString())));
				}
				catch
				{}
			}

			lblTranscription.Font = trFont;
			// The brackets keep their own family but follow the transcription's size and style so
			// they line up with it.
			lblLeftBracket.Font = new Font(lblLeftBracket.Font.FontFamily,  trFont.Size, trFont.Style);
			lblRightBracket.Font = new Font(lblRightBracket.Font.FontFamily,  trFont.Size, trFont.Style);

			if(m_Config.GetSettingValue("EnableProportioning", "Yes") == "Yes")
			{
				// ManualPortionCreate uses the stored portion as it is, AutomaticAddNewCard first
				// lets RestorePortion update it, and AutomaticPortionCreate builds a new one only
				// when the stored one has no cards left.
				switch(m_Config.GetSettingValue("PortionCreating", "AutomaticPortionCreate"))
				{
					case "ManualPortionCreate":
					{
						m_Portion = m_Inst.ActiveLanguage.Portion;
						break;
					}
					case "AutomaticAddNewCard":
					{
						m_Inst.ActiveLanguage.RestorePortion(m_Stat, vocCount, m_PassPoints);
						m_Portion = m_Inst.ActiveLanguage.Portion;
						break;
					}
					case "AutomaticPortionCreate":
					{
						if(m_Inst.ActiveLanguage.Portion.GetCards(true).Count == 0)
						{
							m_Inst.ActiveLanguage.Portion = m_Inst.ActiveLanguage.CreatePortion(m_Stat, vocCount, m_PassPoints);
						}
						
						m_Portion = m_Inst.ActiveLanguage.Portion;

						break;
					}
				}
			}
			else
			{
				// Without portions, a fresh set is requested for this session only, sized for
				// every question: 5 variants and 15 questions ask for 75 cards, and the result is
				// not stored back on the language.
				m_Portion = m_Inst.ActiveLanguage.CreatePortion(m_Stat, m_VCount * stLog.PlannedVariants, m_PassPoints);
			}

			// Manual mode skips this message and goes on to GetTestVariants, which shows the
			// manual-portion message instead.
			if(m_Portion.GetCards(true).Count == 0 && m_Config.GetSettingValue("PortionCreating", "AutomaticPortionCreate") != "ManualPortionCreate")
			{
				ShowPracticeSummary("You are Memorized all Cards for " + m_Inst.ActiveLanguage.Name + " language in this Vocabulary!", false);

				return;
			}
		
			// Each setting is stored in the session record and echoed into the text log, so the
			// log header and the saved statistics show the same values.
			m_StItem = new VocabularyData.StatItem("Begin practice: Variants");
			stLog.AddTextLog(m_StItem.Action + "\n", FontStyle.Bold);

			m_StItem.Values.Add("Date", DateTime.Now);
			
			stLog.TextLogReset();
			stLog.AddTextLog("\tDate: " + m_StItem.Values["Date"].ToString() + "  ");

			m_StItem.Values.Add("Variants Count", m_VCount);
			stLog.AddTextLog("Variants Count: " + m_StItem.Values["Variants Count"].ToString() + "  ");

			m_StItem.Values.Add("Number of Questions", stLog.PlannedVariants);
			stLog.AddTextLog("Number of Questions: " + m_StItem.Values["Number of Questions"].ToString() + "  ");

			m_StItem.Values.Add("Test Direction", m_Config.GetSettingValue(this.m_Addin, "TestingDirection", "Both"));
			stLog.AddTextLog("Test Direction: " + m_StItem.Values["Test Direction"].ToString() + "\n");

			m_StItem.Values.Add("Passed Points", m_PassPoints);
			stLog.AddTextLog("\tPassed Points: " + m_StItem.Values["Passed Points"].ToString() + "  ");
			
			m_StItem.Values.Add("Bonus for Right Answer", m_Bonus);
			stLog.AddTextLog("Bonus for Right Answer: " + m_StItem.Values["Bonus for Right Answer"].ToString() + "  ");

			m_StItem.Values.Add("Penalty for Wrong Answer", m_Penalty);
			stLog.AddTextLog("Penalty for Wrong Answer: " + m_StItem.Values["Penalty for Wrong Answer"].ToString() + "  ");

			m_StItem.Values.Add("Double Penalty", m_DoublePenalty);
			stLog.AddTextLog("Double Penalty: "+ m_StItem.Values["Double Penalty"].ToString() + "\n");


			// The record joins m_Stat before its child list exists; the list is created right
			// after this and GetTestVariants fills it.
			m_Stat.Stats.Add(m_StItem);

			m_StItem.ChildStatItems = new StatItems();

			GetTestVariants();
		}

		/// <summary>
		/// Puts the word line and both counters back to a neutral state before the next question or
		/// a summary.
		/// </summary>
		private void ResetControls()
		{
			lblWord.Text =  string.Empty;
			lblTranscription.Text = string.Empty;
			lblFScores.Text = "0";
			lblFTranses.Text = "0";
			lblFTranses.ForeColor = Color.FromKnownColor(KnownColor.ControlText);
			lblFScores.ForeColor = Color.Black;
			lblLeftBracket.Visible = false;
			lblRightBracket.Visible = false;
			lblTranscription.Visible = false;
		}

		/// <summary>
		/// Builds one question. It first checks, in this order, for missing cards, an empty portion
		/// and an exhausted question count, each of which ends with a message and disabled buttons.
		/// Then it fetches the card set, picks the asked card, creates the answer controls and
		/// opens a statistics child for the card.
		/// </summary>
		private void GetTestVariants()
		{
			ResetControls();

			if(m_Cards == null)
			{
				ShowPracticeSummary("There are no Cards for testing.", false);
				btnCheck.Enabled = false;
				btnSkip.Enabled = false;
				btnMemorize.Enabled = false;
				
				return;
			}
			if(m_Cards.Count == 0)
			{
				ShowPracticeSummary("There are no Cards for testing.", false);
				btnCheck.Enabled = false;
				btnSkip.Enabled = false;
				btnMemorize.Enabled = false;
				
				return;
			}

			if(m_Portion.GetCards(true).Count == 0)
			{
				#region " ManualPortionCreate "
				switch(m_Config.GetSettingValue("PortionCreating", "AutomaticPortionCreate"))
				{
					case "ManualPortionCreate":
					{
						ShowPracticeSummary("You have memorized all Cards in this Portion. Create new Portion and try again!", true);
						break;
					}
					case "AutomaticAddNewCard":
					{
						ShowPracticeSummary("You have memorized all Cards in this Portion. Begin new Pracice for creating new Portion!", true);
						m_Portion = m_Inst.ActiveLanguage.Portion;
						break;
					}
					case "AutomaticPortionCreate":
					{
						ShowPracticeSummary("You have memorized all Cards in this Portion. Begin new Pracice for creating new Portion!", true);
						m_Portion = m_Inst.ActiveLanguage.Portion;
						break;
					}
				}
				#endregion
				btnCheck.Enabled = false;
				btnSkip.Enabled = false;
				btnMemorize.Enabled = false;

				return;
			}

			// The practice ends once stLog reports that no planned questions remain.
			if(stLog.RemainingVariants <= 0)
			{
				ShowPracticeSummary("You have finished Practice Successfully!", true);
				btnCheck.Enabled = false;
				btnSkip.Enabled = false;
				btnMemorize.Enabled = false;
				
				return;
			}

			// Seeded from the millisecond part of the current time, a value from 0 to 999.
			Random rnd = new Random(DateTime.Now.Millisecond);
			string sDirection = string.Empty;

			// Set working mode
			sDirection = (string)m_Inst.GetParameter("DIRECTION", "Both");
			// The direction comes from a host parameter, not from the TestingDirection setting
			// logged at session start; only Direct, Inverse and Both assign m_PTest.
			switch(sDirection)
			{
				case "Direct":	// Оriginal language > Native language
				{
					m_PTest = m_Inst.ActiveLanguage.GetTestingVariants(true, m_VCount);
					break;
				}
				case "Inverse":	// Native language > Оriginal language
				{
					m_PTest = m_Inst.ActiveLanguage.GetTestingVariants(false, m_VCount);
					break;
				}
				case "Both":  // Random
				{
					// Both picks the direction afresh for each question, with equal odds.
					if(rnd.Next(2) == 1)
						m_PTest = m_Inst.ActiveLanguage.GetTestingVariants(true, m_VCount);
					else
						m_PTest = m_Inst.ActiveLanguage.GetTestingVariants(false, m_VCount);
					
					break;
				}
			}

			if(m_PTest.Count == 0)
			{
				ShowPracticeSummary("Can't prepare practice variants!", true);
				btnCheck.Enabled = false;
				btnSkip.Enabled = false;
				btnMemorize.Enabled = false;
				
				return;
			}
			btnCheck.Enabled = true;
			btnSkip.Enabled = true;
			btnMemorize.Enabled = true;

			// Layout is suspended while the old answer controls are cleared and the new ones
			// added, and resumed once the panel is complete.
			pnlVariants.SuspendLayout();
			pnlVariants.Controls.Clear();
			
			lblWord.Text = string.Empty;
			// Tag -1 marks the word as having no card while the panel is rebuilt; the final Tag is
			// the asked card's index in m_PTest, which every button handler reads.
			lblWord.Tag = -1;

			int rm = rnd.Next(0, m_PTest.Count);

			lblWord.Text = m_PTest[rm].Word;
			lblWord.Tag = rm;
			lblTranscription.Text = m_PTest[rm].Transcription;

			// With a transcription, the word keeps its natural width and the bracketed
			// transcription follows 8 pixels to its right, each label bottom-aligned with the
			// word; without one, the word stretches up to the score panel.
			if(lblTranscription.Text.Length > 0)
			{
				lblWord.AutoSize = true;
				lblWord.Anchor= AnchorStyles.Left|AnchorStyles.Top;
				lblLeftBracket.Location = new Point(8 + lblWord.Left + lblWord.Width, lblWord.Top + lblWord.Height - lblLeftBracket.Height);
				lblTranscription.Location = new Point(8 + lblWord.Left + lblWord.Width + lblLeftBracket.Width, lblWord.Top + lblWord.Height - lblTranscription.Height + 2);
				lblRightBracket.Location = new Point(8 + lblWord.Left + lblWord.Width + lblLeftBracket.Width + lblTranscription.Width, lblWord.Top + lblWord.Height - lblRightBracket.Height);

				lblLeftBracket.Visible = true;
				lblTranscription.Visible = true;
				lblRightBracket.Visible = true;
			}
			else
			{
				lblWord.AutoSize = true;
				lblWord.Width = pnlScores.Left - lblWord.Left;
				lblWord.Anchor= AnchorStyles.Left|AnchorStyles.Right|AnchorStyles.Top;
			}
			
			// The asked card's own direction picks the fonts: a direct card shows its word in the
			// original-language font and its answers in the native font, and an inverse card swaps
			// them.
			bool isDirect = m_PTest[rm].IsDirect;
			
			// Get scores - right, wrong
			int fscores = 0;
			Font ansFont = null;
			if(isDirect)
			{
				lblWord.Font = cFont;
				ansFont = tFont;
				
				if(m_Stat[m_Inst.ActiveLanguage, m_PTest[rm]] != null)
					fscores = m_Stat[m_Inst.ActiveLanguage, m_PTest[rm]].Sum("Testing", "Bonus")- m_Stat[m_Inst.ActiveLanguage, m_PTest[rm]].Sum("Testing", "Penalty");
			}
			else
			{
				lblWord.Font = tFont;
				ansFont = cFont;

				if(m_Stat[m_Inst.ActiveLanguage, m_PTest[rm]] != null)
					fscores = m_Stat[m_Inst.ActiveLanguage, m_PTest[rm]].Sum("Testing", "Bonus")- m_Stat[m_Inst.ActiveLanguage, m_PTest[rm]].Sum("Testing", "Penalty");
			}
			
			// Points are the card's Testing bonus sum minus its penalty sum; a card with no
			// statistics shows 0 in black, and the text turns red below 0 and green above.
			lblFScores.Text = fscores.ToString();
			lblFScores.ForeColor = Color.Black;
			
			if(fscores < 0)
				lblFScores.ForeColor = Color.Red;
			else if(fscores > 0)
				lblFScores.ForeColor = Color.Green;
			
			
			int fH = 0;
			int rowCount = 0;
			Label tmpLabel = new Label();
			tmpLabel.AutoSize = true;

			// Holds the answer texts already offered in this question, each keyed as a Card in the
			// answer direction, so that no text appears twice.
			VocabularyData.Cards usedCards = new VocabularyData.Cards(false);

			this.m_MaxAnswerWidth = 0;
		
			// Row height is twice the answer font's height plus 2, but at least 24: a font height
			// of 10 gives 24, and a height of 15 gives 32.
			if(2*ansFont.Height < 24)
			{
				fH = 24;
			}
			else
			{
				fH = 2*ansFont.Height + 2;
			}
			
			switch(m_TestingMode)
			{
				case "AllTranslations":
				{
					// The asked card's translations joined with "; ", used to keep any other card
					// with identical joined text from showing up as a second, equal answer.
					string lineTransls = string.Empty;
					foreach(Translation t in m_PTest[rm].Translations)
					{
						if(lineTransls.Length > 0)
						{
							lineTransls += "; " + t.Text;
						}
						else
						{
							lineTransls = t.Text;
						}
					}
				
					for(int i = 0; i < m_PTest.Count; i++)
					{
						Card aCard = m_PTest[i];
						RadioButton rB = new RadioButton();
						// rowCount counts only the rows actually added, so dropped duplicates
						// leave no gap. The row at index 2 with fH 24 sits at y = 48.
						rB.Location = new Point(8, fH * rowCount);
						rB.Anchor= AnchorStyles.Left|AnchorStyles.Right|AnchorStyles.Top;

						foreach(Translation t in aCard.Translations)
						{
							if(rB.Text.Length > 0)
							{
								rB.Text += "; " + t.Text;
							}
							else
							{
								rB.Text = t.Text;
							}
						}

						rB.Font = ansFont;

						// The asked card (i == rm) is always added; another card is added only
						// when its joined text differs from the right answer and has not been
						// offered yet.
						if(i == rm || (rB.Text != lineTransls && usedCards.GetCard(new Card(!isDirect, rB.Text)) < 0))
						{
							usedCards.Add(new Card(!isDirect, rB.Text));
							tmpLabel.Font = (rB.Font.Clone() as Font);
							tmpLabel.Text = rB.Text;
							if(rB.Width + 8 > m_MaxAnswerWidth)
								m_MaxAnswerWidth = rB.Width + 8;

							rB.TabIndex = rowCount;
							// The Tag holds the card's index in m_PTest, so that btnCheck_Click
							// can compare it with lblWord.Tag.
							rB.Tag = m_PTest.IndexOf(aCard);
							pnlVariants.Controls.Add(rB);

							// Only an inverse card with a single translation shows one
							// original-language word, so only then is that word looked up among
							// all cards for a transcription; if one is found, the radio button
							// shrinks to its text width plus 30 and the brackets follow it.
							if(!m_PTest[(int)rB.Tag].IsDirect && m_PTest[(int)rB.Tag].Translations.Count == 1)
							{
								int ind = m_Cards.GetCard(rB.Text, true, true);
								if(ind >= 0 && m_Cards[ind].Transcription.Length > 0)
								{
									rB.Anchor= AnchorStyles.Left|AnchorStyles.Top;
									rB.Size = new Size(tmpLabel.Width+30, fH);
									int transWidth = AddTranscriptionToContainer(pnlVariants, rB.Width+8, rB.Top, rB.Height, m_Cards[ind].Transcription);
									if(rB.Width + transWidth + 12 > m_MaxAnswerWidth)
										m_MaxAnswerWidth = rB.Width + transWidth + 12;
								}
								else
								{
									rB.Size = new Size((pnlVariants.Width-16), fH);
								}
							}
							else
							{
								rB.Size = new Size((pnlVariants.Width-16), fH);
							}
										
							rowCount++;
						}
					}
				
					// A random row among the rowCount shown is preselected, so the Enter key
					// (AcceptButton is btnCheck) always has an answer to check. Only RadioButtons
					// are counted, so transcription labels do not shift the index.
					int preselectRow = rnd.Next(0, rowCount);
					int radioIndex = 0;
					foreach(Control ctrl in pnlVariants.Controls)
					{
						if(ctrl is RadioButton)
						{
							if(radioIndex == preselectRow)
							{
								ctrl.TabStop = true;
								(ctrl as RadioButton).Checked = true;
								
								ctrl.Focus();
								break;
							}
							radioIndex++;
						}
					}
					
					break;
				}
				case "OneOfTranslations":
				{
					// arList gathers the check boxes before shuffling; correctList holds the asked
					// card's translations so that copies coming from other cards are dropped.
					ArrayList arList = new ArrayList();
					Cards correctList = new Cards();
					foreach(Translation t in m_PTest[rm].Translations)
					{
						correctList.Add(new Card(!isDirect, t.Text));
					}
					
					// The counter starts at the number of translations to tick, and Check stays
					// disabled until chkAnswer_CheckedChanged brings it down to 0.
					this.lblFTranses.Text = m_PTest[rm].Translations.Count.ToString();
					if(m_PTest[rm].Translations.Count > 0)
					{
						this.lblFTranses.ForeColor = Color.Green;
					}
					this.btnCheck.Enabled = false;
					
					// Заполняем массив
					for(int i = 0; i < m_PTest.Count; i++)
					{
						Card aCard = m_PTest[i];
						foreach(Translation t in aCard.Translations)
						{
							// Every translation of every card becomes a box, except texts that
							// match a right translation or that were already offered; the asked
							// card's own translations always get one, and each box's Tag is the
							// index of its card.
							if(i == rm || (correctList.GetCard(new Card(!isDirect, t.Text)) < 0 && usedCards.GetCard(new Card(!isDirect, t.Text)) < 0))
							{
								usedCards.Add(new Card(!isDirect, t.Text));

								CheckBox chkB = new CheckBox();
								chkB.Text = t.Text;
								chkB.Font = ansFont;
								chkB.Anchor= AnchorStyles.Left|AnchorStyles.Right|AnchorStyles.Top;
								chkB.Tag = i;
								chkB.TabStop = true;
								chkB.CheckedChanged+=new EventHandler(chkAnswer_CheckedChanged);

								arList.Add(chkB);
							}
						}
					}

					// Shuffle
					for(int i = 0; i < arList.Count; i++)
					{
						// Runs once per box: each pass takes a random box out and puts it back at
						// a random position, so the list keeps its length.
						CheckBox chkB = (CheckBox)arList[rnd.Next(0, arList.Count)];
						arList.Remove(chkB);
						arList.Insert(rnd.Next(0, arList.Count), chkB);
					}

					// Rows are laid out in shuffled order, and the tab order follows the rows.
					for(int i = 0; i < arList.Count; i++)
					{
						CheckBox chkB = (CheckBox)arList[i];

						chkB.TabIndex = i;
						if(chkB.Width + 8 > m_MaxAnswerWidth)
							m_MaxAnswerWidth = chkB.Width + 8;
						chkB.Location = new Point(8, i * fH);

						// Boxes from inverse cards hold original-language words, so a
						// transcription is looked up for them; if one exists, it is drawn after a
						// box shrunk to its text width plus 30.
						if(!m_PTest[(int)chkB.Tag].IsDirect)
						{
							int ind = m_Cards.GetCard(chkB.Text, true);
							if(ind >= 0 && m_Cards[ind].Transcription.Length > 0)
							{
								chkB.Anchor= AnchorStyles.Left|AnchorStyles.Top;
								tmpLabel.Font = (chkB.Font.Clone() as Font);
								tmpLabel.Text = chkB.Text;
								chkB.Size = new Size(tmpLabel.Width+30, fH);

								int transWidth = AddTranscriptionToContainer(pnlVariants, chkB.Width+8, chkB.Top, fH, m_Cards[ind].Transcription);
								if(chkB.Width + transWidth + 12 > m_MaxAnswerWidth)
									m_MaxAnswerWidth = chkB.Width + transWidth + 12;
							}
							else
							{
								chkB.Size = new Size(pnlVariants.Width-16, fH);
							}
						}
						else
						{
							chkB.Size = new Size(pnlVariants.Width-16, fH);
						}
					
						pnlVariants.Controls.Add(chkB);
					}

					arList.Clear();
					
					if(pnlVariants.Controls.Count > 0)
					{
						pnlVariants.Controls[0].Focus();
					}
					break;
				}
			}

			pnlVariants.ResumeLayout();
			
			#region Student Statistictic Run Test
			// Records the shown card and every offered answer, each answer text followed by ";".
			VocabularyData.StatItem wItem = new VocabularyData.StatItem("Show Card");
			wItem.Values.Add("Card", m_PTest[rm].Word);

			wItem.Values.Add("Answer Variants", string.Empty);
			foreach(Control ctrl in pnlVariants.Controls)
			{
				if(ctrl is CheckBox || ctrl is RadioButton)
					wItem.Values["Answer Variants"] += ctrl.Text + ";";
			}

			stLog.TextLogReset();
			stLog.AddTextLog("Show Card:", FontStyle.Underline);
			if(isDirect)
			{
				stLog.AddTextLog(" " + m_PTest[rm].Word, cFont);
			}
			else
			{
				stLog.AddTextLog(" " + m_PTest[rm].Word, tFont);
			}
			
			stLog.AddTextLog("   Answer Variants: ");
		
			// The joined text ends with ";", so the last piece of the split is empty and the loop
			// stops one short: "a;b;" gives two numbered entries.
			string[] arAv = ((string)wItem.Values["Answer Variants"]).Split(';');
			Font aFo = null;
			if(isDirect)
			{
				aFo = tFont;
			}
			else
			{
				aFo = cFont;
			}
			       
			for(int i=0; i< arAv.Length-1; i++)
			{
				stLog.AddTextLog(Convert.ToString(i+1) + ") ");
				stLog.AddTextLog(arAv[i]+" ", aFo);
			}
			stLog.AddTextLog("\n");
			
			// Answers to this card are stored as children of wItem, which becomes m_StItemChild.
			wItem.ChildStatItems = new StatItems();

			m_StItem.ChildStatItems.Add(wItem);
			m_StItemChild = wItem;
			#endregion Statistictic Run Test
		}

		/// <summary>
		/// Adds three labels, "[", the transcription in trFont and "]", running right from left,
		/// each centered vertically within a row of the given height. The width returned covers the
		/// opening bracket and the transcription only; callers add their own margin.
		/// </summary>
		private int AddTranscriptionToContainer(Control container, int left, int top, int height, string transcription)
		{
			int width = 0;

			Label tmpLabel = new Label();
			tmpLabel.Font = new Font(tmpLabel.Font.FontFamily,  trFont.Size, trFont.Style);
			tmpLabel.AutoSize = true;
			tmpLabel.Text = "[";
			tmpLabel.Location = new Point(left, top + (height - tmpLabel.Height)/2);
			width += tmpLabel.Width;
			container.Controls.Add(tmpLabel);

			tmpLabel = new Label();
			tmpLabel.Font = trFont;
			tmpLabel.AutoSize = true;
			tmpLabel.Text = transcription;
			tmpLabel.Location = new Point(left + width, top + (height - tmpLabel.Height)/2);
			width += tmpLabel.Width;
			container.Controls.Add(tmpLabel);

			tmpLabel = new Label();
			tmpLabel.Font = new Font(tmpLabel.Font.FontFamily,  trFont.Size, trFont.Style);
			tmpLabel.AutoSize = true;
			tmpLabel.Text = "]";
			tmpLabel.Location = new Point(left + width, top + (height - tmpLabel.Height)/2);
			container.Controls.Add(tmpLabel);

			return width;
		}

		/// <summary>
		/// On hide, the form state (when the form has a size) and the log state are saved; on show,
		/// the form state is loaded. The rest applies only when embedded, where StatLogChk exists
		/// because embedding always creates it.
		/// </summary>
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged (e);

			if(!this.Visible)
			{
				if(this.Width != 0 && this.Height != 0)
					this.m_Inst.SaveControlState(this.m_Addin, this);
				this.m_Inst.SaveControlState(this.m_Addin, this.stLog);
			}
			else
			{
				m_Inst.LoadControlState(this.m_Addin, this);
			}

			if(!this.isEmbeded) return;
			
			// The check mark is persisted here, so a toggle made in StatLogChk_Click is saved the
			// next time the form changes visibility.
			if(this.StatLogChk.Checked)
			{
				m_Config.SetSettingValue(this.m_Addin, "ShowStatistics", "Yes");
			}
			else
			{
				m_Config.SetSettingValue(this.m_Addin, "ShowStatistics", "No");
			}

			if(this.Visible)
			{
				this.StatLogChk.Visible = true;
			}
			else
			{
				this.StatLogChk.Visible = false;
			}

			// control height
			int controlSpace = 0;
			// Heights of the parent's other visible controls are summed so that the parent's
			// minimum size leaves room for them on top of this form's own minimum; when the form
			// is hidden, the limit is removed.
			for(int i = 0; i < this.ParentForm.Controls.Count; i++)
			{
				Control c = ParentForm.Controls[i];
				if(c.Visible && c.GetHashCode() != this.GetHashCode())
				{
					controlSpace += c.Height;
				}
			}

			if(this.Visible)
			{
				this.ParentForm.MinimumSize = new Size(this.MinimumSize.Width, this.MinimumSize.Height + controlSpace);
			}
			else
			{
				this.ParentForm.MinimumSize = new Size( 0, 0);
			}
		}


		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmVariants));
			this.gbWord = new System.Windows.Forms.GroupBox();
			this.lblRightBracket = new System.Windows.Forms.Label();
			this.lblLeftBracket = new System.Windows.Forms.Label();
			this.pnlScores = new System.Windows.Forms.Panel();
			this.lblTranses = new System.Windows.Forms.Label();
			this.lblFTranses = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.lblScores = new System.Windows.Forms.Label();
			this.lblFScores = new System.Windows.Forms.Label();
			this.lblTranscription = new System.Windows.Forms.Label();
			this.lblWord = new System.Windows.Forms.Label();
			this.gbVariants = new System.Windows.Forms.GroupBox();
			this.pnlVariants = new System.Windows.Forms.Panel();
			this.splt = new System.Windows.Forms.Splitter();
			this.imgListSmall = new System.Windows.Forms.ImageList(this.components);
			this.imgListMidl = new System.Windows.Forms.ImageList(this.components);
			this.pnlBtns = new System.Windows.Forms.Panel();
			this.btnCheck = new System.Windows.Forms.Button();
			this.lblSkip = new System.Windows.Forms.Label();
			this.btnSkip = new System.Windows.Forms.Button();
			this.lblMemorized = new System.Windows.Forms.Label();
			this.btnMemorize = new System.Windows.Forms.Button();
			this.lblNewPractice = new System.Windows.Forms.Label();
			this.btnPractice = new System.Windows.Forms.Button();
			this.lblFinish = new System.Windows.Forms.Label();
			this.btnFinish = new System.Windows.Forms.Button();
			this.stLog = new RennoTra.Controls.StatisticsLog();
			this.gbWord.SuspendLayout();
			this.pnlScores.SuspendLayout();
			this.gbVariants.SuspendLayout();
			this.pnlBtns.SuspendLayout();
			this.SuspendLayout();
			// 
			// gbWord
			// 
			this.gbWord.Controls.Add(this.lblRightBracket);
			this.gbWord.Controls.Add(this.lblLeftBracket);
			this.gbWord.Controls.Add(this.pnlScores);
			this.gbWord.Controls.Add(this.lblTranscription);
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
			this.lblRightBracket.Location = new System.Drawing.Point(128, 24);
			this.lblRightBracket.Name = "lblRightBracket";
			this.lblRightBracket.Size = new System.Drawing.Size(7, 16);
			this.lblRightBracket.TabIndex = 3;
			this.lblRightBracket.Text = "]";
			this.lblRightBracket.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblRightBracket.Visible = false;
			// 
			// lblLeftBracket
			// 
			this.lblLeftBracket.AutoSize = true;
			this.lblLeftBracket.Location = new System.Drawing.Point(56, 24);
			this.lblLeftBracket.Name = "lblLeftBracket";
			this.lblLeftBracket.Size = new System.Drawing.Size(7, 16);
			this.lblLeftBracket.TabIndex = 1;
			this.lblLeftBracket.Text = "[";
			this.lblLeftBracket.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblLeftBracket.Visible = false;
			// 
			// pnlScores
			// 
			this.pnlScores.Controls.Add(this.lblTranses);
			this.pnlScores.Controls.Add(this.lblFTranses);
			this.pnlScores.Controls.Add(this.label1);
			this.pnlScores.Controls.Add(this.lblScores);
			this.pnlScores.Controls.Add(this.lblFScores);
			this.pnlScores.Dock = System.Windows.Forms.DockStyle.Right;
			this.pnlScores.DockPadding.Bottom = 8;
			this.pnlScores.DockPadding.Right = 8;
			this.pnlScores.Location = new System.Drawing.Point(357, 16);
			this.pnlScores.Name = "pnlScores";
			this.pnlScores.Size = new System.Drawing.Size(256, 37);
			this.pnlScores.TabIndex = 4;
			// 
			// lblTranses
			// 
			this.lblTranses.AutoSize = true;
			this.lblTranses.Dock = System.Windows.Forms.DockStyle.Right;
			this.lblTranses.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.lblTranses.Location = new System.Drawing.Point(6, 0);
			this.lblTranses.Name = "lblTranses";
			this.lblTranses.Size = new System.Drawing.Size(119, 25);
			this.lblTranses.TabIndex = 0;
			this.lblTranses.Text = "Translations:";
			this.lblTranses.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.lblTranses.Visible = false;
			// 
			// lblFTranses
			// 
			this.lblFTranses.AutoSize = true;
			this.lblFTranses.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblFTranses.Dock = System.Windows.Forms.DockStyle.Right;
			this.lblFTranses.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.lblFTranses.Location = new System.Drawing.Point(125, 0);
			this.lblFTranses.Name = "lblFTranses";
			this.lblFTranses.Size = new System.Drawing.Size(20, 28);
			this.lblFTranses.TabIndex = 1;
			this.lblFTranses.Text = "0";
			this.lblFTranses.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.lblFTranses.Visible = false;
			// 
			// label1
			// 
			this.label1.Dock = System.Windows.Forms.DockStyle.Right;
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.label1.Location = new System.Drawing.Point(145, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(16, 29);
			this.label1.TabIndex = 2;
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// lblScores
			// 
			this.lblScores.AutoSize = true;
			this.lblScores.Dock = System.Windows.Forms.DockStyle.Right;
			this.lblScores.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.lblScores.Location = new System.Drawing.Point(161, 0);
			this.lblScores.Name = "lblScores";
			this.lblScores.Size = new System.Drawing.Size(67, 25);
			this.lblScores.TabIndex = 3;
			this.lblScores.Text = "Points:";
			this.lblScores.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblFScores
			// 
			this.lblFScores.AutoSize = true;
			this.lblFScores.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblFScores.Dock = System.Windows.Forms.DockStyle.Right;
			this.lblFScores.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.lblFScores.Location = new System.Drawing.Point(228, 0);
			this.lblFScores.Name = "lblFScores";
			this.lblFScores.Size = new System.Drawing.Size(20, 28);
			this.lblFScores.TabIndex = 4;
			this.lblFScores.Text = "0";
			this.lblFScores.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// lblTranscription
			// 
			this.lblTranscription.AutoSize = true;
			this.lblTranscription.Location = new System.Drawing.Point(64, 24);
			this.lblTranscription.Name = "lblTranscription";
			this.lblTranscription.Size = new System.Drawing.Size(0, 16);
			this.lblTranscription.TabIndex = 2;
			this.lblTranscription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblTranscription.Visible = false;
			// 
			// lblWord
			// 
			this.lblWord.AutoSize = true;
			this.lblWord.Location = new System.Drawing.Point(16, 24);
			this.lblWord.Name = "lblWord";
			this.lblWord.Size = new System.Drawing.Size(0, 16);
			this.lblWord.TabIndex = 0;
			this.lblWord.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// gbVariants
			// 
			this.gbVariants.Controls.Add(this.pnlVariants);
			this.gbVariants.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gbVariants.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gbVariants.Location = new System.Drawing.Point(8, 64);
			this.gbVariants.Name = "gbVariants";
			this.gbVariants.Size = new System.Drawing.Size(616, 115);
			this.gbVariants.TabIndex = 1;
			this.gbVariants.TabStop = false;
			this.gbVariants.Text = "Answer Variants";
			// 
			// pnlVariants
			// 
			this.pnlVariants.AutoScroll = true;
			this.pnlVariants.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlVariants.Location = new System.Drawing.Point(3, 16);
			this.pnlVariants.Name = "pnlVariants";
			this.pnlVariants.Size = new System.Drawing.Size(610, 96);
			this.pnlVariants.TabIndex = 0;
			// 
			// splt
			// 
			this.splt.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.splt.Location = new System.Drawing.Point(8, 179);
			this.splt.MinExtra = 100;
			this.splt.MinSize = 100;
			this.splt.Name = "splt";
			this.splt.Size = new System.Drawing.Size(616, 3);
			this.splt.TabIndex = 11;
			this.splt.TabStop = false;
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
			// pnlBtns
			// 
			this.pnlBtns.Controls.Add(this.btnCheck);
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
			this.pnlBtns.TabIndex = 3;
			// 
			// btnCheck
			// 
			this.btnCheck.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnCheck.Dock = System.Windows.Forms.DockStyle.Right;
			this.btnCheck.Enabled = false;
			this.btnCheck.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnCheck.Location = new System.Drawing.Point(168, 8);
			this.btnCheck.Name = "btnCheck";
			this.btnCheck.Size = new System.Drawing.Size(80, 24);
			this.btnCheck.TabIndex = 0;
			this.btnCheck.Text = "&Check";
			this.btnCheck.Click += new System.EventHandler(this.btnCheck_Click);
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
			this.btnSkip.TabIndex = 1;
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
			this.btnMemorize.TabIndex = 2;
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
			this.btnPractice.TabIndex = 3;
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
			this.btnFinish.TabIndex = 4;
			this.btnFinish.Text = "Cl&ose";
			this.btnFinish.Click += new System.EventHandler(this.btnFinish_Click);
			// 
			// stLog
			// 
			this.stLog.CurrentVariant = 0;
			this.stLog.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.stLog.Location = new System.Drawing.Point(8, 182);
			this.stLog.MemorizedVariants = 0;
			this.stLog.Name = "stLog";
			this.stLog.PlannedVariants = 0;
			this.stLog.ProcessedVariants = 0;
			this.stLog.RightAnswers = 0;
			this.stLog.Size = new System.Drawing.Size(616, 144);
			this.stLog.TabIndex = 2;
			this.stLog.TabStop = false;
			this.stLog.WrongAnswers = 0;
			// 
			// frmVariants
			// 
			this.AcceptButton = this.btnCheck;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnFinish;
			this.ClientSize = new System.Drawing.Size(632, 366);
			this.Controls.Add(this.gbVariants);
			this.Controls.Add(this.splt);
			this.Controls.Add(this.gbWord);
			this.Controls.Add(this.stLog);
			this.Controls.Add(this.pnlBtns);
			this.DockPadding.Left = 8;
			this.DockPadding.Right = 8;
			this.DockPadding.Top = 8;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimumSize = new System.Drawing.Size(640, 400);
			this.Name = "frmVariants";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "MemoPump - Variants";
			this.gbWord.ResumeLayout(false);
			this.pnlScores.ResumeLayout(false);
			this.gbVariants.ResumeLayout(false);
			this.pnlBtns.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		#endregion

		#region Button Events
		/// <summary>
		/// A skip advances CurrentVariant but not ProcessedVariants, which is how the summary
		/// counts the card as skipped.
		/// </summary>
		private void btnSkip_Click(object sender, EventArgs e)
		{
			m_StItemChild.ChildStatItems.Add(new StatItem("Skipped"));
			stLog.CurrentVariant+=1;
			stLog.AddTextLog("\t");
			stLog.AddTextLog("Skipped", FontStyle.Underline);
			stLog.AddTextLog("\n");
			
			this.GetTestVariants();
		}

		/// <summary>
		/// Scores the current answer. The control loop handles AllTranslations directly but only
		/// gathers ticked boxes for OneOfTranslations, which is scored after the loop. A right
		/// answer moves on to the next question, while a wrong one strikes out the pick and leaves
		/// the question open. The cards touched are sent to the host as UpdateCardsInfo.
		/// </summary>
		private void btnCheck_Click(object sender, EventArgs e)
		{
			bool isDirect = m_PTest[(int)lblWord.Tag].IsDirect;
			bool correctIsUsed = false;
			bool focusIsUsed = false;
			// Panel index of the hidden wrong radio button, used at the end to move the selection
			// to a neighbour.
			int alreadySearchNext = 0;

			VocabularyData.Cards useCards = new VocabularyData.Cards(false);
			ArrayList checkedBoxes = new ArrayList();
			// Labels added for transcriptions and hints sit in the same collection and are skipped
			// by the type test.
			foreach(Control ctrl in this.pnlVariants.Controls)
			{
				if(ctrl is RadioButton || ctrl is CheckBox)
				{
					#region " TestingMode = "
					switch(m_TestingMode)
					{
						case "AllTranslations":
						{
							VocabularyData.StatItem rightWrongChild = new VocabularyData.StatItem();
							int tag = (int)ctrl.Tag;
							Font tFo = null;
							VocabularyData.Language curLang = m_Inst.ActiveLanguage;
							string transText = string.Empty;
							int currentScore = 0;
					
							pnlVariants.SuspendLayout();

							RadioButton rb = ((ctrl as RadioButton));
						
							// A checked radio button whose Tag equals lblWord.Tag is the right
							// answer.
							if(rb.Checked && tag == (int)lblWord.Tag)
							{
								// Субъект проверки
								useCards.Add(m_PTest[tag]);
						
								if(!isDirect)
								{
									// The bonus goes to the asked card and to each of its
									// translations as a card of the other direction, so both sides
									// of the pair progress. With a bonus of 6, a card at 12
									// reaches 18, the default passing score.
									m_Stat.Add(curLang, m_PTest[tag]).Add(new VocabularyData.StatItem("Testing",true, "Bonus", m_Bonus));
									currentScore = m_Stat[curLang, m_PTest[tag]].Sum("Testing", "Bonus")- m_Stat[curLang, m_PTest[tag]].Sum("Testing", "Penalty");

									foreach(Translation t in m_PTest[tag].Translations)
									{
										m_Stat.Add(curLang, true, t.Text).Add(new VocabularyData.StatItem("Testing", true, "Bonus", m_Bonus));
									}
							
									tFo = cFont;
								}
								else
								{
									m_Stat.Add(curLang, m_PTest[tag]).Add(new VocabularyData.StatItem("Testing", true, "Bonus", m_Bonus));
									currentScore = m_Stat[curLang, m_PTest[tag]].Sum("Testing", "Bonus")- m_Stat[curLang, m_PTest[tag]].Sum("Testing", "Penalty");
							
									foreach(Translation t in m_PTest[tag].Translations)
									{
										m_Stat.Add(curLang, false, t.Text).Add(new VocabularyData.StatItem("Testing", true, "Bonus", m_Bonus));
									}
							
									tFo = tFont;
								}

								rightWrongChild.Action = "Right Answer";
								rightWrongChild.Values.Add("Answer", rb.Text);
							
								// A right answer advances all three counters; a wrong one only
								// raises WrongAnswers, so the same card stays current.
								stLog.ProcessedVariants+=1;
								stLog.CurrentVariant+=1;
								stLog.RightAnswers+=1;
							
								correctIsUsed = true;

								stLog.AddTextLog("\tRight Answer: ");
								stLog.AddTextLog(rb.Text, tFo, Color.Green);
								stLog.AddTextLog("  Points: " + currentScore.ToString());

								// Reaching the passing score removes the translation cards and the
								// asked card from the portion, so they are not asked again.
								if(currentScore >= m_PassPoints)
								{
									foreach(Translation t in m_PTest[tag].Translations)
									{
										int ind = curLang.Portion.GetCard(t.Text, !m_PTest[tag].IsDirect, true);
										if(ind >= 0)
											curLang.Portion.RemoveAt(ind);
									}

									if(curLang.Portion.GetCard(m_PTest[tag]) >= 0)
										curLang.Portion.Remove(m_PTest[tag]);

									stLog.MemorizedVariants+=1;
							
									stLog.AddTextLog("   ");
									stLog.AddTextLog("Memorized", FontStyle.Underline);
								}
								stLog.AddTextLog("\n");
								
								m_StItemChild.ChildStatItems.Add(rightWrongChild);
							}
							else if(rb.Checked)
							{
								// Object of wrong check
								int rbPrevTag = (int)lblWord.Tag;
						
								// Control result and Object of wrong check
								useCards.Add(m_PTest[rbPrevTag]);
								useCards.Add(m_PTest[tag]);

								// On a wrong pick, the penalty goes to the asked card
								// (lblWord.Tag) and its translations; the picked card is penalized
								// only with DoublePenalty.
								if(!isDirect)
								{
									m_Stat.Add(curLang, m_PTest[rbPrevTag]).Add(new VocabularyData.StatItem("Testing", true, "Penalty", m_Penalty));
									currentScore = m_Stat[curLang, m_PTest[rbPrevTag]].Sum("Testing", "Bonus")- m_Stat[curLang, m_PTest[rbPrevTag]].Sum("Testing", "Penalty");

									foreach(Translation t in m_PTest[rbPrevTag].Translations)
									{
										m_Stat.Add(curLang, true, t.Text).Add(new VocabularyData.StatItem("Testing", true, "Penalty", m_Penalty));
									}

									tFo = cFont;
								}
								else
								{
									m_Stat.Add(curLang, m_PTest[rbPrevTag]).Add(new VocabularyData.StatItem("Testing", true, "Penalty", m_Penalty));
									currentScore = m_Stat[curLang, m_PTest[rbPrevTag]].Sum("Testing", "Bonus")- m_Stat[curLang, m_PTest[rbPrevTag]].Sum("Testing", "Penalty");
					
									foreach(Translation t in m_PTest[rbPrevTag].Translations)
									{
										m_Stat.Add(curLang, false, t.Text).Add(new VocabularyData.StatItem("Testing", true, "Penalty", m_Penalty));
									}

									tFo = tFont;
								}
								
								rightWrongChild.Action = "Wrong Answer";
								rightWrongChild.Values.Add("Answer", rb.Text);
								rightWrongChild.Values.Add("Card", m_PTest[tag].Word);

								stLog.WrongAnswers+=1;

								stLog.AddTextLog("\tWrong Answer: ");
								stLog.AddTextLog(rb.Text, tFo, Color.Red);
								stLog.AddTextLog(" - ");
						
								int scores = 0;
								// The picked card may run in the other direction from the asked
								// one, and then its translations are in the word's language and
								// are shown to the right of the pick. Otherwise the picked card's
								// own word and transcription are right-aligned in the row, and the
								// radio button is narrowed to make room.
								if(isDirect != m_PTest[tag].IsDirect)
								{
									if(m_DoublePenalty)
									{
										m_Stat.Add(curLang, m_PTest[tag]).Add(new VocabularyData.StatItem("Testing", true, "Penalty", m_Penalty));
										scores = m_Stat[curLang, m_PTest[tag]].Sum("Testing", "Bonus")- m_Stat[curLang, m_PTest[tag]].Sum("Testing", "Penalty");
									}

									foreach(Translation t in m_PTest[tag].Translations)
									{
										if(m_DoublePenalty)
										{
											m_Stat.Add(curLang, isDirect, t.Text).Add(new VocabularyData.StatItem("Testing", true, "Penalty", m_Penalty));
										}

										if(transText.Length > 0)
										{
											transText += "; " + t.Text;
										}
										else
										{
											transText = t.Text;
										}
									}

									stLog.AddTextLog(transText, lblWord.Font);

									if(m_Config.GetSettingValue(this.m_Addin, "ShowTranslationForWrongAnswer", "Yes") == "Yes")
									{
										Label anLabel = new Label();
										anLabel.Font = lblWord.Font;
										anLabel.Height = rb.Height;
										anLabel.TextAlign = ContentAlignment.MiddleLeft;
										anLabel.Text = transText;
										anLabel.Location = new Point(rb.Left + rb.Width + 8 , rb.Top);
										anLabel.Anchor= AnchorStyles.Left|AnchorStyles.Right|AnchorStyles.Top;
										pnlVariants.Controls.Add(anLabel);
									}
								}
								else
								{
									if(m_DoublePenalty)
									{
										m_Stat.Add(curLang, m_PTest[tag]).Add(new VocabularyData.StatItem("Testing", true, "Penalty", m_Penalty));
										scores = m_Stat[curLang, m_PTest[tag]].Sum("Testing", "Bonus")- m_Stat[curLang, m_PTest[tag]].Sum("Testing", "Penalty");

										if(isDirect)
										{
											foreach(Translation t in m_PTest[tag].Translations)
											{
												m_Stat.Add(curLang, false, t.Text).Add(new VocabularyData.StatItem("Testing", true, "Penalty", m_Penalty));
											}
										}
										else
										{
											foreach(Translation t in m_PTest[tag].Translations)
											{
												m_Stat.Add(curLang, true, t.Text).Add(new VocabularyData.StatItem("Testing", true, "Penalty", m_Penalty));
											}
										}
									}

									stLog.AddTextLog(m_PTest[tag].Word, lblWord.Font);

									if(m_Config.GetSettingValue(this.m_Addin, "ShowTranslationForWrongAnswer", "Yes") == "Yes")
									{
										// Labels are placed from the right edge leftwards: "]",
										// the transcription, "[", then the word, each one
										// subtracting its width from tempLeft.
										int tempLeft = pnlVariants.Width - 8;
										Label anLabel;

										if(m_PTest[tag].Transcription.Length > 0)
										{
											anLabel = new Label();
											anLabel.Font = new Font(anLabel.Font.FontFamily,  trFont.Size, trFont.Style);
											anLabel.AutoSize = true;
											anLabel.Text = "]";
											tempLeft -= anLabel.Width;

											anLabel.Anchor= AnchorStyles.Right|AnchorStyles.Top;
											anLabel.Location = new Point(tempLeft , rb.Top + (rb.Height - anLabel.Height)/2);
											pnlVariants.Controls.Add(anLabel);

											anLabel = new Label();
											anLabel.Font = trFont;
											anLabel.AutoSize = true;
											anLabel.Text = m_PTest[tag].Transcription;
											tempLeft -= anLabel.Width;

											anLabel.Anchor= AnchorStyles.Right|AnchorStyles.Top;
											anLabel.Location = new Point(tempLeft , rb.Top + (rb.Height - anLabel.Height)/2);
											pnlVariants.Controls.Add(anLabel);

											anLabel = new Label();
											anLabel.Font = new Font(anLabel.Font.FontFamily,  trFont.Size, trFont.Style);
											anLabel.AutoSize = true;
											anLabel.Text = "[";
											tempLeft -= anLabel.Width;

											anLabel.Anchor= AnchorStyles.Right|AnchorStyles.Top;
											anLabel.Location = new Point(tempLeft , rb.Top + (rb.Height - anLabel.Height)/2);
											pnlVariants.Controls.Add(anLabel);
										}
										
										anLabel = new Label();
										anLabel.Font = lblWord.Font;
										anLabel.AutoSize = true;
										anLabel.Text = m_PTest[tag].Word;
										tempLeft -= anLabel.Width;

										anLabel.Anchor= AnchorStyles.Right|AnchorStyles.Top;
										anLabel.Location = new Point(tempLeft , rb.Top + (rb.Height - anLabel.Height)/2);
										pnlVariants.Controls.Add(anLabel);

										(ctrl as RadioButton).Width = tempLeft - 16;
									}
								}
								
								// The score shown is the asked card's, after the penalty.
								lblFScores.Text = currentScore.ToString();
								lblFScores.ForeColor = Color.Black;
								
								if(currentScore > 0)
									lblFScores.ForeColor = Color.Green;
								else if(currentScore < 0)
									lblFScores.ForeColor = Color.Red;

								// The wrong radio button is replaced by a red struck-out label of
								// the same size and place and then hidden so it cannot be picked
								// again; whether it had focus is kept so focus can be handed on.
								Label anWLabel = new Label();
								anWLabel.TextAlign = ContentAlignment.MiddleLeft;
								anWLabel.Size = (ctrl as RadioButton).Size;
								anWLabel.Anchor = (ctrl as RadioButton).Anchor;
								anWLabel.Text = (ctrl as RadioButton).Text;
								anWLabel.Location = new Point((ctrl as RadioButton).Left, (ctrl as RadioButton).Top);
								anWLabel.Font = new Font((ctrl as RadioButton).Font, FontStyle.Strikeout);
								anWLabel.ForeColor = Color.Red;
								pnlVariants.Controls.Add(anWLabel);

								focusIsUsed = ctrl.Focused;
								(ctrl as RadioButton).Visible = false;

								alreadySearchNext = pnlVariants.Controls.IndexOf(ctrl);

								// With DoublePenalty the picked card's own score is logged as
								// well; without it, scores stays 0 and is not shown.
								if(m_DoublePenalty)
								{
									stLog.AddTextLog("  Card Points: " + currentScore.ToString() + "  Answer Points: " + scores.ToString());
								}
								else
								{
									stLog.AddTextLog("  Card Points: " + currentScore.ToString());
								}
								stLog.AddTextLog("\n");
						
								m_StItemChild.ChildStatItems.Add(rightWrongChild);
							}
							pnlVariants.ResumeLayout();
							break;
						}
						case "OneOfTranslations":
						{
							CheckBox cb = (ctrl as CheckBox);
							if(cb.Checked)
							{
								checkedBoxes.Add(cb);
							}
							break;
						}
					}
					#endregion
				}
			}

			#region " TestingMode = "
			switch(m_TestingMode)
			{
				case "OneOfTranslations":
				{
					#region " TestingMode = OneOfTranslations "
					Font tFo = null;
					VocabularyData.Language curLang = m_Inst.ActiveLanguage;
					string transText = string.Empty;
					int currentScore = 0;
					correctIsUsed = true;
					int lblPrevTag = (int)lblWord.Tag;
					useCards.Add(m_PTest[lblPrevTag]);

					pnlVariants.SuspendLayout();

					for(int i = 0; i < checkedBoxes.Count; i++)
					{
						CheckBox cb = checkedBoxes[i] as CheckBox;
						int tag = (int)cb.Tag;
						// Each ticked box from another card is a wrong pick, and the asked card
						// loses m_Penalty once per such box, so two wrong boxes cost it twice.
						if(tag != lblPrevTag)
						{
							// Control result and Object of wrong check
							useCards.Add(m_PTest[tag]);

							VocabularyData.StatItem wrongTagChild = new VocabularyData.StatItem();
							
							correctIsUsed = false;
							// Unticking fires chkAnswer_CheckedChanged and raises the counter by
							// one, so Check stays disabled until another box is ticked in its
							// place.
							cb.Checked = false;
							cb.Visible = false;

					
							if(!isDirect)
							{
								m_Stat.Add(curLang, m_PTest[lblPrevTag]).Add(new VocabularyData.StatItem("Testing", true, "Penalty", m_Penalty));
								currentScore = m_Stat[curLang, m_PTest[lblPrevTag]].Sum("Testing", "Bonus")- m_Stat[curLang, m_PTest[lblPrevTag]].Sum("Testing", "Penalty");
						
								m_Stat.Add(curLang, true, cb.Text).Add(new VocabularyData.StatItem("Testing", true, "Penalty", m_Penalty));
						
								tFo = cFont;
							}
							else
							{
								m_Stat.Add(curLang, m_PTest[lblPrevTag]).Add(new VocabularyData.StatItem("Testing", true, "Penalty", m_Penalty));
								currentScore = m_Stat[curLang, m_PTest[lblPrevTag]].Sum("Testing", "Bonus")- m_Stat[curLang, m_PTest[lblPrevTag]].Sum("Testing", "Penalty");
						
								m_Stat.Add(curLang, false, cb.Text).Add(new VocabularyData.StatItem("Testing", true, "Penalty", m_Penalty));
						
								tFo = tFont;
							}
					
							wrongTagChild.Action = "Wrong Answer";
							wrongTagChild.Values.Add("Answer", cb.Text);
							wrongTagChild.Values.Add("Card", m_PTest[tag].Word);


							stLog.WrongAnswers+=1;
								
							stLog.AddTextLog("\tWrong Answer: ");
							stLog.AddTextLog(cb.Text, tFo, Color.Red);
							stLog.AddTextLog(" - ");	
								
							if(isDirect != m_PTest[tag].IsDirect)
							{
								if(m_DoublePenalty)
								{
									m_Stat.Add(curLang, m_PTest[tag]).Add(new VocabularyData.StatItem("Testing", true, "Penalty", m_Penalty));
									int scores = m_Stat[curLang, m_PTest[tag]].Sum("Testing", "Bonus")- m_Stat[curLang, m_PTest[tag]].Sum("Testing", "Penalty");
								}

								foreach(Translation t in m_PTest[tag].Translations)
								{
									if(m_DoublePenalty)
									{
										m_Stat.Add(curLang, isDirect, t.Text).Add(new VocabularyData.StatItem("Testing", true, "Penalty", m_Penalty));
									}

									if(transText.Length > 0)
									{
										transText += ", " + t.Text;
									}
									else
									{
										transText = t.Text;
									}
								}

								stLog.AddTextLog(transText, lblWord.Font);

								if(m_Config.GetSettingValue(this.m_Addin, "ShowTranslationForWrongAnswer", "Yes") == "Yes")
								{
									Label anLabel = new Label();
									anLabel.Font = lblWord.Font;
									anLabel.Height = cb.Height;
									anLabel.TextAlign = ContentAlignment.MiddleLeft;
									anLabel.Text = transText;
									anLabel.Anchor= AnchorStyles.Left|AnchorStyles.Right|AnchorStyles.Top;
									// The hint goes just past the widest answer row measured when
									// the question was built.
									anLabel.Location = new Point(m_MaxAnswerWidth + 8 , cb.Top);
									pnlVariants.Controls.Add(anLabel);
								}
							}
							else
							{
								if(m_DoublePenalty)
								{
									m_Stat.Add(curLang, m_PTest[tag]).Add(new VocabularyData.StatItem("Testing", true, "Penalty", m_Penalty));
									int scores = m_Stat[curLang, m_PTest[tag]].Sum("Testing", "Bonus")- m_Stat[curLang, m_PTest[tag]].Sum("Testing", "Penalty");

									if(isDirect)
									{
										foreach(Translation t in m_PTest[tag].Translations)
										{
											m_Stat.Add(curLang, false, t.Text).Add(new VocabularyData.StatItem("Testing", true, "Penalty", m_Penalty));
										}
									}
									else
									{
										foreach(Translation t in m_PTest[tag].Translations)
										{
											m_Stat.Add(curLang, true, t.Text).Add(new VocabularyData.StatItem("Testing", true, "Penalty", m_Penalty));
										}
									}
								}

								stLog.AddTextLog(m_PTest[tag].Word, lblWord.Font);
								stLog.AddTextLog(" Points: " + currentScore.ToString());
								stLog.AddTextLog("\n");

								if(m_Config.GetSettingValue(this.m_Addin, "ShowTranslationForWrongAnswer", "Yes") == "Yes")
								{
									int tempLeft = pnlVariants.Width - 16;

									if(m_PTest[tag].Transcription.Length > 0)
									{
										Label anLabel = new Label();
										anLabel.Font = new Font(anLabel.Font.FontFamily,  trFont.Size, trFont.Style);
										anLabel.AutoSize = true;
										anLabel.Text = "]";
										tempLeft -= anLabel.Width;

										anLabel.Anchor= AnchorStyles.Right|AnchorStyles.Top;
										anLabel.Location = new Point(tempLeft , cb.Top + (cb.Height - anLabel.Height)/2);
										pnlVariants.Controls.Add(anLabel);

										anLabel = new Label();
										anLabel.Font = trFont;
										anLabel.AutoSize = true;
										anLabel.Text = m_PTest[tag].Transcription;
										tempLeft -= anLabel.Width;

										anLabel.Anchor= AnchorStyles.Right|AnchorStyles.Top;
										anLabel.Location = new Point(tempLeft , cb.Top + (cb.Height - anLabel.Height)/2);
										pnlVariants.Controls.Add(anLabel);

										anLabel = new Label();
										anLabel.Font = new Font(anLabel.Font.FontFamily,  trFont.Size, trFont.Style);
										anLabel.AutoSize = true;
										anLabel.Text = "[";
										tempLeft -= anLabel.Width;

										anLabel.Anchor= AnchorStyles.Right|AnchorStyles.Top;
										anLabel.Location = new Point(tempLeft , cb.Top + (cb.Height - anLabel.Height)/2);
										pnlVariants.Controls.Add(anLabel);
									}

									Label anLabel2 = new Label();
									anLabel2.Font = lblWord.Font;
									anLabel2.AutoSize = true;
									anLabel2.Text = m_PTest[tag].Word;
									tempLeft -= anLabel2.Width;

									anLabel2.Anchor= AnchorStyles.Right|AnchorStyles.Top;
									anLabel2.Location = new Point(tempLeft , cb.Top + (cb.Height - anLabel2.Height)/2);
									pnlVariants.Controls.Add(anLabel2);

									cb.Width = tempLeft - 16;
								}
							}
							Label anWLabel = new Label();
							anWLabel.TextAlign = ContentAlignment.MiddleLeft;
							anWLabel.Size = cb.Size;
							anWLabel.Anchor = cb.Anchor;
							anWLabel.Text = cb.Text;
							anWLabel.Location = new Point(cb.Left, cb.Top);
							anWLabel.Font = new Font(cb.Font, FontStyle.Strikeout);
							anWLabel.ForeColor = Color.Red;
							pnlVariants.Controls.Add(anWLabel);

							this.m_StItemChild.ChildStatItems.Add(wrongTagChild);
						}
					}
					pnlVariants.ResumeLayout();
				
					// correctIsUsed stays true only when every ticked box belongs to the asked
					// card; since Check is enabled only with the counter at 0, that means every
					// translation was found.
					if(correctIsUsed)
					{
						VocabularyData.StatItem rightChild = new VocabularyData.StatItem();
						
						if(!isDirect)
						{
							m_Stat.Add(curLang, m_PTest[lblPrevTag]).Add(new VocabularyData.StatItem("Testing", true, "Bonus", m_Bonus));
							currentScore = m_Stat[curLang, m_PTest[lblPrevTag]].Sum("Testing", "Bonus")- m_Stat[curLang, m_PTest[lblPrevTag]].Sum("Testing", "Penalty");
						
							foreach(Translation t in m_PTest[lblPrevTag].Translations)
							{
								m_Stat.Add(curLang, true, t.Text).Add(new VocabularyData.StatItem("Testing", true, "Bonus", m_Bonus));
	
								if(transText.Length > 0)
								{
									transText += ", " + t.Text;
								}
								else
								{
									transText = t.Text;
								}
							}
							
							tFo = cFont;
						}
						else
						{
							m_Stat.Add(curLang, m_PTest[lblPrevTag]).Add(new VocabularyData.StatItem("Testing", true, "Bonus", m_Bonus));
							currentScore = m_Stat[curLang, m_PTest[lblPrevTag]].Sum("Testing", "Bonus")- m_Stat[curLang, m_PTest[lblPrevTag]].Sum("Testing", "Penalty");
						
							foreach(Translation t in m_PTest[lblPrevTag].Translations)
							{
								m_Stat.Add(curLang, false, t.Text).Add(new VocabularyData.StatItem("Testing", true, "Bonus", m_Bonus));

								if(transText.Length > 0)
								{
									transText += ", " + t.Text;
								}
								else
								{
									transText = t.Text;
								}
							}
							
							tFo = tFont;
						}

						rightChild.Action = "Right Answer";
						rightChild.Values.Add("Answer", transText);

						stLog.ProcessedVariants+=1;
						stLog.CurrentVariant+=1;
						stLog.RightAnswers+=1;

						stLog.AddTextLog("\tRight Answer: ");
						stLog.AddTextLog(transText, tFo, Color.Green);
						stLog.AddTextLog("  Points: " + currentScore.ToString());

						if(currentScore >= m_PassPoints)
						{
							foreach(Translation t in m_PTest[lblPrevTag].Translations)
							{
								int ind = curLang.Portion.GetCard(t.Text, !m_PTest[lblPrevTag].IsDirect, true);
								if(ind >= 0)
									curLang.Portion.RemoveAt(ind);
							}

							if(curLang.Portion.GetCard(m_PTest[lblPrevTag]) >= 0)
								curLang.Portion.Remove(m_PTest[lblPrevTag]);

							stLog.MemorizedVariants+=1;
							
							stLog.AddTextLog("   ");
							stLog.AddTextLog("Memorized", FontStyle.Underline);
						}
						stLog.AddTextLog("\n");
								
						m_StItemChild.ChildStatItems.Add(rightChild);
					}
					else
					{
						// A failed check only shows the asked card's new score, and the question
						// stays open for another try.
						lblFScores.Text = currentScore.ToString();
						lblFScores.ForeColor = Color.Black;
								
						if(currentScore > 0)
							lblFScores.ForeColor = Color.Green;
						else if(currentScore < 0)
							lblFScores.ForeColor = Color.Red;
					}
					
					checkedBoxes.Clear();
					break;
					#endregion TestingMode = OneOfTranslations
				}
			}
			#endregion
			if(correctIsUsed)
				{
					GetTestVariants();
				}
			else if(m_TestingMode == "AllTranslations")
			{
				bool foundNext = false;
				
				// The search starts just after the hidden radio button; if no visible one follows,
				// it runs backwards from the control before it.
				alreadySearchNext++;		// для того, чтобы начинать с ответа след.указанного правильным

				// поиск следующего ответа по строке
				for(int i = alreadySearchNext; i < pnlVariants.Controls.Count; i++)
				{
					Control ctr = pnlVariants.Controls[i];
					if(ctr is RadioButton && ctr.Visible == true)
					{
						ctr.TabStop = true;
						(ctr as RadioButton).Checked = true;

						if(focusIsUsed)
						{
							ctr.Focus();
						}
						foundNext = true;

						break;
					}
				}
				// поиск следующего ответа по строке от начала
				if(!foundNext)
				{
					// After the increment above, subtracting 2 lands on the control just before
					// the hidden one.
					alreadySearchNext -= 2;

					for(int i = alreadySearchNext; i >= 0; i--)
					{
						Control ctr = pnlVariants.Controls[i];
						if(ctr is RadioButton && ctr.Visible == true)
						{
							ctr.TabStop = true;
							(ctr as RadioButton).Checked = true;

							if(focusIsUsed)
							{
								ctr.Focus();
							}
							foundNext = true;

							break;
						}
					}
				}
			}
			
			// Обновить информацию о карточках
			this.m_Inst.RaiseMessage(new AddinMessage("UpdateCardsInfo", useCards));
		}

		/// <summary>
		/// Marks the asked card as learned: a bonus equal to the passing score goes to it and its
		/// translations, the translation cards leave the portion, and the card itself is removed.
		/// It counts as processed and memorized, and the next question is built before the host is
		/// told which card changed.
		/// </summary>
		private void btnMemorize_Click(object sender, EventArgs e)
		{			
			Card aCard = m_PTest[(int)lblWord.Tag];
			VocabularyData.Language curLang = m_Inst.ActiveLanguage;

			if(!aCard.IsDirect)
			{
				m_Stat.Add(curLang, aCard).Add(new VocabularyData.StatItem("Testing", true, "Bonus", m_PassPoints));
				
				foreach(Translation t in aCard.Translations)
				{
					m_Stat.Add(curLang, true, t.Text).Add(new VocabularyData.StatItem("Testing", true, "Bonus", m_PassPoints));
				
					// For an inverse card the translations are direct cards, hence true; the
					// direct branch below searches with false.
					int ind = curLang.Portion.GetCard(t.Text, true, true);
					if(ind >= 0)
						curLang.Portion.RemoveAt(ind);
				}
			}
			else
			{
				m_Stat.Add(curLang, aCard).Add(new VocabularyData.StatItem("Testing", true, "Bonus", m_PassPoints));

				foreach(Translation t in aCard.Translations)
				{
					m_Stat.Add(curLang, false, t.Text).Add(new VocabularyData.StatItem("Testing", true, "Bonus", m_PassPoints));

					int ind = curLang.Portion.GetCard(t.Text, false, true);
					if(ind >= 0)
						curLang.Portion.RemoveAt(ind);
				}
			}

			
			curLang.Portion.Remove(aCard);
			
			stLog.MemorizedVariants+=1;
			stLog.ProcessedVariants+=1;
			stLog.CurrentVariant+=1;

			stLog.AddTextLog("\t");
			stLog.AddTextLog("Memorized", FontStyle.Underline);
			stLog.AddTextLog("\n");

			m_StItemChild.ChildStatItems.Add(new VocabularyData.StatItem("Memorized"));

			this.GetTestVariants();
			
			VocabularyData.Cards checkedCards = new VocabularyData.Cards(false);
			checkedCards.Add(aCard);

			this.m_Inst.RaiseMessage(new AddinMessage("UpdateCardsInfo", checkedCards));
		}

		private void btnPractice_Click(object sender, EventArgs e)
		{
			PreparePractice();
		}

		/// <summary>
		/// Replaces the answer area with a read-only rich text box. Each SelectionFont assignment
		/// applies to the text that the following SelectedText inserts, so the message is bold at
		/// 14, the heading underlined at 12 and the counters in the box's own font.
		/// </summary>
		private void ShowPracticeSummary(string message, bool ShowSummary)
		{
			pnlVariants.Controls.Clear();

			RichTextBox srcRichText = new RichTextBox();
			srcRichText.BackColor = SystemColors.Control;
			srcRichText.BorderStyle = System.Windows.Forms.BorderStyle.None;
			srcRichText.Cursor = System.Windows.Forms.Cursors.Default;
			srcRichText.Dock = System.Windows.Forms.DockStyle.Fill;
			srcRichText.Location = new System.Drawing.Point(8, 0);
			srcRichText.ReadOnly = true;
			srcRichText.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
			srcRichText.Size = new System.Drawing.Size(594, 32);
			srcRichText.TabIndex = 0;
			srcRichText.TabStop = false;
			srcRichText.Text = "";

			srcRichText.SelectionFont = new Font(srcRichText.Font.FontFamily, 14, FontStyle.Bold);
			srcRichText.SelectedText = message;
			pnlVariants.Controls.Add(srcRichText);

			if(ShowSummary)
			{
				srcRichText.SelectionFont = (srcRichText.Font.Clone() as Font);

				srcRichText.SelectedText = "\n\t";
				srcRichText.SelectionFont = new Font(srcRichText.Font.FontFamily, 12, FontStyle.Underline);
				srcRichText.SelectedText = "Practice Summary:";
				
				srcRichText.SelectionFont = (srcRichText.Font.Clone() as Font);
				srcRichText.SelectedText = "\n\t\t";
				srcRichText.SelectedText = "Cards Processed: " + stLog.ProcessedVariants.ToString();
				srcRichText.SelectedText = "\n\t\t";
				// With CurrentVariant at 9 and 6 cards processed, 9 - 1 - 6 gives 2 skipped.
				srcRichText.SelectedText = "Cards Skipped: " + Convert.ToString(stLog.CurrentVariant - 1 - stLog.ProcessedVariants);
				srcRichText.SelectedText = "\n\t\t";
				srcRichText.SelectedText = "Right Answers: " + stLog.RightAnswers.ToString();
				srcRichText.SelectedText = "\n\t\t";
				srcRichText.SelectedText = "Wrong Answers: " + stLog.WrongAnswers.ToString();
				srcRichText.SelectedText = "\n\t\t";
				srcRichText.SelectedText = "Memorized Cards: " + stLog.MemorizedVariants.ToString();
				srcRichText.SelectedText = "\n\t\t";
			}
		}

		/// <summary>
		/// Unlike closing, this saves the form state directly and keeps the form alive by hiding
		/// it.
		/// </summary>
		private void btnFinish_Click(object sender, EventArgs e)
		{
			m_Inst.SaveControlState(m_Addin, this);
			this.WindowState = FormWindowState.Minimized;
			this.Hide();
		}

		#endregion event

		/// <summary>
		/// lblFTranses counts the translations still to tick: with 2 translations, ticking one
		/// leaves 1 (green, Check off), ticking the second gives 0 (Check on), and a third gives -1
		/// (red, Check off). Unticking a box adds one back.
		/// </summary>
		private void chkAnswer_CheckedChanged(object sender, EventArgs e)
		{
			int selections = Convert.ToInt32(this.lblFTranses.Text);
			if((sender as CheckBox).Checked)
				this.lblFTranses.Text = Convert.ToString(selections = selections - 1);
			else
				this.lblFTranses.Text = Convert.ToString(selections = selections + 1);
				
			if(selections == 0)
			{
				this.lblFTranses.ForeColor = Color.FromKnownColor(KnownColor.ControlText);
				this.btnCheck.Enabled = true;
			}
			else if(selections > 0)
			{
				this.lblFTranses.ForeColor = Color.Green;
				this.btnCheck.Enabled = false;
			}
			else if(selections < 0)
			{
				this.lblFTranses.ForeColor = Color.Red;
				this.btnCheck.Enabled = false;
			}
		}
	}
}
