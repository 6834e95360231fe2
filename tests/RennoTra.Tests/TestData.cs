using System;
using System.IO;

namespace RennoTra.Tests
{
	/// <summary>Copies the test vocabularies into a fresh folder, so a test may write beside them.</summary>
	public static class TestData
	{
		public static string NewFolder()
		{
			string dir = Path.Combine(Path.GetTempPath(), "rennotra-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}

		public static string Copy(string name)
		{
			string target = Path.Combine(NewFolder(), name);
			File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", name), target);
			return target;
		}
	}
}
