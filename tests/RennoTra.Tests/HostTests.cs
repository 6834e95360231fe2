using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RennoTra.AddinInterface;
using RennoTra.Controls;
using RennoTra.VocabularyData;
using Xunit;

// The host loads this assembly as an addin too: its Attach throws half-way, as a Connect does
// whose form can't be made (the flag is already set).
[assembly: RennoTraAddin(typeof(RennoTra.Tests.FailingAddin))]

namespace RennoTra.Tests
{
	/// <summary>
	/// Attach sets the flag before it throws, so IsAttached reports true although Attach never
	/// finished.
	/// </summary>
	public class FailingAddin : IAddin
	{
		public string Name { get { return "Failing Test Addin"; } }
		public string Description { get { return ""; } }
		public AddinControls Controls { get { return null; } }
		/// <summary>
		/// This is static because the host creates the instance, and the test reads the count
		/// through the type.
		/// </summary>
		public static int Messages;
		bool attached;
		public void Attach() { attached = true; throw new InvalidOperationException("Attach fails"); }
		public void Detach() {}
		public void ProcessMessage(AddinMessage aMessage) { Messages++; }
		public bool IsAttached { get { return attached; } }
	}

	public class HostTests
	{
		static CommandBarItem MainMenu(string text)
		{
			return TestHost.MenuBar.Items.Cast<CommandBarItem>().First(item => item.Text == text);
		}

		[Fact]
		public void StartLoadsAndAttachesTheAddinsOfItsFolder()
		{
			frmMain host = TestHost.Host;
			Assert.Same(host, AddinManager.MainInstance);
			// the failing addin was loaded from this folder, did not stop the others and gets no messages
			Assert.NotNull(AddinManager.Addins[typeof(FailingAddin)]);
			foreach (IAddin addin in AddinManager.Addins)
				Assert.True(addin.IsAttached, addin.Name);
			// (Tools > Options of an earlier test asks every addin that says it is attached for a page)
			int messages = FailingAddin.Messages;
			host.RaiseMessage(new AddinMessage("LOG_CLEAR"));
			Assert.Equal(messages, FailingAddin.Messages);
			// every addin's entry is in the Addins menu
			foreach (IAddin addin in AddinManager.Addins)
				if (addin.Controls != null)
					foreach (AddinControl control in addin.Controls)
						if (control.Place == AddinControlPlace.MenuAddins && control.Style != AddinControlStyle.Separator)
							Assert.Contains(MainMenu("&Addins").Items.Cast<CommandBarItem>(), item => item == control.RefControl || item.Text == control.Text);
			Assert.Equal(new string[]{"&File", "&Edit", "&View", "&Addins", "&Tools"},
				new string[]{MainMenu("&File").Text, MainMenu("&Edit").Text, MainMenu("&View").Text, MainMenu("&Addins").Text, MainMenu("&Tools").Text});
			Assert.Equal(4, host.StatusBar.Panels.Count);
			Assert.True(host.StatusBar.ShowPanels);
		}

		[Fact]
		public void OpenedVocabularyIsActiveAndSaveAsWritesAFileThatOpensAgain()
		{
			string file = TestHost.WriteVocabulary("Two Languages",
				"French", "<Card Word=\"chat\" IsDirect=\"True\"><Translation Text=\"cat\" /></Card>\n<Card Word=\"chien\" IsDirect=\"True\"><Translation Text=\"dog\" /></Card>\n",
				"Italian", "<Card Word=\"gatto\" IsDirect=\"True\"><Translation Text=\"cat\" /></Card>\n");
			TestHost.Open(file);
			frmMain host = TestHost.Host;
			Assert.Equal(file, host.ActiveVocabulary.FileName);
			Assert.Equal("French", host.ActiveLanguage.Name);
			Assert.Contains("Two Languages", host.Text);
			Assert.Equal("French", host.StatusBar.Panels[1].Text.Split('-')[0]);

			string copy = Path.Combine(TestData.NewFolder(), "copy.xml");
			Assert.True(host.SaveVocabularyAs(copy));
			Assert.Equal(copy, host.ActiveVocabulary.FileName);
			TestHost.Open(copy);
			Assert.Equal(copy, host.ActiveVocabulary.FileName);
			Assert.Equal(2, host.ActiveVocabulary.Languages.Count);
			Assert.Equal("chat", host.ActiveLanguage.Cards[0].Word);
			Assert.Equal("chien", host.ActiveLanguage.Cards[1].Word);
			Assert.Equal("gatto", host.ActiveVocabulary.Languages[1].Cards[0].Word);
		}

		[Fact]
		public void OpeningAFileThatIsNoVocabularyShowsTheOpenErrorAndKeepsTheOpenOne()
		{
			string file = TestData.Copy("example.xml");
			// a stale index without its version line is built again once
			File.WriteAllText(Vocabulary.GetIndexFileName(file), "A\tder\tder\n");
			TestHost.Open(file);
			Vocabulary open = TestHost.Host.ActiveVocabulary;
			Assert.Equal("Example", open.Name);

			string text = Path.Combine(TestData.NewFolder(), "notes.txt");
			File.WriteAllText(text, "no vocabulary here\n");
			// Press returns the caption of the message box it answered with OK.
			Assert.Equal("Vocabulary Error", TestHost.Press("OK", delegate { Assert.False(TestHost.Host.OpenVocabulary(text)); }));
			Assert.Same(open, TestHost.Host.ActiveVocabulary);
			// A failed open must leave no index file beside the text file.
			Assert.False(File.Exists(Vocabulary.GetIndexFileName(text)));
		}

