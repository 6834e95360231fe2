/*
 * Runs a spelling drill on the active language's vocabulary cards in one of two modes, Puzzle and
 * Hangman. The constructor takes configuration and statistics from the host and calls
 * PreparePractice. PreparePractice reads the settings, picks or builds the card portion, logs the
 * start of the practice and calls GetTestVariants. GetTestVariants picks a card, then
 * InitializeLesson lays out letter buttons and ShowTips lays out hint labels. Letter clicks go
 * through btnLetter_Click, which calls HangmanSelectLetter in Hangman mode. Check, Memorize and
 * Skip write bonus or penalty items to the statistics, update the portion and the stLog counters,
 * and call GetTestVariants for the next card. These methods share m_CardTest, m_Letters,
 * m_StItemChild and the three fonts.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Windows.Forms;

using RennoTra.AddinInterface;
using RennoTra.VocabularyData;
#endregion

namespace RennoTra.Puzzle
{
	/// <summary>
	/// 
	/// </summary>
	public class frmPuzzle : RennoTra.Controls.FormBase
	{
		#region Constants
		private const int DIRECTION_DIRECT = 0;
		private const int DIRECTION_INVERSE = 1;
		private const int DIRECTION_BOTH = 2;
		#endregion

		#region Containers
		/// <summary>
		/// Holds the 16x16 image returned for GET_SMALL_ICON, while imgListMidl holds the 24x24
		/// image returned for GET_MIDL_ICON.
		/// </summary>
		private System.Windows.Forms.ImageList imgListSmall;
		private System.Windows.Forms.ImageList imgListMidl;
		private System.ComponentModel.IContainer components;
		#endregion

		#region Fields
		/// <summary>
		/// True while the form is hosted inside another form. It hides the Close button and label,
		/// enables the Statistics Log command item and lets OnVisibleChanged adjust the parent's
		/// minimum size. PreProcessMessage can flip it later.
		/// </summary>
		bool isEmbeded;
		AddinInterface.Configuration m_Config;
		Statistics m_Stat;
		/// <summary>
		/// The card being asked now. It stays null when GetTestingVariants returns no card, and in
		/// that case the four answer buttons are disabled.
		/// </summary>
		Card m_CardTest;
		/// <summary>
		/// Points added to the card's "Testing" statistics on a right answer (m_Bonus) or a wrong
		/// answer or letter (m_Penalty). Their values depend on the testing mode.
		/// </summary>
		int m_Bonus;
		int m_Penalty;
		int m_NAttempts;
		/// <summary>
		/// Either "Puzzle" or "Hangman". Any other value leaves the bonus and penalty unchanged,
		/// and InitializeLesson then builds no letter buttons.
		/// </summary>
		string m_TestingMode;
		/// <summary>
		/// m_StItem is the practice-level item stored in m_Stat.Stats. m_StItemChild is the "Show
		/// Card" item for the current card, and answer, skip and memorize items are appended under
		/// it.
		/// </summary>
		StatItem m_StItem, m_StItemChild;
		/// <summary>
		/// Card points (bonuses minus penalties) at or above this value count as memorized. The
		/// Memorize button also adds this value as a single bonus.
		/// </summary>
		int m_PassPoints;
		AddinInterface.IAddin m_Addin;
		AddinInterface.IAddinCommunicate m_Inst;
		/// <summary>
		/// cFont is used for a card's word and tFont for its translations. Both start as the
		/// vocabulary fonts and can be replaced by add-in font settings in PreparePractice.
		/// </summary>
		Font cFont, tFont, trFont;
		/// <summary>
		/// m_Cards is the active language's full card set, used for the emptiness checks and for
		/// looking up a wrong answer. m_Portion is the subset being practised.
		/// </summary>
		VocabularyData.Cards m_Cards;
		VocabularyData.Cards m_Portion;
		#endregion

		#region Constructors and Destructor
		/// <summary>
		/// 
		/// </summary>
		public frmPuzzle(bool toEmbed)
		{
			//
			// Required for Windows Form Designer support
			//
			isEmbeded = toEmbed;
			// Controls must exist before InitializeCommandbar and PreparePractice touch stLog,
			// splt and the buttons.
			InitializeComponent();
			m_Addin = AddinManager.AddinInstance;
			m_Inst = AddinManager.MainInstance;
			
			// m_Config has to be set before InitializeCommandbar, which reads the ShowStatistics
			// setting from it.
			m_Config = m_Inst.Config;
			m_Stat = m_Inst.LogStatistics;
			
			InitializeCommandbar();
			if (isEmbeded)
			{
				btnFinish.Visible = false;
				lblFinish.Visible = false;
			}

			// Only a standalone form restores its own saved state, but the log control's state is
			// restored in both cases.
			if (!isEmbeded)
				m_Inst.LoadControlState(m_Addin, this);

			m_Inst.LoadControlState(m_Addin, stLog);

			// Starts a practice at once, so the form opens with a card or with a message
			// explaining why there is none.
			PreparePractice();
		}
		#endregion

		#region Methods

		#region InitializeCommandbar Method
		/// <summary>
		/// Only an embedded form gets the Statistics Log toggle, so StatLogChk stays null until
		/// the form is first embedded. OnVisibleChanged returns before touching it when not embedded.
		/// </summary>
		private void InitializeCommandbar()
		{
			if (!isEmbeded)
				return;

			StatLogChk = new Controls.CommandBarItem("Statistics Log");
			StatLogChk.Visible = false;
			StatLogChk.Click += new System.EventHandler(StatLogChk_Click);

			// Any value other than "Yes" hides the log and the splitter. A missing setting
			// defaults to shown.
			if (m_Config.GetSettingValue(m_Addin, "ShowStatistics", "Yes") == "Yes")
			{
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

			AddinControl c = new AddinControl(AddinControlPlace.MenuView, AddinControlStyle.Checkbox, StatLogChk);

			// The control is added to the add-in's list and fetched back through the returned
			// index, then the host inserts it at position 1.
			m_Inst.InsertControl(1, m_Addin.Controls[m_Addin.Controls.Add(c)]);
		}

		/// <summary>
		/// Toggles the log and the splitter together and keeps Checked in step with their
		/// visibility. OnVisibleChanged writes the choice back to the ShowStatistics setting.
		/// </summary>
		private void StatLogChk_Click(object sender, System.EventArgs e)
		{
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

		#endregion InitializeCommandbar Method

		/// <summary>
		/// Closing only minimizes and hides the form. A standalone form also cancels the close, so
		/// the same instance can be shown again, while an embedded form lets the close go ahead.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);
			WindowState = FormWindowState.Minimized;
			this.Hide();
			if (!isEmbeded)
				e.Cancel = true;
		}

		#region IAddinAction Members

		/// <summary>
		/// Handles host messages by ID and returns the same message object. Icon requests fill
		/// ObjectRef, and unknown IDs pass through untouched.
		/// </summary>
		public AddinInterface.AddinMessage PreProcessMessage(AddinInterface.AddinMessage aMessage)
		{
			switch (aMessage.ID)
			{
				case "LOG_CLEAR":
					stLog.ClearLog();
					break;
				case "GET_ICON":
					aMessage.ObjectRef = this.Icon;
					break;
				case "GET_SMALL_ICON":
					aMessage.ObjectRef = imgListSmall.Images[0];
					break;
				case "GET_MIDL_ICON":
					aMessage.ObjectRef = imgListMidl.Images[0];
					break;
				// Restarts the practice so the cards, portion and fonts come from the newly active
				// language.
				case "LANGUAGE_CHANGED":
					this.PreparePractice();
					break;
				case "SHOW_AS_SINGLE_FORM":
					btnFinish.Visible = true;
					lblFinish.Visible = true;
					isEmbeded = false;
					break;
				case "SHOW_AS_EMBEDED_FORM":
					btnFinish.Visible = false;
					lblFinish.Visible = false;
					isEmbeded = true;
					// The first switch to embedded mode creates the Statistics Log item. Later
					// switches reuse it, so it is never added to the host twice.
					if (StatLogChk == null) InitializeCommandbar();
					break;

			}
			return aMessage;
		}


		/// <summary>
		/// Saves the form and log layout when the form is hidden and restores it when shown. While
		/// embedded, it also persists the log toggle and sizes the parent form around this one.
		/// </summary>
		protected override void OnVisibleChanged(System.EventArgs e)
		{
			base.OnVisibleChanged (e);
			if (!this.Visible)
			{
				// A zero width or height is not saved, so the stored size is not replaced by an
				// empty one.
				if ( Width != 0 && Height != 0 )
					m_Inst.SaveControlState( m_Addin, this );
				m_Inst.SaveControlState( m_Addin, stLog );
			}
			else
			{
				m_Inst.LoadControlState( m_Addin, this );
			}
			
			// StatLogChk exists only after InitializeCommandbar ran in embedded mode, so the code
			// below must stay behind this check.
			if(!isEmbeded)
				return;

			if (StatLogChk.Checked)
				m_Config.SetSettingValue(m_Addin, "ShowStatistics", "Yes");
			else
				m_Config.SetSettingValue(m_Addin, "ShowStatistics", "No");

			if (Visible)
				StatLogChk.Visible = true;
			else
				StatLogChk.Visible = false;

			// Adds up the heights of the parent's other visible controls, telling this form apart
			// by hash code. For example, a 640x400 minimum with other controls of 30 and 20 pixels
			// gives the parent a minimum of 640x450. Hiding the form resets the parent's minimum
			// to 0x0.
			int sizeOtherControls = 0;
			foreach (Control ctrl in this.ParentForm.Controls)
				if (ctrl.Visible && ctrl.GetHashCode() != this.GetHashCode())
					sizeOtherControls += ctrl.Height;

			if (Visible)
				this.ParentForm.MinimumSize = new Size(this.MinimumSize.Width, this.MinimumSize.Height + sizeOtherControls);
			else
				this.ParentForm.MinimumSize = new Size(0, 0);
		
		}
		#endregion

		#region Preparing the Practice

		/// <summary>
		/// 
		/// </summary>
		private void PreparePractice()
		{
			// A null active language leaves m_Cards null, and the practice then stops with a
			// message and all answer buttons disabled.
			if (m_Inst.ActiveLanguage != null)
				m_Cards = m_Inst.ActiveLanguage.Cards;
			else
				m_Cards = null;

			if (m_Cards == null)
			{
				ResetControls();
				ShowPracticeSummary("There are no Cards for testing.", false);
				btnCheck.Enabled = false;
				btnShowAnswer.Enabled = false;
				btnSkip.Enabled = false;
				btnMemorize.Enabled = false;
				return;
			}

			// PortionCards and PassingPoints are read as global settings, while the rest are
			// scoped to this add-in. Int32.Parse throws on a non-numeric value.
			int PortionCards = Int32.Parse(m_Config.GetSettingValue("PortionCards", "30"));
			m_PassPoints = Int32.Parse(m_Config.GetSettingValue("PassingPoints", "18"));
			m_NAttempts = Int32.Parse(m_Config.GetSettingValue(m_Addin, "NumberOfAttempts", "5"));
			m_TestingMode = m_Config.GetSettingValue(m_Addin, "TestingMode", "Puzzle");
			// Defaults are 6 bonus and 4 penalty in Puzzle, 10 and 2 in Hangman. Hangman relabels
			// Check as Next because that button is enabled only once the word is complete.
			switch (m_TestingMode)
			{
				case "Puzzle":
					m_Bonus = Int32.Parse(m_Config.GetSettingValue(m_Addin, "BonusPuzzle", "6"));
					m_Penalty = Int32.Parse(m_Config.GetSettingValue(m_Addin, "PenaltyPuzzle", "4"));
					btnCheck.Text = "&Check";
					break;
				case "Hangman":
					m_Bonus = Int32.Parse(m_Config.GetSettingValue(m_Addin, "BonusHangman", "10"));
					m_Penalty = Int32.Parse(m_Config.GetSettingValue(m_Addin, "PenaltyHangman", "2"));
					btnCheck.Text = "&Next";
					break;
			}
			

			// Counters restart for each practice, with CurrentVariant at 1 and PlannedVariants
			// from TestingCards (default 15). GetTestVariants ends the practice when
			// RemainingVariants drops to zero or below.
			stLog.ClearStatistics();
			stLog.CurrentVariant = 1;
			stLog.PlannedVariants = Int32.Parse(m_Config.GetSettingValue(m_Addin, "TestingCards", "15"));
			

			// enable custom fonts and setting from Configuration
			cFont = m_Inst.ActiveLanguage.Font;
			tFont = m_Inst.ActiveVocabulary.NativeLanguage.Font;
			trFont = m_Inst.ActiveVocabulary.FontTranscription;
			// Custom fonts apply only when UseVocabularyFonts is "No". Each font takes family,
			// size and style from settings, falling back to the current font's values. The size is
			// parsed with en-US rules after commas become dots, so "12,5" reads as 12.5. If
			// building a font fails, the empty catch keeps the vocabulary font.
			if (m_Config.GetSettingValue(m_Addin, "UseVocabularyFonts", "Yes") == "No")
			{
				try
				{
					cFont = new Font(
						m_Config.GetSettingValue(m_Addin, "CardsFontFamily", cFont.Name),
						float.Parse(
						m_Config.GetSettingValue(m_Addin, "CardsFontSize", cFont.Size.ToString( new CultureInfo("en-US")).Replace(',', '.')).Replace(',', '.'),
						new CultureInfo("en-US")),
						(FontStyle)Convert.ToInt32(m_Config.GetSettingValue(m_Addin, "CardsFontStyle", ((int)cFont.Style).ToString()))
						);
				}
				catch{}

				try
				{
					tFont = new Font(
						m_Config.GetSettingValue(m_Addin, "TranslationsFontFamily", tFont.Name),
						float.Parse(
						m_Config.GetSettingValue(m_Addin, "TranslationsFontSize", tFont.Size.ToString(new CultureInfo("en-US"))).Replace(',', '.'),
						new CultureInfo("en-US")),
						(FontStyle)Convert.ToInt32(m_Config.GetSettingValue(m_Addin, "TranslationsFontStyle", ((int)tFont.Style).ToString()))
						);
				}
				catch{}

				try
				{
					trFont = new Font(
						m_Config.GetSettingValue(m_Addin, "TranscriptionsFontFamily", trFont.Name),
						float.Parse(
						m_Config.GetSettingValue(m_Addin, "TranscriptionsFontSize", trFont.Size.ToString(new CultureInfo("en-US"))).Replace(',', '.'),
						new CultureInfo("en-US")),
						(FontStyle)Convert.ToInt32(m_Config.GetSettingValue(m_Addin, "TranscriptionsFontStyle", ((int)trFont.Style).ToString()))
						);
				}
				catch { }

			}

			// Manual mode takes the existing portion. AutomaticAddNewCard first calls
			// RestorePortion. AutomaticPortionCreate builds a new portion only when the current
			// one is empty. With proportioning off, a fresh portion of PlannedVariants cards is
			// made. Any other PortionCreating value leaves m_Portion as it was.
			if (m_Config.GetSettingValue("EnableProportioning", "Yes") == "Yes")
			{
				switch (m_Config.GetSettingValue("PortionCreating", "AutomaticPortionCreate"))
				{
					case "ManualPortionCreate":
						m_Portion = m_Inst.ActiveLanguage.Portion;
						break;
					case "AutomaticAddNewCard":
						m_Inst.ActiveLanguage.RestorePortion(m_Stat, PortionCards, m_PassPoints);
						m_Portion = m_Inst.ActiveLanguage.Portion;
						break;
					case "AutomaticPortionCreate":
						if (m_Inst.ActiveLanguage.Portion.GetCards(true).Count == 0)
						{
							m_Inst.ActiveLanguage.Portion = m_Inst.ActiveLanguage.CreatePortion(m_Stat, PortionCards, m_PassPoints);
						}
						m_Portion = m_Inst.ActiveLanguage.Portion;
						break;
				}
			}
			else
			{
				m_Portion = m_Inst.ActiveLanguage.CreatePortion(m_Stat, stLog.PlannedVariants, m_PassPoints);
			}

			// In the automatic modes an empty portion means nothing is left to learn. In manual
			// mode the code falls through, and GetTestVariants then shows its portion-finished
			// message.
			if (m_Portion.GetCards(true).Count == 0 && m_Config.GetSettingValue("PortionCreating", "AutomaticPortionCreate") != "ManualPortionCreate")
			{
				ShowPracticeSummary("You have memorized all Cards for " + m_Inst.ActiveLanguage.Name + " language in this Vocabulary!", false);
				btnCheck.Enabled = false;
				btnShowAnswer.Enabled = false;
				btnSkip.Enabled = false;
				btnMemorize.Enabled = false;
				return;
			}

			// Each setting is stored in the practice item and echoed to the text log in the same
			// order.
			m_StItem = new StatItem("Begin practice: " + m_TestingMode);
			
			#region Practice Settings
			stLog.AddTextLog(m_StItem.Action+"\n", FontStyle.Bold );

			m_StItem.Values.Add("Date", DateTime.Now);
			stLog.TextLogReset();
			stLog.AddTextLog("\tDate: " + m_StItem.Values["Date"].ToString() + "  ");
			m_StItem.Values.Add("Number of Questions", stLog.PlannedVariants);
			stLog.AddTextLog("Number of Questions: " + m_StItem.Values["Number of Questions"].ToString() + "  ");
			m_StItem.Values.Add("Test Direction", "Direct");
			stLog.AddTextLog("Test Direction: " + m_StItem.Values["Test Direction"].ToString() + "\n");
			m_StItem.Values.Add("Passed Points", m_PassPoints);
			stLog.AddTextLog("\tPassed Points: " + m_StItem.Values["Passed Points"].ToString() + "  ");
			m_StItem.Values.Add("Bonus for Right Answer", m_Bonus );
			stLog.AddTextLog("Bonus for Right Answer: " + m_StItem.Values["Bonus for Right Answer"].ToString() + "  ");
			m_StItem.Values.Add("Penalty for Wrong Answer", m_Penalty);
			stLog.AddTextLog("Penalty for Wrong Answer: " + m_StItem.Values["Penalty for Wrong Answer"].ToString() + "\n");
			#endregion
		
			// ChildStatItems must exist before GetTestVariants appends the first "Show Card" item
			// to it.
			m_Stat.Stats.Add(m_StItem);
			m_StItem.ChildStatItems = new StatItems();

			GetTestVariants();
		}
		#endregion

		#region ResetControls Method
		/// <summary>
		/// 
		/// </summary>
		private void ResetControls()
		{
			// Clears the word, the answer pool, the tips and the wrong-answer area. m_Letters
			// becomes an empty array rather than null, because later code tests its Length.
			lblWord.Text = string.Empty;
			pnlWord.SuspendLayout();
			pnlWord.Controls.Clear();
			pnlWord.ResumeLayout();
			pnlAnswer.SuspendLayout();
			pnlAnswer.Controls.Clear();
			pnlAnswer.ResumeLayout();
			pnlTips.SuspendLayout();
			pnlTips.Controls.Clear();
			pnlTips.ResumeLayout();
			m_Letters = new Label[0];

			// Clearing rtxtAnswers.Controls also removes the red wrong-letter labels that
			// HangmanSelectLetter adds, so that row restarts for each card.
			rtxtAnswers.Clear();
			rtxtAnswers.Controls.Clear();
			lblFScores.Text = "0";
			lblFScores.ForeColor = Color.Black;
		}
		#endregion ResetControls Method

		#region GetTestVariants Method
		/// <summary>
		/// 
		/// </summary>
		private void GetTestVariants()
		{
			// The checks run in order: no cards, empty card set, empty portion, planned count
			// reached, no testing variant. Each ends the turn with a message and the four answer
			// buttons disabled.
			ResetControls();

			if (m_Cards == null)
			{
				ShowPracticeSummary("There are no Cards for testing.", false);
				btnCheck.Enabled = false;
				btnShowAnswer.Enabled = false;
				btnSkip.Enabled = false;
				btnMemorize.Enabled = false;
				return;
			}

			if (m_Cards.Count == 0)
			{
				ShowPracticeSummary("There are no Cards for testing.", false);
				btnCheck.Enabled = false;
				btnShowAnswer.Enabled = false;
				btnSkip.Enabled = false;
				btnMemorize.Enabled = false;
				return;
			}

			if (m_Portion.GetCards(true).Count == 0)
			{
				switch (m_Config.GetSettingValue("PortionCreating", "AutomaticPortionCreate"))
				{
					case "ManualPortionCreate":
						ShowPracticeSummary("You have memorized all Cards in this Portion. Create new Portion and try again!", true);
						break;
					case "AutomaticAddNewCard":
						ShowPracticeSummary("You have memorized all Cards in this Portion. Begin new Pracice for creating new Portion!", true);
						// In the automatic modes m_Portion is re-read from the language, whose
						// Portion the answer handlers edit in place.
						m_Portion = m_Inst.ActiveLanguage.Portion;
						break;
					case "AutomaticPortionCreate":
						ShowPracticeSummary("You have memorized all Cards in this Portion. Begin new Pracice for creating new Portion!", true);
						m_Portion = m_Inst.ActiveLanguage.Portion;
						break;
				}
				btnCheck.Enabled = false;
				btnShowAnswer.Enabled = false;
				btnSkip.Enabled = false;
				btnMemorize.Enabled = false;
				return;
			}


			if (stLog.RemainingVariants <= 0)
			{
				ShowPracticeSummary("You have finished Practice Successfully!", true);
				btnCheck.Enabled = false;
				btnShowAnswer.Enabled = false;
				btnSkip.Enabled = false;
				btnMemorize.Enabled = false;
				return;
			}
			// Asks the language for one testing variant and uses the first card returned, if any.
			Cards CardList = m_Inst.ActiveLanguage.GetTestingVariants( true, 1 );
			if (CardList.Count > 0)
				m_CardTest = CardList[0];
			else
				m_CardTest = null;

			if (m_CardTest == null)
			{
				ShowPracticeSummary("There are no Cards for testing.", false);
				btnCheck.Enabled = false;
				btnShowAnswer.Enabled = false;
				btnSkip.Enabled = false;
				btnMemorize.Enabled = false;
				return;
			}

			btnCheck.Enabled = true;
			btnShowAnswer.Enabled = true;
			btnSkip.Enabled = true;
			btnMemorize.Enabled = true;
			// Shows every translation joined with "; ", for example "cat; kitten". The user must
			// spell the card's Word from these.
			foreach (Translation t in m_CardTest.Translations)
			{
				if (lblWord.Text.Length > 0)
				{
					lblWord.Text += ("; " + t.Text);
				}
				else
				{
					lblWord.Text = t.Text;
				}
			}
			
			#region Calculation
			int CardFineIndex = 0;

			// предварительное определение сумарного индекса для данной карточки
			if (m_CardTest.IsDirect)
			{
				// A direct card shows translations, so it uses tFont. A reverse card uses cFont.
				lblWord.Font = tFont;
				if (m_Stat[m_Inst.ActiveLanguage, m_CardTest] != null)
				{
					// Card points are bonuses minus penalties, summed from the card's Testing
					// statistics, read under the active language, where the answers write them.
					// Example with the defaults: two right
					// Puzzle answers and one wrong give 6 + 6 - 4 = 8.
					CardFineIndex = m_Stat[m_Inst.ActiveLanguage, m_CardTest].Sum("Testing", "Bonus") - m_Stat[m_Inst.ActiveLanguage, m_CardTest].Sum("Testing", "Penalty");
				}
			}
			else
			{
				lblWord.Font = cFont;
				if (m_Stat[m_Inst.ActiveLanguage, m_CardTest] != null)
				{
					CardFineIndex = m_Stat[m_Inst.ActiveLanguage, m_CardTest].Sum("Testing", "Bonus") - m_Stat[m_Inst.ActiveLanguage, m_CardTest].Sum("Testing", "Penalty");
				}
			}

			// выведем предварительное File-вознаграждение
			lblFScores.Text = CardFineIndex.ToString();
			// Zero points stay black, negative points turn red and positive points turn green.
			lblFScores.ForeColor = Color.Black;
			if (CardFineIndex < 0)
				lblFScores.ForeColor = Color.Red;
			else if (CardFineIndex > 0)
				lblFScores.ForeColor = Color.Green;

			#endregion Calchulation
			
			// InitializeLesson must come first, because in Hangman ShowTips fills the word slots
			// it creates in pnlWord.
			InitializeLesson();
			ShowTips();

			#region Save this Card in Log
			// This item becomes m_StItemChild, and every later answer, skip or memorize for this
			// card is logged beneath it.
			StatItem stItemChild = new StatItem("Show Card");
			stItemChild.Values.Add("Card", lblWord.Text);

			stLog.TextLogReset();
			stLog.AddTextLog("Show Card:", System.Drawing.FontStyle.Underline );
			if (m_CardTest.IsDirect)
				stLog.AddTextLog(" " + lblWord.Text , tFont);
			else
				stLog.AddTextLog(" " + lblWord.Text , cFont);

			stLog.AddTextLog("\n", null);
			
			stItemChild.ChildStatItems = new StatItems();
			m_StItem.ChildStatItems.Add(stItemChild);
			m_StItemChild = stItemChild;
			#endregion
		}

		#endregion GetTestVariants Method

		#region InitializeLesson Method
		/// <summary>
		/// Builds the letter buttons, and in Hangman also the empty word slots. The cell size h is
		/// 25 unless the card font is taller; for example, a font height of 30 gives h = 32.
		/// </summary>
		private void InitializeLesson()
		{
			char[] chars = new char[0];
			int l = 0;
			int h = 25;
			int space = 2;
			if (cFont.GetHeight() > h)
				h = (int)cFont.GetHeight() + 2;
			this.pnlAnswer.SuspendLayout();
			switch (m_TestingMode)
			{
				case "Puzzle":
					// Puzzle offers the word's own letters, scrambled by swapping each position
					// with a random one.
					chars = m_CardTest.Word.ToCharArray();
					//Add random effect
					Random rnd = new Random(System.DateTime.Now.Millisecond);
					for (int i = 0; i < chars.Length; i++)
					{
						int r = rnd.Next(chars.Length);
						char t = chars[i];
						chars[i] = chars[r];
						chars[r] = t;
					}

					pnlWord.BackColor = Color.FromKnownColor(KnownColor.Window);
					pnlWord.BorderStyle = BorderStyle.Fixed3D;
					break;
				case "Hangman":
					// Hangman keeps Next disabled until HangmanSelectLetter has filled every slot.
					btnCheck.Enabled = false;
					// The Hangman alphabet is every distinct character of the words in the
					// portion, sorted. The answer pool therefore holds letters that are not in the
					// current word as well as the ones that are.
					VocabularyData.Cards CardList = m_Portion.GetCards(true);
					string strR = string.Empty;
					foreach (Card c in CardList)
					{
						for (int i = 0; i < c.Word.Length; i++)
						{
							if (strR.IndexOf(c.Word[i]) < 0)
								strR += c.Word[i].ToString();
						}
					}
					chars = strR.ToCharArray();
					Array.Sort(chars);

					pnlWord.BackColor = Color.FromKnownColor(KnownColor.Control);
					pnlWord.BorderStyle = BorderStyle.None;
					// Creates one empty label per letter of the word. HangmanSelectLetter and
					// ShowTips address these slots by index.
					for (int i = 0; i < m_CardTest.Word.Length; i++)
					{
						Label lbl = new Label();
						lbl.Font = cFont;
						lbl.TextAlign = ContentAlignment.MiddleCenter;
						lbl.BorderStyle = BorderStyle.Fixed3D;
						lbl.Location = new Point(l, 2);
						lbl.Size = new Size(h, h);
						l += lbl.Width + space;
						this.pnlWord.Controls.Add(lbl);
					}
					
					break;
			}

			// Buttons are laid out left to right from x = 8 with a 2-pixel gap. With h = 25 they
			// sit at 8, 35, 62 and so on.
			l = 8;
			// Fill Answer lines
			for (int i = 0; i < chars.Length; i++)
			{
				Button btn = new Button();
				btn.Font = cFont;
				btn.TabIndex = i;
				btn.FlatStyle = FlatStyle.Popup;
				btn.Text = chars[i].ToString();
				btn.Location = new Point(l, 4);
				btn.Size = new Size(h, h);
				l += btn.Width + space;
				btn.Click += new System.EventHandler(btnLetter_Click);
				this.pnlAnswer.Controls.Add(btn);
			}
			// Sizes the word row to the cells plus the delimiter and the line, and gives the group
			// room for two rows. With h = 25, a 4-pixel delimiter and a 3-pixel line the row is 40
			// and the group is 92.
			pnlWordContainer.Height = h + 8 + pnlDelim.Height + gbLine.Height;
			gbAnswer.Height = pnlWordContainer.Height * 2 + 12;
			
			if (pnlAnswer.Controls.Count > 0)
				pnlAnswer.Controls[0].Focus();
			this.pnlAnswer.ResumeLayout();
		}
		#endregion InitializeLesson Method

		#region btnLetter_Click Method
		/// <summary>
		/// In Puzzle mode a click moves the button between the pool (pnlAnswer) and the word being
		/// built (pnlWord). In Hangman mode it guesses that letter.
		/// </summary>
		private void btnLetter_Click(object sender, System.EventArgs e)
		{
			Control cr = (Control)sender;
			if (m_TestingMode == "Puzzle")
			{
				if (pnlAnswer.Controls.Contains(cr))
				{
					if (pnlWord.Controls.Count > 0)
					{
						// The button is appended after the last letter already in the word, so the
						// answer is built in click order.
						Control lb = pnlWord.Controls[pnlWord.Controls.Count - 1];
						cr.Location = new Point(lb.Location.X + lb.Width + 2, lb.Location.Y);
						cr.TabIndex = pnlWord.Controls.Count - 1;
					}
					else
					{
						cr.Location = new Point(2, 2);
						cr.TabIndex = 0;
					}
					this.pnlWord.Controls.Add(cr);
					// Packs the remaining pool buttons leftward from x = 8 and renumbers their tab
					// order. For example, with buttons at 8, 35 and 62, removing the middle one
					// moves the last one to 35.
					int l = 8;
					int t = 0;
					foreach (Control ctrl in this.pnlAnswer.Controls)
					{
						if (ctrl.Location.X > l)
						{
							ctrl.Location = new Point(l, ctrl.Location.Y);
						}
						l += (ctrl.Width + 2);
						ctrl.TabIndex = t++;
					}

					// When the pool is empty, focus moves to Check so that Enter submits the
					// finished word.
					if (pnlAnswer.Controls.Count > 0)
						pnlAnswer.Controls[0].Focus();
					else
						// замыкается
						btnCheck.Focus();
				}
				else
				{
					// Clicking a letter that is already in the word sends it back to the end of
					// the pool. The word's letters are then packed from x = 0.
					if (pnlAnswer.Controls.Count > 0)
					{
						Control lb = pnlAnswer.Controls[pnlAnswer.Controls.Count - 1];
						cr.Location = new Point(lb.Location.X + lb.Width + 2, lb.Location.Y);
						cr.TabIndex = pnlAnswer.Controls.Count - 1;
					}
					else
					{
						cr.Location = new Point(8, 4);
						cr.TabIndex = 0;
					}
					this.pnlAnswer.Controls.Add(cr);
					int l = 0;
					int t = 0;
					foreach (Control ctrl in this.pnlWord.Controls)
					{
						if (ctrl.Location.X > l)
						{
							ctrl.Location = new Point(l, ctrl.Location.Y);
						}
						l += (ctrl.Width + 2);
						ctrl.TabIndex = t++;
					}
					if (pnlWord.Controls.Count > 0)
						pnlWord.Controls[0].Focus();
					else
					{
						if (pnlAnswer.Controls.Count > 0)
							pnlAnswer.Controls[0].Focus();
					}
				}

				// если включены подсказки - проверяем слово в цикле с вырывнивнаием по ширине в сообветствии с меняющимся размером слова
				if (m_Letters.Length > 0)
				{
					// Each revealed tip letter turns red when the letter placed at the same
					// position differs. Hidden tips, which have empty text, and positions beyond
					// the current answer keep the normal color.
					for (int i = 0; i < m_Letters.Length; i++)
					{
						m_Letters[i].ForeColor = Color.FromKnownColor(KnownColor.ControlText);
						if (i < pnlWord.Controls.Count && m_Letters[i].Text.Length > 0)
						{
							if (m_Letters[i].Text != pnlWord.Controls[i].Text)
								m_Letters[i].ForeColor = Color.Red;
						}
					}
				}
			}
			else if (m_TestingMode == "Hangman")
			{
				HangmanSelectLetter(cr.Text);
			}
		}

		#endregion btnLetter_Click Method

		#region Tips Method
		/// <summary>
		/// Builds the hint row m_Letters, revealing the first letter, a share of the letters, or
		/// both, according to the settings. In Hangman, revealing a letter also selects it in the
		/// game.
		/// </summary>
		private void ShowTips()
		{
			if (m_CardTest == null)
				return;
			// если отключены подсказки, то выходим - экран не трогать нужно
			if (m_Config.GetSettingValue(m_Addin, "ShowTips", "Yes") == "No")
				return;

			bool isFirstLetter = false;
			// если первую букву нужно показать, то сформируем строку для этого
			if (m_Config.GetSettingValue(m_Addin, "ShowFirstLetter", "No") == "Yes")
			{
				isFirstLetter = true;
			}

			Font f;
			// Tips are shown in the font of the side being spelled: cFont for a direct card, tFont
			// otherwise.
			if (m_CardTest.IsDirect)
				f = cFont;
			else
				f = tFont;

			string str = m_CardTest.Word;
			int l = 8;
			int h = 25;
			int space = 2;
			if (f.GetHeight() > h)
				h = (int)f.GetHeight() + 2;

			pnlTips.SuspendLayout();
			if (isFirstLetter)
			{
				m_Letters = new Label[str.Length];
				for (int i = 0; i < str.Length; i++)
				{
					Label lb = new Label();
					lb.Font = f;
					lb.TextAlign = ContentAlignment.MiddleCenter;
					if (m_TestingMode == "Puzzle")
						lb.BorderStyle = BorderStyle.FixedSingle;
					else if (m_TestingMode == "Hangman")
						lb.BorderStyle = BorderStyle.Fixed3D;
					
					lb.Location = new Point(l, 4);
					lb.Size = new Size(h, h);
					l += lb.Width + space;
					m_Letters[i] = lb;
				}
				if (m_Letters.Length > 0)
				{
					if (m_TestingMode == "Puzzle")
					{
						m_Letters[0].Text = str[0].ToString();
					}
					else if (m_TestingMode == "Hangman")
					{
						// Selecting the first letter fills every slot that holds it, and the
						// filled slots are then copied into the tips. pnlWord.Controls[i] relies
						// on one slot per letter from InitializeLesson.
						HangmanSelectLetter(str[0].ToString());
						for (int i = 0; i < m_Letters.Length; i++)
						{
							if (pnlWord.Controls[i].Text.Length > 0)
							{
								m_Letters[i].Text = pnlWord.Controls[i].Text;
							}
						}
					}
				}
			}

			bool isPecent = false;
			// если процентное показывание букв нужно
			if (m_Config.GetSettingValue(m_Addin, "ShowLettersPercent", "Yes") == "Yes")
			{
				isPecent = true;
			}

			// Convert.ToInt32 throws on a non-numeric percentage. The default is 20.
			int pc = Convert.ToInt32(m_Config.GetSettingValue(m_Addin, "LettersPercentNumber", "20"));
			// если процентное показывание букв нужно и включено
			if (isPecent && pc > 0)
			{
				// Labels are created here only if the first-letter step did not already create
				// them.
				if (m_Letters.Length == 0)
				{
					m_Letters = new Label[str.Length];
					for (int i = 0; i < str.Length; i++)
					{
						Label lb = new Label();
						lb.Font = f;
						lb.TextAlign = ContentAlignment.MiddleCenter;
						if (m_TestingMode == "Puzzle")
							lb.BorderStyle = BorderStyle.FixedSingle;
						else if (m_TestingMode == "Hangman")
							lb.BorderStyle = BorderStyle.Fixed3D;

						lb.Location = new Point(l, 4);
						lb.Size = new Size(h, h);
						l += lb.Width + space;
						m_Letters[i] = lb;
					}
				}
				
				
				// Выбрать в случайном порядке буквы для подсказки
				Random r = new Random(System.DateTime.Now.Millisecond);
				// Integer division: 10 letters at 30 percent gives 3, and 7 letters at 20 percent
				// gives 1. A shown first letter counts toward this total, so in the second example
				// no random letter is added.
				int ns = str.Length * pc / 100;
				// поместим в массив '*' Такого же размера, как и output - это базовый массив для слова
				char[] box = new String('*', str.Length).ToCharArray();
				int is_f = 0;
				if (isFirstLetter)
				{
					is_f = 1;
					if (box.Length > 0)
						box[0] = str[0];
				}
				
				int cnt = is_f;
				while (cnt < ns)
				{
					// Starts at a random position and scans forward to the first letter not yet
					// revealed. On wrapping, the scan resumes at is_f, so the first letter is
					// never picked again.
					int l1 = r.Next(0, str.Length);
					int j = l1;
					do
					{
						if (box[j] != str[j])
						{
							box[j] = str[j];
							cnt++;
							break;
						}

						if (++j == str.Length)
						{
							j = is_f;
						}
					}
					while (j != l1);
				}

				if (m_TestingMode == "Puzzle")
				{
					for (int k = is_f; k < box.Length; k++)
					{
						if (box[k] != '*')
							m_Letters[k].Text = box[k].ToString();
					}

				}
				else if (m_TestingMode == "Hangman")
				{
					// Each revealed character is selected as a Hangman guess, which fills all its
					// occurrences. "banana" with one 'a' picked shows all three, so more letters
					// than ns can appear.
					for (int k = is_f; k < box.Length; k++)
					{
						if (box[k] != '*')
						{
							this.HangmanSelectLetter(box[k].ToString());
						}
					}
					for (int k = 0; k < m_Letters.Length; k++)
					{
						if (pnlWord.Controls[k].Text.Length > 0)
						{
							m_Letters[k].Text = pnlWord.Controls[k].Text;
						}
					}
				}
			}

			// Labels are added last to first. Their positions come from Location, so the row still
			// reads left to right.
			for (int i = m_Letters.Length - 1; i >= 0; i--)
				this.pnlTips.Controls.Add(m_Letters[i]);

			pnlTips.ResumeLayout();
		}
		#endregion Tips Method

		#region HangmanSelectLetter Method
		/// <summary>
		/// Applies a Hangman guess. A letter in the word fills all its slots and leaves the pool,
		/// and a full word enables Next. A letter not in the word leaves the pool, is drawn in red
		/// and costs the card a penalty.
		/// </summary>
		private void HangmanSelectLetter(string letter)
		{
			string str = m_CardTest.Word;
			int l, t;

			if (str.IndexOf(letter) >= 0)
			{
				// заменяем букву в слове
				int i = str.IndexOf(letter);
				while (i >= 0)
				{
					// Every occurrence is filled. For "level", guessing 'e' fills slots 1 and 3.
					this.pnlWord.Controls[i].Text = letter;
					i = str.IndexOf(letter, i + 1);
				}
				// убираем букву из ответа
				foreach (Control c in this.pnlAnswer.Controls)
				{
					if (c.Text == letter)
					{
						this.pnlAnswer.Controls.Remove(c);
						break;
					}
				}
				l = 8;
				t = 0;
				foreach (Control ctrl in this.pnlAnswer.Controls)
				{
					if (ctrl.Location.X > l)
					{
						ctrl.Location = new Point(l, ctrl.Location.Y);
					}
					l += (ctrl.Width + 2);
					ctrl.TabIndex = t++;
				}
				if (pnlAnswer.Controls.Count > 0)
					pnlAnswer.Controls[0].Focus();

				// проверить закончилось ли слово и сделать соответсвующие действия;
				foreach (Control cr in this.pnlWord.Controls)
				{
					if (cr.Text.Length == 0)
						return;
				}
				// если слово закончилось ..
				this.pnlAnswer.Controls.Clear();
				btnCheck.Enabled = true;
				btnCheck.Focus();
			}
			else
			{
				//Find Answer in pnlAnswer and dissapeare him
				foreach (Control c in this.pnlAnswer.Controls)
				{
					if (c.Text == letter)
					{
						this.pnlAnswer.Controls.Remove(c);
						break;
					}
				}

				l = 8;
				t = 0;
				foreach (Control ctrl in this.pnlAnswer.Controls)
				{
					if (ctrl.Location.X > l)
					{
						ctrl.Location = new Point(l, ctrl.Location.Y);
					}
					l += (ctrl.Width + 2);
					ctrl.TabIndex = t++;
				}
				if (pnlAnswer.Controls.Count > 0)
					pnlAnswer.Controls[0].Focus();

				#region РИСУЕМ ВИСЕЛИЦУ
				// найдем кол-во уже написаных букв, которые не входят в слово
				Font f = null;
				if (m_CardTest.IsDirect)
					f = cFont;
				else
					f = tFont;

				l = 0;
				t = 25;
				int space = 2;
				if (f.GetHeight() > t)
					t = (int)f.GetHeight() + 2;
				
				// The next red label goes right after the ones already drawn for this card. Its x
				// position is the sum of their widths plus 2-pixel gaps.
				foreach (Control ctrl in this.rtxtAnswers.Controls)
					l += ctrl.Width + space;


				// начало рисования
		
				Label lb = new Label();
				lb.Font = f;
				lb.ForeColor = Color.Red;
				lb.TextAlign = ContentAlignment.MiddleCenter;
				lb.BorderStyle = BorderStyle.FixedSingle;
				lb.Location = new Point(l, 4);
				lb.Size = new Size(t, t);
				lb.Text = letter;
				this.rtxtAnswers.Controls.Add(lb);
				#endregion
				#region CALCULATE
				// НЕПРАВИЛЬНЫЙ ОТВЕТ
				// выставляем оценки
				Language lang = m_Inst.ActiveLanguage;
				StatItem stItem = new StatItem();
				int cardFineIndex = 0;
				// если показывалась не-прямая карточка 
				if (m_CardTest.IsDirect == false)
				{
					// минусуем индекс этой карточки
					m_Stat.Add(lang, m_CardTest).Add( new StatItem("Testing", true, "Penalty", m_Penalty) );
					// по этому индексу находим File-овое наказание для данной карточки
					cardFineIndex = m_Stat[lang, m_CardTest].Sum("Testing", "Bonus") - m_Stat[lang, m_CardTest].Sum("Testing", "Penalty");
					
					// находим обратные карточки
					foreach (Translation tr in m_CardTest.Translations)
					{
						// записываем индексы для них (только потомки карточки - список карточек переводов
						m_Stat.Add(lang, true, tr.Text).Add(new StatItem("Testing", true, "Penalty", m_Penalty));
						// удаляем эту карточку
						int id = lang.Portion.GetCard(tr.Text, true, true );
						if (id >= 0)
						{
							lang.Portion.RemoveAt(id);
						}
					}	
					f = tFont;
				}
				else		// если же показывалась не обратная карточка
				{
					// так-же в этом случае записываем индекс
					m_Stat.Add(lang, m_CardTest).Add( new StatItem("Testing", true, "Penalty", m_Penalty) );
					// по этому индексу находим File-злой индекс для данной карточки
					cardFineIndex = m_Stat[lang, m_CardTest].Sum("Testing", "Bonus") - m_Stat[lang, m_CardTest].Sum("Testing", "Penalty");
					foreach (Translation tr in m_CardTest.Translations)
					{
						// записываем индексы для них (только потомок карточки в обратном направлении - список переводов
						m_Stat.Add(lang, false, tr.Text ).Add(new StatItem("Testing", true, "Penalty", m_Penalty));	
						// удаляем эту карточку
						int id = lang.Portion.GetCard(tr.Text, false, true );
						if (id >= 0)
						{
							lang.Portion.RemoveAt(id);
						}
					}
					f = cFont;
				}
				stItem.Action = "Wrong Letter";
				stItem.Values.Add("Answer", letter);
				// In Hangman, WrongAnswers counts each wrong letter, not each wrong word.
				stLog.WrongAnswers++;
				stLog.AddTextLog("\tWrong Answer: ", null);
				stLog.AddTextLog(letter, f, Color.Red);

				stLog.TextLogReset(); 
				stLog.AddTextLog("  Card Points: "+cardFineIndex.ToString(), null);
				stLog.AddTextLog("\n" );
				lblFScores.Text = cardFineIndex.ToString();

				lblFScores.ForeColor = Color.Black;
				if (cardFineIndex > 0)
					lblFScores.ForeColor = Color.Green;
				else if (cardFineIndex < 0)
					lblFScores.ForeColor = Color.Red;

				#endregion CALCULATE

				// изменяем потомка этой карточки в Log карточек для данного упражнения - выделяем жирным неправильный ответ
				m_StItemChild.ChildStatItems.Add(stItem);
			}
		}
		#endregion HangmanSelectLetter Method

		#region btnShowAnswer_Click Method
		/// <summary>
		/// Reveals the whole word in the tips row and logs it as prompted. It adds no points and
		/// keeps the same card. If there are no tip labels, it builds auto-sized left-docked
		/// labels. Adding those last to first places the first letter at the left edge.
		/// </summary>
		private void btnShowAnswer_Click(object sender, EventArgs e)
		{
			Font f;
			if (m_CardTest.IsDirect)
				f = cFont;
			else
				f = tFont;

			string str = m_CardTest.Word;
			
			if (this.m_Letters.Length == 0)
			{
				this.pnlTips.SuspendLayout();
				m_Letters = new Label[str.Length];
				for (int i = 0; i < str.Length; i++)
				{
					Label lb = new Label();
					lb.AutoSize = true;
					lb.Dock = DockStyle.Left;
					m_Letters[i] = lb;
				}

				for (int i = m_Letters.Length - 1; i >= 0; i--)
				{
					m_Letters[i].Font = f;
					m_Letters[i].Text = str[i].ToString();
					this.pnlTips.Controls.Add(m_Letters[i]);
				}
				this.pnlTips.ResumeLayout(false);
			}
			else
			{
				// Existing tip labels are overwritten in place. This relies on the tips having one
				// label per letter of the current word.
				for (int i = 0; i < m_Letters.Length; i++)
				{
					m_Letters[i].Font = f;
					m_Letters[i].Text = str[i].ToString();
				}
			}
			stLog.AddTextLog("\t", null);
			stLog.AddTextLog("Prompted Answer:", System.Drawing.FontStyle.Underline);
			stLog.AddTextLog(" ", null);
			stLog.AddTextLog(str, f);
			stLog.AddTextLog("\n", null);
		}

		#endregion btnShowAnswer_Click Method

		#region ShowPracticeSummary Method
		/// <summary>
		/// 
		/// </summary>
		private void ShowPracticeSummary(string message, bool ShowSummary)
		{
			// Replaces the wrong-answer area with a bold 14-point message. Each SelectionFont
			// assignment sets the font for the SelectedText inserted right after it.
			this.rtxtAnswers.Clear();
			rtxtAnswers.SelectionFont = new Font(rtxtAnswers.Font.FontFamily, 14, FontStyle.Bold);
			rtxtAnswers.SelectedText = message;

			if (!ShowSummary)
				return;

			rtxtAnswers.SelectionFont = (rtxtAnswers.Font.Clone() as Font);
			rtxtAnswers.SelectedText = "\n\t";
			rtxtAnswers.SelectionFont = new Font(rtxtAnswers.Font.FontFamily, 12, FontStyle.Underline);
			rtxtAnswers.SelectedText = "Practice Summary:";
			rtxtAnswers.SelectionFont = (rtxtAnswers.Font.Clone() as Font);
			rtxtAnswers.SelectedText = "\n\t\t";
			rtxtAnswers.SelectedText = "Cards Processed: " + this.stLog.ProcessedVariants.ToString();
			rtxtAnswers.SelectedText = "\n\t\t";
			// Right answers, memorizes and skips each advance CurrentVariant from 1, while only
			// right answers and memorizes count as processed. For example, 3 right, 1 memorized
			// and 2 skipped give CurrentVariant 7 and processed 4, so the skipped count is 7 - 1 -
			// 4 = 2.
			rtxtAnswers.SelectedText = "Cards Skipped: " + Convert.ToString(stLog.CurrentVariant - 1 - stLog.ProcessedVariants);
			rtxtAnswers.SelectedText = "\n\t\t";
			rtxtAnswers.SelectedText = "Right Answers: " + this.stLog.RightAnswers.ToString();
			rtxtAnswers.SelectedText = "\n\t\t";
			rtxtAnswers.SelectedText = "Wrong Answers: " + this.stLog.WrongAnswers.ToString();
			rtxtAnswers.SelectedText = "\n\t\t";
			rtxtAnswers.SelectedText = "Memorized Cards: " + this.stLog.MemorizedVariants.ToString();
			rtxtAnswers.SelectedText = "\n\t\t";
			
		}
		#endregion ShowPracticeSummary

		#region НОВАЯ ПРАКТИКА
		/// <summary>
		/// Hides the form rather than closing it, so the practice state remains for the next show.
		/// </summary>
		private void btnFinish_Click(object sender, System.EventArgs e)
		{
			m_Inst.SaveControlState(m_Addin, this);
			WindowState = FormWindowState.Minimized;
			this.Hide();
		}

		private void btnPractice_Click(object sender, System.EventArgs e)
		{
			PreparePractice();
		}
		#endregion НОВАЯ ПРАКТИКА

		#region ВЫУЧЕНО
		/// <summary>
		/// Marks the card as learned. The card and each opposite-direction card keyed by a
		/// translation get a bonus of m_PassPoints, and all of them leave the portion. The card
		/// counts as memorized and processed, and the next card is shown.
		/// </summary>
		private void btnMemorize_Click(object sender, System.EventArgs e)
		{
			Language lang = m_Inst.ActiveLanguage;
			if (m_CardTest.IsDirect == false)
			{
				m_Stat.Add(lang, m_CardTest).Add( new StatItem("Testing", true, "Bonus", m_PassPoints ));
				foreach (Translation tr in m_CardTest.Translations)
				{
					m_Stat.Add(lang, true, tr.Text).Add( new StatItem("Testing", true, "Bonus", this.m_PassPoints ));
					int id =  lang.Portion.GetCard(tr.Text, true, true );	
					if (id >= 0)
						lang.Portion.RemoveAt(id);
				}
			}
			else
			{
				m_Stat.Add(lang, m_CardTest).Add( new StatItem("Testing", true, "Bonus", this.m_PassPoints ));
				foreach (Translation tr in m_CardTest.Translations)
				{
					m_Stat.Add(lang, false, tr.Text).Add( new StatItem("Testing", true, "Bonus", this.m_PassPoints ));
					int id = lang.Portion.GetCard(tr.Text, false, true);
					if (id >= 0)
						lang.Portion.RemoveAt(id);
				}
			}

			lang.Portion.Remove(m_CardTest);
			stLog.MemorizedVariants++;
			stLog.ProcessedVariants++;
			stLog.CurrentVariant++;
			stLog.AddTextLog("\t", null);
			stLog.AddTextLog("Memorized", System.Drawing.FontStyle.Underline );
			stLog.AddTextLog("\n", null);
			
			m_StItemChild.ChildStatItems.Add( new StatItem("Memorized"));

			// отослать информацию о кард. на обновление утилитам
			Cards deck = new Cards(false);
			deck.Add(m_CardTest);
			GetTestVariants();
			m_Inst.RaiseMessage(new AddinMessage("UpdateCardsInfo", deck));
		}
		#endregion ВЫУЧЕНО

		#region ПРОПУСТИТЬ
		/// <summary>
		/// Adds no points and leaves the portion unchanged. The card still advances CurrentVariant,
		/// so it counts toward the planned number.
		/// </summary>
		private void btnSkip_Click(object sender, System.EventArgs e)
		{
			m_StItemChild.ChildStatItems.Add( new StatItem("Skipped"));
			stLog.CurrentVariant++;
			stLog.AddTextLog("\t", null);
			stLog.AddTextLog("Skipped", System.Drawing.FontStyle.Underline );
			stLog.AddTextLog("\n", null);

			this.GetTestVariants();
		}

		#endregion ПРОПУСТИТЬ

		#region ПРОВЕРИТЬ
		/// <summary>
		/// Reads the answer from the word panel in control order and compares it to the word with
		/// ordinal, case-sensitive equality. A right answer scores, may memorize and moves on. A
		/// wrong answer scores a penalty and keeps the same card for another try.
		/// </summary>
		private void btnCheck_Click(object sender, System.EventArgs e)
		{
			StatItem stItem = new StatItem();
			Language lang = m_Inst.ActiveLanguage;
			string word = m_CardTest.Word;
			string answer = string.Empty;
			// собираем ответ
			foreach (Control c in this.pnlWord.Controls)
			{
				answer += c.Text;
			}

			int cardFineIndex = 0;

			VocabularyData.Cards dk = new VocabularyData.Cards(false);
			dk.Add(m_CardTest);

			if (word == answer)
			{
				// ПРАВИЛЬНЫЙ ОТВЕТ
				Font f = null;
				// выставляем оценки
				// если показывалась не-прямая карточка 
				if (m_CardTest.IsDirect == false)
				{
					// плюсуем индекс этой карточки
					m_Stat.Add(lang, m_CardTest).Add( new StatItem("Testing", true, "Bonus", m_Bonus));
					// по этому индексу находим File-злой индекс для данной карточки
					cardFineIndex = m_Stat[lang, m_CardTest].Sum("Testing", "Bonus") - m_Stat[lang, m_CardTest].Sum("Testing", "Penalty");
					
					// находим обратные карточки
					foreach (Translation tr in m_CardTest.Translations)
					{
						// записываем индексы для них (только потомки карточки - список карточек переводов
						m_Stat.Add(lang, true, tr.Text).Add(new StatItem("Testing", true, "Bonus", m_Bonus));
					}

					f = tFont;
				}
				else		// если же показывалась не обратная карточка
				{
					// так-же в этом случае записываем индекс
					m_Stat.Add(lang, m_CardTest).Add( new StatItem("Testing", true, "Bonus", this.m_Bonus));
					// по этому индексу находим File-злой индекс для данной карточки
					cardFineIndex = m_Stat[lang, m_CardTest].Sum("Testing", "Bonus") - m_Stat[lang, m_CardTest].Sum("Testing", "Penalty");
					
					foreach (Translation tr in m_CardTest.Translations)
					{
						// записываем индексы для них (только потомок карточки в обратном направлении - список переводов
						m_Stat.Add(lang, false, tr.Text ).Add(new StatItem("Testing", true, "Bonus", this.m_Bonus));
					}
					f = cFont;
				}
				stItem.Action = "Right Answer";
				stItem.Values.Add("Answer", answer );
				// показываем проделаную работу
				stLog.ProcessedVariants++;
				stLog.CurrentVariant++;
				stLog.RightAnswers++;
				stLog.AddTextLog("\tRight Answer: ", null);
				stLog.AddTextLog(answer, f, Color.Green);
				stLog.AddTextLog("  Points: "+ cardFineIndex.ToString(), null, Color.Empty );

				// если карта переведена навсегда, то убираем ее из репертуара
				if (cardFineIndex >= m_PassPoints)
				{
					if (m_CardTest.IsDirect == false)
					{
						foreach (VocabularyData.Translation tr in m_CardTest.Translations)
						{
							// удаляем эту карточку
							int id = m_Inst.ActiveLanguage.Portion.GetCard(tr.Text, true, true );
							if (id >= 0)
							{
								m_Inst.ActiveLanguage.Portion.RemoveAt(id);
							}
						}
					}
					else
					{
						foreach (VocabularyData.Translation tr in m_CardTest.Translations)
						{
							// удаляем эту карточку
							int id = m_Inst.ActiveLanguage.Portion.GetCard(tr.Text, false, true );
							if (id >= 0)
							{
								m_Inst.ActiveLanguage.Portion.RemoveAt(id);
							}
						}
					}
					// если карточка была еще не выучена это значит, что тестировалась 
					// обратная карточка, которая и стала выученной в этот момент
					// удаляем выученную карточку из списка
					if (m_Inst.ActiveLanguage.Portion.GetCard(m_CardTest) >= 0)
						m_Inst.ActiveLanguage.Portion.Remove(m_CardTest);


					stLog.MemorizedVariants++;
					stLog.AddTextLog("   ", null);
					stLog.AddTextLog("Memorized", System.Drawing.FontStyle.Underline );
				}
				stLog.AddTextLog("\n", null);
				
				// Добавляем ответ к этой карточке в Log карточек для данного упражнения
				m_StItemChild.ChildStatItems.Add(stItem);
				
				this.GetTestVariants();
			}
			else
			{

				// НЕПРАВИЛЬНЫЙ ОТВЕТ
				Font f = null;
				// выставляем оценки
				// если показывалась не-прямая карточка 
				if (m_CardTest.IsDirect == false)
				{
					// минусуем индекс этой карточки
					m_Stat.Add(lang, m_CardTest).Add( new StatItem("Testing", true, "Penalty", m_Penalty) );
					// по этому индексу находим File-овое наказание для данной карточки
					cardFineIndex = m_Stat[lang, m_CardTest].Sum("Testing", "Bonus") - m_Stat[lang, m_CardTest].Sum("Testing", "Penalty");
					
					// находим обратные карточки
					foreach (Translation tr in m_CardTest.Translations)
					{
						// записываем индексы для них (только потомки карточки - список карточек переводов
						m_Stat.Add(lang, true, tr.Text).Add(new StatItem("Testing", true, "Penalty", m_Penalty));
						// удаляем эту карточку
						int id = m_Inst.ActiveLanguage.Portion.GetCard(new VocabularyData.Card(true, tr.Text));
						if (id >= 0)
						{
							m_Inst.ActiveLanguage.Portion.RemoveAt(id);
						}
					}
					
					f = tFont;
				}
				else		// если же показывалась не обратная карточка
				{
					// так-же в этом случае записываем индекс
					m_Stat.Add(lang, m_CardTest).Add( new StatItem("Testing", true, "Penalty", this.m_Penalty) );
					// по этому индексу находим File-злой индекс для данной карточки
					cardFineIndex = m_Stat[lang, m_CardTest].Sum("Testing", "Bonus") - m_Stat[lang, m_CardTest].Sum("Testing", "Penalty");

					foreach (Translation tr in m_CardTest.Translations)
					{
						// записываем индексы для них (только потомок карточки в обратном направлении - список переводов
						m_Stat.Add(lang, false, tr.Text ).Add(new StatItem("Testing", true, "Penalty", this.m_Penalty));	
						// удаляем эту карточку
						int id = m_Inst.ActiveLanguage.Portion.GetCard(tr.Text, false, true );
						if (id >= 0)
						{
							m_Inst.ActiveLanguage.Portion.RemoveAt(id);
						}
					}
					f = cFont;
				}
				stItem.Action = "Wrong Answer";
				stItem.Values.Add("Answer", answer);
				stLog.WrongAnswers++;
				stLog.AddTextLog("\tWrong Answer: ", null);
				stLog.AddTextLog(answer, f, Color.Red);
				stLog.TextLogReset();

				// When the wrong answer is itself the word of another card in the whole set, that
				// card's word is added to the log line to show the mix-up.
				VocabularyData.Card wc = null;
				if (m_CardTest.IsDirect == false)
				{
					int id = m_Cards.GetCard(answer, true, true);
					if (id >= 0)
						wc = m_Cards[id];
				}
				else
				{
					int id = m_Cards.GetCard(answer, false, true );
					if (id >= 0)
						wc = m_Cards[id];
				}

				if (wc != null)
				{
					stLog.AddTextLog(" - ", null, Color.Empty);
					stLog.AddTextLog(wc.Word, lblWord.Font);
					stItem.Values.Add("Card", m_CardTest.Word);
				}
				stLog.AddTextLog("  Card Points: "+cardFineIndex.ToString(), null);
				stLog.AddTextLog("\n" );

				lblFScores.Text = cardFineIndex.ToString();
				lblFScores.ForeColor = Color.Black;
				if (cardFineIndex > 0)
					lblFScores.ForeColor = Color.Green;
				else if (cardFineIndex < 0)
					lblFScores.ForeColor = Color.Red;
				
				// Добавляем информацию в список неправильных ответов
				ShowWrongAnswer(answer);

				// изменяем потомка этой карточки в Log карточек для данного упражнения - выделяем жирным неправильный ответ
				m_StItemChild.ChildStatItems.Add(stItem);
				
			}

			// отослать информацию о кард. на обновление утилитам
			m_Inst.RaiseMessage(new AddinMessage("UpdateCardsInfo", dk));
		}
		#endregion Проверить

		#region ShowWrongAnswer Method
		/// <summary>
		/// 
		/// </summary>
		private void ShowWrongAnswer(string answer)
		{
			// Appends a wrong answer to the wrong-answer area, separated from earlier ones by a
			// comma and a tab. Letters that differ from the word at the same position, ignoring
			// case, are red, and so are extra letters. Word "house" with answer "hosue" shows h, o
			// and e normal and the middle s and u red. Missing trailing letters are not shown.
			Font f = null;

			if (m_CardTest.IsDirect)
			{
				f = cFont;
			}
			else
			{
				f = tFont;
			}
			if (rtxtAnswers.Text.Length > 0)
			{
				rtxtAnswers.SelectionFont = (rtxtAnswers.Font.Clone() as Font);
				rtxtAnswers.SelectedText = ",\t";
			}
			rtxtAnswers.SelectionFont = f;
			// Start - вывод неправильного ответа с выделением буку, которых не соответсвуют карточке
			string str = m_CardTest.Word;
			for (int i = 0; i < answer.Length; i++)
			{
				if (i < str.Length)
				{
					if (str[i].ToString().ToLower() == answer[i].ToString().ToLower())
						rtxtAnswers.SelectionColor = rtxtAnswers.ForeColor;
					else
						rtxtAnswers.SelectionColor = Color.Red;
				}else
					rtxtAnswers.SelectionColor = Color.Red;
				rtxtAnswers.SelectedText = answer[i].ToString();
			}
			// End - вывод неправильного ответа с выделением буку, которых не соответсвуют карточке
		}
		#endregion ShowWrongAnswer Method

		#endregion Methods

		#region Component Designer generated code
		/// <summary>
		/// components owns the two image lists, so disposing it frees them as well.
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
		#region InitializeComponent
		/// <summary>
		/// Lays out the form. Word, answer and tips groups dock to the top, the buttons, log and
		/// splitter dock to the bottom, and the wrong-answer area fills the rest. Buttons dock
		/// right with 8-pixel spacer labels between them. Check, Show Answer, Skip and Memorize
		/// start disabled until GetTestVariants enables them.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmPuzzle));
			this.imgListSmall = new System.Windows.Forms.ImageList(this.components);
			this.imgListMidl = new System.Windows.Forms.ImageList(this.components);
			this.gbWord = new System.Windows.Forms.GroupBox();
			this.lblWord = new System.Windows.Forms.Label();
			this.pnlScores = new System.Windows.Forms.Panel();
			this.lblScores = new System.Windows.Forms.Label();
			this.lblFScores = new System.Windows.Forms.Label();
			this.gbAnswer = new System.Windows.Forms.GroupBox();
			this.pnlAnswer = new System.Windows.Forms.Panel();
			this.pnlWordContainer = new System.Windows.Forms.Panel();
			this.pnlWord = new System.Windows.Forms.Panel();
			this.pnlDelim = new System.Windows.Forms.Panel();
			this.gbLine = new System.Windows.Forms.GroupBox();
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
			this.stLog = new RennoTra.Controls.StatisticsLog();
			this.splt = new System.Windows.Forms.Splitter();
			this.gbWrongAnswers = new System.Windows.Forms.GroupBox();
			this.pnlWrongAnswers = new System.Windows.Forms.Panel();
			this.rtxtAnswers = new System.Windows.Forms.RichTextBox();
			this.gbTips = new System.Windows.Forms.GroupBox();
			this.pnlTips = new System.Windows.Forms.Panel();
			this.gbWord.SuspendLayout();
			this.pnlScores.SuspendLayout();
			this.gbAnswer.SuspendLayout();
			this.pnlWordContainer.SuspendLayout();
			this.pnlBtns.SuspendLayout();
			this.gbWrongAnswers.SuspendLayout();
			this.pnlWrongAnswers.SuspendLayout();
			this.gbTips.SuspendLayout();
			this.SuspendLayout();
			//
			// imgListSmall
			//
			this.imgListSmall.ImageSize = new System.Drawing.Size(16, 16);
			this.imgListSmall.ImageStream = (System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgListSmall.ImageStream"));
			this.imgListSmall.TransparentColor = System.Drawing.Color.Transparent;
			//
			// imgListMidl
			//
			this.imgListMidl.ImageSize = new System.Drawing.Size(24, 24);
			this.imgListMidl.ImageStream = (System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgListMidl.ImageStream"));
			this.imgListMidl.TransparentColor = System.Drawing.Color.Transparent;
			//
			// gbWord
			//
			this.gbWord.Controls.Add(this.lblWord);
			this.gbWord.Controls.Add(this.pnlScores);
			this.gbWord.Dock = System.Windows.Forms.DockStyle.Top;
			this.gbWord.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gbWord.Location = new System.Drawing.Point(8, 8);
			this.gbWord.Name = "gbWord";
			this.gbWord.Size = new System.Drawing.Size(616, 56);
			this.gbWord.TabIndex = 0;
			this.gbWord.TabStop = false;
			this.gbWord.Text = "Word";
			//
			// lblWord
			//
			this.lblWord.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.lblWord.Location = new System.Drawing.Point(8, 16);
			this.lblWord.Name = "lblWord";
			this.lblWord.Size = new System.Drawing.Size(448, 32);
			this.lblWord.TabIndex = 2;
			this.lblWord.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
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
			this.pnlScores.TabIndex = 1;
			//
			// lblScores
			//
			this.lblScores.AutoSize = true;
			this.lblScores.Dock = System.Windows.Forms.DockStyle.Right;
			this.lblScores.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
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
			this.lblFScores.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.lblFScores.Location = new System.Drawing.Point(124, 0);
			this.lblFScores.Name = "lblFScores";
			this.lblFScores.Size = new System.Drawing.Size(20, 28);
			this.lblFScores.TabIndex = 1;
			this.lblFScores.Text = "0";
			this.lblFScores.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			//
			// gbAnswer
			//
			this.gbAnswer.Controls.Add(this.pnlAnswer);
			this.gbAnswer.Controls.Add(this.pnlWordContainer);
			this.gbAnswer.Dock = System.Windows.Forms.DockStyle.Top;
			this.gbAnswer.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gbAnswer.Location = new System.Drawing.Point(8, 64);
			this.gbAnswer.Name = "gbAnswer";
			this.gbAnswer.Size = new System.Drawing.Size(616, 96);
			this.gbAnswer.TabIndex = 1;
			this.gbAnswer.TabStop = false;
			this.gbAnswer.Text = "Answer";
			//
			// pnlAnswer
			//
			this.pnlAnswer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlAnswer.DockPadding.Left = 8;
			this.pnlAnswer.DockPadding.Right = 8;
			this.pnlAnswer.DockPadding.Top = 2;
			this.pnlAnswer.Location = new System.Drawing.Point(3, 56);
			this.pnlAnswer.Name = "pnlAnswer";
			this.pnlAnswer.Size = new System.Drawing.Size(610, 37);
			this.pnlAnswer.TabIndex = 1;
			//
			// pnlWordContainer
			//
			this.pnlWordContainer.Controls.Add(this.pnlWord);
			this.pnlWordContainer.Controls.Add(this.pnlDelim);
			this.pnlWordContainer.Controls.Add(this.gbLine);
			this.pnlWordContainer.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlWordContainer.DockPadding.Left = 8;
			this.pnlWordContainer.DockPadding.Right = 8;
			this.pnlWordContainer.Location = new System.Drawing.Point(3, 16);
			this.pnlWordContainer.Name = "pnlWordContainer";
			this.pnlWordContainer.Size = new System.Drawing.Size(610, 40);
			this.pnlWordContainer.TabIndex = 0;
			//
			// pnlWord
			//
			this.pnlWord.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlWord.DockPadding.Bottom = 2;
			this.pnlWord.DockPadding.Top = 2;
			this.pnlWord.Location = new System.Drawing.Point(8, 0);
			this.pnlWord.Name = "pnlWord";
			this.pnlWord.Size = new System.Drawing.Size(594, 33);
			this.pnlWord.TabIndex = 0;
			//
			// pnlDelim
			//
			this.pnlDelim.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlDelim.Location = new System.Drawing.Point(8, 33);
			this.pnlDelim.Name = "pnlDelim";
			this.pnlDelim.Size = new System.Drawing.Size(594, 4);
			this.pnlDelim.TabIndex = 2;
			//
			// gbLine
			//
			this.gbLine.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.gbLine.Location = new System.Drawing.Point(8, 37);
			this.gbLine.Name = "gbLine";
			this.gbLine.Size = new System.Drawing.Size(594, 3);
			this.gbLine.TabIndex = 1;
			this.gbLine.TabStop = false;
			this.gbLine.Text = "groupBox1";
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
			this.btnShowAnswer.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f);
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
			this.btnPractice.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f);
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
			this.btnFinish.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f);
			this.btnFinish.Location = new System.Drawing.Point(536, 8);
			this.btnFinish.Name = "btnFinish";
			this.btnFinish.Size = new System.Drawing.Size(80, 24);
			this.btnFinish.TabIndex = 5;
			this.btnFinish.Text = "Cl&ose";
			this.btnFinish.Click += new System.EventHandler(this.btnFinish_Click);
			//
			// stLog
			//
			this.stLog.CurrentVariant = 0;
			this.stLog.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.stLog.Location = new System.Drawing.Point(8, 254);
			this.stLog.MemorizedVariants = 0;
			this.stLog.Name = "stLog";
			this.stLog.PlannedVariants = 0;
			this.stLog.ProcessedVariants = 0;
			this.stLog.RightAnswers = 0;
			this.stLog.Size = new System.Drawing.Size(616, 72);
			this.stLog.TabIndex = 5;
			this.stLog.TabStop = false;
			this.stLog.WrongAnswers = 0;
			//
			// splt
			//
			this.splt.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.splt.Location = new System.Drawing.Point(8, 251);
			this.splt.MinExtra = 100;
			this.splt.MinSize = 100;
			this.splt.Name = "splt";
			this.splt.Size = new System.Drawing.Size(616, 3);
			this.splt.TabIndex = 4;
			this.splt.TabStop = false;
			//
			// gbWrongAnswers
			//
			this.gbWrongAnswers.Controls.Add(this.pnlWrongAnswers);
			this.gbWrongAnswers.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gbWrongAnswers.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gbWrongAnswers.Location = new System.Drawing.Point(8, 216);
			this.gbWrongAnswers.Name = "gbWrongAnswers";
			this.gbWrongAnswers.Size = new System.Drawing.Size(616, 35);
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
			this.pnlWrongAnswers.Size = new System.Drawing.Size(610, 16);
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
			this.rtxtAnswers.Size = new System.Drawing.Size(594, 8);
			this.rtxtAnswers.TabIndex = 0;
			this.rtxtAnswers.TabStop = false;
			this.rtxtAnswers.Text = "";
			//
			// gbTips
			//
			this.gbTips.Controls.Add(this.pnlTips);
			this.gbTips.Dock = System.Windows.Forms.DockStyle.Top;
			this.gbTips.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gbTips.Location = new System.Drawing.Point(8, 160);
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
			// frmPuzzle
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(632, 366);
			this.Controls.Add(this.gbWrongAnswers);
			this.Controls.Add(this.gbTips);
			this.Controls.Add(this.splt);
			this.Controls.Add(this.stLog);
			this.Controls.Add(this.pnlBtns);
			this.Controls.Add(this.gbAnswer);
			this.Controls.Add(this.gbWord);
			this.DockPadding.Left = 8;
			this.DockPadding.Right = 8;
			this.DockPadding.Top = 8;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimumSize = new System.Drawing.Size(640, 400);
			this.Name = "frmPuzzle";
			this.Text = "MemoPump - Puzzle";
			this.gbWord.ResumeLayout(false);
			this.pnlScores.ResumeLayout(false);
			this.gbAnswer.ResumeLayout(false);
			this.pnlWordContainer.ResumeLayout(false);
			this.pnlBtns.ResumeLayout(false);
			this.gbWrongAnswers.ResumeLayout(false);
			this.pnlWrongAnswers.ResumeLayout(false);
			this.gbTips.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		#endregion

		#region Controls
		GroupBox gbWord;
		Panel pnlScores;
		Label lblScores;
		Label lblFScores;
		GroupBox gbAnswer;
		Panel pnlBtns;
		Button btnCheck;
		Label lblShowAnswer;
		Button btnShowAnswer;
		Label lblSkip;
		Button btnSkip;
		Label lblMemorized;
		Button btnMemorize;
		Label lblNewPractice;
		Button btnPractice;
		Label lblFinish;
		Button btnFinish;
		Controls.StatisticsLog stLog;
		Splitter splt;
		GroupBox gbWrongAnswers;
		Panel pnlWrongAnswers;
		RichTextBox rtxtAnswers;
		/// <summary>
		/// Stays null until InitializeCommandbar runs in embedded mode.
		/// </summary>
		Controls.CommandBarItem StatLogChk;
		Label lblWord;
		Panel pnlAnswer;
		Panel pnlWordContainer;
		Panel pnlWord;
		GroupBox gbLine;
		Panel pnlDelim;
		Panel pnlTips;
		GroupBox gbTips;
		/// <summary>
		/// Tip labels for the current word, one per letter once built, and an empty array after
		/// ResetControls. ShowTips, btnLetter_Click and btnShowAnswer_Click all read or fill it.
		/// </summary>
		Label[] m_Letters;
		#endregion

	}
}
