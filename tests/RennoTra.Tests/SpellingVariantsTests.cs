using System;
using System.IO;
using System.Windows.Forms;
using RennoTra.AddinInterface;
using RennoTra.VocabularyData;
using Xunit;

namespace RennoTra.Tests
{
	public class SpellingVariantsTests
	{
		/// <summary>A vocabulary of one language with the direct cards "word=translation;translation" and
		/// their reverse cards, sorted as the program saves them.</summary>
		static string WriteVocabulary(string language, params string[] cards)
		{
			string xml = "";
			// Groups the direct words by translation, so a translation shared by several words
			// gives one reverse card holding all of them.
			System.Collections.Specialized.NameValueCollection reverse = new System.Collections.Specialized.NameValueCollection();
			// Sorts the caller's array in place, giving the direct cards in saved order.
			Array.Sort(cards);
			foreach (string card in cards)
			{
				// Each card needs an '='; without one, parts[1] throws.
				string[] parts = card.Split('=');
				xml += "<Card Word=\"" + parts[0] + "\" IsDirect=\"True\">";
				foreach (string t in parts[1].Split(';'))
				{
					xml += "<Translation Text=\"" + t + "\" />";
					reverse.Add(t, parts[0]);
				}
				xml += "</Card>\n";
			}
			// AllKeys come in insertion order, so they are sorted again for the reverse cards.
			string[] words = reverse.AllKeys;
			Array.Sort(words);
			foreach (string word in words)
			{
				xml += "<Card Word=\"" + word + "\" IsDirect=\"False\">";
				foreach (string t in reverse.GetValues(word))
					xml += "<Translation Text=\"" + t + "\" />";
				xml += "</Card>\n";
			}
			// The language name doubles as the vocabulary's name.
			return TestHost.WriteVocabulary(language, language, xml);
		}

		/// <summary>Sets the addin's settings (pairs of key and value), then Addins > name, as a user picks it.</summary>
		static Form Exercise(string name, string direction, params string[] settings)
		{
			frmMain host = TestHost.Host;
			// Set before the menu opens the addin, so the practice below starts with them.
			for (int i=0; i<settings.Length; i+=2)
				host.Config.SetSettingValue(TestHost.Addin(name), settings[i], settings[i+1]);
			TestHost.MenuEntry("&View", direction).PerformClick();
			TestHost.MenuEntry("&Addins", "&" + name).PerformClick();
			Form form = (Form)host.Controls["frm" + name];
			Assert.True(form.Visible);
			Assert.Equal(name, host.StatusBar.Panels[0].Text);
			// a new practice with these settings
			Click(form, "btnPractice");
			return form;
		}

		static void Click(Control form, string button)
		{
			TestHost.Find<Button>(form, button).PerformClick();
		}

		static int Sum(Card card, string name)
		{
			StatItems stat = TestHost.Host.LogStatistics[TestHost.Host.ActiveLanguage, card];
			// A card never scored sums to 0.
			return stat == null ? 0 : stat.Sum("Testing", name);
		}

		/// <summary>The card Spelling asks for: the one whose translations the word label shows.</summary>
		static Card Asked(Form spelling)
		{
			// Spelling shows the translations joined with ", " and asks only Portion cards; with
			// no match the exception names the shown text.
			string shown = TestHost.Find<Control>(spelling, "lblWord").Text;
			foreach (Card card in TestHost.Host.ActiveLanguage.Portion)
			{
				string text = "";
				foreach (Translation t in card.Translations)
					text += (text.Length > 0 ? ", " : "") + t.Text;
				if (text == shown)
					return card;
			}
			throw new InvalidOperationException("no card shows as " + shown);
		}

		/// <summary>The card Variants asks for: the word label shows its word.</summary>
		static Card Asked(Form variants, bool isDirect)
		{
			Cards cards = TestHost.Host.ActiveLanguage.Cards;
			return cards[cards.GetCard(TestHost.Find<Control>(variants, "lblWord").Text, isDirect, true)];
		}

		static string Translations(Card card)
		{
			string text = "";
			foreach (Translation t in card.Translations)
				text += (text.Length > 0 ? "; " : "") + t.Text;
			return text;
		}

