using System;
using System.Linq;
using System.Windows.Forms;
using RennoTra.AddinInterface;
using RennoTra.Controls;
using RennoTra.VocabularyData;
using RennoTra.VocabularyEditor;
using Xunit;

namespace RennoTra.Tests
{
	/// <summary>The vocabulary editor as the host attaches it, driven through its menus, bars and dialogs.</summary>
	public class EditorTests
	{
		// ---- driving the program as a user does

		static void Ok(Form f)
		{
			TestHost.Find<Button>(f, "btnOk").PerformClick();
		}

		/// <summary>Clicks the menu entry or bar button with that text among the bars under root.</summary>
		static void Click(Control root, string text, bool inMenu)
		{
			// Only menu strips are searched when inMenu is true, and only other strips otherwise.
			// A matching but disabled item fails the test rather than being skipped.
			foreach (ToolStrip strip in All(root).OfType<ToolStrip>())
				if ((strip is MenuStrip) == inMenu)
				{
					ToolStripItem item = Find(strip.Items, text);
					if (item != null)
					{
						Assert.True(item.Enabled, text + " is disabled");
						item.PerformClick();
						return;
					}
				}
			throw new Exception("no " + text);
		}

		static ToolStripItem Find(ToolStripItemCollection items, string text)
		{
			foreach (ToolStripItem item in items)
			{
				// Texts are compared without '&' mnemonics. Tool bar buttons also match by their
				// tooltip.
				if (item.Text.Replace("&", "") == text || item.ToolTipText == text)
					return item;
				if (item is ToolStripDropDownItem)
				{
					ToolStripItem sub = Find(((ToolStripDropDownItem)item).DropDownItems, text);
					if (sub != null)
						return sub;
				}
			}
			return null;
		}

		static System.Collections.Generic.IEnumerable<Control> All(Control root)
		{
			foreach (Control c in root.Controls)
			{
				yield return c;
				foreach (Control d in All(c))
					yield return d;
			}
		}

		static void Menu(string text) { Click(TestHost.Host, text, true); }
		static void Button(string text) { Click(TestHost.Host, text, false); }

		static void Context(string text)
		{
			// The list's context menu is an old-style ContextMenu, so it is searched by MenuItem
			// text without '&'.
			MenuItem item = List.ContextMenu.MenuItems.Cast<MenuItem>().First(m => m.Text.Replace("&", "") == text);
			Assert.True(item.Enabled, text + " is disabled");
			item.PerformClick();
		}

		// ---- the editor in the host

		static frmWordsList Editor
		{
			get { return TestHost.Host.Controls.OfType<frmWordsList>().Single(); }
		}

		static VirtualListView List
		{
			get { return TestHost.Find<VirtualListView>(Editor, "lsvCards"); }
		}

		static Language German
		{
			get { return TestHost.Host.ActiveLanguage; }
		}

		static string Panel(int i)
		{
			return TestHost.Host.StatusBar.Panels[i].Text;
		}

		static string Cards()
		{
			return string.Join(" ", German.Cards.Cast<Card>().Select(c => (c.IsDirect ? "D:" : "I:") + c.Word + "[" +
				string.Join(",", c.Translations.Cast<Translation>().Select(t => t.Text)) + "]"));
		}

		static Card Card(string word, bool isDirect)
		{
			return German.Cards[German.Cards.GetCard(word, isDirect, true)];
		}

		/// <summary>Opens a fresh copy of the example in the given direction, without statistics and portion.</summary>
		static string Open(string direction)
		{
			string file = TestData.Copy("example.xml");
			TestHost.Open(file);
			// With the statistics removed, the Memorized panel counts only what the test itself
			// passes.
			TestHost.Host.LogStatistics.Remove(German);
			if (!Editor.Visible)
				Menu("Vocabulary Editor");
			// View > Direct, Inverse or Both: the list holds that direction's cards
			TestHost.MenuEntry("&View", direction).PerformClick();
			// Both counts every card, and Direct or Inverse counts only the cards with that
			// IsDirect.
			Assert.Equal(German.Cards.Cast<Card>().Count(c => direction == "Both" || c.IsDirect == (direction == "Direct")), List.ListManager.Count);
			// the exercises fill an empty portion when a vocabulary opens
			German.Portion.Clear();
			return file;
		}

