/*
 * Tests of the vocabulary data layer: XML loading and saving, including saving back to the loaded
 * file, scoring from statistics, building and restoring a portion, reading an older file, and save
 * progress. Most tests load a copy of example.xml made by TestData.Copy, so writing beside it
 * touches no shared file, and check it with AssertExample. Others build a vocabulary in memory
 * with Generate and NewCard. Progress is read through the static Vocabulary.ProgressChanged event,
 * so that handler is removed in a finally block.
 */
using System.Collections.Generic;
using System.IO;
using RennoTra.VocabularyData;
using Xunit;

namespace RennoTra.Tests
{
	public class VocabularyDataTests
	{
		/// <summary>
		/// Checks the content of example.xml: German holds 4 cards by default, Haus carries
		/// article, word form and phrase, and go is looked up with false where Haus uses true.
		/// </summary>
		static void AssertExample(Vocabulary voc, int count = 4)
		{
			Assert.Equal("Example", voc.Name);
			Language german = voc.Languages["German"];
			Assert.Equal(count, german.Cards.Count);
			Card haus = german.Cards[german.Cards.GetCard("Haus", true, true)];
			Assert.Equal("house", haus.Equivalent);
			Assert.Equal("house", haus.Translations[0].Text);
			Assert.Equal("das", haus.Translations[0].Article.Name);
			Assert.Equal("Häuser", haus.Translations[0].Wordforms[0].Text);
			Assert.Equal("at home", haus.Translations[0].Phrases[0].Translation);
			Card go = german.Cards[german.Cards.GetCard("go", false, true)];
			Assert.Equal("gehen", go.Translations[0].Text);
		}

		[Fact]
		public void LoadXmlGivesTheCardsAndSaveAsKeepsThem()
		{
			string file = TestData.Copy("example.xml");
			Vocabulary voc = Vocabulary.LoadXml(file);
			AssertExample(voc);

			// The copy goes into the same fresh folder, so the second load reads only what SaveXml
			// wrote.
			string copy = Path.Combine(Path.GetDirectoryName(file), "copy.xml");
			Assert.True(Vocabulary.SaveXml(voc, copy));
			voc.Dispose();
			Vocabulary again = Vocabulary.LoadXml(copy);
			AssertExample(again);
			again.Dispose();
		}

		static Card NewCard(bool isDirect, string word, string translation)
		{
			Card card = new Card(isDirect, word);
			card.Translations.Add(new Translation(translation));
			return card;
		}

		/// <summary>
		/// Builds one language named Language with count direct cards, word0 translated
		/// translation0, word1 translated translation1, and so on.
		/// </summary>
		static Vocabulary Generate(string word, string translation, int count)
		{
			Vocabulary voc = new Vocabulary();
			Language language = new Language("Language");
			voc.Languages.Add(language);
			for (int i = 0; i < count; i++)
				language.Cards.Add(NewCard(true, word + i, translation + i));
			return voc;
		}

		/// <summary>
		/// SaveXml without a path writes back to the file the vocabulary was loaded from.
		/// </summary>
		[Fact]
		public void SaveXmlToItsOwnFileKeepsEveryCard()
		{
			string file = TestData.Copy("example.xml");
			Vocabulary voc = Vocabulary.LoadXml(file);
			voc.Languages["German"].Cards.Add(NewCard(true, "Katze", "cat"));
			Assert.True(Vocabulary.SaveXml(voc));
			// One added card raises the count by two, the card and its mirror: 4 + 2 = 6.
			AssertExample(voc, 6);
			// The second save to the same file must keep all six cards as well.
			Assert.True(Vocabulary.SaveXml(voc));
			voc.Dispose();

			Vocabulary again = Vocabulary.LoadXml(file);
			AssertExample(again, 6);
			Cards cards = again.Languages["German"].Cards;
			Assert.Equal("cat", cards[cards.GetCard("Katze", true, true)].Translations[0].Text);
			again.Dispose();
		}

		[Fact]
		public void ScoreIsBonusLessPenalty()
		{
			Statistics stat = new Statistics();
			Language german = new Language("German");
			Card haus = new Card(true, "Haus");
			// With no statistics at all the score is int.MinValue.
			Assert.Equal(int.MinValue, stat.Score(german, haus));
			stat.Add(german, haus).Add(new StatItem("Testing", true, "Bonus", 5));
			stat.Add(german, haus).Add(new StatItem("Testing", true, "Penalty", 2));
			// Bonus 5 less penalty 2 gives 3.
			Assert.Equal(3, stat.Score(german, haus));
		}

		[Fact]
		public void CreatePortionLeavesOutLearnedCardsAndTheirMirrors()
		{
			Vocabulary voc = Vocabulary.LoadXml(TestData.Copy("example.xml"));
			Language german = voc.Languages["German"];
			Statistics stat = new Statistics();
			// gehen gets a bonus of 18, the same as the last argument of CreatePortion.
			stat.Add(german, true, "gehen").Add(new StatItem("Testing", true, "Bonus", 18));

			Cards portion = german.CreatePortion(stat, 10, 18);
			// Of the four cards, gehen and its mirror go are left out, so only Haus and its mirror
			// house remain, though 10 were allowed.
			Assert.Equal(2, portion.Count);
			Assert.Equal("Haus", portion[0].Word);
			Assert.Equal("house", portion[1].Word);
			voc.Dispose();
		}

