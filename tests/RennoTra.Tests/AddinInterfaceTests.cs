/*
 * Checks Configuration and AddinManager.IsRegistered. Values are set in four scopes: top level,
 * under a key, per add-in, and per add-in key. Each must read back from the same object, and again
 * from a fresh Configuration after saving to and loading from each ConfigPlace. IsRegistered must
 * answer refused input with an empty string.
 */
using System.Windows.Forms;
using RennoTra.AddinInterface;
using Xunit;

namespace RennoTra.Tests
{
	public class AddinInterfaceTests
	{
		/// <summary>
		/// This minimal IAddin serves only as the add-in scope passed to the add-in settings; all
		/// its other members are empty.
		/// </summary>
		class NamedAddin : IAddin
		{
			public string Name { get { return "Test Addin Config"; } }
			public string Description { get { return ""; } }
			public AddinControls Controls { get { return null; } }
			public void Attach() {}
			public void Detach() {}
			public void ProcessMessage(AddinMessage aMessage) {}
			public bool IsAttached { get { return false; } }
		}

		[Fact]
		public void SettingsComeBackInEveryScopeAndAfterARestart()
		{
			IAddin addin = new NamedAddin();
			Configuration config = new Configuration();
			config.SetSettingValue("TopValue", "1");
			config.SetSettingValue("Test Key", "KeyValue", "2");
			config.SetSettingValue(addin, "AddinValue", "3");
			config.SetSettingValue(addin, "Addin Key", "AddinKeyValue", "4");

			Assert.Equal("1", config.GetSettingValue("TopValue", ""));
			Assert.Equal("2", config.GetSettingValue("Test Key", "KeyValue", ""));
			Assert.Equal("3", config.GetSettingValue(addin, "AddinValue", ""));
			Assert.Equal("4", config.GetSettingValue(addin, "Addin Key", "AddinKeyValue", ""));

			// The host keeps its settings in the registry; the profile's XML file is the other place.
			foreach (ConfigPlace place in new ConfigPlace[] { ConfigPlace.Registry, ConfigPlace.Profile })
			{
				// The flag is set on each pass, not once, so the second save does not depend on
				// what the first save left in it.
				config.Modified = true;
				Assert.True(config.SaveSettings(place));
				// Reading into a new object rather than config checks what was stored in the
				// place, not what stayed in memory.
				Configuration restarted = new Configuration();
				Assert.True(restarted.LoadSettings(place));
				Assert.Equal("1", restarted.GetSettingValue("TopValue", ""));
				Assert.Equal("2", restarted.GetSettingValue("Test Key", "KeyValue", ""));
				Assert.Equal("3", restarted.GetSettingValue(addin, "AddinValue", ""));
				Assert.Equal("4", restarted.GetSettingValue(addin, "Addin Key", "AddinKeyValue", ""));
			}
		}

		[Fact]
		public void IsRegisteredRefusesWithoutThrowing()
		{
			// Both calls, one with an empty second argument, must return the empty string rather
			// than throw.
			Assert.Equal("", AddinManager.IsRegistered("ABCD-1234-EFGH", "RennoTra"));
			Assert.Equal("", AddinManager.IsRegistered("ABCD-1234-EFGH", ""));
		}
	}
}
