using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using RennoTra.AddinInterface;
using RennoTra.VocabularyData;
using Xunit;

namespace RennoTra.Tests
{
	public class HostToolsTests
	{
		/// <summary>
		/// The timer is a private field of frmMain, read by reflection from the shared host, so
		/// renaming tmrTraining breaks these tests.
		/// </summary>
		static Timer TrainingTimer()
		{
			return (Timer)typeof(frmMain).GetField("tmrTraining", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(TestHost.Host);
		}

		/// <summary>The log folder Statistics.SaveLog writes for SaveLogFiles "UserProfile".</summary>
		static string LogFolder()
		{
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "RennoTra");
		}

		/// <summary>Points the user profile (XDG_DATA_HOME) at an empty folder, so no real log is touched.</summary>
		static string NewProfile()
		{
			// The previous value is returned so the caller's finally can put it back; a null there
			// removes the variable again.
			string old = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", TestData.NewFolder());
			// LogFolder is read after the variable changes, so the folder is created inside the
			// new empty profile.
			Directory.CreateDirectory(LogFolder());
			return old;
		}

		[Fact]
		public void OptionsSavedFromTheToolsMenuDriveTheTrainingTimer()
		{
			frmMain host = TestHost.Host;
			TestHost.Answer("frmOptions", delegate(Form options)
			{
				TestHost.Find<CheckBox>(options, "chkTesting").Checked = true;
				TestHost.Find<NumericUpDown>(options, "numMinutes").Value = 1;
				TestHost.Find<Button>(options, "btnOk").PerformClick();
			}, delegate { TestHost.MenuEntry("&Tools", "&Options...").PerformClick(); });
			Assert.Equal("Yes", host.Config.GetSettingValue("EnableTestingMode", ""));
			Assert.Equal("1", host.Config.GetSettingValue("TestInterval", ""));
			Assert.True(TrainingTimer().Enabled);
			// TestInterval is in minutes: 1 minute gives an interval of 60000 ms.
			Assert.Equal(60000, TrainingTimer().Interval);

			// the title bar's X saves too, and the host follows it
			TestHost.Answer("frmOptions", delegate(Form options)
			{
				TestHost.Find<CheckBox>(options, "chkTesting").Checked = false;
				options.Close();
			}, delegate { TestHost.MenuEntry("&Tools", "&Options...").PerformClick(); });
			Assert.Equal("No", host.Config.GetSettingValue("EnableTestingMode", ""));
			Assert.False(TrainingTimer().Enabled);
		}

		[Fact]
		public void ClearLogDeletingAllLogFilesKeepsTheStatisticsFile()
		{
			frmMain host = TestHost.Host;
			// Set before the menu runs, so Clear Log works on LogFolder and not on another place.
			host.Config.SetSettingValue("SaveLogFiles", "UserProfile");
			string profile = NewProfile();
			try
			{
				string stat = Path.Combine(LogFolder(), "RennoTra.stat");
				File.WriteAllText(stat, "<Statistics />");
				// Two log names, one timestamped and one not: "All" must delete every *.log file,
				// not only the timestamped ones.
				File.WriteAllText(Path.Combine(LogFolder(), "20200101120000.log"), "<log />");
				File.WriteAllText(Path.Combine(LogFolder(), "a.log"), "<log />");
				TestHost.Answer("frmClearLogs", delegate(Form clear)
				{
					TestHost.Find<CheckBox>(clear, "chkDelLogFiles").Checked = true;
					TestHost.Find<RadioButton>(clear, "rbDelLogFilesAll").Checked = true;
					TestHost.Find<Button>(clear, "btnOk").PerformClick();
				}, delegate { TestHost.MenuEntry("&Tools", "Clear &Log...").PerformClick(); });
				Assert.Empty(Directory.GetFiles(LogFolder(), "*.log"));
				// The statistics file lives in the same folder but is no .log, so deleting all
				// logs must leave it.
				Assert.True(File.Exists(stat));
			}
			finally
			{
				Environment.SetEnvironmentVariable("XDG_DATA_HOME", profile);
			}
		}

		[Fact]
		public void ClearStatisticsEmptiesTheScoresAndTheEditorsMemorizedCount()
		{
			frmMain host = TestHost.Host;
			TestHost.Open(TestData.Copy("example.xml"));
			host.SetParameter("DIRECTION", "Both");
			host.RaiseMessage(new AddinMessage("DIRECTION_CHANGED"));
			Card card = host.ActiveLanguage.Cards[0];
			// A bonus of 100, followed by UpdateCardsInfo for that card, is what makes panel 3
			// count the card as memorized.
			host.LogStatistics.Add(host.ActiveLanguage, card).Add(new StatItem("Testing", true, "Bonus", 100));
			Cards changed = new Cards(false);
			changed.Add(card);
			host.RaiseMessage(new AddinMessage("UpdateCardsInfo", changed));
			Assert.Equal("Memorized: 1", host.StatusBar.Panels[3].Text);

			TestHost.Yes(delegate { TestHost.MenuEntry("&Tools", "Clear &Statistics").PerformClick(); });
			Assert.Equal(0, host.LogStatistics.Count);
			Assert.Equal("Memorized: 0", host.StatusBar.Panels[3].Text);
		}

