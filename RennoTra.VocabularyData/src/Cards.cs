using System;
using System.Collections;
using System.IO;
using System.Xml;

namespace RennoTra.VocabularyData
{
	/// <summary>
	/// Represent a collection of Card.
	/// All elements of Cards sorted by insertion alghorithm.
	/// </summary>
	[Serializable]
	public class Cards: DataCollectionBase
	{
		/// <summary>
		/// Used while parsing records to resolve article, grammatical term and form names. In
		/// collections built without them these stay null, and those attributes are skipped.
		/// </summary>
		private Articles m_Articles;
		private Grammar m_Grammar;
		private GrammarForms m_Forms;

		/// <summary>
		/// While true, every Add, Remove and merge also updates the mirrored cards of the opposite
		/// direction. Result collections are created with false, so filling them changes nothing
		/// else.
		/// </summary>
		private bool m_Synchronize = true;

		#region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public Cards() : base()
        {
        }
		/// <summary>
		/// Initialize a new instance of the Cards class
		/// </summary>
		internal Cards(FileStream fs, Articles articles, Grammar grammar, GrammarForms forms) : base(fs)
		{
			m_Articles = articles;
			m_Grammar = grammar;
			m_Forms = forms;
		}

		/// <summary>
		/// Initialize a new instance of the Cards class
		/// </summary>
		public Cards(bool IsSynchronized)
		{
			m_Synchronize = IsSynchronized;
		}
		/// <summary>
		/// Initialize a new instance of the Cards class with specified value
		/// </summary>
		/// <param name="value"></param>
		public Cards(Cards value) 
		{
			// m_Synchronize is true here, so each added card is also mirrored into this
			// collection.
			AddRange(value);
		}
		/// <summary>
		/// Initialize a new instance of the Cards class with specified array of Card objects
		/// </summary>
		/// <param name="value"></param>
		public Cards(Card[] value) 
		{
			AddRange(value);
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets a value indicating the synchronization state of collection.
		/// </summary>
		public bool Synchronous
		{
			set {m_Synchronize = value;}
			get {return m_Synchronize;}
		}

		/// <summary>
		/// Gets or sets a value indicating the Card object stored at the specified index
		/// </summary>
		new public Card this[int index]
		{
			// Writing through the base indexer caches the card in a placeholder slot instead of
			// replacing the slot.
			set {base[index] = value;}
			get {return (Card) base[index];}
		}
		#endregion

		#region "Methods"
		/// <summary>
		/// Appends without sorting or mirroring. The caller must add items already in sort order,
		/// since BinarySearch depends on it.
		/// </summary>
		internal int Add(DataItem value)
		{
			return List.Add(value);
		}

		/// <summary>
		/// Returns object from specified information
		/// </summary>
		/// <param name="dataitem">data information</param>
		/// <param name="data">string data</param>
		/// <returns></returns>
		protected override object GetObject(DataItem dataitem, string data)
		{
			// Cards default to direct when the record has no valid IsDirect attribute.
			Card c = new Card(true);
			c.RefDataItem = dataitem;
			XmlTextReader r = null;
			try 
			{
				r = new XmlTextReader(data, XmlNodeType.Element, null);
				// Parses the record as an element fragment. With no resolver, external resources
				// are not fetched.
				r.XmlResolver = null;
				Translation translation = null;
				Phrases phrases = null;
				Wordforms wordforms = null;

				while (r.Read()) 
				{
					// Only elements matter; MoveToContent skips whitespace and other non-content
					// nodes.
					if (r.MoveToContent() != XmlNodeType.Element) continue;
			
					switch (r.Name) 
					{
						case "Card":
							// Inside the switch, continue moves on to the next node of the while
							// loop, so a Card element without Word sets nothing.
							if (!r.MoveToAttribute("Word")) continue;
							c.Word = r.Value;
							try 
							{
								// A malformed IsDirect value is ignored, leaving the card direct.
								if (r.MoveToAttribute("IsDirect")) 
									c.IsDirect = bool.Parse(r.Value);
							}
							catch
							{
							}
							if (r.MoveToAttribute("Transcription"))
								c.Transcription = r.Value;
							if (!r.MoveToAttribute("Equivalent")) continue;
							c.Equivalent = r.Value;
							break;

						case "Translation":
							// Reset first, so Wordform and Phrase elements that follow a
							// Translation without Text are dropped instead of attaching to the
							// previous translation.
							translation = null;
							if (!r.MoveToAttribute("Text")) continue;
							translation = new Translation(r.Value);
							if (r.MoveToAttribute("Transcription"))
								translation.Transcription = r.Value;
							if (r.MoveToAttribute("Article") && m_Articles!=null)
								translation.Article = m_Articles.Article(r.Value);
							if (r.MoveToAttribute("GrammaticalTerm") && m_Grammar != null)
								translation.GrammaticalTerm = m_Grammar.GramaticalTerm(r.Value);
							// add translation
							c.Translations.Add(translation);
							break;

						case "Wordform":
							if (!r.MoveToAttribute("Text")) continue;
							// Word forms and phrases belong to the most recent Translation. Ones
							// appearing before any Translation are read and discarded.
							if (translation != null && translation.Wordforms == null)
								translation.Wordforms = new Wordforms();
							if (translation != null) wordforms = translation.Wordforms;
							else wordforms = null;
							Wordform wordform = new Wordform(r.Value);
							if (r.MoveToAttribute("GrammaticalForm") && m_Forms != null)
								wordform.GrammaticalForm = m_Forms.GrammaticalForm(r.Value);

							if (wordforms != null) wordforms.Add(wordform);
							break;
						case "Phrase":
							if (!r.MoveToAttribute("Text")) break;
							if (translation != null && translation.Phrases == null)
								translation.Phrases = new Phrases();
							if (translation != null) phrases = translation.Phrases;
							else phrases = null;
							Phrase phrase = new Phrase(r.Value);
							if (r.MoveToAttribute("Translation")) phrase.Translation = r.Value;
							if (phrases != null) phrases.Add(phrase);
							break;
					}
				}
				r.Close();
			} 
			catch
			{
				// A record that fails to parse still yields a card, with this message as its word,
				// rather than an exception.
				c.Word = "Bad vocabulary index. Please, delete index file and reload vocabulary!";
			}
			finally
			{
				if (r != null) r.Close();
			}
			return c;
		}

		/// <summary>
		/// Adds value to the end of the Cards
		/// </summary>
		/// <param name="value">value to add</param>
		/// <returns>zero-based position</returns>
		public int Add(Card value) 
		{
			// BinarySearch returns the matching index, the insertion point (which can equal
			// Count), or -1 for an empty list.
			int i = BinarySearch(value);
			if (i<0 || i>=List.Count) 
			{
				// In a file-backed collection the placeholder is stored, so the slot keeps its
				// file position.
				if (value.RefDataItem != null && mFS != null)
					i = List.Add(value.RefDataItem);
				else
					i = List.Add(value);
				if (m_Synchronize) SynchronizeOnAdd(value);
			} 
			else 
			{
				// A card with the same direction and word is merged, never duplicated. With
				// Synchronous off, the new card is dropped and the existing index is returned.
				if (this[i].CompareTo(value)==0) 
				{
					if (m_Synchronize) SynchronizeOnUpdate(i, value);
				} 
				else
				{
					if (value.RefDataItem != null && mFS != null)
						List.Insert(i, value.RefDataItem);
					else
						List.Insert(i, value);
					if (m_Synchronize) SynchronizeOnAdd(value);
				}
			}
			// Mirror cards inserted in front of the card move it, so its position is found again.
			if (m_Synchronize) i = GetCard(value);
			return i;
		}
		/// <summary>
		/// Update specified Card with new Card
		/// </summary>
		/// <param name="index">index of Card</param>
		/// <param name="card">new Card</param>
		/// <returns>new index of Card</returns>
		public int Update(int index, Card card)
		{
			// Remove and Add re-sort the card if its word changed and rebuild its mirrored cards.
			// The returned index can differ from index.
			if (!this[index].Equals(card))
			{
				RemoveAt(index);
				return Add(card);
			}
			return index;
		}

		/// <summary>
		/// Adds elements of an array to the end of the Cards
		/// </summary>
		/// <param name="value">array</param>
		public void AddRange(Card[] value) 
		{
			for (int i=0; i<value.Length; i++)
				Add(value[i]);
		}
		/// <summary>
		/// Adds elements of an source card to the end of the Cards
		/// </summary>
		/// <param name="value">source card to copy</param>
		public void AddRange(Cards value) 
		{
			for (int i=0; i<value.Count; i++)
				Add(value[i]);
		}
		/// <summary>
		/// Removes a value from Cards
		/// </summary>
		/// <param name="value">value to remove</param>
		public void Remove(Card value) 
		{
			// Placeholders are matched by reference, so a card removes only its own record.
			if (value.RefDataItem != null && mFS != null)
				List.Remove(value.RefDataItem);
			else
				List.Remove(value);
			if (m_Synchronize) SynchronizeOnRemove(value);
		}

		/// <summary>
		/// Removes element at specified index from Cards
		/// </summary>
		/// <param name="index">index value</param>
		new public void RemoveAt(int index) 
		{
			// Goes through Remove so the mirrored translations are removed as well.
			this.Remove(this[index]);
		}

		/// <summary>
		/// Determines whether element with specified value in the Cards
		/// </summary>
		/// <param name="value">value to determine</param>
		/// <returns>true if exist; otherwise, false</returns>
		public bool Contains(Card value)
		{
			if (value.RefDataItem != null && mFS != null)
				return List.Contains(value.RefDataItem);
			else
				return List.Contains(value);
		}
		/// <summary>
		/// Gets the index in the Cards of the first occurrence of the specified element
		/// </summary>
		/// <param name="value">value for search</param>
		/// <returns>zero-based index, if value exist; otherwise, -1</returns>
		public int IndexOf(Card value)
		{
			if (value.RefDataItem != null && mFS != null)
				return List.IndexOf(value.RefDataItem);
			else
				return List.IndexOf(value);
		}

		/// <summary>
		/// Get a position of specified word
		/// </summary>
		/// <param name="Word">Word for searching</param>
		/// <returns>a position of specified word, if exist; otherwise -1</returns>
		public int GetCard(string Word)
		{
			return GetCard(Word, false);
		}

		/// <summary>
		/// Get a position of specified word
		/// </summary>
		/// <param name="Word">Word for searching</param>
		/// <returns>a position of specified word, if exist; otherwise -1</returns>
		public int GetCard(string Word, bool IsExact)
		{
			// Direct cards sort before reverse ones, so the first search runs among direct cards.
			// If the card found there starts with a later character, the word is searched again
			// among reverse cards. Example: direct [apple, dog], reverse [cat]; "cat" first lands
			// on dog, and since 'd' > 'c', the reverse search finds cat.
			int index = BinarySearch(new Card(true, Word));
			if (!(index>=0 && index<List.Count)) return -1;
			Card crd = this[index];
			if (crd.Word.Length>0 && Word.Length>0 && crd.Word[0]>Word[0])
				index = BinarySearch(new Card(false, Word));
			else
				index = BinarySearch(new Card(crd.IsDirect, Word));

			if (!(index>=0 && index<List.Count)) return -1;
			// Without IsExact, the nearest position is returned (a match or the insertion point)
			// for prefix scanning.
			if (!IsExact) return index;
			if (this[index].Word != Word) return -1;
			return index;
		}
		/// <summary>
		/// Get a position of specified word
		/// </summary>
		/// <param name="Word">Word for searching</param>
		/// <returns>a position of specified word, if exist; otherwise -1</returns>
		public int GetCard(string Word, bool IsDirect, bool IsExact)
		{
			int index = BinarySearch(new Card(IsDirect, Word));
			if (!(index>=0 && index<List.Count)) return -1;
			if (!IsExact) return index;
			if (this[index].Word != Word) return -1;
			return index;
		}
		/// <summary>
		/// Get a position of specified Card
		/// </summary>
		/// <param name="card"></param>
		/// <returns></returns>
		public int GetCard(Card card)
		{
			int index = BinarySearch(card);
			if (!(index>=0 && index<List.Count)) return -1;
			if (card.CompareTo(this[index])!=0) return -1;
			return index;
		}
		/// <summary>
		/// Get a list of all words starts with specified text
		/// </summary>
		/// <param name="Word">word fragment</param>
		/// <returns></returns>
		public Cards GetCards(string Word)
		{
			// A string search compares words only and ignores direction.
			int index = BinarySearch(Word);
			Cards words = CreateCardsCollection(false);
			if (index < 0) index = List.Count;
			for (int i=index; i<List.Count; i++) 
			{
				// A card matches when its first Word.Length characters equal Word: for "ca" and
				// "cat", "ca" + "t" compares equal to "cat". The scan stops at the first card that
				// does not match.
				if (this[i].Word.Length < Word.Length) break;
				if (this[i].CompareTo(Word+this[i].Word.Substring(Word.Length)) != 0) break;
				// The raw entry is copied, so a placeholder result still reads from the shared
				// file.
				words.List.Add(List[i]);
			}
			return words;
		}

		#region LevenshteinDistanceSort
		/// <summary>
		/// Get a list of all words starts with specified text
		/// </summary>
		/// <param name="word">word fragment</param>
		/// <returns></returns>
		public Cards GetCardsApproximate(string word, bool IsDirect, double distance)
		{
			Cards matches = CreateCardsCollection(false);
			// Queries shorter than three characters return an empty collection.
			if (word.Length<3) return matches;

			// The scan starts at the lowercase two-letter prefix in the requested direction and
			// ends once a candidate's prefix differs.
			string strpref = word.Substring(0,2).ToLower();
			int index = GetCard(strpref, IsDirect, false);
			if (index < 0) index = Count;

			ArrayList list = new ArrayList();
			for (int i=index; i<Count; i++) 
			{
				string w = this[i].Word;
				// Words no longer than half the query are skipped: for a 7-letter query, words of
				// up to 3 letters.
				if (w.Length<=word.Length/2) continue;
				// Apostrophes, hyphens and spaces are removed, so "well-known" is compared as
				// "wellknown".
				w = w.Replace("'", string.Empty);
				w = w.Replace("-", string.Empty);
				w = w.Replace(" ", string.Empty);
				if (w.Length>=strpref.Length)
					if (strpref != w.Substring(0,strpref.Length).Trim(new char[]{'\'','-',' '}).ToLower()) break;

				// The edit distance is scaled by the candidate's length: "hous" against "house"
				// gives 1 / 4 = 0.25, which is kept when distance is 0.25 or more.
				double rate = (double) CalcEditDistance(w, word)/w.Length;
				if (rate<=distance) list.Add(new DictionaryEntry(rate, i));
			}
			// Closest candidates come first. ArrayList.Sort is not stable, so equal rates come in
			// no set order.
			list.Sort(new ArrayListKeyAscend());

			foreach (DictionaryEntry entry in list)
			{
				// this[] returns loaded cards, not placeholders.
				matches.List.Add(this[(int)entry.Value]);
			}
			return matches;
		}
		
		/// <summary>
		/// Represents a Compare method, that overrides the standard IComparer
		/// </summary>
		class ArrayListKeyAscend : IComparer  
		{
			public int Compare(object a, object b) 
			{
				return ((IComparable)(((DictionaryEntry)a).Key)).CompareTo(((DictionaryEntry)b).Key);
			}
		}

		/// <summary>
		/// Caclc distance between two words
		/// </summary>
		/// <param name="s"></param>
		/// <param name="t"></param>
		/// <returns></returns>
		public static int CalcEditDistance(string s, string t) 
		{ 
			// Levenshtein distance over an (n+1) x (m+1) table; "kitten" and "sitting" give 3.
			int n = s.Length; 
			int m = t.Length; 
			int[,]d = new int[n + 1, m + 1]; 
			// An empty string is as far from the other string as that string's length.
			if (n == 0) 
				return m; 
			if (m == 0) 
				return n; 
			for (int k = 0; k <= n; k++) 
				d[k, 0] = k; 
			for (int k = 0; k <= m; k++) 
				d[0, k] = k; 
			for (int i = 1; i <= n; i++) 
			{ 
				for (int j = 1; j <= m; j++) 
				{ 
					// Characters compare ordinally and case-sensitively, so "A" against "a" costs
					// 1.
					int cost = (t.Substring(j-1,1) == s.Substring(i-1, 1)) ? 0:1; 
					d[i, j] = System.Math.Min( 
						System.Math.Min(d[i - 1, j] + 1, d[i, j - 1] + 1), 
						d[i - 1, j - 1] + cost); 
				}
			}
			return d[n, m];
		}
		#endregion

		/// <summary>
		/// Create a new Cards collection
		/// </summary>
		/// <param name="IsSynchronizes">Synchronization state of new collection</param>
		/// <returns></returns>
		public Cards CreateCardsCollection(bool IsSynchronizes)
		{
			Cards cards;
			// A file-backed child shares the stream and lookups, so placeholders copied into it
			// still load.
			if (mFS != null)
			{
				cards = new Cards(mFS, m_Articles, m_Grammar, m_Forms);
				cards.Synchronous = IsSynchronizes;
			}
			else
				cards = new Cards(IsSynchronizes);
			return cards;
		}

		/// <summary>
		/// Get list of Cards starting with specified value
		/// </summary>
		/// <param name="IsDirect">card's derection</param>
		/// <returns>collection of Cards</returns>
		public Cards GetCards(bool IsDirect)
		{
			// A card with an empty word sorts first within its direction, so the search yields the
			// start of that direction's block.
			Card key = new Card(IsDirect);
			Cards words = CreateCardsCollection(false);
			int index = BinarySearch(key);
			if (index < 0) index = List.Count;
			for (int i=index; i<List.Count; i++) 
			{
				if (this[i].IsDirect != IsDirect) break;
				words.List.Add(List[i]);
			}
			return words;
		}
		/// <summary>
		/// Get list of Cards starting with specified value
		/// </summary>
		/// <param name="Word">Word of card</param>
		/// <param name="IsDirect">card's derection</param>
		/// <returns>collection of Cards</returns>
		public Cards GetCards(string Word, bool IsDirect)
		{
			Card w = new Card(IsDirect, Word);
			Cards words = CreateCardsCollection(false);
			int index = BinarySearch(w);
			if (index < 0) index = List.Count;
			for (int i=index; i<List.Count; i++) 
			{
				if (this[i].Word.Length < Word.Length) break;
				if (this[i].CompareTo(Word+this[i].Word.Substring(Word.Length)) != 0) break;
				words.List.Add(List[i]);
			}
			return words;
		}
		#endregion

		#region "Private methods"

		private int BinarySearch(object obj)
		{
			return BinarySearch(0, List.Count, obj);
		}
		/// <summary>
		/// Returns the matching index, else the insertion point (the lower bound, which can equal
		/// the count), or -1 when the range is empty or an element is not IComparable. Example:
		/// searching [a, c, e] for d, the middle c &lt; d moves the lower bound to 2; then e &gt; d
		/// moves the upper bound to 1, the loop ends and 2 is returned.
		/// </summary>
		private int BinarySearch(int index, int count, object obj)
		{
			// Recover a valid Count
			if (index + count > List.Count)
				count = List.Count - index;
			// Number of items must be > 0
			if (count <= 0)
				return -1;

			// The biggest index
			count--;

			do
			{
				// Find somewhere to cut the sequence
				int compareIndex = (index + count) / 2;

				// If IList doesn't implement IComparable - no sense to continue
				if (base[compareIndex] is IComparable)
				{
					// Will be used to compare with other values
					IComparable first = base[compareIndex] as IComparable;
					// Make the comparison
					int result = first.CompareTo(obj);
					// The same element ?
					if (result > 0)
					{
						count = compareIndex -= 1;
					}
					else if (result < 0)
					{
						index = compareIndex += 1;
					}
					else
					{
						return compareIndex;
					}
				}
				else
				{
					return -1;
				}
			} while (index <= count);
			return index;
		}

		/// <summary>
		/// For a direct card, each translation text gets a reverse card that translates back to
		/// this word, and likewise for a reverse card. Mirror cards go straight into List, so
		/// adding them mirrors nothing further.
		/// </summary>
		private void SynchronizeOnAdd(Card card)
		{
			if (card.IsDirect) 
			{
				foreach (Translation t in card.Translations) 
				{
					Card crd = new Card(false, t.Text);
					int index = BinarySearch(crd);
					if (!(index>=0 && index<List.Count))
					{
						// The direct word's transcription is carried onto the back-translation.
						crd.Translations.Add(new Translation(card.Word, t.Article, t.GrammaticalTerm, card.Transcription, t.Phrases));
						List.Add(crd);
						continue;
					}
					if (crd.CompareTo(this[index])!=0)
					{
						crd.Translations.Add(new Translation(card.Word, t.Article, t.GrammaticalTerm, card.Transcription, t.Phrases));
						List.Insert(index, crd);
						continue;
					}
					bool IsFinded = false;
					crd = this[index];
					
					// An existing back-translation to this word is updated in place rather than
					// added twice.
					foreach (Translation trans in crd.Translations) 
					{
						if (card.Word == trans.Text) 
						{
							trans.Article = t.Article;
							trans.GrammaticalTerm = t.GrammaticalTerm;
							trans.Transcription = card.Transcription;
							trans.Phrases = t.Phrases;
							IsFinded = true;
							break;
						}
					}
					if (!IsFinded) 
					{
						crd.Translations.Add(new Translation(card.Word, t.Article, t.GrammaticalTerm, card.Transcription, t.Phrases));
						// Writing back through the indexer caches the edited card in a placeholder
						// slot.
						this[index] = crd;
					}				
				}
			} 
			else 
			{
				foreach (Translation t in card.Translations) 
				{
					// From a reverse card, the translation's transcription becomes the direct
					// card's transcription.
					Card crd = new Card(true, t.Text, t.Transcription);
					int index = BinarySearch(crd);
					if (!(index>=0 && index<List.Count))
					{
						crd.Translations.Add(new Translation(card.Word, t.Article, t.GrammaticalTerm, t.Phrases));
						List.Add(crd);
						continue;
					}
					if (crd.CompareTo(this[index])!=0)
					{
						crd.Translations.Add(new Translation(card.Word, t.Article, t.GrammaticalTerm, t.Phrases));
						List.Insert(index, crd);
						continue;
					}
					crd = this[index];
					crd.Transcription = t.Transcription;
					bool IsFinded=false;
					foreach (Translation trans in crd.Translations) 
					{
						if (card.Word == trans.Text) 
						{
							trans.Article = t.Article;
							trans.GrammaticalTerm = t.GrammaticalTerm;
							trans.Phrases = t.Phrases;
							IsFinded = true;
							break;
						}
					}
					if (!IsFinded) 
					{
						crd.Translations.Add(new Translation(card.Word, t.Article, t.GrammaticalTerm, t.Phrases));
						this[index] = crd;
					}
				}
			}
		}
		private void SynchronizeOnUpdate(int index, Card card)
		{
			Card crd = this[index];
			// Old mirrors are removed first and rebuilt after the merge, so back-links the card no
			// longer has disappear.
			SynchronizeOnRemove(crd);
			// Removing mirrors of a reverse card shifts it down, so its position is found again.
			index = GetCard(card);
			if (crd.GetHashCode() == card.GetHashCode()) 
			{
				// A clone of the stored card is merged by Translations.Synchronize. Otherwise new
				// translations are appended, matching ones are synchronized, and existing ones
				// absent from card are kept.
				crd.Translations.Synchronize(card.Translations);
			}
			else 
			{
				Translations N = new Translations();
				foreach (Translation t in card.Translations) 
				{
					bool IsFinded=false;
					foreach (Translation t1 in crd.Translations) 
					{
						if (t.CompareTo(t1) == 0) 
						{
							IsFinded = true;
							t1.Synchronize(t);
							break;
						}
					}
					if (!IsFinded) 
						N.Add(t);
				}
				foreach (Translation t in N) 
				{
					crd.Translations.Add(t);
				}			
			}
			// The word is equal under CompareTo, so the card keeps its sorted position.
			crd.Word = card.Word;
			crd.Transcription = card.Transcription;
			this[index] = crd;
			SynchronizeOnAdd(crd);
		}

		private void SynchronizeOnRemove(Card card)
		{
			foreach (Translation translation in card.Translations) 
			{
				// Mirrors live in the opposite direction under the exact translation text.
				int index = GetCard(translation.Text, !card.IsDirect, true);
				if (index >= 0) 
				{
					Card crd = this[index];
					// remove translation
					if (crd.Translations.Count>1)
					{
						foreach (Translation trans in crd.Translations) 
						{
							if (trans.Text == card.Word) 
							{
								crd.Translations.Remove(trans);
								// update each translation in vocabulary index
								this[index] = crd;
								break;
							}
						}
					}
					else
					{
						// remove the last translation from vocabulary index
						List.RemoveAt(index);
					}
				}
			}
		}

		#endregion
	}
}