		static void Pass(Card card)
		{
			// One passed item for the card is enough for the Memorized panel to count it.
			TestHost.Host.LogStatistics.Add(German, card).Add(new StatItem("Testing", true, "Bonus", 20));
		}

		/// <summary>
		/// This sets Position to the last matching row. The assert fails if the current card ends
		/// up with another word.
		/// </summary>
		static void Select(string word, bool isDirect)
		{
			for (int i = 0; i < List.ListManager.Count; i++)
				if (((Card)List.ListManager.List[i]).Word == word && ((Card)List.ListManager.List[i]).IsDirect == isDirect)
					List.ListManager.Position = i;
			Assert.Equal(word, ((Card)List.ListManager.Current).Word);
		}

		// ---- jobs

		[Fact]
		public void AddCardFromTheEditMenuAddsItsMirrorAndIsSavedWithTheVocabulary()
		{
			string file = Open("Both");
			// Answer handles the named form that the second action opens. The nested Answer
			// handles the translation dialog opened from inside the card dialog.
			TestHost.Answer("frmCard", card =>
			{
				TestHost.Find<TextBox>(card, "txtWord").Text = "Katze";
				TestHost.Answer("frmTranslation", tr => { TestHost.Find<TextBox>(tr, "txtTranslation").Text = "cat"; Ok(tr); },
					() => Click(card, "Add Translation", false));
				Ok(card);
			}, () => Menu("Add Card"));

			// Adding a direct card also adds its inverse mirror, cat[Katze], taking the count from
			// 4 cards to 6.
			Assert.Equal("D:gehen[go] D:Haus[house] D:Katze[cat] I:cat[Katze] I:go[gehen] I:house[Haus]", Cards());
			Assert.Equal("Katze", ((Card)List.ListManager.Current).Word);
			Assert.Equal("Cards: 6", Panel(2));
			Assert.True(TestHost.Host.ActiveVocabulary.Modified);

			Menu("Save");
			TestHost.Open(file);
			// Reopening reads the saved file, so the mirror must have been written too.
			Assert.Equal("D:gehen[go] D:Haus[house] D:Katze[cat] I:cat[Katze] I:go[gehen] I:house[Haus]", Cards());
		}

		[Fact]
		public void EditCardInDirectAndInInverseModeChangesThatCardOnly()
		{
			Open("Direct");
			Select("Haus", true);
			TestHost.Answer("frmCard", card => { TestHost.Find<TextBox>(card, "txtWord").Text = "Auto"; Ok(card); }, () => Button("Edit Card"));
			// Renaming the word also updates the mirror's translation, I:house[Auto].
			Assert.Equal("D:Auto[house] D:gehen[go] I:go[gehen] I:house[Auto]", Cards());
			Assert.Equal("Auto", ((Card)List.ListManager.Current).Word);

			// in Inverse mode row 0 is "go", while the language's card 0 is "Auto"
			Context("Inverse");
			Select("go", false);
			TestHost.Answer("frmCard", card => { TestHost.Find<TextBox>(card, "txtWord").Text = "walk"; Ok(card); }, () => Context("Edit Card"));
			Assert.Equal("D:Auto[house] D:gehen[walk] I:house[Auto] I:walk[gehen]", Cards());
			Assert.Equal("walk", ((Card)List.ListManager.Current).Word);
		}

		[Fact]
		public void EditCardInBothModeSelectsTheEditedCard()
		{
			Open("Both");
			Select("house", false);
			TestHost.Answer("frmCard", card => { TestHost.Find<TextBox>(card, "txtWord").Text = "home"; Ok(card); }, () => Menu("Edit Card"));
			Assert.Equal("D:gehen[go] D:Haus[home] I:go[gehen] I:home[Haus]", Cards());
			Assert.Equal("home", ((Card)List.ListManager.Current).Word);
		}