		[Fact]
		public void NewAsksToSaveAModifiedVocabularyThenMakesAnEmptyOneAndOpensItsProperties()
		{
			frmMain host = TestHost.Host;
			TestHost.Open(TestData.Copy("example.xml"));
			Vocabulary old = host.ActiveVocabulary;
			old.Modified = true;
			// Cancel on the save prompt keeps the modified vocabulary open.
			TestHost.Press("Cancel", () => TestHost.MenuEntry("&File", "&New").PerformClick());
			Assert.Same(old, host.ActiveVocabulary);

			TestHost.Answer("frmProperties", pr => TestHost.Find<Button>(pr, "btnCancel").PerformClick(),
				() => TestHost.Press("No", () => TestHost.MenuEntry("&File", "&New").PerformClick()));
			Assert.NotSame(old, host.ActiveVocabulary);
			Assert.Equal("RennoTra - New Vocabulary", host.Text);
			Assert.Empty(host.ActiveVocabulary.Languages);
			Assert.Null(host.ActiveLanguage);
		}

		[Fact]
		public void TrayMenuOpensAnExerciseAsItsOwnWindowAndShowBringsBackTheMainWindow()
		{
			frmMain host = TestHost.Host;
			TestHost.Open(TestData.Copy("example.xml"));
			// trayMenu is private and read through reflection, so renaming the field breaks this
			// test.
			ContextMenu tray = (ContextMenu)typeof(frmMain).GetField("trayMenu", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(host);
			string[] entries = tray.MenuItems.Cast<MenuItem>().Select(m => m.Text).ToArray();
			string[] exercises = AddinManager.Addins.Cast<IAddin>().Where(a => a.Controls != null)
				.SelectMany(a => a.Controls.Cast<AddinControl>()).Where(c => c.Place == AddinControlPlace.MenuTray).Select(c => c.Text).ToArray();
			// Every entry except the last four comes from an addin's tray control. They are
			// compared ignoring order.
			Assert.Equal(exercises.OrderBy(t => t), entries.Take(entries.Length - 4).OrderBy(t => t));
			Assert.Equal(new string[]{"Create &Portion", "-", "&Show", "E&xit"}, entries.Skip(entries.Length - 4));

			Form variants = (Form)host.Controls["frmVariants"];
			tray.MenuItems.Cast<MenuItem>().First(m => m.Text == "&Variants").PerformClick();
			Application.DoEvents();
			try
			{
				Assert.True(variants.TopLevel && variants.Visible);
			}
			finally
			{
				// The exercise window is closed even after a failed assert, so later tests do not
				// find it open.
				variants.Close();
				Application.DoEvents();
			}
			host.Hide();
			tray.MenuItems.Cast<MenuItem>().First(m => m.Text == "&Show").PerformClick();
			Assert.True(host.Visible);
		}

		[Fact]
		public void InsertPastTheEndLandsAtTheEndAndRemoveLeavesTheAddinsControls()
		{
			frmMain host = TestHost.Host;
			CommandBarItemCollection items = MainMenu("&Addins").Items;
			int count = items.Count;
			AddinControls controls = new AddinControls();
			controls.Add(new AddinControl(AddinControlPlace.MenuAddins, AddinControlStyle.Button, "Test &Entry", new EventHandler(delegate { })));
			controls.Add(new AddinControl(AddinControlPlace.MenuAddins, AddinControlStyle.Separator, (EventHandler)null));
			// An index past the end appends the entry at the end.
			host.InsertControl(count + 5, controls[0]);
			host.AddControl(controls[1]);
			Assert.Equal(count + 2, items.Count);
			Assert.Equal("Test &Entry", items[count].Text);
			Assert.Equal(CommandBarItemStyle.Separator, items[count + 1].Style);

			// as every Detach does: remove while enumerating the addin's own collection
			foreach (AddinControl control in controls)
				host.RemoveControl(control);
			Assert.Equal(2, controls.Count);
			Assert.Equal(count, items.Count);
		}

		[Fact]
		public void HostAnswersTheQueriesWithTheTypesTheAddinsCast()
		{
			frmMain host = TestHost.Host;
			AddinMessage tray = new AddinMessage("GET_TRAYMENU_ITEMSCOUNT");
			host.RaiseMessage(tray);
			Assert.True((int)tray.ObjectRef >= 3);
			AddinMessage direction = new AddinMessage("GET_DIRECTION_MENU");
			host.RaiseMessage(direction);
			Assert.Equal(3, ((CommandBarItem[])direction.ObjectRef).Length);
			AddinMessage state = new AddinMessage("GET_MAIN_WINDOWSTATE");
			host.RaiseMessage(state);
			Assert.Equal(host.WindowState, (FormWindowState)state.ObjectRef);
		}
	}
}
