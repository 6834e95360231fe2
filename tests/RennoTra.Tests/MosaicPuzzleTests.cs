using System;
using System.Collections;
using System.Reflection;
using System.Windows.Forms;
using RennoTra.AddinInterface;
using RennoTra.VocabularyData;
using Xunit;

namespace RennoTra.Tests
{
	public class MosaicPuzzleTests
	{
		/// <summary>
		/// Takes the first card's word of every UpdateCardsInfo the host passes to the addins it
		/// attached: it is put into that list while a test runs.
		/// </summary>
		class CardsInfo : IAddin
		{
			static ArrayList Attached
			{
				// Read anew on each use from the shared host, so the attached list is never cached
				// across tests.
				get { return (ArrayList)typeof(frmMain).GetField("m_Attached", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(TestHost.Host); }
			}
			/// <summary>
			/// Once added, this addin receives every host message; each test must call Remove in
			/// finally, or later tests get a stray addin.
			/// </summary>
			public CardsInfo() { Attached.Add(this); }
			public void Remove() { Attached.Remove(this); }

			public ArrayList Words = new ArrayList();
			public string Name { get { return "Cards Info"; } }
			public string Description { get { return ""; } }
			public AddinControls Controls { get { return new AddinControls(); } }
			public void Attach() {}
			public void Detach() {}
			public bool IsAttached { get { return true; } }
			public void ProcessMessage(AddinMessage aMessage)
			{
				if (aMessage.ID == "UpdateCardsInfo")
					Words.Add(((Cards)aMessage.ObjectRef)[0].Word);
			}
		}

		/// <summary>
		/// Writes and opens a vocabulary of one language with direct and reverse cards (words
		/// with distinct letters, given in the order of both words and translations) and one
		/// language without cards.
		/// </summary>
		static void OpenVocabulary(params string[] wordsAndTranslations)
		{
			// direct cards first, each kind sorted, as the vocabulary keeps them
			string cards = "", reverse = "";
			// Arguments come in pairs of word and translation; an odd count throws at i + 1.
			for (int i = 0; i < wordsAndTranslations.Length; i += 2)
			{
				cards += "<Card Word=\"" + wordsAndTranslations[i] + "\" IsDirect=\"True\"><Translation Text=\"" + wordsAndTranslations[i + 1] + "\" /></Card>\n";
				reverse += "<Card Word=\"" + wordsAndTranslations[i + 1] + "\" IsDirect=\"False\"><Translation Text=\"" + wordsAndTranslations[i] + "\" /></Card>\n";
			}
			// Latin is the language without cards that
			// LanguageWithoutCardsLeavesNoAnswerButtonEnabled switches to.
			TestHost.Open(TestHost.WriteVocabulary("Exercise", "German", cards + reverse, "Latin", ""));
		}

		/// <summary>The exercise form the addin gave the host for its main window.</summary>
		static Form Exercise(string name)
		{
			foreach (AddinControl c in TestHost.Addin(name).Controls)
				if (c.Place == AddinControlPlace.MainContainer)
					return (Form)c.RefControl;
			// null when the addin gives no control for the main container.
			return null;
		}

		static int Score(Card card)
		{
			int score = TestHost.Host.LogStatistics.Score(TestHost.Host.ActiveLanguage, card);
			// int.MinValue is taken as 0, so before - penalty cannot wrap around.
			return score == int.MinValue ? 0 : score;
		}

		static int Setting(string addin, string key, string byDefault)
		{
			// byDefault is used when the setting is unset; whichever value applies must parse as
			// an int.
			return int.Parse(TestHost.Host.Config.GetSettingValue(TestHost.Addin(addin), key, byDefault));
		}

		/// <summary>The direct card Puzzle shows: its translation is the Word label.</summary>
		static Card PuzzleCard(Form puzzle)
		{
			foreach (Card card in TestHost.Host.ActiveLanguage.Cards)
				if (card.IsDirect && card.Translations[0].Text == TestHost.Find<Label>(puzzle, "lblWord").Text)
					return card;
			return null;
		}

		/// <summary>Clicks the letters of the pool in the order given.</summary>
		static void Arrange(Form puzzle, string letters)
		{
			Panel pool = TestHost.Find<Panel>(puzzle, "pnlAnswer");
			// Each letter clicks the first button showing it, which is why the words need distinct
			// letters.
			foreach (char letter in letters)
				foreach (Control button in pool.Controls)
					if (button.Text == letter.ToString())
					{
						((Button)button).PerformClick();
						break;
					}
		}

		[Fact]
		public void PuzzleScoresRightAndWrongAnswersAndTellsTheAddins()
		{
			OpenVocabulary("Apfel", "apple", "Brot", "bread");
			CardsInfo info = new CardsInfo();
			try
			{
				TestHost.MenuEntry("&Addins", "&Puzzle").PerformClick();
				Form puzzle = Exercise("Puzzle");
				Assert.True(puzzle.Visible);
				Assert.Equal("Puzzle", TestHost.Host.StatusBar.Panels[0].Text);

				Card card = PuzzleCard(puzzle);
				int before = Score(card);
				Arrange(puzzle, card.Word);
				TestHost.Find<Button>(puzzle, "btnCheck").PerformClick();
				Assert.Equal(before + Setting("Puzzle", "BonusPuzzle", "6"), Score(card));
				Assert.Equal(card.Word, info.Words[0]);

				// After a check Puzzle shows the next card, so the shown card is looked up again.
				card = PuzzleCard(puzzle);
				before = Score(card);
				char[] reversed = card.Word.ToCharArray();
				Array.Reverse(reversed);
				// With distinct letters, the reversed word is always a wrong arrangement.
				Arrange(puzzle, new string(reversed));
				TestHost.Find<Button>(puzzle, "btnCheck").PerformClick();
				Assert.Equal(before - Setting("Puzzle", "PenaltyPuzzle", "4"), Score(card));
				Assert.Equal(card.Word, info.Words[1]);
			}
			finally
			{
				info.Remove();
			}
		}

