using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RennoTra.AddinInterface;
using RennoTra.Controls;
using Xunit;

namespace RennoTra.Tests
{
	public class QuickTranslateTests
	{
		static ToolStripItem Entry(Control bar, string text)
		{
			// Items of direct ToolStrip children come first, then child controls are searched
			// depth-first; null when nothing matches.
			foreach (Control c in bar.Controls)
				if (c is ToolStrip)
					foreach (ToolStripItem item in ((ToolStrip)c).Items)
						if (item.Text == text)
							return item;
			foreach (Control c in bar.Controls)
			{
				ToolStripItem item = Entry(c, text);
				if (item != null)
					return item;
			}
			return null;
		}

		/// <summary>Opens the vocabulary (example.xml), then Addins > Quick Translate, as a user does.</summary>
		static Form Open(string file = null)
		{
			TestHost.Open(file ?? TestData.Copy("example.xml"));
			TestHost.Host.ActiveLanguage.Portion.Clear();	// the host restores a portion kept under the vocabulary's name
			// An empty Code keeps the program unregistered, so reminders can come up.
			TestHost.Host.Config.SetSettingValue("Code", "");
			TestHost.MenuEntry("&Addins", "Quick &Translate").PerformClick();
			// The window is found by name; it stays open across tests.
			Form form = Application.OpenForms["frmQuickTranslate"];
			Assert.True(form.Visible);
			// the window outlives the vocabulary: a suggestion page so that no card of an earlier test is shown
			Translate(form, "gehn");
			return form;
		}

		static LinkLabel Page(Form form)
		{
			// The page is taken as the LinkLabel two levels inside the browser control; any other
			// layout makes the cast throw.
			Control browser = form.Controls.OfType<AxSHDocVw.AxWebBrowser>().First();
			return (LinkLabel)browser.Controls[0].Controls[0];
		}

		/// <summary>Clicks the link of the shown page whose text starts with text.</summary>
		static void Follow(Form form, string text)
		{
			LinkLabel page = Page(form);
			// Matches on the start of the link text; First throws when no link matches.
			LinkLabel.Link link = page.Links.Cast<LinkLabel.Link>().First(l => page.Text.Substring(l.Start, l.Length).StartsWith(text));
			// OnLinkClicked is invoked by reflection to raise LinkClicked as a user's click does.
			typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(page, new object[]{new LinkLabelLinkClickedEventArgs(link)});
		}

		static bool Reminder(Form form)
		{
			// The reminder page is told apart only by UNREGISTERED in its text.
			return Page(form).Text.Contains("UNREGISTERED");
		}

		/// <summary>TRANSLATE_WORD through the Connect; a reminder that comes up is passed with "Register Later".</summary>
		static string Translate(Form form, string word)
		{
			TestHost.Addin("Quick Translate").ProcessMessage(new AddinMessage("TRANSLATE_WORD", word));
			// While unregistered, a reminder can come up on any lookup; passing it brings up the
			// looked-up card.
			if (Reminder(form))
				Follow(form, "Register Later");
			return Page(form).Text;
		}

		static void Press(Form form, int msg, Keys key)
		{
			// A message with no window; wParam carries the virtual key code, as it does for
			// WM_KEYDOWN and WM_KEYUP.
			Message m = Message.Create(IntPtr.Zero, msg, (IntPtr)(int)key, IntPtr.Zero);
			// The hook's filter is called directly rather than through the message loop.
			form.Controls.OfType<Hook>().First().PreFilterMessage(ref m);
		}

		[Fact]
		public void TranslateWordShowsTheCardWithItsTranslations()
		{
			Form form = Open();
			// Spaces and the capital letter are not kept: the page starts with "gehen".
			string page = Translate(form, " Gehen ");
			Assert.StartsWith("gehen\n", page);
			Assert.Contains("1.\u00a0verb", page);
			Assert.Contains("1)\u00a0go", page);
			Assert.Contains("Add to Portion (0)", page);
			// Phrases stay hidden until Show Phrases is followed.
			Assert.DoesNotContain("ging", page);
			Follow(form, "Show Phrases");
			Assert.Contains("past:\u00a0ging", Page(form).Text);
		}