		static void Answer(Form spelling, string text)
		{
			TestHost.Find<Control>(spelling, "txtAnswer").Text = text;
			Click(spelling, "btnCheck");
		}

		[Fact]
		public void SpellingScoresBonusAndPenaltyAndWithDoublePenaltyTheTypedCard()
		{
			TestHost.Open(WriteVocabulary("Portuguese", "casa=house", "gato=cat", "livro=book"));
			Form spelling = Exercise("Spelling", "Inverse", "DoublePenalty", "Yes", "Bonus", "10", "Penalty", "4");
			Card asked = Asked(spelling);
			Assert.False(asked.IsDirect);
			Card typed = null;
			foreach (Card card in TestHost.Host.ActiveLanguage.Cards)
				if (!card.IsDirect && card.Word != asked.Word)
					typed = card;
			int askedPenalty = Sum(asked, "Penalty"), typedPenalty = Sum(typed, "Penalty"), askedBonus = Sum(asked, "Bonus");

			// Typing another card's word: with DoublePenalty both the asked and the typed card get
			// the Penalty of 4.
			Answer(spelling, typed.Word);
			Assert.Equal(askedPenalty + 4, Sum(asked, "Penalty"));
			Assert.Equal(typedPenalty + 4, Sum(typed, "Penalty"));
			// A wrong answer keeps the same card asked.
			Assert.Equal(asked.Word, Asked(spelling).Word);

			// Upper case still scores the bonus and adds no penalty.
			Answer(spelling, asked.Word.ToUpper());
			Assert.Equal(askedBonus + 10, Sum(asked, "Bonus"));
			Assert.Equal(askedPenalty + 4, Sum(asked, "Penalty"));
		}

		[Fact]
		public void VariantsScoresByCardsAndByTranslations()
		{
			TestHost.Open(WriteVocabulary("Swedish", "hus=house", "katt=cat", "bok=book", "hund=dog"));
			string[][] modes = new string[][]{
				new string[]{"AllTranslations", "BonusByCards", "PenaltyByCards"},
				new string[]{"OneOfTranslations", "BonusByTransls", "PenaltyByTransls"}};
			foreach (string[] mode in modes)
			{
				Form variants = Exercise("Variants", "Direct", "TestingMode", mode[0], mode[1], "7", mode[2], "3", "VariantsCount", "4");
				Card asked = Asked(variants, true);
				int penalty = Sum(asked, "Penalty"), bonus = Sum(asked, "Bonus");
				// a wrong choice: another card's translation
				foreach (Control row in TestHost.Find<Control>(variants, "pnlVariants").Controls)
					if (row is ButtonBase && row.Text != Translations(asked))
					{
						if (row is RadioButton) ((RadioButton)row).Checked = true;
						else ((CheckBox)row).Checked = true;
						break;
					}
				Click(variants, "btnCheck");
				Assert.Equal(penalty + 3, Sum(asked, "Penalty"));
				Assert.Equal(asked.Word, Asked(variants, true).Word);

				foreach (Control row in TestHost.Find<Control>(variants, "pnlVariants").Controls)
					if (row is ButtonBase && row.Visible)
					{
						// Only visible rows are set: the right one checked, every other cleared.
						if (row is RadioButton) ((RadioButton)row).Checked = (row.Text == Translations(asked));
						else ((CheckBox)row).Checked = (row.Text == Translations(asked));
					}
				Click(variants, "btnCheck");
				Assert.Equal(bonus + 7, Sum(asked, "Bonus"));
				Assert.Equal(penalty + 3, Sum(asked, "Penalty"));
			}
		}

		[Fact]
		public void SpellingMemorizedWithNoCardLeftToAsk()
		{
			string file = WriteVocabulary("Danish", "hus=house", "kat=cat");
			// "hus" gets no reverse card: once "cat" is memorized, no reverse card is left to ask
			File.WriteAllText(file, File.ReadAllText(file).Replace("<Card Word=\"house\" IsDirect=\"False\"><Translation Text=\"hus\" /></Card>\n", ""));
			TestHost.Open(file);
			Form spelling = Exercise("Spelling", "Inverse");
			Card asked = Asked(spelling);
			Assert.Equal("cat", asked.Word);
			Click(spelling, "btnMemorize");
			// Memorize gives a bonus equal to PassingPoints and takes the card out of the portion.
			Assert.Equal(int.Parse(TestHost.Host.Config.GetSettingValue("PassingPoints", "18")), Sum(asked, "Bonus"));
			Assert.True(TestHost.Host.ActiveLanguage.Portion.GetCard(asked) < 0);
			Assert.Contains("There are no Cards for testing.", TestHost.Find<Control>(spelling, "rtxtAnswers").Text);
		}