		[Fact]
		public void DeleteCardTakesItsPassedMirrorOffMemorizedAndOutOfThePortion()
		{
			Open("Direct");
			Pass(Card("Haus", true));
			Pass(Card("house", false));
			German.Portion.Add(Card("Haus", true));
			German.Portion.Add(Card("house", false));
			Context("Both");
			// the statistics keep "haus" lower-cased; the card is written "Haus"
			Assert.Equal("Memorized: 2", Panel(3));

			Select("Haus", true);
			// Yes confirms the deletion. The mirror "house" must go as well, from the cards, from
			// the Memorized count and from the portion.
			TestHost.Yes(() => Context("Delete Card"));
			Assert.Equal("D:gehen[go] I:go[gehen]", Cards());
			Assert.Equal("Memorized: 0", Panel(3));
			// GetCard returns a negative index when the card is not in the portion.
			Assert.True(German.Portion.GetCard(new Card(true, "Haus")) < 0 && German.Portion.GetCard(new Card(false, "house")) < 0);
		}

		[Fact]
		public void EditCommandsFollowTheListNotTheLanguage()
		{
			// a language with one inverse card: the Direct list is empty
			TestHost.Open(TestHost.WriteVocabulary("Inverse", "German", "<Card Word=\"cat\" IsDirect=\"False\"><Translation Text=\"Katze\" /></Card>\n"));
			Context("Direct");
			Assert.Equal(1, German.Cards.Count);
			Assert.Equal(0, List.ListManager.Count);
			// The entry's state follows the list's count, 0, not the language's, 1.
			Assert.False(List.ContextMenu.MenuItems.Cast<MenuItem>().First(m => m.Text == "&Edit Card").Enabled);
		}

		[Fact]
		public void ClearStatisticsOfTheSelectedCard()
		{
			Open("Both");
			Pass(Card("gehen", true));
			Context("Direct");
			Assert.Equal("Memorized: 1", Panel(3));
			Select("gehen", true);
			TestHost.Yes(() => Menu("Clear Statistics"));
			Assert.Null(TestHost.Host.LogStatistics[German, Card("gehen", true)]);
			Assert.Equal("Memorized: 0", Panel(3));
		}

		[Fact]
		public void UpdateCardsInfoFromAnExerciseRecountsMemorized()
		{
			Open("Both");
			Pass(Card("Haus", true));
			// The message makes the editor recount without any action in its own window.
			TestHost.Host.RaiseMessage(new AddinMessage("UpdateCardsInfo", German.Cards));
			Assert.Equal("Memorized: 1", Panel(3));
		}

		[Fact]
		public void CreatePortionMovesTheAvailableCardsIntoThePortion()
		{
			Open("Both");
			Pass(Card("Haus", true));
			TestHost.Answer("frmPortion", p =>
			{
				// the passed card is not available
				Assert.Equal("1", TestHost.Find<Label>(p, "lblFCardsCount").Text);
				TestHost.Find<Button>(p, "btnAddCards").PerformClick();
				Assert.Equal("0", TestHost.Find<Label>(p, "lblFCardsCount").Text);
				Assert.Equal("1", TestHost.Find<Label>(p, "lblFPortionCount").Text);
				Ok(p);
			}, () => Button("Create Portion"));
			// The portion holds both directions of gehen. Haus, which was passed, stays out, and
			// so does its mirror.
			Assert.Equal("D:gehen I:go", string.Join(" ", German.Portion.Cast<Card>().Select(c => (c.IsDirect ? "D:" : "I:") + c.Word)));
		}

		[Fact]
		public void AutoCreateThatEmptiesTheAvailableListShowsItsCount()
		{
			Open("Both");
			German.Portion.Add(Card("Haus", true));
			TestHost.Answer("frmPortion", p =>
			{
				Assert.Equal("1", TestHost.Find<Label>(p, "lblFCardsCount").Text);
				TestHost.Find<Button>(p, "btnAutoCreate").PerformClick();
				// Haus was already in the portion, so after AutoCreate the portion holds 2 and
				// nothing is left available.
				Assert.Equal("2", TestHost.Find<Label>(p, "lblFPortionCount").Text);
				Assert.Equal("0", TestHost.Find<Label>(p, "lblFCardsCount").Text);
				TestHost.Find<Button>(p, "btnCancel").PerformClick();
			}, () => Menu("Create Portion"));
		}

