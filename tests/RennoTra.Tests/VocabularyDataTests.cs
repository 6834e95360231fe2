using System.IO;
using RennoTra.VocabularyData;
using Xunit;

namespace RennoTra.Tests
{
	public class VocabularyDataTests
	{
		static void AssertExample(Vocabulary voc)
		{
			Assert.Equal("Example", voc.Name);
			Language german = voc.Languages["German"];
			Assert.Equal(4, german.Cards.Count);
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

			string copy = Path.Combine(Path.GetDirectoryName(file), "copy.xml");
			Assert.True(Vocabulary.SaveXml(voc, copy));
			voc.Dispose();
			Vocabulary again = Vocabulary.LoadXml(copy);
			AssertExample(again);
			again.Dispose();
		}
	}
}