		[Fact]
		public void RegistrationDialogStoresSerialAndCodeAndTheCheckStillRefusesThem()
		{
			frmMain host = TestHost.Host;
			try
			{
				TestHost.Answer("frmRegistration", delegate(Form registration)
				{
					TestHost.Find<TextBox>(registration, "txtSerialNo").Text = "ABCD-1234-EFGH";
					TestHost.Find<TextBox>(registration, "txtCode").Text = "RennoTra";
					TestHost.Find<Button>(registration, "btnOk").PerformClick();
				}, delegate { host.RaiseMessage(new AddinMessage("SHOW_REGISTRATION_DIALOG")); });
				Assert.Equal("ABCD-1234-EFGH", host.Config.GetSettingValue("SerialNo", ""));
				Assert.Equal("RennoTra", host.Config.GetSettingValue("Code", ""));
				// The check returns "" for this pair, yet the dialog still stores what was typed.
				Assert.Equal("", AddinManager.IsRegistered("ABCD-1234-EFGH", "RennoTra"));
			}
			finally
			{
				// Cleared so that later tests run unregistered again.
				host.Config.SetSettingValue("SerialNo", "");
				host.Config.SetSettingValue("Code", "");
			}
		}

		[Fact]
		public void OldFormatOpenedWhileUnregisteredAsksToRegisterAndNoKeepsTheOpenVocabulary()
		{
			frmMain host = TestHost.Host;
			TestHost.Open(TestData.Copy("example.xml"));
			Vocabulary open = host.ActiveVocabulary;
			string file = Path.Combine(TestData.NewFolder(), "old.xml");
			string xml = "<Vocabulary Name='Old'><Language Name='German' Keyboard='' RightToLeft='False'>" +
				"<Card Word='Hund' Transcription=''><Translation Text='dog' Article='' GrammaticalTerm='' /></Card></Language></Vocabulary>";
			File.WriteAllText(file, xml);
			// Press answers the message box and returns its title; "No" declines to register, so
			// the open fails and the file text stays as written.
			Assert.Equal("Open Vocabulary", TestHost.Press("No", delegate { Assert.False(host.OpenVocabulary(file)); }));
			Assert.Same(open, host.ActiveVocabulary);
			Assert.Equal(xml, File.ReadAllText(file));
		}

		[Fact]
		public void TrainingTickOpensTheExerciseOfTheAddinThatRunsExercises()
		{
			frmMain host = TestHost.Host;
			TestHost.Open(TestData.Copy("example.xml"));
			string[] off = new string[]{"Mosaic", "Puzzle", "Spelling"};
			foreach (string name in off)
				host.Config.SetSettingValue(TestHost.Addin(name), "RunExercise", "No");
			host.Config.SetSettingValue(TestHost.Addin("Variants"), "RunExercise", "Yes");
			host.Config.SetSettingValue("BeginTestingMode", "Immediately");
			// Taken before the tick, because afterwards the form is no longer among the host's
			// controls.
			Form variants = (Form)host.Controls["frmVariants"];
			try
			{
				// OnTick is invoked directly, firing one tick without waiting out the interval.
				typeof(Timer).GetMethod("OnTick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(TrainingTimer(), new object[]{EventArgs.Empty});
				Application.DoEvents();
				// Variants' exercise is a window of its own, the others stay in the main window
				Assert.True(variants.TopLevel && variants.Visible);
				Assert.Null(host.Controls["frmVariants"]);
				foreach (string name in off)
					Assert.NotNull(host.Controls["frm" + name]);
			}
			finally
			{
				// Settings are restored so the other tests see the defaults they expect.
				foreach (string name in off)
					host.Config.SetSettingValue(TestHost.Addin(name), "RunExercise", "Yes");
				host.Config.SetSettingValue("BeginTestingMode", "ShowMessage");
				// the user closes the training window: it goes back into the main window
				variants.Close();
				Application.DoEvents();
			}
		}

		/// <summary>A whole program run in a domain of its own: start and exit, unregistered.</summary>
		public static void RunAndExit()
		{
			// A host of its own, separate from TestHost.Host, because closing it ends that host.
			frmMain host = new frmMain();
			host.Show();
			Application.DoEvents();
			host.Config.SetSettingValue("SaveLogFiles", "UserProfile");
			host.Config.SetSettingValue("SaveStatistics", "UserProfile");
			host.Close();
			Application.DoEvents();
		}

		[Fact]
		public void ExitSavesTheLogAndNoStatisticsWhileUnregistered()
		{
			// The environment variable is process-wide, so the other domain writes into this
			// profile too.
			string profile = NewProfile();
			// A separate domain keeps the shared host alive; the same setup information lets it
			// load the same assemblies.
			AppDomain run = AppDomain.CreateDomain("exit", null, AppDomain.CurrentDomain.SetupInformation);
			try
			{
				run.DoCallBack(new CrossAppDomainDelegate(RunAndExit));
				Assert.Single(Directory.GetFiles(LogFolder(), "*.log"));
				// Unregistered, no statistics file is written even with SaveStatistics set to
				// UserProfile.
				Assert.False(File.Exists(Path.Combine(LogFolder(), "RennoTra.stat")));
			}
			finally
			{
				// The domain is unloaded before the profile is restored, so nothing it still
				// writes can reach the real folder.
				AppDomain.Unload(run);
				Environment.SetEnvironmentVariable("XDG_DATA_HOME", profile);
			}
		}
	}
}