		[Fact]
		public void PropertiesAddALanguageArticleTermAndFormAndDeleteAnArticleFromTheTranslations()
		{
			Open("Both");
			TestHost.Answer("frmProperties", pr =>
			{
				TabControl tabs = TestHost.Find<TabControl>(pr, "tbMain");
				TestHost.Answer("frmLanguage", d => { TestHost.Find<TextBox>(d, "txtName").Text = "French"; Ok(d); }, () => Click(pr, "Add Language", false));
				tabs.SelectedIndex = 1;
				// the first row, "das", is the one Delete acts on right after opening
				TestHost.Yes(() => Click(pr, "Delete Article", false));
				TestHost.Answer("frmArticle", d => { TestHost.Find<TextBox>(d, "txtName").Text = "der"; TestHost.Find<TextBox>(d, "txtDescription").Text = "masculine"; Ok(d); },
					() => Click(pr, "Add Article", false));
				tabs.SelectedIndex = 2;
				TestHost.Answer("frmGrammaticalTerm", d => { TestHost.Find<TextBox>(d, "txtName").Text = "adjective"; TestHost.Find<TextBox>(d, "txtDescription").Text = "Adjektiv"; Ok(d); },
					() => Click(pr, "Add Grammatical term", false));
				tabs.SelectedIndex = 3;
				TestHost.Answer("frmGrammaticalForm", d => { TestHost.Find<TextBox>(d, "txtName").Text = "genitive"; TestHost.Find<TextBox>(d, "txtDescription").Text = "Genitiv"; Ok(d); },
					() => Click(pr, "Add Grammatical form", false));
				Ok(pr);
			}, () => Menu("Vocabulary Properties..."));

			Vocabulary voc = TestHost.Host.ActiveVocabulary;
			Assert.Equal("German French", string.Join(" ", voc.Languages.Cast<Language>().Select(l => l.Name)));
			Assert.Equal("die:feminine der:masculine", string.Join(" ", voc.Articles.Cast<Article>().Select(a => a.Name + ":" + a.Description)));
			Assert.Contains(voc.Grammar.Cast<GrammaticalTerm>(), t => t.Name == "adjective" && t.Description == "Adjektiv");
			Assert.Contains(voc.GrammarForms.Cast<GrammaticalForm>(), f => f.Name == "genitive" && f.Description == "Genitiv");
			// Deleting the article "das" also clears it from the translation that used it.
			Assert.Null(Card("Haus", true).Translations[0].Article);
			Assert.True(voc.Modified);
		}

		[Fact]
		public void ACloneSynchronizesBackWhateverHashItsSourceHas()
		{
			// Properties edits clones; under Mono half the objects have a negative hash
			for (int i = 0; i < 16; i++)
			{
				Languages langs = new Languages();
				langs.Add(new Language("German"));
				Languages clone = (Languages)langs.Clone();
				clone.Add(new Language("French"));
				// Synchronize must report success and bring back the language added to the clone.
				Assert.True(langs.Synchronize(clone));
				Assert.Equal(2, langs.Count);
			}
		}

		[Fact]
		public void DialogsKeepTheObjectUnchangedWithoutTheRequiredName()
		{
			Open("Both");
			TestHost.Answer("frmProperties", pr =>
			{
				TestHost.Answer("frmLanguage", d =>
				{
					TestHost.Find<TextBox>(d, "txtName").Text = "";
					// Press answers the warning with OK. The dialog must stay open afterwards, and
					// Cancel leaves the name unchanged.
					TestHost.Press("OK", () => Ok(d));
					Assert.True(d.Visible);
					TestHost.Find<Button>(d, "btnCancel").PerformClick();
				}, () => Click(pr, "Edit Language", false));
				Ok(pr);
			}, () => Menu("Vocabulary Properties..."));
			Assert.Equal("German", TestHost.Host.ActiveVocabulary.Languages[0].Name);
		}