		[Fact]
		public void RestorePortionTopsAnEmptyPortionUpToTheCount()
		{
			Vocabulary voc = Vocabulary.LoadXml(TestData.Copy("example.xml"));
			Language german = voc.Languages["German"];
			german.RestorePortion(new Statistics(), 2, 18);
			// With empty statistics and a count of 2, the portion gets two direct cards; their
			// mirrors bring it to 4.
			Assert.Equal(2, german.Portion.GetCards(true).Count);
			Assert.Equal(4, german.Portion.Count);
			voc.Dispose();
		}

		[Fact]
		public void CyrillicVocabularyReopensWithEveryCard()
		{
			string file = Path.Combine(TestData.NewFolder(), "russian.xml");
			Assert.True(Vocabulary.SaveXml(Generate("слово", "перевод", 300), file));

			Vocabulary voc = Vocabulary.LoadXml(file);
			Cards cards = voc.Languages["Language"].Cards;
			// 300 generated cards reopen as 600: each direct card plus its mirror, whose word is
			// the translation.
			Assert.Equal(600, cards.Count);
			foreach (Card card in cards)
				Assert.StartsWith(card.IsDirect ? "слово" : "перевод", card.Word);
			voc.Dispose();
		}

		[Fact]
		public void ReverseEntryOfOldPortionSurvivesConversion()
		{
			string file = Path.Combine(TestData.NewFolder(), "old.xml");
			File.WriteAllText(file, "<Vocabulary Name='Old' Author='' Company='' Email='' Homepage='' Description=''>" +
				"<Language Name='German' Keyboard='' RightToLeft='False'><Card Word='Hund' Transcription=''>" +
				"<Translation Text='dog' Article='' GrammaticalTerm='' /></Card>" +
				"<Portion Direction='Reverse' Word='dog' /></Language></Vocabulary>");

			// The file has no Version attribute; 1.2 is passed so it is read as an old file, and
			// its Reverse portion entry must become a reverse card.
			Cards portion = Vocabulary.LoadXml(file, "1.2").Languages["German"].Portion;
			Card card = (Card)Assert.Single(portion);
			Assert.False(card.IsDirect);
			Assert.Equal("dog", card.Word);
		}

		[Fact]
		public void TwoLineDescriptionAndTabInNameSurviveTheIndex()
		{
			string file = TestData.Copy("example.xml");
			Vocabulary voc = Vocabulary.LoadXml(file);
			voc.Name = "Tab\tName";
			voc.Description = "line1\r\nline2\\n";
			string copy = Path.Combine(Path.GetDirectoryName(file), "copy.xml");
			Assert.True(Vocabulary.SaveXml(voc, copy));
			voc.Dispose();

			Vocabulary again = Vocabulary.LoadXml(copy);
			Assert.Equal("Tab\tName", again.Name);
			// Author is not set here; Someone comes from example.xml and must survive the changed
			// name and description.
			Assert.Equal("Someone", again.Author);
			// The description holds both a real line break and a backslash followed by n, and both
			// must come back unchanged.
			Assert.Equal("line1\r\nline2\\n", again.Description);
			again.Dispose();
		}

		[Fact]
		public void SavingProgressRisesForFewCards()
		{
			List<int> values = new List<int>();
			ProgressEventHandler handler = delegate(ProgressEventArgs e) { if (e.Title == "Saving file") values.Add(e.Value); };
			Vocabulary.ProgressChanged += handler;
			try
			{
				Assert.True(Vocabulary.SaveXml(Generate("word", "translation", 5), Path.Combine(TestData.NewFolder(), "ten.xml")));
			}
			finally
			{
				Vocabulary.ProgressChanged -= handler;
			}
			// Five generated cards become ten with their mirrors, and saving reports one value per
			// card, 0 through 9.
			Assert.Equal(new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 }, values);
		}

		[Fact]
		public void AddingAnExistingWordInInverseModeLeavesOneCard()
		{
			Vocabulary voc = Vocabulary.LoadXml(TestData.Copy("example.xml"));
			Cards cards = voc.Languages["German"].Cards;
			int index = cards.Add(NewCard(false, "go", "laufen"));
			// The mirror "laufen" sorts in front of "go"; the returned position is still that of go.
			Assert.Equal("go", cards[index].Word);

			Cards reverse = cards.GetCards(false);
			// go already existed as a reverse card, so laufen joins it as a second translation
			// instead of making a new reverse card.
			Assert.Equal(2, reverse.Count);
			Assert.Equal("go", reverse[0].Word);
			Assert.Equal(2, reverse[0].Translations.Count);
			Assert.Equal("house", reverse[1].Word);
			voc.Dispose();
		}
	}
}
