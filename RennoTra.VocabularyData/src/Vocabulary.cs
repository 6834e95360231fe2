/*
 * Holds a vocabulary (metadata, a transcription font, articles, grammatical terms and forms, a
 * native language and a set of languages with their cards) and moves it to and from disk as
 * binary, as XML, or as a per-user portion file. SaveXml writes the whole XML document.
 * CreateIndexFile then scans the written bytes in 1024-byte chunks and passes each tag to
 * SetIndexState, which writes a tab-separated index: header lines plus a byte position and length
 * for every Card element. LoadXml reuses an existing index or builds one. LoadIndexFile then
 * rebuilds the object from the index, keeps the XML file open in mFs, and hands that stream with
 * each card's position and length to the languages' Cards; Dispose closes it. A root without the
 * current version makes indexing throw InvalidFileVersionException, LoadXml(file, version)
 * converts 1.2 files through a DOM read, and long steps report through the static ProgressChanged
 * event.
 */
using System;
using System.IO;
using System.Xml;
using System.Drawing;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Globalization;

namespace RennoTra.VocabularyData
{
	/// <summary>
	/// Serializable so SaveBinary can hand the whole object graph to BinaryFormatter, and
	/// IDisposable because an index load leaves the XML file open in mFs.
	/// </summary>
	[Serializable]
	public class Vocabulary : IDisposable
	{
		private string mName;
		private string mAuthor;
		private string mCompany;
		private string mEmail;
		private string mHomepage;
		private string mDescription;
		private string mFile;
		/// <summary>
		/// Within this class, SaveBinary and SaveXml clear this flag on success, and LoadXml_1_2
		/// sets it so a converted vocabulary reads as unsaved.
		/// </summary>
		private bool mModified;

		/// <summary>
		/// The transcription font is kept as separate name, size and style, so SaveXml and the
		/// index reader can handle each part on its own; the FontTranscription getter builds a Font
		/// from them.
		/// </summary>
		private string m_FontName;
		private float m_FontSize;
		private FontStyle m_FontStyle;

		private Articles mArticles;
		private Languages mLangs;
		private Language mNativeLanguage;
		private Grammar mGrammar;
		private GrammarForms mForms;

		/// <summary>
		/// The XML file opened by LoadIndexFile and given to every language's Cards, which reach
		/// card data through it by position and length; it stays null for a new or converted
		/// vocabulary.
		/// </summary>
		private FileStream mFs;

		/// <summary>
		/// A new vocabulary starts with empty collections, no file name and no open file, so a path
		/// must be set before FileName-based saves.
		/// </summary>
		public Vocabulary()
		{
			mName = "New Vocabulary";
			mAuthor = string.Empty;
			mCompany = string.Empty;
			mEmail = string.Empty;
			mHomepage = string.Empty;
			mDescription = string.Empty;
			mFile = string.Empty;
			mModified = false;

			m_FontName = "PhoneticTM";
			m_FontSize = 8;
			m_FontStyle = FontStyle.Regular;

			mArticles = new Articles();
			mLangs = new Languages();
			mNativeLanguage = new Language();
			mGrammar = new Grammar();
			mForms = new GrammarForms();
		}

		public bool Modified
		{
			get { return mModified; }
			set { mModified = value; }
		}

		/// <summary>
		/// Written into every saved XML root and compared by SetIndexState and LoadIndexFile; any
		/// other value makes indexing or index loading throw InvalidFileVersionException.
		/// </summary>
		public static string Version
		{
			get { return "1.3"; }
		}

		public System.Drawing.Font FontTranscription
		{
			// A name, size or style that Font rejects falls back to a fixed 8-point regular font
			// instead of throwing.
			get { try { return new Font(m_FontName, m_FontSize, m_FontStyle); } catch { return new Font("Microsoft Sans Serif", 8, FontStyle.Regular); } }
			set
			{
				m_FontName = value.Name;
				m_FontSize = value.Size;
				m_FontStyle = value.Style;
			}
		}

		public string FileName
		{
			get { return mFile; }
			set { mFile = value; }
		}

		public string Name
		{
			get { return mName; }
			set { mName = value; }
		}

		public string Company
		{
			get { return mCompany; }
			set { mCompany = value; }
		}

		public string Author
		{
			get { return mAuthor; }
			set { mAuthor = value; }
		}

		public string Email
		{
			get { return mEmail; }
			set { mEmail = value; }
		}

		public string Homepage
		{
			get { return mHomepage; }
			set { mHomepage = value; }
		}

		public string Description
		{
			get { return mDescription; }
			set { mDescription = value; }
		}

		public Articles Articles
		{
			get { return mArticles; }
			set { mArticles = value; }
		}

		public Grammar Grammar
		{
			get { return mGrammar; }
			set { mGrammar = value; }
		}

		public GrammarForms GrammarForms
		{
			get { return mForms; }
			set { mForms = value; }
		}

		public Languages Languages
		{
			get { return mLangs; }
			set { mLangs = value; }
		}

		public Language NativeLanguage
		{
			get { return mNativeLanguage; }
			set { mNativeLanguage = value; }
		}

		/// <summary>
		/// Clears the flag before serializing, so the written copy also reads as unmodified when
		/// loaded, and restores the old value if opening or serializing fails; any failure yields
		/// false rather than an exception.
		/// </summary>
		public bool SaveBinary()
		{
			bool oldmodif = mModified;

			try
			{
				mModified = false;
				Stream stream = File.Open(mFile, FileMode.Create, FileAccess.ReadWrite);
				BinaryFormatter bf = new BinaryFormatter();
				bf.Serialize(stream, this);
				stream.Close();
				return true;
			}
			catch
			{
				mModified = oldmodif;
				return false;
			}
		}

