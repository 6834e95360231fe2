using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RennoTra.AddinInterface;
using RennoTra.Controls;
using Xunit;

namespace RennoTra.Tests
{
	/// <summary>
	/// The one main window of the test run, created as Main creates it: it loads every addin of
	/// its own folder (the test output folder, beside RennoTra.exe).
	/// </summary>
	public static class TestHost
	{
		private static RennoTra.frmMain host;

		public static RennoTra.frmMain Host
		{
			get
			{
				if (host == null)
				{
					host = new RennoTra.frmMain();
					host.Show();
					Application.DoEvents();
				}
				return host;
			}
		}

		/// <summary>Opens a vocabulary file the way File > Open does after its dialog.</summary>
		public static void Open(string file)
		{
			Assert.True(Host.OpenVocabulary(file), "can't open " + file);
		}

		/// <summary>
		/// Writes a vocabulary named name (to name.xml in a new folder) with English as native language
		/// and the languages given as pairs of name and card elements.
		/// </summary>
		public static string WriteVocabulary(string name, params string[] languagesAndCards)
		{
			string languages = "";
			for (int i = 0; i < languagesAndCards.Length; i += 2)
				languages += "<Language Name=\"" + languagesAndCards[i] + "\" Keyboard=\"\" FontName=\"Microsoft Sans Serif\" FontSize=\"8\" FontStyle=\"0\" RightToLeft=\"False\">\n" +
					languagesAndCards[i + 1] + "</Language>\n";
			string file = Path.Combine(TestData.NewFolder(), name + ".xml");
			File.WriteAllText(file, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" +
				"<Vocabulary Version=\"1.3\" Name=\"" + name + "\" Author=\"\" Company=\"\" Email=\"\" Homepage=\"\" Description=\"\">\n" +
				"<FontTranscription Name=\"PhoneticTM\" Size=\"8\" Style=\"0\" />\n" +
				"<NativeLanguage Name=\"English\" Keyboard=\"\" FontName=\"Microsoft Sans Serif\" FontSize=\"8\" FontStyle=\"0\" RightToLeft=\"False\" />\n" +
				languages + "</Vocabulary>\n");
			return file;
		}

		public static IAddin Addin(string name)
		{
			foreach (IAddin addin in AddinManager.Addins)
				if (addin.Name == name)
					return addin;
			throw new InvalidOperationException("no addin " + name);
		}

		/// <summary>The host's menu bar: the first band of its ReBar.</summary>
		public static CommandBar MenuBar
		{
			get { return Host.Controls.OfType<ReBar>().First().Bands[0]; }
		}

		/// <summary>The entry of a menu of the host's menu bar, as the user clicks it.</summary>
		public static ToolStripMenuItem MenuEntry(string menu, string entry)
		{
			foreach (ToolStripItem top in ((ToolStrip)MenuBar.Controls[0]).Items)
				if (top.Text == menu)
					foreach (ToolStripItem item in ((ToolStripMenuItem)top).DropDownItems)
						if (item.Text == entry)
							return (ToolStripMenuItem)item;
			throw new InvalidOperationException("no " + menu + " > " + entry);
		}

		public static T Find<T>(Control root, string name) where T : Control
		{
			return (T)root.Controls.Find(name, true)[0];
		}

		/// <summary>Runs trigger; when a window of that type shows up (a modal dialog), answer gets it.</summary>
		public static void Answer(string formType, Action<Form> answer, Action trigger)
		{
			bool shown = false;
			Exception error = null;
			Timer timer = new Timer();
			timer.Interval = 50;
			timer.Tick += delegate
			{
				foreach (Form f in Application.OpenForms)
					if ((f.GetType().Name == formType || f.GetType().FullName == formType) && f.TopLevel && f.Visible)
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

		/// <summary>Runs trigger and answers the message box it shows with Yes.</summary>
		public static void Yes(Action trigger)
		{
			Press("Yes", trigger);
		}

		/// <summary>Runs trigger and answers the message box it shows with that button; gives the box's caption.</summary>
		public static string Press(string button, Action trigger)
		{
			string caption = null;
			Answer("MessageBoxForm", delegate(Form box)
			{
				caption = box.Text;
				box.Controls.OfType<Button>().First(b => b.Text.Replace("&", "") == button).PerformClick();
			}, trigger);
			return caption;
		}
	}
}
