using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using RennoTra.AddinInterface;
using RennoTra.Controls;
using RennoTra.VocabularyData;
using Xunit;

namespace RennoTra.Tests
{
	public class HostToolsTests
	{
		/// <summary>Clicks Tools > text in the host's menu bar, as a user picks it.</summary>
		static void Tools(string text)
		{
			foreach (Control c in TestHost.Host.Controls)
				if (c is ReBar)
					foreach (ToolStripItem entry in ((ToolStrip)((ReBar)c).Bands[0].Controls[0]).Items)
						if (entry.Text == "&Tools")
							foreach (ToolStripItem item in ((ToolStripMenuItem)entry).DropDownItems)
								if (item.Text == text)
								{
									item.PerformClick();
									return;
								}
			throw new InvalidOperationException("no Tools > " + text);
		}

		/// <summary>Runs open (which shows a modal dialog with the given title) while user drives that dialog.</summary>
		static void Drive(string title, Action<Form> user, Action open)
		{
			Exception error = null;
			bool seen = false;
			Timer timer = new Timer();
			timer.Interval = 100;
			timer.Tick += delegate
			{
				foreach (Form form in Application.OpenForms)
					if (form.Text == title && form.Visible && !seen)
					{
						seen = true;
						timer.Stop();
						try { user(form); }
						catch (Exception e) { error = e; form.Close(); }
						return;
					}
			};
			timer.Start();
			open();
			timer.Dispose();
			Assert.True(seen, title + " was not shown");
			if (error != null)
				throw new Exception("while driving " + title, error);
		}

		static Control Find(Control form, string name)
		{
			return form.Controls.Find(name, true)[0];
		}

		static Timer TrainingTimer()
		{
			return (Timer)typeof(frmMain).GetField("tmrTraining", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(TestHost.Host);
		}

		static IAddin Addin(string name)
		{
			foreach (IAddin addin in AddinManager.Addins)
				if (addin.Name == name)
					return addin;
			throw new InvalidOperationException("no addin " + name);
		}

		/// <summary>The log folder 009 SaveLog writes for SaveLogFiles "UserProfile".</summary>
		static string LogFolder()
		{
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "RennoTra");
		}

		/// <summary>Points the user profile (XDG_DATA_HOME) at an empty folder, so no real log is touched.</summary>
		static string NewProfile()
		{
			string old = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", TestData.NewFolder());
			Directory.CreateDirectory(LogFolder());
			return old;
		}

		[Fact]
		public void OptionsSavedFromTheToolsMenuDriveTheTrainingTimer()
		{
			frmMain host = TestHost.Host;
			Drive("Options", delegate(Form options)
			{
				((CheckBox)Find(options, "chkTesting")).Checked = true;
				((NumericUpDown)Find(options, "numMinutes")).Value = 1;
				((Button)Find(options, "btnOk")).PerformClick();
			}, delegate { Tools("&Options..."); });
			Assert.Equal("Yes", host.Config.GetSettingValue("EnableTestingMode", ""));
			Assert.Equal("1", host.Config.GetSettingValue("TestInterval", ""));
			Assert.True(TrainingTimer().Enabled);
			Assert.Equal(60000, TrainingTimer().Interval);

			// the title bar's X saves too, and the host follows it
			Drive("Options", delegate(Form options)
			{
				((CheckBox)Find(options, "chkTesting")).Checked = false;
				options.Close();
			}, delegate { Tools("&Options..."); });
			Assert.Equal("No", host.Config.GetSettingValue("EnableTestingMode", ""));
			Assert.False(TrainingTimer().Enabled);
		}