		/// <summary>
		/// The path is kept even if the save then fails, so a later SaveBinary() targets it again.
		/// </summary>
		public bool SaveBinary(string file)
		{
			mFile = file;
			return this.SaveBinary();
		}

		public Vocabulary LoadBinary()
		{
			return Vocabulary.LoadBinary(mFile);
		}

		/// <summary>
		/// The binder limits which types the stream may build; a rejected type, a missing file or
		/// any other error all end in null. A loaded vocabulary takes the path it came from as its
		/// FileName.
		/// </summary>
		public static Vocabulary LoadBinary(string file)
		{
			try
			{
				Stream stream = File.Open(file, FileMode.Open, FileAccess.Read);
				BinaryFormatter bf = new BinaryFormatter();
				bf.Binder = new VocabularyBinder();
				Vocabulary v = (Vocabulary)bf.Deserialize(stream);
				stream.Close();
				if (v != null) { v.FileName = file; }
				return v;
			}
			catch
			{
				return null;
			}
		}

		public static bool SaveXml(Vocabulary voc)
		{
			return Vocabulary.SaveXml(voc, voc.mFile);
		}

		/// <summary>
		/// Writes only which cards each language holds in its Portion, as Word and IsDirect pairs,
		/// to a per-user file named after the vocabulary; LoadPortion reads the same layout back.
		/// Profile puts it under the local application data folder, and Application puts it under a
		/// Profiles folder in the current directory, keyed by domain and user name.
		/// </summary>
		public bool SavePortion(FilePlace fplace)
		{
			XmlTextWriter ww = null;

			try
			{
				switch (fplace)
				{
					case FilePlace.Profile:
						ww = new XmlTextWriter(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\RennoTra\\" + this.Name + ".portion", System.Text.Encoding.UTF8);
						break;
					case FilePlace.Application:
						ww = new XmlTextWriter(Environment.CurrentDirectory + "\\Profiles\\" + Environment.UserDomainName + "." + Environment.UserName + "\\" + this.Name + ".portion", System.Text.Encoding.UTF8);
						break;
				}
				// A FilePlace other than the two cases leaves ww null, and the exception raised
				// here is caught and returned as false.
				ww.Formatting = Formatting.Indented;
				ww.WriteStartDocument();
				ww.WriteStartElement("Portion");

				foreach (Language la in this.mLangs)
				{
					ww.WriteStartElement("Language");
					ww.WriteAttributeString("Name", la.Name);

					foreach (Card c in la.Portion)
					{
						ww.WriteStartElement("Card");

						ww.WriteAttributeString("Word", c.Word);
						// IsDirect is written as bool.ToString, which LoadPortion reads back with
						// bool.Parse.
						ww.WriteAttributeString("IsDirect", c.IsDirect.ToString());

						ww.WriteEndElement();
					}

					ww.WriteEndElement();
				}

				ww.WriteEndElement();
				ww.WriteEndDocument();
				ww.Close();
				return true;
			}
			catch
			{
				return false;
			}
			finally
			{
				if (ww != null) { ww.Close(); }
			}
		}

		/// <summary>
		/// Static, so one subscriber sees progress from every vocabulary's saves, index builds and
		/// loads.
		/// </summary>
		public static event ProgressEventHandler ProgressChanged;

		protected static void OnProgressChanged(ProgressEventArgs e)
		{
			if (ProgressChanged != null) { ProgressChanged(e); }
		}

		/// <summary>
		/// Writes the whole vocabulary as one XML document and then rebuilds the index from the
		/// written bytes, so the index positions come from the file as saved. Stripping .index.txt
		/// and .portion lets an index or portion file name stand for the vocabulary file.
		/// Exceptions reach the caller; the returned bool comes from CreateIndexFile.
		/// </summary>
		public static bool SaveXml(Vocabulary voc, string filename)
		{
			XmlTextWriter ww = null;

			try
			{
				filename = filename.Replace(".index.txt", string.Empty);
				filename = filename.Replace(".portion", string.Empty);
				// Every card is read into its placeholder and the open file is released, so the
				// vocabulary can be written over its own file and stays usable afterwards.
				foreach (Language la in voc.mLangs)
				{
					for (int i = 0; i < la.Cards.Count; i++) { la.Cards[i] = la.Cards[i]; }
				}
				voc.Dispose();
				ww = new XmlTextWriter(filename, System.Text.Encoding.UTF8);
				ww.Formatting = Formatting.Indented;
				ww.WriteStartDocument();
				ww.WriteStartElement("Vocabulary");

				ww.WriteAttributeString("Version", Vocabulary.Version);
				ww.WriteAttributeString("Name", voc.Name);
				ww.WriteAttributeString("Author", voc.Author);
				ww.WriteAttributeString("Company", voc.Company);
				ww.WriteAttributeString("Email", voc.Email);
				ww.WriteAttributeString("Homepage", voc.Homepage);
				ww.WriteAttributeString("Description", voc.Description);

				ww.WriteStartElement("FontTranscription");
				ww.WriteAttributeString("Name", voc.m_FontName);
				// Sizes are written with en-US formatting, so 8.25 is stored as "8.25" whatever
				// the user's culture; LoadIndexFile parses them with the same culture.
				ww.WriteAttributeString("Size", Convert.ToString(voc.m_FontSize, new CultureInfo("en-US")));
				// Style is stored as the FontStyle flags' integer value, for example 3 for Bold
				// together with Italic.
				ww.WriteAttributeString("Style", Convert.ToString((int)voc.m_FontStyle));
				ww.WriteEndElement();

				ww.WriteStartElement("NativeLanguage");
				ww.WriteAttributeString("Name", voc.mNativeLanguage.Name);
				ww.WriteAttributeString("Keyboard", voc.mNativeLanguage.Keyboard);
				ww.WriteAttributeString("FontName", voc.mNativeLanguage.Font.Name);
				ww.WriteAttributeString("FontSize", Convert.ToString(voc.mNativeLanguage.Font.Size, new CultureInfo("en-US")));
				ww.WriteAttributeString("FontStyle", Convert.ToString((int)voc.mNativeLanguage.Font.Style));
				ww.WriteAttributeString("RightToLeft", Convert.ToString(voc.mNativeLanguage.RightToLeft));
				ww.WriteEndElement();

				// Articles, grammatical terms and forms are written before any language, so the
				// index lists them before the cards that refer to them by name.
				foreach (Article ark in voc.mArticles)
				{
					ww.WriteStartElement("Article");
					ww.WriteAttributeString("Name", ark.Name);
					ww.WriteAttributeString("Description", ark.Description);
					ww.WriteEndElement();
				}

				foreach (GrammaticalTerm gt in voc.mGrammar)
				{
					ww.WriteStartElement("GrammaticalTerm");
					ww.WriteAttributeString("Name", gt.Name);
					ww.WriteAttributeString("Description", gt.Description);
					ww.WriteEndElement();
				}

				foreach (GrammaticalForm gf in voc.mForms)
				{
					ww.WriteStartElement("GrammaticalForm");
					ww.WriteAttributeString("Name", gf.Name);
					ww.WriteAttributeString("Description", gf.Description);
					ww.WriteEndElement();
				}

				int count = 0;
				int progr_percent = 0;
				int card_count = 0;

				foreach (Language la in voc.mLangs)
				{
					count += la.Cards.Count;
				}

				// k is the card step between progress reports. With 250 cards k is 2, so reports
				// fire at cards 1, 3, 5 and so on, each giving progr_percent as a card count out
				// of count. Below 200 cards k stays 1 and every card reports.
				int k = Math.Max(1, count / 100);

				foreach (Language la in voc.mLangs)
				{
					ww.WriteStartElement("Language");
					ww.WriteAttributeString("Name", la.Name);
					ww.WriteAttributeString("Keyboard", la.Keyboard);
					ww.WriteAttributeString("FontName", la.Font.Name);
					ww.WriteAttributeString("FontSize", Convert.ToString(la.Font.Size, new CultureInfo("en-US")));
					ww.WriteAttributeString("FontStyle", Convert.ToString((int)la.Font.Style));
					ww.WriteAttributeString("RightToLeft", Convert.ToString(la.RightToLeft));

					foreach (Card c in la.Cards)
					{
						ww.WriteStartElement("Card");

						ww.WriteAttributeString("Word", c.Word);
						ww.WriteAttributeString("IsDirect", Convert.ToString(c.IsDirect));
						// Empty transcription and equivalent are left out rather than written as
						// empty attributes.
						if (c.Transcription.Length > 0) { ww.WriteAttributeString("Transcription", c.Transcription); }
						if (c.Equivalent.Length > 0) { ww.WriteAttributeString("Equivalent", c.Equivalent); }

						foreach (Translation t in c.Translations)
						{
							ww.WriteStartElement("Translation");

							ww.WriteAttributeString("Text", t.Text);
							if (t.Transcription.Length > 0) { ww.WriteAttributeString("Transcription", t.Transcription); }
							// Article, term and form are stored by name only and are resolved
							// against the lists written above.
							if (t.Article != null) { ww.WriteAttributeString("Article", t.Article.Name); }
							if (t.GrammaticalTerm != null) { ww.WriteAttributeString("GrammaticalTerm", t.GrammaticalTerm.Name); }
							if (t.Wordforms != null)
							{
								foreach (Wordform wf in t.Wordforms)
								{
									ww.WriteStartElement("Wordform");
									ww.WriteAttributeString("Text", wf.Text);
									if (wf.GrammaticalForm != null) { ww.WriteAttributeString("GrammaticalForm", wf.GrammaticalForm.Name); }
									ww.WriteEndElement();
								}
							}
							if (t.Phrases != null)
							{
								foreach (Phrase p in t.Phrases)
								{
									ww.WriteStartElement("Phrase");
									ww.WriteAttributeString("Text", p.Text);
									if (p.Translation.Length > 0) { ww.WriteAttributeString("Translation", p.Translation); }
									ww.WriteEndElement();
								}
							}

							ww.WriteEndElement();
						}

						ww.WriteEndElement();

						++card_count;
						if (progr_percent < card_count)
						{
							Vocabulary.OnProgressChanged(new ProgressEventArgs("Saving file", count, progr_percent));
							progr_percent += k;
						}
					}
					ww.WriteEndElement();
				}

				ww.WriteEndElement();
				ww.WriteEndDocument();
				// The flag is cleared only once the document is complete; an exception before this
				// point leaves it as it was.
				voc.mModified = false;
				ww.Close();
				// The writer must be closed first so the index scan reads the finished file from
				// disk.
				return CreateIndexFile(filename);
			}
			catch (Exception ex)
			{
				// The exception goes back to the caller; the finally block still closes the
				// writer.
				throw ex;
			}
			finally
			{
				if (ww != null) { ww.Close(); }
			}
		}

		public Vocabulary LoadXml()
		{
			return Vocabulary.LoadXml(mFile);
		}

		/// <summary>
		/// Handles one complete tag from CreateIndexFile, whose first byte is at pos in the file.
		/// item carries an open Card across calls: a start tag opens it, the end tag closes it and
		/// writes a C line with position and length, and any tag met while it is open writes
		/// nothing. Outside a card, start tags of header elements are parsed alone and written as
		/// tab-separated lines.
		/// </summary>
		private static void SetIndexState(ref string body, ref DataCollectionBase.DataItem item, long pos, StreamWriter writer)
		{
			string tag = string.Empty;
			int x = body.IndexOf(' ');

			// The tag is cut at its first space and rebuilt as a bare tag, so <Card Word="a"
			// IsDirect="True"> becomes <Card>, and a tag whose last two characters hold a slash
			// becomes <Card/>. A tag without a space is used as it stands.
			if (x > 1)
			{
				tag = body.Substring(0, x);
				if (body.IndexOf('/', body.Length - 2) < 0) { tag += ">"; } else { tag += "/>"; }
			}
			else
			{
				tag = body;
			}

			// IsInterned returns null for text not in the intern pool, and null falls to default
			// like any other unknown tag.
			switch (string.IsInterned(tag))
			{
				case "<Card>":
					item = new DataCollectionBase.DataItem(pos, 0);
					break;
				case "</Card>":
					if (item != null)
					{
						// Length runs from the start tag's first byte through the end tag's last
						// byte. A card opening at byte 200 whose </Card> starts at 450 gets 450 +
						// 7 - 200 = 257.
						item.Length = (int)(pos + System.Text.Encoding.UTF8.GetByteCount(body) - item.Position);
						writer.WriteLine("C\t{0}\t{1}", item.Position, item.Length);
						item = null;
					}
					break;
				case "<Card/>":
					// A self-closing card is both start and end, so its length is the tag's own
					// UTF-8 byte count.
					item = new DataCollectionBase.DataItem(pos, System.Text.Encoding.UTF8.GetByteCount(body));
					writer.WriteLine("C\t{0}\t{1}", item.Position, item.Length);
					item = null;
					break;
				default:
					if (item != null) { break; }
					// End tags outside a card write nothing.
					if (body.IndexOf('/') == 1) { break; }
					// The tag text alone is read as an element fragment; only the first element
					// found is examined before the loop breaks.
					XmlTextReader reader = new XmlTextReader(body, XmlNodeType.Element, null);
					string line = string.Empty;

					while (reader.Read())
					{
						if (reader.MoveToContent() == XmlNodeType.Element)
						{
							switch (string.IsInterned(reader.Name))
							{
								case "Article":
									if (!reader.MoveToAttribute("Name")) { break; }
									line = "A\t" + EscapeIndexValue(reader.Value) + "\t";
									if (reader.MoveToAttribute("Description")) { line += EscapeIndexValue(reader.Value); }
									writer.WriteLine(line);
									break;
								case "GrammaticalTerm":
									if (!reader.MoveToAttribute("Name")) { break; }
									line = "GT\t" + EscapeIndexValue(reader.Value) + "\t";
									if (reader.MoveToAttribute("Description")) { line += EscapeIndexValue(reader.Value); }
									writer.WriteLine(line);
									break;
								case "GrammaticalForm":
									if (!reader.MoveToAttribute("Name")) { break; }
									line = "GF\t" + EscapeIndexValue(reader.Value) + "\t";
									if (reader.MoveToAttribute("Description")) { line += EscapeIndexValue(reader.Value); }
									writer.WriteLine(line);
									break;
								case "Vocabulary":
									// V line: version, then name, author, company, email, homepage
									// and description. Every field is present even when empty, so
									// LoadIndexFile can read elements[1] through elements[7].
									line = "V\t";
									if (reader.MoveToAttribute("Version"))
									{
										// A root with another version stops the index build; the
										// reader and writer are closed before throwing, and the
										// exception carries the file's version string.
										if (reader.Value != Vocabulary.Version)
										{
											reader.Close();
											writer.Close();
											throw new InvalidFileVersionException(reader.Value);
										}
										line += reader.Value;
									}
									else
									{
										reader.Close();
										writer.Close();
										// A root without a Version attribute is reported as
										// version 1.2, the one LoadXml(file, version) converts.
										throw new InvalidFileVersionException("1.2");
									}
									line += "\t";
									if (reader.MoveToAttribute("Name")) { line += EscapeIndexValue(reader.Value); }
									line += "\t";
									if (reader.MoveToAttribute("Author")) { line += EscapeIndexValue(reader.Value); }
									line += "\t";
									if (reader.MoveToAttribute("Company")) { line += EscapeIndexValue(reader.Value); }
									line += "\t";
									if (reader.MoveToAttribute("Email")) { line += EscapeIndexValue(reader.Value); }
									line += "\t";
									if (reader.MoveToAttribute("Homepage")) { line += EscapeIndexValue(reader.Value); }
									line += "\t";
									if (reader.MoveToAttribute("Description")) { line += EscapeIndexValue(reader.Value); }
									writer.WriteLine(line);
									break;
								case "FontTranscription":
									line = "FT\t";
									if (reader.MoveToAttribute("Name")) { line += EscapeIndexValue(reader.Value); }
									line += "\t";
									if (reader.MoveToAttribute("Size")) { line += EscapeIndexValue(reader.Value); }
									line += "\t";
									if (reader.MoveToAttribute("Style")) { line += EscapeIndexValue(reader.Value); }
									writer.WriteLine(line);
									break;
								case "NativeLanguage":
									line = "NL\t";
									if (reader.MoveToAttribute("Name")) { line += EscapeIndexValue(reader.Value); }
									line += "\t";
									if (reader.MoveToAttribute("Keyboard")) { line += EscapeIndexValue(reader.Value); }
									line += "\t";
									if (reader.MoveToAttribute("FontName")) { line += EscapeIndexValue(reader.Value); }
									line += "\t";
									if (reader.MoveToAttribute("FontSize")) { line += EscapeIndexValue(reader.Value); }
									line += "\t";
									if (reader.MoveToAttribute("FontStyle")) { line += EscapeIndexValue(reader.Value); }
									line += "\t";
									if (reader.MoveToAttribute("RightToLeft")) { line += EscapeIndexValue(reader.Value); }
									writer.WriteLine(line);
									break;
								// L lines carry the same fields as NL but are skipped when the
								// language has no name; on reading, C lines attach to the language
								// of the L line above them.
								case "Language":
									if (!reader.MoveToAttribute("Name")) { break; }
									line = "L\t" + EscapeIndexValue(reader.Value) + "\t";
									if (reader.MoveToAttribute("Keyboard")) { line += EscapeIndexValue(reader.Value); }
									line += "\t";
									if (reader.MoveToAttribute("FontName")) { line += EscapeIndexValue(reader.Value); }
									line += "\t";
									if (reader.MoveToAttribute("FontSize")) { line += EscapeIndexValue(reader.Value); }
									line += "\t";
									if (reader.MoveToAttribute("FontStyle")) { line += EscapeIndexValue(reader.Value); }
									line += "\t";
									if (reader.MoveToAttribute("RightToLeft")) { line += EscapeIndexValue(reader.Value); }
									writer.WriteLine(line);
									break;
							}
							break;
						}
					}
					reader.Close();
					break;
			}
		}

		/// <summary>
		/// Reads a file written by SavePortion and fills each named language's Portion with
		/// matching cards that already exist. Any failure, a missing file included, returns false;
		/// languages read before the failure keep the Portion already built.
		/// </summary>
		public static bool LoadPortion(Vocabulary voc, FilePlace fplace)
		{
			XmlTextReader reader = null;

			try
			{
				switch (fplace)
				{
					case FilePlace.Profile:
						reader = new XmlTextReader(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\RennoTra\\" + voc.Name + ".portion");
						break;
					case FilePlace.Application:
						reader = new XmlTextReader(Environment.CurrentDirectory + "\\Profiles\\" + Environment.UserDomainName + "." + Environment.UserName + "\\" + voc.Name + ".portion");
						break;
				}
				reader.XmlResolver = null;
				Language cur_lang = null;

				while (reader.Read())
				{
					if (reader.MoveToContent() == XmlNodeType.Element)
					{
						switch (string.IsInterned(reader.Name))
						{
							case "Card":
								// Cards without a Word, and cards that appear before any Language
								// element, are skipped.
								if (!reader.MoveToAttribute("Word") || cur_lang == null) { break; }
								// A probe card built from Word and IsDirect; an unreadable
								// IsDirect keeps whatever the constructor set.
								Card c = new Card(true, reader.Value);
								if (reader.MoveToAttribute("IsDirect"))
								{
									try { c.IsDirect = bool.Parse(reader.Value); }
									catch { }
								}
								// Only cards already in the language are added, so a word no
								// longer in the vocabulary is dropped.
								int k = cur_lang.Cards.GetCard(c);
								if (k < 0) { break; }
								cur_lang.Portion.Add(cur_lang.Cards[k]);
								break;
							case "Language":
								cur_lang = null;
								if (!reader.MoveToAttribute("Name")) { break; }
								// Each Language element replaces that language's Portion with an
								// empty collection bound to the same open file and shared lists,
								// so reading the file again does not duplicate entries.
								cur_lang = voc.Languages[reader.Value];
								cur_lang.Portion = new Cards(voc.mFs, voc.mArticles, voc.mGrammar, voc.mForms);
								cur_lang.Portion.Synchronous = false;
								break;
						}
					}
				}
				reader.Close();
				return true;
			}
			catch
			{
				return false;
			}
			finally
			{
				if (reader != null) { reader.Close(); }
			}
		}

		/// <summary>
		/// Builds a vocabulary from the index beside file and keeps the XML file itself open in mFs
		/// for reading cards. rebuildStale is true when the index was found rather than just built:
		/// an index with no V line is then deleted and built again through LoadXml.
		/// </summary>
		private static Vocabulary LoadIndexFile(string file, bool rebuildStale)
		{
			Vocabulary vlocal = new Vocabulary();

			vlocal.mFs = File.OpenRead(file);
			vlocal.mFile = file;

			string version = string.Empty;
			using (StreamReader index = new StreamReader(Vocabulary.GetIndexFileName(file), System.Text.Encoding.UTF8))
			{
				int lenth = (int)index.BaseStream.Length;
				long pos = index.BaseStream.Position;
				Vocabulary.OnProgressChanged(new ProgressEventArgs("Loading index", lenth, (int)pos));

				Language curlang = null;
				string line;
				while ((line = index.ReadLine()) != null)
				{
					// Each field is unescaped only after the split, so a TAB inside a value cannot
					// shift the columns.
					string[] elements = line.Split('\t');
					for (int i = 0; i < elements.Length; i++) { elements[i] = UnescapeIndexValue(elements[i]); }

					switch (string.IsInterned(elements[0]))
					{
						case "C":
							// C lines add only a position and length; the card text stays in the
							// XML file behind mFs. They rely on an L line above having set
							// curlang.
							curlang.Cards.Add(new DataCollectionBase.DataItem(long.Parse(elements[1]), int.Parse(elements[2])));
							break;
						case "A":
							vlocal.mArticles.Add(new Article(elements[1], elements[2]));
							break;
						case "GT":
							vlocal.mGrammar.Add(new GrammaticalTerm(elements[1], elements[2]));
							break;
						case "GF":
							vlocal.mForms.Add(new GrammaticalForm(elements[1], elements[2]));
							break;
						case "NL":
							vlocal.mNativeLanguage.Name = elements[1];
							vlocal.mNativeLanguage.Keyboard = elements[2];
							// Font parts left empty in the line keep the current font's value; a
							// bad number or a font that cannot be built leaves the font unchanged.
							try
							{
								string name = vlocal.mNativeLanguage.Font.Name;
								float size = vlocal.mNativeLanguage.Font.Size;
								FontStyle style = vlocal.mNativeLanguage.Font.Style;
								if (elements[3].Length > 0) { name = elements[3]; }
								if (elements[4].Length > 0) { size = float.Parse(elements[4], new CultureInfo("en-US")); }
								if (elements[5].Length > 0) { style = (FontStyle)int.Parse(elements[5]); }
								vlocal.mNativeLanguage.Font = new Font(name, size, style);
							}
							catch { }
							try
							{
								if (elements[6].Length > 0) { vlocal.mNativeLanguage.RightToLeft = bool.Parse(elements[6]); }
							}
							catch { }
							break;
						case "L":
							curlang = null;
							if (elements[1].Length <= 0) { break; }
							curlang = new Language(elements[1]);
							curlang.Cards = new Cards(vlocal.mFs, vlocal.mArticles, vlocal.mGrammar, vlocal.mForms);
							curlang.Keyboard = elements[2];
							try
							{
								string name = curlang.Font.Name;
								float size = curlang.Font.Size;
								FontStyle style = curlang.Font.Style;
								if (elements[3].Length > 0) { name = elements[3]; }
								if (elements[4].Length > 0) { size = float.Parse(elements[4], new CultureInfo("en-US")); }
								if (elements[5].Length > 0) { style = (FontStyle)int.Parse(elements[5]); }
								curlang.Font = new Font(name, size, style);
							}
							catch { }
							try
							{
								if (elements[6].Length > 0) { curlang.RightToLeft = bool.Parse(elements[6]); }
							}
							catch { }
							vlocal.Languages.Add(curlang);
							break;
						case "FT":
							try
							{
								if (elements[1].Length > 0) { vlocal.m_FontName = elements[1]; }
								if (elements[2].Length > 0) { vlocal.m_FontSize = float.Parse(elements[2], new CultureInfo("en-US")); }
								if (elements[3].Length > 0) { vlocal.m_FontStyle = (FontStyle)int.Parse(elements[3]); }
							}
							catch { }
							break;
						case "V":
							version = elements[1];
							// An index written for another version stops the load with
							// InvalidFileVersionException.
							if (version != Vocabulary.Version) { throw new InvalidFileVersionException(version); }
							vlocal.mName = elements[2];
							vlocal.mAuthor = elements[3];
							vlocal.mCompany = elements[4];
							vlocal.mEmail = elements[5];
							vlocal.mHomepage = elements[6];
							vlocal.mDescription = elements[7];
							break;
					}

					// StreamReader reads ahead in blocks, so the base stream position, and with it
					// progress, advances block by block rather than line by line.
					if (pos != index.BaseStream.Position)
					{
						pos = index.BaseStream.Position;
						Vocabulary.OnProgressChanged(new ProgressEventArgs("Loading index", lenth, (int)pos));
					}
				}
			}

			if (version.Length == 0)
			{
				vlocal.mFs.Close();
				File.Delete(Vocabulary.GetIndexFileName(file));
				// An index built just now without a version line means the file is no vocabulary.
				if (!rebuildStale) { throw new SystemException("Invalid Vocabulary file format."); }
				return Vocabulary.LoadXml(file);
			}

			return vlocal;
		}

		/// <summary>
		/// Scans the XML file in 1024-byte chunks, finds each tag by searching for '&lt;' and
		/// '&gt;', and passes the tag with its byte offset to SetIndexState, which writes the index
		/// lines. A tag split across chunks is carried in text and finished from the next chunk.
		/// The method returns true whenever no exception escapes.
		/// </summary>
		private static bool CreateIndexFile(string file)
		{
			string index = Vocabulary.GetIndexFileName(file);
			byte[] array = new byte[1024];
			string text = string.Empty;
			string readed = string.Empty;
			// firstIndex doubles as a flag: after a chunk it is -1 when the last tag was cut off,
			// and the next chunk first completes that tag.
			int firstIndex = 0;
			int readedLen = 0;
			DataCollectionBase.DataItem item = null;

			using (FileStream sr = File.OpenRead(file))
			{
				int lenth = (int)sr.Length;
				long pos = sr.Position;
				Vocabulary.OnProgressChanged(new ProgressEventArgs("Creating index", lenth, (int)pos));

				using (StreamWriter writer = new StreamWriter(index, false, System.Text.Encoding.UTF8))
				{
					while ((readedLen = sr.Read(array, 0, array.Length)) > 0)
					{
						if (readedLen < array.Length)
						{
							readed = System.Text.Encoding.UTF8.GetString(array, 0, readedLen);
						}
						else
						{
							// A multi-byte character cut at the chunk end is left for the next chunk.
							int back = 0;
							// Bytes of the form 10xxxxxx continue a character, and bytes from 0xC0
							// up start one; the end is stepped back over up to three continuation
							// bytes and then their lead byte. A chunk ending in the first two
							// bytes of a three-byte character gives back = 2, and the next read
							// starts at the lead byte.
							while (back < 3 && (array[array.Length - 1 - back] & 0xC0) == 0x80) { ++back; }
							if (array[array.Length - 1 - back] >= 0xC0) { ++back; }
							readed = System.Text.Encoding.UTF8.GetString(array, 0, array.Length - back);
							sr.Position -= back;
						}

						if (firstIndex < 0)
						{
							firstIndex = readed.IndexOf('>');
							if (firstIndex < 0)
							{
								text += readed;
								continue;
							}
							text += readed.Substring(0, firstIndex + 1);
							// The carried tag's first byte lies in an earlier chunk: the file
							// position minus the bytes of the whole tag and of the rest of this
							// chunk after its '>'.
							Vocabulary.SetIndexState(ref text, ref item, sr.Position - System.Text.Encoding.UTF8.GetByteCount(text) - System.Text.Encoding.UTF8.GetByteCount(readed.Substring(firstIndex + 1)), writer);
						}
						else { firstIndex = 0; }

						int curIndex = readed.IndexOf('<', firstIndex);
						while (curIndex >= 0)
						{
							firstIndex = readed.IndexOf('>', curIndex);
							if (firstIndex < 0)
							{
								// The unfinished tag is kept, and firstIndex is left at -1, so the
								// next chunk completes it.
								text = readed.Substring(curIndex);
								break;
							}
							else
							{
								text = readed.Substring(curIndex, firstIndex - curIndex + 1);
								// This tag's byte offset is the chunk's end position minus the
								// UTF-8 length from its '<' to the chunk's end, which stays exact
								// because the chunk ends on a whole character.
								Vocabulary.SetIndexState(ref text, ref item, sr.Position - System.Text.Encoding.UTF8.GetByteCount(readed.Substring(curIndex)), writer);
								curIndex = readed.IndexOf('<', firstIndex);
							}
						}

						if (pos != sr.Position)
						{
							pos = sr.Position;
							Vocabulary.OnProgressChanged(new ProgressEventArgs("Creating index", lenth, (int)pos));
						}
					}
				}
			}
			return true;
		}

		// Index lines are TAB separated: a backslash, TAB or line break inside a value is written
		// as \\, \t, \r or \n.
		private static string EscapeIndexValue(string value)
		{
			return value.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n");
		}

		/// <summary>
		/// Reverses EscapeIndexValue left to right: each backslash and the character after it
		/// become one character. So \\ gives a backslash, \t a TAB, \r and \n line breaks, and any
		/// other escaped character stands for itself.
		/// </summary>
		private static string UnescapeIndexValue(string value)
		{
			return System.Text.RegularExpressions.Regex.Replace(value, @"\\(.)", delegate(System.Text.RegularExpressions.Match m) { return m.Groups[1].Value.Replace("t", "\t").Replace("r", "\r").Replace("n", "\n"); });
		}

		/// <summary>
		/// Drops the last extension and adds .index.txt, so "words.xml" gives "words.index.txt"; a
		/// name with no dot, or a dot only at position 0, is kept whole.
		/// </summary>
		public static string GetIndexFileName(string file)
		{
			if (file.LastIndexOf('.') > 0) { file = file.Substring(0, file.LastIndexOf('.')); }
			return file + ".index.txt";
		}

		/// <summary>
		/// An index beside the file is reused; otherwise one is built and read with rebuildStale
		/// false, so a file that yields no V line throws instead of being rebuilt again. Version
		/// mismatches come out of either path as InvalidFileVersionException.
		/// </summary>
		public static Vocabulary LoadXml(string file)
		{
			file = file.Replace(".index.txt", string.Empty);
			file = file.Replace(".portion", string.Empty);

			if (File.Exists(Vocabulary.GetIndexFileName(file))) { return LoadIndexFile(file, true); }

			if (Vocabulary.CreateIndexFile(file)) { return LoadIndexFile(file, false); }

			return null;
		}

		/// <summary>
		/// Only "1.2" is converted; any other version string throws.
		/// </summary>
		public static Vocabulary LoadXml(string file, string version)
		{
			if (version == "1.2") { return Vocabulary.LoadXml_1_2(file); }

			throw new SystemException("Invalid Vocabulary file format.");
		}

		/// <summary>
		/// Преобразует файл словаря XML с версии 1.2 в последную версию.
		/// </summary>
		/// <param name="file">Путь к файлу словаря.</param>
		/// <returns>Возвращает словарь из конвертированного файла.</returns>
		private static Vocabulary LoadXml_1_2(string file)
		{
			Vocabulary vlocal = new Vocabulary();
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;

			Vocabulary.OnProgressChanged(new ProgressEventArgs("Converting file", 100, 0));
			// The whole file is loaded into a DOM. The root must carry all six attributes read
			// below, since each is read directly.
			xmlDoc.Load(file);
			XmlNode voc, fT, nL;
			voc = xmlDoc.DocumentElement;

			vlocal.mName = voc.Attributes["Name"].Value;
			vlocal.mAuthor = voc.Attributes["Author"].Value;
			vlocal.mCompany = voc.Attributes["Company"].Value;
			vlocal.mEmail = voc.Attributes["Email"].Value;
			vlocal.mHomepage = voc.Attributes["Homepage"].Value;
			vlocal.mDescription = voc.Attributes["Description"].Value;

			fT = voc.SelectSingleNode("FontTranscription");
			if (fT != null)
			{
				try
				{
					vlocal.m_FontName = fT.Attributes["Name"].Value;
					// Sizes here are parsed with the current culture; on a parse failure, fields
					// already set keep their new values and the rest keep their defaults.
					vlocal.m_FontSize = float.Parse(fT.Attributes["Size"].Value);
					vlocal.m_FontStyle = (FontStyle)int.Parse(fT.Attributes["Style"].Value);
				}
				catch { }
			}

			nL = voc.SelectSingleNode("NativeLanguage");
			if (nL != null)
			{
				vlocal.NativeLanguage.Name = nL.Attributes["Name"].Value;
				vlocal.NativeLanguage.Keyboard = nL.Attributes["Keyboard"].Value;
				vlocal.NativeLanguage.RightToLeft = bool.Parse(nL.Attributes["RightToLeft"].Value);
				try
				{
					vlocal.NativeLanguage.Font = new Font(nL.Attributes["FontName"].Value, float.Parse(nL.Attributes["FontSize"].Value), (FontStyle)int.Parse(nL.Attributes["FontStyle"].Value));
				}
				catch { }
			}

			XmlNodeList xNL = voc.SelectNodes("Article");
			for (int i = 0; i < xNL.Count; i++)
			{
				vlocal.Articles.Add(new Article(xNL[i].Attributes["Name"].Value, xNL[i].Attributes["Description"].Value));
			}

			xNL = voc.SelectNodes("GrammaticalTerm");
			for (int i = 0; i < xNL.Count; i++)
			{
				vlocal.Grammar.Add(new GrammaticalTerm(xNL[i].Attributes["Name"].Value, xNL[i].Attributes["Description"].Value));
			}

			xNL = voc.SelectNodes("Language");
			for (int i = 0; i < xNL.Count; i++)
			{
				Language lLocal = new Language(xNL[i].Attributes["Name"].Value, xNL[i].Attributes["Keyboard"].Value);
				lLocal.RightToLeft = bool.Parse(xNL[i].Attributes["RightToLeft"].Value);
				try
				{
					lLocal.Font = new Font(xNL[i].Attributes["FontName"].Value, float.Parse(xNL[i].Attributes["FontSize"].Value), (FontStyle)int.Parse(xNL[i].Attributes["FontStyle"].Value));
				}
				catch { }

				XmlNodeList xNCL = xNL[i].SelectNodes("Card");
				for (int j = 0; j < xNCL.Count; j++)
				{
					// Each 1.2 card is built with true as its first argument, from its Word and
					// Transcription attributes.
					Card cLocal = new Card(true, xNCL[j].Attributes["Word"].Value, xNCL[j].Attributes["Transcription"].Value);

					XmlNodeList xNTL = xNCL[j].SelectNodes("Translation");
					for (int k = 0; k < xNTL.Count; k++)
					{
						// Article and grammatical term are looked up by name in the lists filled
						// above, so those lists must be read before the languages.
						Translation tlLocal = new Translation(xNTL[k].Attributes["Text"].Value, vlocal.Articles[xNTL[k].Attributes["Article"].Value]);
						tlLocal.GrammaticalTerm = vlocal.Grammar[xNTL[k].Attributes["GrammaticalTerm"].Value];
						XmlNodeList xNPL = xNTL[k].SelectNodes("Phrase");
						// Phrases is created only when a translation has phrases, which matches
						// SaveXml skipping a null Phrases.
						if (xNPL.Count > 0) { tlLocal.Phrases = new Phrases(); }
						for (int l = 0; l < xNPL.Count; l++)
						{
							tlLocal.Phrases.Add(new Phrase(xNPL[l].Attributes["Text"].Value, xNPL[l].Attributes["Translation"].Value));
						}
						cLocal.Translations.Add(tlLocal);
					}

					lLocal.Cards.Add(cLocal);
				}

				xNCL = xNL[i].SelectNodes("Portion");
				Cards prtLocal = lLocal.Portion;
				for (int j = 0; j < xNCL.Count; j++)
				{
					int index = -1;
					// A 1.2 portion names a card by word and Direction; "Direct" selects the
					// direct lookup, any other value the reverse one, and words not found are
					// skipped.
					if (xNCL[j].Attributes["Direction"].Value == "Direct") { index = lLocal.Cards.GetCard(xNCL[j].Attributes["Word"].Value, true, true); }
					else { index = lLocal.Cards.GetCard(xNCL[j].Attributes["Word"].Value, false, true); }
					if (index >= 0) { prtLocal.Add(lLocal.Cards[index]); }
				}

				vlocal.Languages.Add(lLocal);
			}

			vlocal.FileName = file;
			// Marked modified because the converted data exists only in memory until it is saved
			// in the current format.
			vlocal.Modified = true;
			Vocabulary.OnProgressChanged(new ProgressEventArgs("Converting file", 100, 100));
			return vlocal;
		}

		#region IDisposable Members

		/// <summary>
		/// Closes the XML file opened by LoadIndexFile; without one, nothing happens.
		/// </summary>
		public void Dispose()
		{
			if (mFs != null) { mFs.Close(); }
		}

		#endregion

		/// <summary>
		/// A binary file names the types it is built from. Only this library's types and the
		/// framework types its classes hold (the collections and the font) are built; any other
		/// type stops the load.
		/// </summary>
		private class VocabularyBinder : SerializationBinder
		{
			/// <summary>
			/// Framework types are matched by full type name only, whatever assembly the stream
			/// names for them.
			/// </summary>
			private static readonly Type[] FrameworkTypes = { typeof(System.Collections.ArrayList), typeof(System.Collections.Hashtable), typeof(Font), typeof(FontStyle), typeof(GraphicsUnit) };

			/// <summary>
			/// own.GetType with throwOnError set makes an unknown type name from this library fail
			/// the load too.
			/// </summary>
			public override Type BindToType(string assemblyName, string typeName)
			{
				System.Reflection.Assembly own = typeof(Vocabulary).Assembly;
				if (new System.Reflection.AssemblyName(assemblyName).Name == own.GetName().Name)
					return own.GetType(typeName, true);
				foreach (Type type in FrameworkTypes)
				{
					if (type.FullName == typeName) { return type; }
				}
				throw new SerializationException("A vocabulary holds no " + typeName);
			}
		}
	}
}