		[Fact]
		public void NearWordShowsSuggestionsWhoseLinkOpensTheCard()
		{
			Form form = Open();	// looks up "gehn"
			Assert.Equal("gehn\n   \u2022 gehen", Page(form).Text.Trim());
			Follow(form, "gehen");
			Assert.StartsWith("gehen\n", Page(form).Text);
			Assert.Contains("There are no cards found!", Translate(form, "zzz"));
		}

		[Fact]
		public void BackReturnsToThePreviousCardAndForwardComesBack()
		{
			Form form = Open();
			Translate(form, "gehen");
			Assert.StartsWith("house", Translate(form, "house"));
			Entry(form, "Back").PerformClick();
			Assert.StartsWith("gehen\n", Page(form).Text);
			Entry(form, "Forward").PerformClick();
			Assert.StartsWith("house", Page(form).Text);
		}

		[Fact]
		public void PortionLinkAddsTheCardWithItsReverseCardsAndASecondClickRemovesThem()
		{
			Form form = Open();
			Translate(form, "gehen");
			Follow(form, "Add to Portion (0)");
			// The card goes in together with its reverse card "go".
			Assert.Equal(new string[]{"gehen", "go"}, TestHost.Host.ActiveLanguage.Portion.Cast<RennoTra.VocabularyData.Card>().Select(c => c.Word).OrderBy(w => w));
			// The number in the link text follows the portion's size.
			Follow(form, "Remove from Portion (1)");
			Assert.Empty(TestHost.Host.ActiveLanguage.Portion);
			Assert.Contains("Add to Portion (0)", Page(form).Text);
		}

		[Fact]
		public void HotKeyOfTheHookTranslatesTheCopiedWord()
		{
			Form form = Open();
			IAddin addin = TestHost.Addin("Quick Translate");
			TestHost.Host.Config.SetSettingValue(addin, "EnableHotKeys", "Yes");
			TestHost.Host.Config.SetSettingValue(addin, "HotKeysDevice", "Mouse");
			TestHost.Host.Config.SetSettingValue(addin, "MouseKeys", "Shift+Left Button");
			addin.ProcessMessage(new AddinMessage("OPTIONS_CHANGED"));
			try
			{
				Translate(form, "gehen");
				addin.ProcessMessage(new AddinMessage("HideMainForm"));
				// the copy step (SendKeys Ctrl+Insert) does nothing here: the clipboard holds what the user copied
				Clipboard.SetText("House");
				// WM_KEYDOWN for Shift, then WM_LBUTTONDOWN, WM_KEYUP for Shift, WM_LBUTTONUP.
				Press(form, 0x100, Keys.ShiftKey);
				Press(form, 0x201, Keys.None);
				Press(form, 0x101, Keys.ShiftKey);
				// Still hidden after Shift goes up; only the button's release shows the window.
				Assert.False(form.Visible);
				Press(form, 0x202, Keys.None);
				Assert.True(form.Visible);
				if (Reminder(form))
					Follow(form, "Register Later");
				// "House" copied with a capital shows the card "house".
				Assert.StartsWith("house", Page(form).Text);
			}
			finally
			{
				// Hot keys are turned off again so the hook does not act in later tests.
				TestHost.Host.Config.SetSettingValue(addin, "EnableHotKeys", "No");
				addin.ProcessMessage(new AddinMessage("OPTIONS_CHANGED"));
			}
		}

		[Fact]
		public void HotKeyWithAnEmptyClipboardLooksNothingUp()
		{
			Form form = Open();
			IAddin addin = TestHost.Addin("Quick Translate");
			TestHost.Host.Config.SetSettingValue(addin, "EnableHotKeys", "Yes");
			TestHost.Host.Config.SetSettingValue(addin, "HotKeysDevice", "Mouse");
			TestHost.Host.Config.SetSettingValue(addin, "MouseKeys", "Shift+Right Button");
			addin.ProcessMessage(new AddinMessage("OPTIONS_CHANGED"));
			try
			{
				addin.ProcessMessage(new AddinMessage("HideMainForm"));
				Clipboard.Clear();
				Press(form, 0x100, Keys.ShiftKey);
				// WM_RBUTTONDOWN, and WM_RBUTTONUP below; with nothing on the clipboard the window
				// stays hidden.
				Press(form, 0x204, Keys.None);
				Press(form, 0x101, Keys.ShiftKey);
				Press(form, 0x205, Keys.None);
				Assert.False(form.Visible);
			}
			finally
			{
				TestHost.Host.Config.SetSettingValue(addin, "EnableHotKeys", "No");
				addin.ProcessMessage(new AddinMessage("OPTIONS_CHANGED"));
			}
		}