		[Fact]
		public void PointsOfAReverseCardShowItsScore()
		{
			TestHost.Open(WriteVocabulary("Dutch", "huis=house", "kat=cat"));
			Form spelling = Exercise("Spelling", "Inverse");
			Card penalized = Asked(spelling);
			Answer(spelling, "wrong");
			Form variants = Exercise("Variants", "Inverse", "TestingMode", "AllTranslations");
			bool seen = false;
			// Practices pick cards afresh; 40 runs must show the penalized card at least once, and
			// every shown score is bonus minus penalty.
			for (int i=0; i<40; i++)
			{
				Click(variants, "btnPractice");
				Card asked = Asked(variants, false);
				seen |= (asked.Word == penalized.Word);
				Assert.Equal((Sum(asked, "Bonus") - Sum(asked, "Penalty")).ToString(), TestHost.Find<Control>(variants, "lblFScores").Text);
			}
			Assert.True(seen);
			spelling = Exercise("Spelling", "Inverse");
			seen = false;
			for (int i=0; i<40; i++)
			{
				Click(spelling, "btnPractice");
				Card asked = Asked(spelling);
				seen |= (asked.Word == penalized.Word);
				Assert.Equal((Sum(asked, "Bonus") - Sum(asked, "Penalty")).ToString(), TestHost.Find<Control>(spelling, "lblFScores").Text);
			}
			Assert.True(seen);
		}

		[Fact]
		public void PracticeSummaryCountsNoSkippedCardsWhenAllWereAnswered()
		{
			TestHost.Open(WriteVocabulary("Polish", "dom=house", "kot=cat", "pies=dog"));
			// TestingCards 2 out of three cards: two right answers end the practice with its
			// summary.
			Form spelling = Exercise("Spelling", "Direct", "TestingCards", "2");
			Answer(spelling, Asked(spelling).Word);
			Answer(spelling, Asked(spelling).Word);
			Assert.Contains("Cards Skipped: 0", TestHost.Find<Control>(spelling, "rtxtAnswers").Text);

			Form variants = Exercise("Variants", "Direct", "TestingCards", "2", "TestingMode", "AllTranslations");
			for (int i=0; i<2; i++)
			{
				string right = Translations(Asked(variants, true));
				foreach (Control row in TestHost.Find<Control>(variants, "pnlVariants").Controls)
					if (row is RadioButton)
						((RadioButton)row).Checked = (row.Text == right);
				Click(variants, "btnCheck");
			}
			string summary = null;
			// The Variants summary is a RichTextBox inside pnlVariants; the last one found is
			// taken.
			foreach (Control c in TestHost.Find<Control>(variants, "pnlVariants").Controls)
				if (c is RichTextBox)
					summary = c.Text;
			Assert.Contains("Cards Skipped: 0", summary);
		}

		[Fact]
		public void VariantsShowsTheRightAnswerOnceAmongCardsWithTheSameTranslations()
		{
			// Both cards have the same translations; the right answer must appear as a single row
			// even with VariantsCount 2.
			TestHost.Open(WriteVocabulary("Czech", "velky=big;large", "obrovsky=big;large"));
			Form variants = Exercise("Variants", "Direct", "TestingMode", "AllTranslations", "VariantsCount", "2");
			for (int i=0; i<10; i++)
			{
				Click(variants, "btnPractice");
				int rows = 0;
				foreach (Control row in TestHost.Find<Control>(variants, "pnlVariants").Controls)
					if (row is RadioButton)
					{
						rows++;
						Assert.Equal("big; large", row.Text);
					}
				Assert.Equal(1, rows);
			}
		}

