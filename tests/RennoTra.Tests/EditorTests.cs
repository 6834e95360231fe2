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

		/// <summary>Runs trigger; when a form of that type shows up (a modal dialog), answer gets it.</summary>
		static void Answer(string formType, Action<Form> answer, Action trigger)
		{
			bool shown = false;
			Exception error = null;
			Timer timer = new Timer();
			timer.Interval = 50;
			timer.Tick += delegate
			{
				foreach (Form f in Application.OpenForms)
					if ((f.GetType().Name == formType || f.GetType().FullName == formType) && f.Visible)
					{
						timer.Stop();
						shown = true;
						try { answer(f); }
						catch (Exception e) { error = e; f.DialogResult = DialogResult.Cancel; }
						return;
					}
			};
			timer.Start();
			trigger();
			timer.Stop();
			timer.Dispose();
			if (error != null)
				throw new Exception("in " + formType, error);
			Assert.True(shown, formType + " was not shown");
		}

		static void Yes(Action trigger)
		{
			Answer("MessageBoxForm", f => f.Controls.OfType<Button>().First(b => b.Text.Replace("&", "") == "Yes").PerformClick(), trigger);
		}

		static T Field<T>(Control root, string name) where T : Control
		{
			return (T)root.Controls.Find(name, true)[0];
		}

		static void Ok(Form f)
		{
			Field<Button>(f, "btnOk").PerformClick();
		}

		/// <summary>Clicks the menu entry or bar button with that text among the bars under root.</summary>
		static void Click(Control root, string text, bool inMenu)
		{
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
			get { return Field<VirtualListView>(Editor, "lsvCards"); }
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
			TestHost.Host.LogStatistics.Remove(German);
			if (!Editor.Visible)
				Menu("Vocabulary Editor");
			Context(direction);
			// the exercises fill an empty portion when a vocabulary opens
			German.Portion.Clear();
			return file;
		}

		static void Pass(Card card)
		{
			TestHost.Host.LogStatistics.Add(German, card).Add(new StatItem("Testing", true, "Bonus", 20));
		}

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
			Answer("frmCard", card =>
			{
				Field<TextBox>(card, "txtWord").Text = "Katze";
				Answer("frmTranslation", tr => { Field<TextBox>(tr, "txtTranslation").Text = "cat"; Ok(tr); },
					() => Click(card, "Add Translation", false));
				Ok(card);
			}, () => Menu("Add Card"));

			Assert.Equal("D:gehen[go] D:Haus[house] D:Katze[cat] I:cat[Katze] I:go[gehen] I:house[Haus]", Cards());
			Assert.Equal("Katze", ((Card)List.ListManager.Current).Word);
			Assert.Equal("Cards: 6", Panel(2));
			Assert.True(TestHost.Host.ActiveVocabulary.Modified);

			Menu("Save");
			TestHost.Open(file);
			Assert.Equal("D:gehen[go] D:Haus[house] D:Katze[cat] I:cat[Katze] I:go[gehen] I:house[Haus]", Cards());
		}

		[Fact]
		public void EditCardInDirectAndInInverseModeChangesThatCardOnly()
		{
			Open("Direct");
			Select("Haus", true);
			Answer("frmCard", card => { Field<TextBox>(card, "txtWord").Text = "Auto"; Ok(card); }, () => Button("Edit Card"));
			Assert.Equal("D:Auto[house] D:gehen[go] I:go[gehen] I:house[Auto]", Cards());
			Assert.Equal("Auto", ((Card)List.ListManager.Current).Word);

			// in Inverse mode row 0 is "go", while the language's card 0 is "Auto"
			Context("Inverse");
			Select("go", false);
			Answer("frmCard", card => { Field<TextBox>(card, "txtWord").Text = "walk"; Ok(card); }, () => Context("Edit Card"));
			Assert.Equal("D:Auto[house] D:gehen[walk] I:house[Auto] I:walk[gehen]", Cards());
			Assert.Equal("walk", ((Card)List.ListManager.Current).Word);
		}

		[Fact]
		public void EditCardInBothModeSelectsTheEditedCard()
		{
			Open("Both");
			Select("house", false);
			Answer("frmCard", card => { Field<TextBox>(card, "txtWord").Text = "home"; Ok(card); }, () => Menu("Edit Card"));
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
			Yes(() => Context("Delete Card"));
			Assert.Equal("D:gehen[go] I:go[gehen]", Cards());
			Assert.Equal("Memorized: 0", Panel(3));
			Assert.True(German.Portion.GetCard(new Card(true, "Haus")) < 0 && German.Portion.GetCard(new Card(false, "house")) < 0);
		}

		[Fact]
		public void EditCommandsFollowTheListNotTheLanguage()
		{
			// a language with one inverse card: the Direct list is empty
			string file = System.IO.Path.Combine(TestData.NewFolder(), "inverse.xml");
			System.IO.File.WriteAllText(file, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Vocabulary Version=\"1.3\" Name=\"Inverse\" Author=\"\" Company=\"\" Email=\"\" Homepage=\"\" Description=\"\">\n" +
				"<FontTranscription Name=\"PhoneticTM\" Size=\"8\" Style=\"0\" />\n" +
				"<NativeLanguage Name=\"English\" Keyboard=\"\" FontName=\"Microsoft Sans Serif\" FontSize=\"8\" FontStyle=\"0\" RightToLeft=\"False\" />\n" +
				"<Language Name=\"German\" Keyboard=\"\" FontName=\"Microsoft Sans Serif\" FontSize=\"8\" FontStyle=\"0\" RightToLeft=\"False\">\n" +
				"<Card Word=\"cat\" IsDirect=\"False\"><Translation Text=\"Katze\" /></Card>\n</Language>\n</Vocabulary>\n");
			TestHost.Open(file);
			Context("Direct");
			Assert.Equal(1, German.Cards.Count);
			Assert.Equal(0, List.ListManager.Count);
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
			Yes(() => Menu("Clear Statistics"));
			Assert.Null(TestHost.Host.LogStatistics[German, Card("gehen", true)]);
			Assert.Equal("Memorized: 0", Panel(3));
		}

		[Fact]
		public void UpdateCardsInfoFromAnExerciseRecountsMemorized()
		{
			Open("Both");
			Pass(Card("Haus", true));
			TestHost.Host.RaiseMessage(new AddinMessage("UpdateCardsInfo", German.Cards));
			Assert.Equal("Memorized: 1", Panel(3));
		}

		[Fact]
		public void CreatePortionMovesTheAvailableCardsIntoThePortion()
		{
			Open("Both");
			Pass(Card("Haus", true));
			Answer("frmPortion", p =>
			{
				// the passed card is not available
				Assert.Equal("1", Field<Label>(p, "lblFCardsCount").Text);
				Field<Button>(p, "btnAddCards").PerformClick();
				Assert.Equal("0", Field<Label>(p, "lblFCardsCount").Text);
				Assert.Equal("1", Field<Label>(p, "lblFPortionCount").Text);
				Ok(p);
			}, () => Button("Create Portion"));
			Assert.Equal("D:gehen I:go", string.Join(" ", German.Portion.Cast<Card>().Select(c => (c.IsDirect ? "D:" : "I:") + c.Word)));
		}

		[Fact]
		public void AutoCreateThatEmptiesTheAvailableListShowsItsCount()
		{
			Open("Both");
			German.Portion.Add(Card("Haus", true));
			Answer("frmPortion", p =>
			{
				Assert.Equal("1", Field<Label>(p, "lblFCardsCount").Text);
				Field<Button>(p, "btnAutoCreate").PerformClick();
				Assert.Equal("2", Field<Label>(p, "lblFPortionCount").Text);
				Assert.Equal("0", Field<Label>(p, "lblFCardsCount").Text);
				Field<Button>(p, "btnCancel").PerformClick();
			}, () => Menu("Create Portion"));
		}

		[Fact]
		public void PropertiesAddALanguageArticleTermAndFormAndDeleteAnArticleFromTheTranslations()
		{
			Open("Both");
			Answer("frmProperties", pr =>
			{
				TabControl tabs = Field<TabControl>(pr, "tbMain");
				Answer("frmLanguage", d => { Field<TextBox>(d, "txtName").Text = "French"; Ok(d); }, () => Click(pr, "Add Language", false));
				tabs.SelectedIndex = 1;
				// the first row, "das", is the one Delete acts on right after opening
				Yes(() => Click(pr, "Delete Article", false));
				Answer("frmArticle", d => { Field<TextBox>(d, "txtName").Text = "der"; Field<TextBox>(d, "txtDescription").Text = "masculine"; Ok(d); },
					() => Click(pr, "Add Article", false));
				tabs.SelectedIndex = 2;
				Answer("frmGrammaticalTerm", d => { Field<TextBox>(d, "txtName").Text = "adjective"; Field<TextBox>(d, "txtDescription").Text = "Adjektiv"; Ok(d); },
					() => Click(pr, "Add Grammatical term", false));
				tabs.SelectedIndex = 3;
				Answer("frmGrammaticalForm", d => { Field<TextBox>(d, "txtName").Text = "genitive"; Field<TextBox>(d, "txtDescription").Text = "Genitiv"; Ok(d); },
					() => Click(pr, "Add Grammatical form", false));
				Ok(pr);
			}, () => Menu("Vocabulary Properties..."));

			Vocabulary voc = TestHost.Host.ActiveVocabulary;
			Assert.Equal("German French", string.Join(" ", voc.Languages.Cast<Language>().Select(l => l.Name)));
			Assert.Equal("die:feminine der:masculine", string.Join(" ", voc.Articles.Cast<Article>().Select(a => a.Name + ":" + a.Description)));
			Assert.Contains(voc.Grammar.Cast<GrammaticalTerm>(), t => t.Name == "adjective" && t.Description == "Adjektiv");
			Assert.Contains(voc.GrammarForms.Cast<GrammaticalForm>(), f => f.Name == "genitive" && f.Description == "Genitiv");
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
				Assert.True(langs.Synchronize(clone));
				Assert.Equal(2, langs.Count);
			}
		}

		[Fact]
		public void DialogsKeepTheObjectUnchangedWithoutTheRequiredName()
		{
			Open("Both");
			Answer("frmProperties", pr =>
			{
				Answer("frmLanguage", d =>
				{
					Field<TextBox>(d, "txtName").Text = "";
					Answer("MessageBoxForm", m => m.Controls.OfType<Button>().First().PerformClick(), () => Ok(d));
					Assert.True(d.Visible);
					Field<Button>(d, "btnCancel").PerformClick();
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
			Answer("frmCard", card =>
			{
				Answer("frmTranslation", tr =>
				{
					// the last phrase goes, then a new one comes
					Yes(() => Click(tr, "Delete Phrase", false));
					Answer("frmPhrase", d => { Field<TextBox>(d, "txtPhrase").Text = "daheim"; Field<TextBox>(d, "txtTranslation").Text = "at home"; Ok(d); },
						() => Click(tr, "Add Phrase", false));
					Answer("frmWordform", d => { Field<TextBox>(d, "txtWordform").Text = "Hauses"; Ok(d); },
						() => Click(tr, "Add Wordform", false));
					Ok(tr);
				}, () => Click(card, "Edit Translation", false));
				Ok(card);
			}, () => Context("Edit Card"));

			Translation t = Card("Haus", true).Translations[0];
			Assert.Equal("daheim - at home", string.Join(";", t.Phrases.Cast<Phrase>().Select(p => p.Text + " - " + p.Translation)));
			Assert.Equal("Häuser Hauses", string.Join(" ", t.Wordforms.Cast<Wordform>().Select(w => w.Text)));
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
					AddinMessage msg = new AddinMessage("CreateOptionForm", apply);
					editor.ProcessMessage(msg);
					Form page = (Form)msg.ObjectRef;
					page.TopLevel = false;
					dialog.Controls.Add(page);
					page.Show();
					Answer("System.Windows.Forms.Form", d =>
					{
						Field<CheckBox>(page, "chkAutoKeyboard").Checked = false;
						Field<RadioButton>(page, "rbUseUFonts").Checked = true;
						Assert.True(apply.Enabled);
						d.DialogResult = DialogResult.OK;
					}, () => dialog.ShowDialog());
				}
				Assert.Equal("No", config.GetSettingValue(editor, "AutoSwitchKeyboard", "Yes"));
				Assert.Equal("No", config.GetSettingValue(editor, "UseVocabularyFonts", "Yes"));
			}
			finally
			{
				config.SetSettingValue(editor, "AutoSwitchKeyboard", "Yes");
				config.SetSettingValue(editor, "UseVocabularyFonts", "Yes");
			}
		}
	}
}
