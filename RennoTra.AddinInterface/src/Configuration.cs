/*
 * Holds the settings of the application and of each addin in nested case-insensitive hashtables,
 * and moves them to and from the registry or an XML file. The application and every addin section
 * have the same shape: a list of two tables, the first mapping value names to data and the second
 * mapping key names to their own value tables. The setters mark the object as modified only when
 * they add or change something, and SaveSettings uses that flag to skip writing. The Settings
 * property flattens the tables into rows so that XmlSerializer can write them, and rebuilds the
 * tables from those rows when a file is read back.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace RennoTra.AddinInterface
{
	/// <summary>
	/// Helper function which allows exchanging configs.
	/// </summary>
	public class Configuration
	{
		/// <summary>
		/// Access to addin configurations
		/// </summary>
		private Hashtable mAddins = null;
		/// <summary>
		/// Configuration of the application itself
		/// </summary>
		private ArrayList mRoot = null;
		/// <summary>
		/// True, when Config is modified
		/// </summary>
		private bool mConfigChanged = false;

		/// <summary>
		/// Constructor for the configuration
		/// </summary>
		public Configuration()
		{
			// Slot 0 holds values outside any key and slot 1 holds the keys, each key owning its
			// own value table. The comparer makes names match regardless of case, so "Width" and
			// "WIDTH" are the same entry.
			mRoot = new ArrayList(2);
			mRoot.Add(new Hashtable(StringComparer.OrdinalIgnoreCase));
			mRoot.Add(new Hashtable(StringComparer.OrdinalIgnoreCase));
			// Maps an addin name to a two-slot list shaped like mRoot. Every path that creates an
			// entry gives it both tables before any reader looks at it.
			mAddins = new Hashtable(StringComparer.OrdinalIgnoreCase);
		}
		
		/// <summary>
		/// True, when config has changed.
		/// </summary>
		public bool Modified
		{
			// XmlSerializer also writes this flag to the file, but LoadSettingsFromXml does not
			// copy it back; LoadSettings clears it after a successful load.
			get {return mConfigChanged;}
			set {mConfigChanged = value;}
		}

		/// <summary>
		/// The settings as the XML file stores them: rows of addin name, key name, value name and
		/// data, where an empty addin name stands for the application and an empty key name for
		/// values outside a key.
		/// </summary>
		public string[][] Settings
		{
			get
			{
				// Application rows come first, then each addin's rows; the order within a table is
				// whatever the hashtable enumerates.
				ArrayList rows = new ArrayList();
				AddSettingRows(rows, string.Empty, mRoot);
				foreach(System.Collections.DictionaryEntry aEntry in mAddins)
					AddSettingRows(rows, (string)aEntry.Key, (ArrayList)aEntry.Value);
				return (string[][])rows.ToArray(typeof(string[]));
			}
			set
			{
				// Rows are merged into the existing tables rather than replacing them, and the
				// modified flag is left alone. Each row needs at least four entries. For example,
				// {"", "", "Lang", "en"} stores Lang at application level, and {"Demo", "Colors",
				// "Back", "Red"} creates the Demo section and its Colors key if they are missing,
				// then stores Back in that key.
				foreach (string[] row in value)
				{
					ArrayList aRoot = mRoot;
					if (row[0].Length > 0)
					{
						if (!mAddins.ContainsKey(row[0]))
							mAddins.Add(row[0], new ArrayList(new object[] {new Hashtable(StringComparer.OrdinalIgnoreCase), new Hashtable(StringComparer.OrdinalIgnoreCase)}));
						aRoot = (ArrayList)mAddins[row[0]];
					}
					Hashtable aValue = (Hashtable)aRoot[0];
					if (row[1].Length > 0)
					{
						Hashtable aMainRoot = (Hashtable)aRoot[1];
						if (!aMainRoot.ContainsKey(row[1]))
							aMainRoot.Add(row[1], new Hashtable(StringComparer.OrdinalIgnoreCase));
						aValue = (Hashtable)aMainRoot[row[1]];
					}
					// The indexer overwrites, so when two rows name the same value the later row
					// wins.
					aValue[row[2]] = row[3];
				}
			}
		}

		private static void AddSettingRows(ArrayList rows, string addinName, ArrayList aRoot)
		{
			foreach(System.Collections.DictionaryEntry aEntry in (Hashtable)aRoot[0])
				rows.Add(new string[] {addinName, string.Empty, (string)aEntry.Key, Convert.ToString(aEntry.Value)});
			foreach(System.Collections.DictionaryEntry aKey in (Hashtable)aRoot[1])
				foreach(System.Collections.DictionaryEntry aEntry in (Hashtable)aKey.Value)
					rows.Add(new string[] {addinName, (string)aKey.Key, (string)aEntry.Key, Convert.ToString(aEntry.Value)});
		}

		/// <summary>
		/// Write a Value to the application configuration
		/// </summary>
		public void SetSettingValue(string ValueName, string ValueData)
		{
			// A null or empty name is ignored without touching the modified flag.
			if (ValueName == null) return;
			if (ValueName.Length == 0) return;	

			Hashtable aValue = (Hashtable)mRoot[0];
			// For example, on empty tables, setting Lang to "en" adds it and marks the object
			// modified. Setting it to "en" again changes nothing, and setting LANG to "de"
			// overwrites the same entry.
			if (!aValue.ContainsKey(ValueName))
			{
				aValue.Add(ValueName, ValueData);
				mConfigChanged = true;
			}
			else
			{
				// Both operands are typed as string, so this compares contents, not references.
				if ((string)aValue[ValueName] != ValueData) 
				{
					aValue[ValueName] = ValueData;
					mConfigChanged = true;
				}				
			}
		}

		/// <summary>
		/// Write a Value to a key inside the application configuration
		/// </summary>
		public void SetSettingValue(string KeyName, string ValueName, string ValueData)
		{
			// A null or empty key name means a value outside any key, so the call is handed to the
			// two-argument overload.
			if (KeyName == null)
			{
				this.SetSettingValue(ValueName,ValueData);
				return;
			}
			if (KeyName.Length == 0)
			{
				this.SetSettingValue(ValueName,ValueData);
				return;
			}

			Hashtable aMainRoot = (Hashtable)mRoot[1];
			if (!aMainRoot.ContainsKey(KeyName))
			{
				// The key is created, and the object marked modified, even when no value name
				// follows, so this overload can be used to create an empty key.
				aMainRoot.Add(KeyName, new Hashtable(StringComparer.OrdinalIgnoreCase));
				mConfigChanged = true;
			}
			if (ValueName == null) return;
			if (ValueName.Length == 0) return;	

			Hashtable aValue = (Hashtable)aMainRoot[KeyName];
			if (!aValue.ContainsKey(ValueName))
			{
				aValue.Add(ValueName, ValueData);
				mConfigChanged = true;
			}
			else
			{
				if ((string)aValue[ValueName] != ValueData)
				{
					aValue[ValueName] = ValueData;
					mConfigChanged = true;
				}
			}
		}

		/// <summary>
		/// Write a Value to the configuration of an addin
		/// </summary>
		public void SetSettingValue(IAddin addin, string ValueName, string ValueData)
		{
			// A null addin means the application's own settings.
			if (addin == null)
			{
				this.SetSettingValue(ValueName,ValueData);
				return;
			}
			if (!mAddins.ContainsKey(addin.Name)) 
			{
				// The section starts as an empty list and receives its two tables just below.
				mAddins.Add(addin.Name, new ArrayList());
				mConfigChanged = true;
			}

			ArrayList aRoot = (ArrayList)mAddins[addin.Name];
			if (aRoot.Count == 0)
			{
				aRoot.Add(new Hashtable(StringComparer.OrdinalIgnoreCase));
				aRoot.Add(new Hashtable(StringComparer.OrdinalIgnoreCase));
			}
			// The section exists by this point even if the value name is empty, so a call with an
			// empty name still creates the addin's settings.
			if (ValueName == null) return;
			if (ValueName.Length == 0) return;	
			Hashtable aValue = (Hashtable)aRoot[0];
			if (!aValue.ContainsKey(ValueName))
			{
				aValue.Add(ValueName, ValueData);
				mConfigChanged = true;
			}
			else
			{
				if ((string)aValue[ValueName] != ValueData) 
				{
					aValue[ValueName] = ValueData;
					mConfigChanged = true;
				}
			}
		}

		/// <summary>
		/// Write a Value to a key inside the configuration of an addin
		/// </summary>
		public void SetSettingValue(IAddin addin, string KeyName, string ValueName, string ValueData)
		{
			// The fallbacks run in this order: no addin goes to the application key overload, and
			// no key goes to the addin value overload.
			if (addin == null)
			{
				this.SetSettingValue(KeyName, ValueName,ValueData);
				return;
			}
			if (KeyName == null)
			{
				this.SetSettingValue(addin, ValueName,ValueData);
				return;
			}
			if (KeyName.Length == 0)
			{
				this.SetSettingValue(addin, ValueName,ValueData);
				return;
			}
			if (!mAddins.ContainsKey(addin.Name))
			{
				mAddins.Add(addin.Name, new ArrayList());
				mConfigChanged = true;
			}

			ArrayList aRoot = (ArrayList)mAddins[addin.Name];
			if (aRoot.Count == 0)
			{
				aRoot.Add(new Hashtable(StringComparer.OrdinalIgnoreCase));
				aRoot.Add(new Hashtable(StringComparer.OrdinalIgnoreCase));
			}
			Hashtable aMainRoot = (Hashtable)aRoot[1];
			if (!aMainRoot.ContainsKey(KeyName))
			{
				aMainRoot.Add(KeyName, new Hashtable(StringComparer.OrdinalIgnoreCase));
				mConfigChanged = true;
			}
			if (ValueName == null) return;
			if (ValueName.Length == 0) return;	
			Hashtable aValue = (Hashtable)aMainRoot[KeyName];
			if (!aValue.ContainsKey(ValueName))
			{
				aValue.Add(ValueName, ValueData);
				mConfigChanged = true;
			}
			else
			{
				if ((string)aValue[ValueName] != ValueData)
				{
					aValue[ValueName] = ValueData;
					mConfigChanged = true;
				}
			}
		}

		/// <summary>
		/// Gets Value to the application configuration
		/// </summary>
		public string GetSettingValue(string ValueName, string DefaultData)
		{
			// Getters never create entries; anything missing gives back DefaultData.
			if (ValueName == null) return DefaultData;
			if (ValueName.Length == 0) return DefaultData;
			Hashtable aValue = (Hashtable)mRoot[0];
			if (aValue.ContainsKey(ValueName))
			{
				return (string)aValue[ValueName];
			}
			else
			{
				return DefaultData;
			}
		}

		/// <summary>
		/// Gets Value of a key inside the application configuration
		/// </summary>
		public string GetSettingValue(string KeyName, string ValueName, string DefaultData)
		{
			if (KeyName == null)
			{
				return this.GetSettingValue(ValueName,DefaultData);
			}

			if (KeyName.Length == 0)
			{
				return this.GetSettingValue(ValueName,DefaultData);
			}

			if (ValueName == null) return DefaultData;
			if (ValueName.Length == 0) return DefaultData;

			Hashtable aMainRoot = (Hashtable)mRoot[1];
			if (!aMainRoot.ContainsKey(KeyName))
			{
				return DefaultData;
			}
			Hashtable aValue = (Hashtable)aMainRoot[KeyName];
			if (aValue.ContainsKey(ValueName))
			{
				return (string)aValue[ValueName];
			}
			else
			{
				return DefaultData;
			}
		}

		/// <summary>
		/// Gets Value of an addin configuration
		/// </summary>
		public string GetSettingValue(IAddin addin, string ValueName, string DefaultData) 
		{ 
			if (addin == null)
			{
				return this.GetSettingValue(ValueName,DefaultData);
			}

			// An addin that has never stored anything has no section, so the default is returned
			// and no section is created.
			if (!mAddins.ContainsKey(addin.Name))
			{
				return DefaultData;
			}
			if (ValueName == null) return DefaultData;
			if (ValueName.Length == 0) return DefaultData;	
			ArrayList aRoot = (ArrayList)mAddins[addin.Name];
			Hashtable aValue = (Hashtable)aRoot[0];
			if (aValue.ContainsKey(ValueName))
			{
				return (string)aValue[ValueName];
			}
			else
			{
				return DefaultData;
			}
		}

		/// <summary>
		/// Gets Value of a key inside an addin configuration
		/// </summary>
		public string GetSettingValue(IAddin addin, string KeyName, string ValueName, string DefaultData)
		{
			if (addin == null)
			{
				return this.GetSettingValue(KeyName, ValueName,DefaultData);
			}
			if (!mAddins.ContainsKey(addin.Name))
			{
				return DefaultData;
			}
			ArrayList aRoot = (ArrayList)mAddins[addin.Name];
			// Checking for the addin first gives the same result as the fallback would, since both
			// return the default for an unknown addin.
			if (KeyName == null)
			{
				return this.GetSettingValue(addin, ValueName,DefaultData);
			}
			if (KeyName.Length == 0)
			{
				return this.GetSettingValue(addin, ValueName,DefaultData);
			}
			if (ValueName == null) return DefaultData;
			if (ValueName.Length == 0) return DefaultData;	
			Hashtable aMainRoot = (Hashtable)aRoot[1];
			if (!aMainRoot.ContainsKey(KeyName))
			{
				return DefaultData;
			}
			Hashtable aValue = (Hashtable)aMainRoot[KeyName];
			if (aValue.ContainsKey(ValueName))
			{
				return (string)aValue[ValueName];
			}
			else
			{
				return DefaultData;
			}
		}

		/// <summary>
		/// Tests if a Value exists in the configuration of the application itself
		/// </summary>
		public bool ContainsValue(string ValueName)
		{
			// Unlike GetSettingValue, a null name here reaches Hashtable.ContainsKey, which throws
			// ArgumentNullException.
			Hashtable aValue = (Hashtable)mRoot[0];
			return aValue.ContainsKey(ValueName);
		}

		/// <summary>
		/// Tests if a key exists in the configuration of the application itself
		/// </summary>
		public bool ContainsKey(string KeyName)
		{
			Hashtable aMainRoot = (Hashtable)mRoot[1];
			return aMainRoot.ContainsKey(KeyName);
		}

		/// <summary>
		/// Tests if a Value exists in a key of configuration of the application itself
		/// </summary>
		public bool ContainsValue(string KeyName, string ValueName)
		{
			if (KeyName == null)
			{
				return this.ContainsValue(ValueName);
			}
			if (KeyName.Length == 0)
			{
				return this.ContainsValue(ValueName);
			}
			Hashtable aMainRoot = (Hashtable)mRoot[1];
			if (!aMainRoot.ContainsKey(KeyName))
			{
				return false;
			}
			Hashtable aValue = (Hashtable)aMainRoot[KeyName];
			return aValue.ContainsKey(ValueName);
		}		

		/// <summary>
		/// Tests if a Value exists in the configuration a addin
		/// </summary>
		public bool ContainsValue(IAddin addin, string ValueName) 
		{
			if (addin == null)
			{
				return this.ContainsValue(ValueName);
			}
			if (!mAddins.ContainsKey(addin.Name))
			{
				return false;
			}
			ArrayList aRoot = (ArrayList)mAddins[addin.Name];
			Hashtable aValue = (Hashtable)aRoot[0];
			return aValue.ContainsKey(ValueName);
		}
		
		/// <summary>
		/// Tests if a key exists in the configuration a addin
		/// </summary>
		public bool ContainsKey(IAddin addin, string KeyName) 
		{
			if (addin == null)
			{
				return this.ContainsKey(KeyName);
			}

			if (!mAddins.ContainsKey(addin.Name))
			{
				return false;
			}
			ArrayList aRoot = (ArrayList)mAddins[addin.Name];
			Hashtable aMainRoot = (Hashtable)aRoot[1];
			return aMainRoot.ContainsKey(KeyName);
		} 


		/// <summary>
		/// Tests if a Value exists in a key of the configuration a addin
		/// </summary>
		public bool ContainsValue(IAddin addin, string KeyName, string ValueName)
		{
			if (addin == null)
			{
				return this.ContainsValue(KeyName, ValueName);
			}
			if (KeyName == null)
			{
				return this.ContainsValue(addin, ValueName);
			}
			if (KeyName.Length == 0)
			{
				return this.ContainsValue(addin, ValueName);
			}
			if (!mAddins.ContainsKey(addin.Name))
			{
				return false;
			}
			ArrayList aRoot = (ArrayList)mAddins[addin.Name];
			Hashtable aMainRoot = (Hashtable)aRoot[1];
			if (!aMainRoot.ContainsKey(KeyName))
			{
				return false;
			}
			Hashtable aValue = (Hashtable)aMainRoot[KeyName];
			return aValue.ContainsKey(ValueName);
		}
		
		/// <summary>
		/// Saves the config to an appropriate target
		/// </summary>
		public bool SaveSettings(ConfigPlace place)
		{
			bool res = false;

			// With nothing changed, nothing is written and the call reports success.
			if (!mConfigChanged) return true;
			
			// A ConfigPlace value outside these cases leaves res false, so the modified flag stays
			// set.
			switch (place)
			{
				case ConfigPlace.Registry:
					res = SaveSettingsToRegistry();
					break;
				case ConfigPlace.Profile:
					res = this.SaveSettingsToXml(Application.LocalUserAppDataPath + "\\RennoTra.config");
					break;
				case ConfigPlace.Application:
					// The Profiles folder under the current directory must already exist;
					// otherwise the StreamWriter fails and SaveSettingsToXml returns false.
					res = this.SaveSettingsToXml(Environment.CurrentDirectory + "\\Profiles\\RennoTra.config");
					break;
			}
			if (res) mConfigChanged = false;
			return res;
		}

		/// <summary>
		/// Refreshes the config in registry.
		/// </summary>
		private bool SaveSettingsToRegistry()
		{
			// The registry branch is HKCU\Software\CompanyName\ProductName, where both names come
			// from the running application's assembly.
			Hashtable aValue = (Hashtable)mRoot[0];
			// HKCU/Software/<company>/<product>

			Microsoft.Win32.RegistryKey aMainKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software").CreateSubKey(Application.CompanyName).CreateSubKey (Application.ProductName);
			foreach(System.Collections.DictionaryEntry aEntry in aValue)
			{
				// SetValue infers the registry value kind from the runtime type of the data.
				// Registry values that are no longer in the tables are not deleted.
				aMainKey.SetValue((string)aEntry.Key, aEntry.Value);
			}
	
			// HKCU/Software/<company>/<product>/<key>
			Hashtable aMainRoot = (Hashtable)mRoot[1];
			foreach(System.Collections.DictionaryEntry aEntry in aMainRoot)
			{
				Microsoft.Win32.RegistryKey aKey = aMainKey.CreateSubKey((string)aEntry.Key);
				aValue = (Hashtable)aEntry.Value;
				foreach(System.Collections.DictionaryEntry aEntry2 in aValue)
				{
					aKey.SetValue((string)aEntry2.Key, aEntry2.Value);
				}
			}

			// HKCU/Software/<company>/<product>/Addins
			if (mAddins.Count > 0)
			{
				// The Addins subkey is only created when at least one addin section exists.
				Microsoft.Win32.RegistryKey aAddinsKey = aMainKey.CreateSubKey("Addins");
				foreach(System.Collections.DictionaryEntry aEntry in mAddins)
				{
					// HKCU/Software/<company>/<product>/Addins/<addinname>
					Microsoft.Win32.RegistryKey aAddin = aAddinsKey.CreateSubKey(aEntry.Key.ToString());

					// HKCU/Software/<company>/<product>/Addins/<addinname>/<value>
					aValue = (Hashtable)(((ArrayList)aEntry.Value)[0]);
					foreach(System.Collections.DictionaryEntry aSubEntry in aValue)
					{
						aAddin.SetValue((string)aSubEntry.Key, aSubEntry.Value);
					}

					// HKCU/Software/<company>/<product>/Addins/<addinname>/<key>
					aMainRoot = (Hashtable)(((ArrayList)aEntry.Value)[1]);
					foreach(System.Collections.DictionaryEntry aSubEntry in aMainRoot)
					{
						// HKCU/Software/<company>/<product>/Addins/<addinname>/<key>/<value>
						Microsoft.Win32.RegistryKey aSubAddin = aAddin.CreateSubKey((string)aSubEntry.Key);
						aValue = (Hashtable)aSubEntry.Value;
						foreach(System.Collections.DictionaryEntry aSubSubEntry in aValue)
						{
							aSubAddin.SetValue((string)aSubSubEntry.Key, aSubSubEntry.Value);
						}
					}
				}
			}
			// Always true on return; registry errors surface as exceptions, not as false.
			return true;
		}

		/// <summary>
		/// Saves the config in an xml file.
		/// </summary>
		private bool SaveSettingsToXml(string filename)
		{
			System.IO.StreamWriter streamWriter = null;
			XmlSerializer Serializer = null;

			try
			{
				Serializer = new XmlSerializer(typeof(Configuration));

				// The second argument makes the writer replace an existing file rather than append
				// to it.
				streamWriter = new System.IO.StreamWriter(filename, false);
                Serializer.Serialize(streamWriter, this);
			}
			catch
			{
				// Any failure during construction or serialization reports false; the finally
				// block still closes the writer.
				return false;
			}
			finally
			{
				if (streamWriter != null) streamWriter.Close();
			}
			return true;
		}

		/// <summary>
		/// Loads the config form the appropriate target.
		/// </summary>
		public bool LoadSettings(ConfigPlace place)
		{
			bool res = false;

			switch (place)
			{
				case ConfigPlace.Registry:
					res = LoadSettingsFromRegistry();
					break;
				case ConfigPlace.Profile:
					res = LoadSettingsFromXml(Application.LocalUserAppDataPath + "\\RennoTra.config");
					break;
				case ConfigPlace.Application:
					res = LoadSettingsFromXml(Environment.CurrentDirectory + "\\Profiles\\RennoTra.config");
					break;
			}
			// A failed load leaves the modified flag as it was.
			if (res) mConfigChanged = false;
			return res;
		}

		/// <summary>
		/// Loads the config from registry.
		/// </summary>
		private bool LoadSettingsFromRegistry() 
		{
			// CreateSubKey opens the key if it exists, so loading from a fresh profile yields
			// empty tables instead of failing.
			Hashtable aValue = (Hashtable)mRoot[0];
			// HKCU/Software/<company>/<product>/
			Microsoft.Win32.RegistryKey aMainKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software").CreateSubKey(Application.CompanyName).CreateSubKey (Application.ProductName);
			string[] aEntries = aMainKey.GetValueNames();
			// The registry load clears and refills the existing tables in place, whereas the XML
			// load swaps in new table objects.
			aValue.Clear();
			for (int iMain = 0; iMain < aEntries.Length; iMain++)
			{
				aValue.Add(aEntries[iMain], aMainKey.GetValue(aEntries[iMain]));
			}

			Hashtable aMainRoot = (Hashtable)mRoot[1];
			// HKCU/Software/<company>/<product>/<key>
			string[] aAddinKeys = aMainKey.GetSubKeyNames();
			aMainRoot.Clear();
			for (int i = 0; i < aAddinKeys.Length; i++)
			{
				Microsoft.Win32.RegistryKey aKey = aMainKey.OpenSubKey(aAddinKeys[i]);
				aValue = new Hashtable(StringComparer.OrdinalIgnoreCase);
				aMainRoot.Add(aAddinKeys[i], aValue);

				// HKCU/Software/<company>/<product>/<key>/<values>
				aEntries = aKey.GetValueNames();
				for (int iMain = 0; iMain < aEntries.Length; iMain++)
				{
					aValue.Add(aEntries[iMain], aKey.GetValue(aEntries[iMain]));
				}
			}

			Microsoft.Win32.RegistryKey aSubRoot;
			
			// OpenSubKey returns null when there is no Addins subkey; the addin sections are
			// cleared either way.
			aSubRoot = aMainKey.OpenSubKey("Addins");
			mAddins.Clear();
			if (aSubRoot != null)
			{
				// HKCU/Software/<company>/<product>/Addins/
				string[] aAddins = aSubRoot.GetSubKeyNames();
				for (int iAddins = 0; iAddins < aAddins.Length; iAddins++)
				{
					Microsoft.Win32.RegistryKey aAddinKey = aSubRoot.OpenSubKey(aAddins[iAddins]);

					// Each addin section gets both tables before it is filled, keeping the
					// two-slot shape that the getters index into.
					ArrayList aAddin = new ArrayList();
					aAddin.Add(new Hashtable(StringComparer.OrdinalIgnoreCase));
					aAddin.Add(new Hashtable(StringComparer.OrdinalIgnoreCase));
					mAddins.Add(aAddins[iAddins], aAddin);

					aValue = (Hashtable)aAddin[0];
					// HKCU/Software/<company>/<product>/Addins/addinname/

					aAddinKeys = aAddinKey.GetValueNames();
					for (int iMain = 0; iMain < aAddinKeys.Length; iMain++)
					{
						aValue.Add(aAddinKeys[iMain], aAddinKey.GetValue(aAddinKeys[iMain]));
					}

					aMainRoot = (Hashtable)aAddin[1];
					// HKCU/Software/<company>/<product>/Addins/addinname/<key>
					aAddinKeys = aAddinKey.GetSubKeyNames();
					for (int iMain = 0; iMain < aAddinKeys.Length; iMain++)
					{
						Microsoft.Win32.RegistryKey aKey = aAddinKey.OpenSubKey(aAddinKeys[iMain]);
						// HKCU/Software/<company>/<product>/Addins/addinname/<key>/
						aValue = new Hashtable(StringComparer.OrdinalIgnoreCase);
						aMainRoot.Add(aAddinKeys[iMain], aValue);
      				
						aEntries = aKey.GetValueNames();
						for (int iSub = 0; iSub < aEntries.Length; iSub++)
						{
							aValue.Add(aEntries[iSub], aKey.GetValue(aEntries[iSub]));
						}
					}
				}
			}
			// Always true on return; registry errors propagate as exceptions.
			return true;
		}

		/// <summary>
		/// Loads the config from an xml file.
		/// </summary>
		public bool LoadSettingsFromXml(string filename)
		{
			XmlSerializer Serializer = null;
			FileStream streamFile = null;
			
			bool res = false;
			try
			{
				// Deserialization builds a new Configuration through its parameterless constructor
				// and fills its tables from the Settings rows.
				Serializer = new XmlSerializer(typeof(Configuration));

				System.IO.FileInfo aFile = new FileInfo(filename);
				// A missing file returns false and leaves the current tables untouched.
				if (aFile.Exists)
				{
					streamFile = aFile.OpenRead();
					Configuration Data = (Configuration)Serializer.Deserialize(streamFile);
					// The current object takes over the deserialized tables by reference. Its
					// modified flag is not taken from the file.
					mRoot = Data.mRoot;
					mAddins = Data.mAddins;
					res = true;
				}
			}
			catch
			{
				return false;
			}
			finally
			{
				if (streamFile != null) streamFile.Close();
			}
			return res;
		}

	}

}
