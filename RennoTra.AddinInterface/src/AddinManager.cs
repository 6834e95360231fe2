using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Reflection;
using System.Collections;
using System.Resources;
using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace RennoTra.AddinInterface
{
	/// <summary>
	/// This structure will be attached at addin assemblies as additional tag
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly, Inherited = true, AllowMultiple = false)]  
	public sealed class RennoTraAddinAttribute : Attribute
	{
		/// <summary>
		/// The type of the general addin class
		/// </summary>
		private Type m_AddinType = null;

		/// <summary>
		/// Constructor for the RennoTraAddin class
		/// </summary>
		public RennoTraAddinAttribute(Type AddinType)
		{
			m_AddinType = AddinType;
		}
	
		/// <summary>
		/// Loads the general addin class and initializes it
		/// </summary>
		public void LoadAddin()
		{
			// The addin type needs a public parameterless constructor. The instance is registered
			// in the shared list at once.
			AddinManager.Addins.Add((IAddin)m_AddinType.Assembly.CreateInstance(m_AddinType.FullName));
		}

		/// <summary>
		/// Gets the type of the addin class
		/// </summary>
		/// <returns>General addin class of the addin</returns>
		public Type GetAddinType()
		{
			return m_AddinType;
		}
	}

	/// <summary>
	/// This structure will be used by the addin manager
	/// to bring link the addin file with the addin assembly and the addin configuration
	/// </summary>
	public sealed class AddinManager
	{
		/// <summary>
		/// Holds the instance of the application which uses the addin
		/// </summary>
		private static IAddinCommunicate m_Inst = null;

		/// <summary>
		/// The collection of addins
		/// </summary>
		private static Addins m_Addins = null;

		/// <summary>
		/// Private constructor. Addin manager is not a object based class.
		/// </summary>
		private AddinManager()
		{
		}

		/// <summary>
		/// The primary interface used to access the host application.
		/// </summary>
		public static IAddinCommunicate MainInstance
		{
			get { return m_Inst; }
			set { m_Inst = value; }
		}

		/// <summary>
		/// Gets the instance of the responsible IAddin instance. This method could only called from the calling addin dll
		/// </summary>
		public static IAddin AddinInstance
		{
			get
			{
				// GetCallingAssembly means this must be called directly from code in the addin
				// assembly. A call routed through a helper in another assembly reads that
				// assembly's attribute, and an assembly without the attribute makes attributes[0]
				// throw.
				Assembly assembly = Assembly.GetCallingAssembly();
				object[] attributes = assembly.GetCustomAttributes(typeof(RennoTraAddinAttribute),false);
				// Lookup is by the exact addin type. It returns null if that type was never added.
				return m_Addins[((RennoTraAddinAttribute)attributes[0]).GetAddinType()];
			}
		}

		/// <summary>
		/// Gets the collection of addin objects
		/// </summary>
		public static Addins Addins
		{
			get 
			{
				// Created on first access, so every caller shares one list.
				if (m_Addins == null)
				{
					m_Addins = new Addins();
				}
				return m_Addins;
			}
		}

		/// <summary>
		/// Checks if a serialized addin file has the right serial number to use the addins.
		/// </summary>
		/// <param name="SerialNo">The serial number which should be checked</param>
		/// <param name="Code">Internal use only. Should be string.Empty!</param>
		/// <returns>The addin code, which should be used later to prove if the addin could be used.</returns>
		public static string IsRegistered(string SerialNo, string Code)
		{
			SymmetricAlgorithm algorithm = TripleDES.Create ();
			// 128 bits gives a 16-byte key when DecryptHash derives it.
			algorithm.KeySize = 128;

			// The serial is lowercased and its dashes removed, e.g. "AB-12" becomes "ab12".
			string newpw = TransformSerialNoToPassword(SerialNo);
			string validaddins = string.Empty;

			// With an empty Code, every entry of the first manifest resource is scanned. The first
			// key whose value decrypts to the key itself is returned. Otherwise only the named
			// code is checked in the extData resource.
			if (Code == string.Empty)
			{
				// Search addintype
				ResourceReader resrdr = new ResourceReader(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceNames()[0]));
				System.Collections.IDictionaryEnumerator Enumerator = resrdr.GetEnumerator();
				while (Enumerator.MoveNext()) 
				{
					// Resource values are strings, so they are turned back into bytes with code
					// page 1251 before decryption.
					if ((string)Enumerator.Key == DecryptHash(Encoding.GetEncoding(1251).GetBytes((string)Enumerator.Value), newpw, algorithm))
					{
						// addin recognized
						validaddins = (string)Enumerator.Key;
						break;
					}
				}
				resrdr.Close();

			}
			else
			{
				// get all string resources
				string[] names = Assembly.GetExecutingAssembly().GetManifestResourceNames();
				// set up and load the resource manager for the resource containing our extension.
				System.Resources.ResourceManager rm = new System.Resources.ResourceManager("RennoTra.AddinInterface.extData", System.Reflection.Assembly.GetExecutingAssembly());
				if (rm.GetString(Code) != null)
				{
					if (Code == DecryptHash(Encoding.GetEncoding(1251).GetBytes((string)rm.GetString(Code)), newpw, algorithm))
					{
						// addin recognized
						validaddins = Code;
					}
				}
			}			
			// An empty string means no addin matched the serial number.
			return validaddins;
		}

		/// <summary>
		/// Transforms the product serial number in a password which is used with the encryption algorithmuses
		/// </summary>
		internal static string TransformSerialNoToPassword(string serialno)
		{
			// A null serial throws NullReferenceException.
			return serialno.ToLower().Replace("-",string.Empty);
		}

		/// <summary>
		/// Decrypts the data of an hash contructor
		/// </summary>
		internal static string DecryptHash(byte[] hash, string password, SymmetricAlgorithm alg)
		{
			PasswordDeriveBytes deriver = new PasswordDeriveBytes(password,null);
			deriver.HashName = "SHA512";
			// Shifting by 3 turns bits into bytes: a KeySize of 128 gives a 16-byte key.
			alg.Key = deriver.GetBytes (alg.KeySize >> 3);
			alg.Mode = CipherMode.CBC;
			// The IV length must match the block size in bytes, e.g. 64 bits gives 8 bytes.
			alg.IV = new byte[alg.BlockSize >> 3];
			ICryptoTransform transform = alg.CreateDecryptor();
			MemoryStream instream = new MemoryStream(hash);
			MemoryStream outstream = new MemoryStream();
			// The buffer is rounded down to whole blocks so each full read can go to
			// TransformBlock. With a 64-bit block: 4096*32/64*64 = 131072 bytes.
			int bufsize = 4096 * 32 / alg.BlockSize * alg.BlockSize;
			byte[] inbuffer = new byte[bufsize];
			byte[] outbuffer = new byte[bufsize];

			try
			{
				int actbufsize;
				// Only full buffers are processed in the loop. The last short or empty read goes
				// to TransformFinalBlock, which strips the padding.
				while ((actbufsize = instream.Read(inbuffer,0,bufsize)) == bufsize)
				{
					int len = transform.TransformBlock(inbuffer, 0, actbufsize, outbuffer, 0);
					outstream.Write (outbuffer, 0, len);
				}
				instream.Close();
				outbuffer = transform.TransformFinalBlock (inbuffer, 0, actbufsize);
				outstream.Write (outbuffer, 0, outbuffer.Length);
				outstream.Close();

				// Clear SymmetricAlgorithm data (Key...)
				alg.Clear();

				// The plain bytes are decoded with the system default encoding, which must match
				// how they were written.
				return Encoding.Default.GetString(outstream.ToArray());
			} 
			catch
			{
			}
			// Any failure, such as bad padding from a wrong password, returns empty. Callers treat
			// that as no match.
			return string.Empty;
		}
		


	}

	/// <summary>
	/// A collection of elements of type IAddin
	/// </summary>
	public class Addins : CollectionBase    // IList(object based container class)
	{
		/// <summary>
		/// Provides access to the addins
		/// </summary>
		private Hashtable m_AddinTypes = new Hashtable();

		/// <summary>
		/// Initializes a new instance of Addins
		/// </summary>
		public Addins()
		{
		}

		/// <summary>
		/// Initializes a new instance of Addins based on another Addins
		/// </summary>
		public Addins(Addins value)
		{
			this.AddRange(value);
		}

		/// <summary>
		/// Initializes a new instance of Addins containing any array of IAddin objects
		/// </summary>
		public Addins(IAddin[] value)
		{
			this.AddRange(value);
		}

		/// <summary>
		/// Collection indexer.
		/// </summary>
		public IAddin this[int index]
		{
			get {
				return( (IAddin) List[index] );
			}
			set {
				
				// The type-map entry of the replaced element is left as it is. Only the new
				// element's type is registered or overwritten.
				List[index] = value;
				if (!m_AddinTypes.ContainsKey(value.GetType()))
				{
					m_AddinTypes.Add(value.GetType(),value);
				}
				else
				{
					m_AddinTypes[value.GetType()] = value;
				}
			}
		}

		/// <summary>
		/// Collection indexer to find an element by it's type
		/// </summary>
		public IAddin this[Type type]
		{
			get {
				return (IAddin)m_AddinTypes[type];
			}
		}

		/// <summary>
		/// Adds an IAddin with the specified value to the Addins
		/// </summary>
		public int Add(IAddin value)
		{
			// One instance per concrete type: a later instance of the same type replaces the
			// earlier one for this[Type], even if both stay in the list.
			if (!m_AddinTypes.ContainsKey(value.GetType()))
			{
				m_AddinTypes.Add(value.GetType(),value);
			}
			else
			{
				m_AddinTypes[value.GetType()] = value;
			}

			if (!List.Contains(value))
			{
				return( List.Add( value ) );
			}
			else
			{
				return List.IndexOf(value);
			}
		}

		/// <summary>
		/// Adds a range of IAddin objects to the Addins
		/// </summary>
		public void AddRange(IAddin[] value)
		{
			for (int ix=0; ix<value.Length; ix++)
				this.Add(value[ix]);
		}

		/// <summary>
		/// Adds the content of an Addins to the Addins
		/// </summary>
		public void AddRange(Addins value)
		{
			for (int ix=0; ix < value.Count; ix++)
				this.Add(value[ix]);
		}
	
		/// <summary>
		/// Inserts an IAddin at the specified position in this Addins
		/// </summary>
		public void Insert(int index, IAddin value)
		{
			// Insert does not register the type, so this[Type] cannot find an element added this
			// way.
			List.Insert(index, value);
		}

		/// <summary>
		/// Removes a specific IAddin from the Addins
		/// </summary>
		public void Remove(IAddin value)
		{
			// Removing by type also drops the mapping if it points to a different instance of the
			// same type.
			m_AddinTypes.Remove(value.GetType());
			List.Remove(value);
		}
		
		/// <summary>
		/// Returns true if the Addins contains the specified value
		/// </summary>
		public bool Contains(IAddin value)
		{
			return( List.Contains( value ) );
		}


		/// <summary>
		/// Returns the index in the Addins of the specified value
		/// </summary>
		public int IndexOf(IAddin value)
		{
			return( List.IndexOf( value ) );
		}
	}

}