		[Fact]
		public void LettersCountFollowsTheTypedLengthWithoutLetterTips()
		{
			TestHost.Open(WriteVocabulary("Finnish", "talo=house", "kissa=cat"));
			Form spelling = Exercise("Spelling", "Direct", "ShowTips", "Yes", "ShowLettersCount", "Yes",
				"ShowFirstLetter", "No", "ShowLettersPercent", "No");
			Card asked = Asked(spelling);
			TextBox answer = TestHost.Find<TextBox>(spelling, "txtAnswer");
			// With the other tips off, the first control of pnlTips is the letters count.
			Label count = (Label)TestHost.Find<Control>(spelling, "pnlTips").Controls[0];
			Assert.Equal(asked.Word.Length.ToString(), count.Text);
			answer.Text = "x";
			// the key goes up in the answer box
			typeof(Control).GetMethod("OnKeyUp", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
				.Invoke(answer, new object[]{new KeyEventArgs(Keys.X)});
			// Red once the typed length, 1, differs from the word's length.
			Assert.Equal(System.Drawing.Color.Red, count.ForeColor);
		}

		[Fact]
		public void OptionPagesInToolsOptionsTakeEffectAtTheNextPractice()
		{
			TestHost.Open(WriteVocabulary("Norwegian", "hus=house", "katt=cat"));
			foreach (string name in new string[]{"Spelling", "Variants"})
				TestHost.Host.Config.SetSettingValue(TestHost.Addin(name), "UseVocabularyFonts", "No");
			int pages = 0, fontChoices = 0;
			TestHost.Answer("RennoTra.frmOptions", delegate(Form options)
			{
				foreach (Control page in TestHost.Find<Control>(options, "pnlOptions").Controls)
					if (page is RennoTra.Spelling.frmOptions || page is RennoTra.Variants.frmOptions)
					{
						pages++;
						foreach (string button in new string[]{"btnCardsFont", "btnTranslsFont", "btnTranscriptionsFont"})
							if (TestHost.Find<Control>(page, button).Enabled)
								fontChoices++;
						if (page is RennoTra.Spelling.frmOptions)
							TestHost.Find<NumericUpDown>(page, "numBonus").Value = 7;
					}
				Click(options, "btnOk");
			}, delegate { TestHost.MenuEntry("&Tools", "&Options...").PerformClick(); });
			Assert.Equal(2, pages);
			// own fonts: every font can be chosen on both pages
			Assert.Equal(6, fontChoices);

			// Exercise starts a new practice, which is where the bonus of 7 set in the options
			// takes effect.
			Form spelling = Exercise("Spelling", "Direct");
			Card asked = Asked(spelling);
			int bonus = Sum(asked, "Bonus");
			Answer(spelling, asked.Word);
			Assert.Equal(bonus + 7, Sum(asked, "Bonus"));
		}

		[Fact]
		public void SpellingRunsInTestModeAsItsOwnWindowOnlyWhenTheSettingAllows()
		{
			TestHost.Open(WriteVocabulary("Icelandic", "hus=house", "kottur=cat"));
			Form spelling = Exercise("Spelling", "Direct", "RunExercise", "No");
			AddinMessage msg = new AddinMessage("RUN_TEST_MODE");
			TestHost.Addin("Spelling").ProcessMessage(msg);
			// With RunExercise No, the message stays unanswered and the form stays inside the
			// host.
			Assert.Null(msg.Body);
			Assert.False(spelling.TopLevel);

			TestHost.Host.Config.SetSettingValue(TestHost.Addin("Spelling"), "RunExercise", "Yes");
			// The same message is sent again; Body "OK" marks it answered.
			TestHost.Addin("Spelling").ProcessMessage(msg);
			Assert.Equal("OK", msg.Body);
			Assert.True(spelling.TopLevel);
			Assert.True(spelling.Visible);
			Assert.True(TestHost.Find<Control>(spelling, "btnFinish").Visible);
			// a message another addin already answered opens nothing more
			TestHost.Addin("Spelling").ProcessMessage(msg);
			Assert.Equal("OK", msg.Body);

			Click(spelling, "btnFinish");
			// The form goes back into the host only once queued events have run.
			Application.DoEvents();
			Assert.False(spelling.TopLevel);
			Assert.Same(TestHost.Host, spelling.Parent);
			Assert.False(TestHost.Find<Control>(spelling, "btnFinish").Visible);
		}

	}
}