		[Fact]
		public void PhraseAndWordformAddedInTheTranslationSurviveOkOfTheCard()
		{
			Open("Both");
			Select("Haus", true);
			TestHost.Answer("frmCard", card =>
			{
				TestHost.Answer("frmTranslation", tr =>
				{
					// the last phrase goes, then a new one comes
					TestHost.Yes(() => Click(tr, "Delete Phrase", false));
					TestHost.Answer("frmPhrase", d => { TestHost.Find<TextBox>(d, "txtPhrase").Text = "daheim"; TestHost.Find<TextBox>(d, "txtTranslation").Text = "at home"; Ok(d); },
						() => Click(tr, "Add Phrase", false));
					TestHost.Answer("frmWordform", d => { TestHost.Find<TextBox>(d, "txtWordform").Text = "Hauses"; Ok(d); },
						() => Click(tr, "Add Wordform", false));
					Ok(tr);
				}, () => Click(card, "Edit Translation", false));
				Ok(card);
			}, () => Context("Edit Card"));

			Translation t = Card("Haus", true).Translations[0];
			Assert.Equal("daheim - at home", string.Join(";", t.Phrases.Cast<Phrase>().Select(p => p.Text + " - " + p.Translation)));
			// The existing wordform Häuser stays, and Hauses follows it.
			Assert.Equal("Häuser Hauses", string.Join(" ", t.Wordforms.Cast<Wordform>().Select(w => w.Text)));
		}

		[Fact]
		public void ClosedCardAndPropertiesDialogsAreDisposedAndACollectionLeavesTheProgramRunning()
		{
			Open("Direct");
			Select("Haus", true);
			System.Collections.Generic.List<Form> dialogs = new System.Collections.Generic.List<Form>();
			TestHost.Answer("frmCard", card =>
			{
				TestHost.Answer("frmTranslation", tr => { dialogs.Add(tr); Ok(tr); }, () => Click(card, "Edit Translation", false));
				dialogs.Add(card);
				TestHost.Find<TextBox>(card, "txtWord").Text = "Heim";
				Ok(card);
			}, () => Menu("Edit Card"));
			TestHost.Answer("frmProperties", pr =>
			{
				TestHost.Answer("frmLanguage", d => { dialogs.Add(d); Ok(d); }, () => Click(pr, "Edit Language", false));
				Ok(pr);
			}, () => Menu("Vocabulary Properties..."));
			Assert.All(dialogs, d => Assert.True(d.IsDisposed, d.Name));
			dialogs.Clear();
			// Two rounds with finalizers in between let objects freed by the first round's
			// finalizers be collected by the second. The host must survive both.
			for (int i = 0; i < 2; i++)
			{
				GC.Collect();
				GC.WaitForPendingFinalizers();
			}
			Application.DoEvents();
			Assert.False(TestHost.Host.IsDisposed);
			// The changed word keeps its translation through the whole round.
			Assert.Equal("house", Card("Heim", true).Translations[0].Text);
		}

		[Fact]
		public void OptionsPageSavesItsValuesWhenTheOptionsDialogClosesWithOk()
		{
			IAddin editor = AddinManager.Addins[typeof(Connect)];
			Configuration config = TestHost.Host.Config;
			try
			{
				// an options dialog as the host's: the page comes from CreateOptionForm with its Apply button
				using (Form dialog = new Form())
				{
					Button apply = new Button();
					apply.Enabled = false;
					dialog.Controls.Add(apply);
					// The page is created with the dialog's Apply button and comes back in
					// ObjectRef.
					AddinMessage msg = new AddinMessage("CreateOptionForm", apply);
					editor.ProcessMessage(msg);
					Form page = (Form)msg.ObjectRef;
					// A form must stop being top-level before it can be a child control.
					page.TopLevel = false;
					dialog.Controls.Add(page);
					page.Show();
					TestHost.Answer("System.Windows.Forms.Form", d =>
					{
						TestHost.Find<CheckBox>(page, "chkAutoKeyboard").Checked = false;
						TestHost.Find<RadioButton>(page, "rbUseUFonts").Checked = true;
						Assert.True(apply.Enabled);
						// Setting DialogResult ends the modal loop with OK, which is when the page
						// writes its values.
						d.DialogResult = DialogResult.OK;
					}, () => dialog.ShowDialog());
				}
				Assert.Equal("No", config.GetSettingValue(editor, "AutoSwitchKeyboard", "Yes"));
				Assert.Equal("No", config.GetSettingValue(editor, "UseVocabularyFonts", "Yes"));
			}
			finally
			{
				// The host's Config is shared by later tests, so the defaults go back even when an
				// assert fails.
				config.SetSettingValue(editor, "AutoSwitchKeyboard", "Yes");
				config.SetSettingValue(editor, "UseVocabularyFonts", "Yes");
			}
		}
	}
}