		[Fact]
		public void ClearLogDeletingAllLogFilesKeepsTheStatisticsFile()
		{
			frmMain host = TestHost.Host;
			host.Config.SetSettingValue("SaveLogFiles", "UserProfile");
			string profile = NewProfile();
			try
			{
				string stat = Path.Combine(LogFolder(), "RennoTra.stat");
				File.WriteAllText(stat, "<Statistics />");
				File.WriteAllText(Path.Combine(LogFolder(), "20200101120000.log"), "<log />");
				File.WriteAllText(Path.Combine(LogFolder(), "a.log"), "<log />");
				Drive("Clear Log Information", delegate(Form clear)
				{
					((CheckBox)Find(clear, "chkDelLogFiles")).Checked = true;
					((RadioButton)Find(clear, "rbDelLogFilesAll")).Checked = true;
					((Button)Find(clear, "btnOk")).PerformClick();
				}, delegate { Tools("Clear &Log..."); });
				Assert.Empty(Directory.GetFiles(LogFolder(), "*.log"));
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
			host.LogStatistics.Add(host.ActiveLanguage, card).Add(new StatItem("Testing", true, "Bonus", 100));
			Cards changed = new Cards(false);
			changed.Add(card);
			host.RaiseMessage(new AddinMessage("UpdateCardsInfo", changed));
			Assert.Equal("Memorized: 1", host.StatusBar.Panels[3].Text);

			Drive("Clear Statistics", delegate(Form box)
			{
				foreach (Control c in box.Controls)
					if (c is Button && c.Text.Replace("&", "") == "Yes")
						((Button)c).PerformClick();
			}, delegate { Tools("Clear &Statistics"); });
			Assert.Equal(0, host.LogStatistics.Count);
			Assert.Equal("Memorized: 0", host.StatusBar.Panels[3].Text);
		}

		[Fact]
		public void RegistrationDialogStoresSerialAndCodeAndTheCheckStillRefusesThem()
		{
			frmMain host = TestHost.Host;
			try
			{
				Drive("Registration", delegate(Form registration)
				{
					Find(registration, "txtSerialNo").Text = "ABCD-1234-EFGH";
					Find(registration, "txtCode").Text = "RennoTra";
					((Button)Find(registration, "btnOk")).PerformClick();
				}, delegate { host.RaiseMessage(new AddinMessage("SHOW_REGISTRATION_DIALOG")); });
				Assert.Equal("ABCD-1234-EFGH", host.Config.GetSettingValue("SerialNo", ""));
				Assert.Equal("RennoTra", host.Config.GetSettingValue("Code", ""));
				Assert.Equal("", AddinManager.IsRegistered("ABCD-1234-EFGH", "RennoTra"));
			}
			finally
			{
				host.Config.SetSettingValue("SerialNo", "");
				host.Config.SetSettingValue("Code", "");
			}
		}

		[Fact]
		public void TrainingTickOpensTheExerciseOfTheAddinThatRunsExercises()
		{
			frmMain host = TestHost.Host;
			TestHost.Open(TestData.Copy("example.xml"));
			string[] off = new string[]{"Mosaic", "Puzzle", "Spelling"};
			foreach (string name in off)
				host.Config.SetSettingValue(Addin(name), "RunExercise", "No");
			host.Config.SetSettingValue(Addin("Variants"), "RunExercise", "Yes");
			host.Config.SetSettingValue("BeginTestingMode", "Immediately");
			Form variants = (Form)host.Controls["frmVariants"];
			try
			{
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
				foreach (string name in off)
					host.Config.SetSettingValue(Addin(name), "RunExercise", "Yes");
				host.Config.SetSettingValue("BeginTestingMode", "ShowMessage");
				// the user closes the training window: it goes back into the main window
				variants.Close();
				Application.DoEvents();
			}
		}

		/// <summary>A whole program run in a domain of its own: start and exit, unregistered.</summary>
		public static void RunAndExit()
		{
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
			string profile = NewProfile();
			AppDomain run = AppDomain.CreateDomain("exit", null, AppDomain.CurrentDomain.SetupInformation);
			try
			{
				run.DoCallBack(new CrossAppDomainDelegate(RunAndExit));
				Assert.Single(Directory.GetFiles(LogFolder(), "*.log"));
				Assert.False(File.Exists(Path.Combine(LogFolder(), "RennoTra.stat")));
			}
			finally
			{
				AppDomain.Unload(run);
				Environment.SetEnvironmentVariable("XDG_DATA_HOME", profile);
			}
		}
	}
}
