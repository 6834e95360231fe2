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
		static IAddin Addin()
		{
			return AddinManager.Addins.Cast<IAddin>().First(a => a.Name == "Quick Translate");
		}

		static ToolStripItem Entry(Control bar, string text)
		{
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

		static void Menu(string menu, string text)
		{
			foreach (ToolStripItem item in ((ToolStripMenuItem)Entry(TestHost.Host, menu)).DropDownItems)
				if (item.Text == text)
					item.PerformClick();
		}

		/// <summary>Opens the vocabulary (example.xml), then Addins > Quick Translate, as a user does.</summary>
		static Form Open(string file = null)
		{
			TestHost.Open(file ?? TestData.Copy("example.xml"));
			TestHost.Host.ActiveLanguage.Portion.Clear();	// the host restores a portion kept under the vocabulary's name
			TestHost.Host.Config.SetSettingValue("Code", "");
			Menu("&Addins", "Quick &Translate");
			Form form = Application.OpenForms["frmQuickTranslate"];
			Assert.True(form.Visible);
			// the window outlives the vocabulary: a suggestion page so that no card of an earlier test is shown
			Translate(form, "gehn");
			return form;
		}

		static LinkLabel Page(Form form)
		{
			Control browser = form.Controls.OfType<AxSHDocVw.AxWebBrowser>().First();
			return (LinkLabel)browser.Controls[0].Controls[0];
		}

		/// <summary>Clicks the link of the shown page whose text starts with text.</summary>
		static void Follow(Form form, string text)
		{
			LinkLabel page = Page(form);
			LinkLabel.Link link = page.Links.Cast<LinkLabel.Link>().First(l => page.Text.Substring(l.Start, l.Length).StartsWith(text));
			typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(page, new object[]{new LinkLabelLinkClickedEventArgs(link)});
		}

		static bool Reminder(Form form)
		{
			return Page(form).Text.Contains("UNREGISTERED");
		}

		/// <summary>TRANSLATE_WORD through the Connect; a reminder that comes up is passed with "Register Later".</summary>
		static string Translate(Form form, string word)
		{
			Addin().ProcessMessage(new AddinMessage("TRANSLATE_WORD", word));
			if (Reminder(form))
				Follow(form, "Register Later");
			return Page(form).Text;
		}

		/// <summary>Runs act on the named form once it is shown (a modal dialog).</summary>
		static void WhenShown(string name, Action<Form> act)
		{
			Timer timer = new Timer();
			timer.Interval = 100;
			timer.Tick += delegate
			{
				Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Name == name && f.TopLevel && f.Visible);
				if (form == null)
					return;
				timer.Stop();
				act(form);
			};
			timer.Start();
		}

		static void Press(Form form, int msg, Keys key)
		{
			Message m = Message.Create(IntPtr.Zero, msg, (IntPtr)(int)key, IntPtr.Zero);
			form.Controls.OfType<Hook>().First().PreFilterMessage(ref m);
		}

		[Fact]
		public void TranslateWordShowsTheCardWithItsTranslations()
		{
			Form form = Open();
			string page = Translate(form, " Gehen ");
			Assert.StartsWith("gehen\n", page);
			Assert.Contains("1.\u00a0verb", page);
			Assert.Contains("1)\u00a0go", page);
			Assert.Contains("Add to Portion (0)", page);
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
			Assert.Equal(new string[]{"gehen", "go"}, TestHost.Host.ActiveLanguage.Portion.Cast<RennoTra.VocabularyData.Card>().Select(c => c.Word).OrderBy(w => w));
			Follow(form, "Remove from Portion (1)");
			Assert.Empty(TestHost.Host.ActiveLanguage.Portion);
			Assert.Contains("Add to Portion (0)", Page(form).Text);
		}

		[Fact]
		public void HotKeyOfTheHookTranslatesTheCopiedWord()
		{
			Form form = Open();
			IAddin addin = Addin();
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
				Press(form, 0x100, Keys.ShiftKey);
				Press(form, 0x201, Keys.None);
				Press(form, 0x101, Keys.ShiftKey);
				Assert.False(form.Visible);
				Press(form, 0x202, Keys.None);
				Assert.True(form.Visible);
				if (Reminder(form))
					Follow(form, "Register Later");
				Assert.StartsWith("house", Page(form).Text);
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
			WhenShown("frmOptions", delegate(Form options)
			{
				Control page = options.Controls.Find("frmOptions", true).First(c => c is RennoTra.QuickTranslate.frmOptions);
				((CheckBox)page.Controls.Find("chkEnableHotKeys", true)[0]).Checked = true;
				((RadioButton)page.Controls.Find("rbMouse", true)[0]).Checked = true;
				((ComboBox)page.Controls.Find("cmbMFKeys", true)[0]).SelectedItem = "Ctrl";
				((ComboBox)page.Controls.Find("cmbMButtons", true)[0]).SelectedItem = "Right Button";
				((Button)options.Controls.Find("btnOk", true)[0]).PerformClick();
			});
			Menu("&Tools", "&Options...");
			try
			{
				Assert.Equal("Ctrl+Right Button", TestHost.Host.Config.GetSettingValue(Addin(), "MouseKeys", ""));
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
				TestHost.Host.Config.SetSettingValue(Addin(), "EnableHotKeys", "No");
				Addin().ProcessMessage(new AddinMessage("OPTIONS_CHANGED"));
			}
		}

		[Fact]
		public void AutocompletionAppendsOnlyToTheStartOfACardWord()
		{
			string file = System.IO.Path.Combine(TestData.NewFolder(), "eyes.xml");
			System.IO.File.WriteAllText(file, System.IO.File.ReadAllText(TestData.Copy("example.xml"))
				.Replace("<Card Word=\"gehen\"", "<Card Word=\"eyes\" IsDirect=\"True\"><Translation Text=\"Augen\" /></Card><Card Word=\"gehen\""));
			Form form = Open(file);
			ComboBox search = (ComboBox)form.Controls.Find("cmbSearch", true)[0];
			MethodInfo keyUp = typeof(Control).GetMethod("OnKeyUp", BindingFlags.NonPublic | BindingFlags.Instance);
			Func<string, string> type = delegate(string text)
			{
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
			for (int i = 0; i < 200 && !Reminder(form); i++)
				Addin().ProcessMessage(new AddinMessage("TRANSLATE_WORD", words[i % 2]));
			Assert.True(Reminder(form));
			string typed = ((ComboBox)form.Controls.Find("cmbSearch", true)[0]).Text;
			bool shown = false;
			WhenShown("frmRegistration", delegate(Form dialog)
			{
				shown = true;
				((Button)dialog.Controls.Find("btnCancel", true)[0]).PerformClick();
			});
			Follow(form, "Register Now");
			Assert.True(shown);
			Assert.True(Reminder(form));
			Follow(form, "Register Later");
			Assert.StartsWith(typed + "\n", Page(form).Text);
		}
	}
}