		[Fact]
		public void MosaicScoresARightPairAndLogsAWrongPairOnce()
		{
			OpenVocabulary("Ei", "egg", "Fisch", "fish", "Haus", "house");
			CardsInfo info = new CardsInfo();
			try
			{
				TestHost.MenuEntry("&Addins", "&Mosaic").PerformClick();
				Form mosaic = Exercise("Mosaic");
				Assert.True(mosaic.Visible);
				Assert.False(Exercise("Puzzle").Visible);
				Assert.Equal("Mosaic", TestHost.Host.StatusBar.Panels[0].Text);

				ListBox cards = TestHost.Find<ListBox>(mosaic, "lstCards");
				ListBox answers = TestHost.Find<ListBox>(mosaic, "lstAnswers");
				Card card = (Card)cards.Items[0];
				int before = Score(card);
				cards.SelectedIndex = 0;
				// The answers list holds Card objects, so the right answer is found as the same
				// card.
				answers.SelectedIndex = answers.Items.IndexOf(card);
				TestHost.Find<Button>(mosaic, "btnCheck").PerformClick();
				Assert.Equal(before + Setting("Mosaic", "BonusByCards", "4"), Score(card));
				Assert.Equal(card.Word, info.Words[0]);
				Assert.Same(card, TestHost.Find<ListBox>(mosaic, "lstRAnswers").Items[0]);

				// the one card left, paired with the answer already given
				card = (Card)cards.Items[0];
				before = Score(card);
				cards.SelectedIndex = 0;
				// Any index but the right one: 0, unless 0 is the right answer, then 1.
				answers.SelectedIndex = answers.Items.IndexOf(card) == 0 ? 1 : 0;
				TestHost.Find<Button>(mosaic, "btnCheck").PerformClick();
				Assert.Equal(before - Setting("Mosaic", "PenaltyByCards", "2"), Score(card));
				StatItem[] practices = TestHost.Host.LogStatistics.Stats["Begin practice: Mosaic"];
				StatItem[] shown = practices[practices.Length - 1].ChildStatItems["Show Card"];
				// Exactly one Wrong Answer under the last Show Card of the last Mosaic practice.
				Assert.Single(shown[shown.Length - 1].ChildStatItems["Wrong Answer"]);
			}
			finally
			{
				info.Remove();
			}
		}
			[Fact]
		public void PuzzleMemorizedNamesThatCardAndTheSummaryCountsOneSkip()
		{
			OpenVocabulary("Dach", "roof", "Zug", "train");
			CardsInfo info = new CardsInfo();
			try
			{
				TestHost.MenuEntry("&Addins", "&Puzzle").PerformClick();
				Form puzzle = Exercise("Puzzle");
				// The first card is skipped and the next two are memorized, so the summary counts
				// one skip.
				TestHost.Find<Button>(puzzle, "btnSkip").PerformClick();
				string first = PuzzleCard(puzzle).Word;
				TestHost.Find<Button>(puzzle, "btnMemorize").PerformClick();
				string last = PuzzleCard(puzzle).Word;
				Assert.NotEqual(first, last);
				TestHost.Find<Button>(puzzle, "btnMemorize").PerformClick();
				// Only the two memorized cards reach the addins, in order; the skip sends no
				// UpdateCardsInfo.
				Assert.Equal(new string[]{first, last}, info.Words.ToArray(typeof(string)));
				Assert.Contains("Cards Skipped: 1", TestHost.Find<RichTextBox>(puzzle, "rtxtAnswers").Text);
				// With no card left, Memorize is disabled.
				Assert.False(TestHost.Find<Button>(puzzle, "btnMemorize").Enabled);
			}
			finally
			{
				info.Remove();
			}
		}

		[Fact]
		public void LanguageWithoutCardsLeavesNoAnswerButtonEnabled()
		{
			OpenVocabulary("Kuh", "cow");
			Form mosaic = Exercise("Mosaic");
			Form puzzle = Exercise("Puzzle");
			Assert.True(TestHost.Find<Button>(mosaic, "btnCheck").Enabled);
			Assert.True(TestHost.Find<Button>(puzzle, "btnCheck").Enabled);

			TestHost.MenuEntry("&View", "Latin").PerformClick();
			Assert.Equal("Latin", TestHost.Host.ActiveLanguage.Name);
			foreach (string button in new string[]{"btnCheck", "btnMemorize"})
				Assert.False(TestHost.Find<Button>(mosaic, button).Enabled, button);
			foreach (string button in new string[]{"btnCheck", "btnShowAnswer", "btnSkip", "btnMemorize"})
				Assert.False(TestHost.Find<Button>(puzzle, button).Enabled, button);
		}
	}
}