		[Fact]
		public void RightButtonChosenInTheOptionsPageIsTheHotKey()
		{
			Form form = Open();
			TestHost.Answer("frmOptions", delegate(Form options)
			{
				// Several controls may be named frmOptions; the one of the Quick Translate type is
				// the page.
				Control page = options.Controls.Find("frmOptions", true).First(c => c is RennoTra.QuickTranslate.frmOptions);
				TestHost.Find<CheckBox>(page, "chkEnableHotKeys").Checked = true;
				TestHost.Find<RadioButton>(page, "rbMouse").Checked = true;
				TestHost.Find<ComboBox>(page, "cmbMFKeys").SelectedItem = "Ctrl";
				TestHost.Find<ComboBox>(page, "cmbMButtons").SelectedItem = "Right Button";
				TestHost.Find<Button>(options, "btnOk").PerformClick();
			}, delegate { TestHost.MenuEntry("&Tools", "&Options...").PerformClick(); });
			try
			{
				// The two combo picks are joined as "Ctrl+Right Button".
				Assert.Equal("Ctrl+Right Button", TestHost.Host.Config.GetSettingValue(TestHost.Addin("Quick Translate"), "MouseKeys", ""));
				Translate(form, "gehen");
				Clipboard.SetText("house");
				Press(form, 0x100, Keys.ControlKey);
				Press(form, 0x204, Keys.None);
				Press(form, 0x101, Keys.ControlKey);
				Press(form, 0x205, Keys.None);
				if (Reminder(form))
					Follow(form, "Register Later");
				Assert.StartsWith("house", Page(form).Text);
			}
			finally
			{
				TestHost.Host.Config.SetSettingValue(TestHost.Addin("Quick Translate"), "EnableHotKeys", "No");
				TestHost.Addin("Quick Translate").ProcessMessage(new AddinMessage("OPTIONS_CHANGED"));
			}
		}

		[Fact]
		public void AutocompletionAppendsOnlyToTheStartOfACardWord()
		{
			string file = System.IO.Path.Combine(TestData.NewFolder(), "eyes.xml");
			System.IO.File.WriteAllText(file, System.IO.File.ReadAllText(TestData.Copy("example.xml"))
				.Replace("<Card Word=\"gehen\"", "<Card Word=\"eyes\" IsDirect=\"True\"><Translation Text=\"Augen\" /></Card><Card Word=\"gehen\""));
			Form form = Open(file);
			ComboBox search = TestHost.Find<ComboBox>(form, "cmbSearch");
			MethodInfo keyUp = typeof(Control).GetMethod("OnKeyUp", BindingFlags.NonPublic | BindingFlags.Instance);
			Func<string, string> type = delegate(string text)
			{
				// The box is cleared first, with a Back key-up, so an earlier completion does not
				// carry over.
				search.Text = "";
				keyUp.Invoke(search, new object[]{new KeyEventArgs(Keys.Back)});
				search.Text = text;
				keyUp.Invoke(search, new object[]{new KeyEventArgs(Keys.A)});
				return search.Text;
			};
			Assert.Equal("gehen", type("ge"));
			// the nearest card "eyes" holds "es" but does not start with it
			Assert.Equal("es", type("es"));
		}

		[Fact]
		public void ReminderRegisterNowOpensTheRegistrationDialogAndRegisterLaterShowsTheCard()
		{
			Form form = Open();
			string[] words = {"gehen", "house"};
			// Alternating lookups until the first reminder, capped at 200.
			for (int i = 0; i < 200 && !Reminder(form); i++)
				TestHost.Addin("Quick Translate").ProcessMessage(new AddinMessage("TRANSLATE_WORD", words[i % 2]));
			Assert.True(Reminder(form));
			// The word typed before the reminder is what Register Later must show.
			string typed = TestHost.Find<ComboBox>(form, "cmbSearch").Text;
			TestHost.Answer("frmRegistration", delegate(Form dialog)
			{
				TestHost.Find<Button>(dialog, "btnCancel").PerformClick();
			}, delegate { Follow(form, "Register Now"); });
			// Cancelling the registration dialog keeps the reminder.
			Assert.True(Reminder(form));
			Follow(form, "Register Later");
			Assert.StartsWith(typed + "\n", Page(form).Text);
		}
	}
}
