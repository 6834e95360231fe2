using System.Windows.Forms;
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
	}
}
