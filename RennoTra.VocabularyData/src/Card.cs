using System;

namespace RennoTra.VocabularyData
{
	/// <summary>
	/// Represent a card of Vocabulary class.
	/// 
	/// It consist of Word, Transcription of Word, Equivalent and other source cards.
	/// 
	/// Used for Vocabulary class.
	/// </summary>
	[Serializable]
	public class Card: IComparable, ICloneable
	{
		/// <summary>
		/// Direct cards are the entered words. Cards creates the mirrored cards of the opposite
		/// direction with false.
		/// </summary>
		private bool m_IsDirect = true;
		private string m_Word = string.Empty;
		private string m_Transcription = string.Empty;
		private string m_Equivalent = string.Empty;
		private Translations m_Translations = new Translations();

		/// <summary>
		/// Stays -1 until Clone copies a hash in. Until then GetHashCode is the object's own hash.
		/// </summary>
		int HashCode = -1;

		#region "Constructors"
		/// <summary>Initialize a new instance of the Card class</summary>
		public Card(bool IsDirect)
		{
			this.m_IsDirect = IsDirect;
		}
		/// <summary>Initialize a new instance of the Card class with specified word</summary>
		/// <param name="word">word</param>
		public Card(bool IsDirect, string word): this(IsDirect) 
		{
			this.m_Word = word;
		}
		/// <summary>Initialize a new instance of the Card class with specified word and transcription</summary>
		/// <param name="word">word</param>
		public Card(bool IsDirect, string word, string transcription): this(IsDirect, word) 
		{
			this.m_Transcription = transcription;
		}
		/// <summary>Initialize a new instance of the Card class with specified value pair and meaning</summary>
		/// <param name="word">word</param>
		/// <param name="transcription">Transcription of word</param>
		/// <param name="equivalent">meaning</param>
		public Card(bool IsDirect, string word, string transcription, string equivalent): this(IsDirect, word, transcription)
		{
			this.m_Equivalent = equivalent;
		}
		/// <summary>Initialize a new instance of the Card class with specified word and translations</summary>
		/// <param name="word">word</param>
		/// <param name="translations">Translations of word</param>
		public Card(bool IsDirect, string word, Translations translations): this(IsDirect, word)
		{
			this.m_Translations = translations;
		}
		/// <summary>Initialize a new instance of the Card class with specified value pair and list of sources</summary>
		/// <param name="word">word</param>
		/// <param name="transcription">Transcription of word</param>
		/// <param name="translations">list of sources</param>
		public Card(bool IsDirect, string word, string transcription, Translations translations): this(IsDirect, word, transcription)
		{
			this.m_Translations = translations;
		}

		#endregion

		#region "Properties"
		/// <summary>
		/// The index-file record this card was read from. A file-backed Cards stores this item in
		/// place of the card.
		/// </summary>
		internal DataCollectionBase.DataItem RefDataItem
		{
			get {return m_item;}
			set {m_item = value;}
		}

		/// <summary>
		/// Indicates is word direct or not.
		/// </summary>
		public bool IsDirect
		{
			get { return m_IsDirect; }
			set { m_IsDirect = value; }
		}
		/// <summary>
		/// Word.
		/// </summary>
		public string Word
		{
			get { return m_Word; }
			set { m_Word = value; }
		}
		/// <summary>
		/// Transcription of Word.
		/// </summary>
		public string Transcription
		{
			get { return m_Transcription; }
			set { m_Transcription = value; }
		}
		/// <summary>
		/// word-by-word translation of word
		/// </summary>
		public string Equivalent
		{
			get { return m_Equivalent; }
			set { m_Equivalent = value; }
		}

		/// <summary>
		/// Translations of word.
		/// </summary>
		public Translations Translations
		{
			get { return m_Translations; }
			set { m_Translations = value; }
		}
		#endregion

		#region "Methods"
		#region IComparable implementation
		/// <summary>
		/// Compares the current instance with another object
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public int CompareTo(object obj) 
		{
			// Against a string or a Translation, only the word is compared and direction is
			// ignored; prefix searches rely on this.
			if (obj is string) 
			{
				string Word = obj as string;
				int i = m_Word.CompareTo(Word);

				return i;
			}
			else if (obj is Card) 
			{
				Card card = obj as Card;
				// Negating the bool comparison puts direct cards first: true.CompareTo(false) is
				// 1, so a direct card against a reverse one yields -1. Within one direction, cards
				// are ordered by word.
				int i = -m_IsDirect.CompareTo(card.m_IsDirect);
				if (i==0) i = m_Word.CompareTo(card.m_Word);
				return i;
			}
			else if (obj is Translation) 
			{
				Translation translation = obj as Translation;
				int i = m_Word.CompareTo(translation.Text);
				return i;
			}
			return -1;
		}
		#endregion

		#region "Object overload"
		/// <summary>
		/// Returns hash code
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			if (HashCode<0) return base.GetHashCode() & int.MaxValue;
			return HashCode;
		}

		/// <summary>
		/// Determines whether one object is like another
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			if (!(obj is Card)) return false;

			Card c = (Card) obj;

			// Direction and hash code are ignored. Translations must match one by one, in the same
			// order.
			if (m_Translations.Count != c.Translations.Count) return false;

			if (!m_Word.Equals(c.m_Word) 
				|| !m_Transcription.Equals(c.m_Transcription) ||
				!m_Equivalent.Equals(c.m_Equivalent)) return false;

			for (int i=0; i<Translations.Count; i++) 
			{
				if (!Translations[i].Equals(c.Translations[i])) return false;
			}

			return true;
		}

		#endregion
		#region ICloneable implementation
		/// <summary>
		/// Synchronize two Card objects
		/// </summary>
		/// <param name="clone">the Card to synchronize</param>
		/// <returns></returns>
		public bool Synchronize(Card clone)
		{
			// Only a card and its clone (same hash) are synchronized. IsDirect is not copied.
			if (GetHashCode()!=clone.GetHashCode()) 
			{
				return false;
			}
			if (this.Equals(clone)) return false;
			
			m_Word = clone.m_Word;
			m_Transcription = clone.m_Transcription;
			m_Equivalent = clone.m_Equivalent;
			m_Translations.Synchronize(clone.m_Translations);
			return true;
		}

		/// <summary>
		/// Retunrs clone object
		/// </summary>
		/// <returns></returns>
		public object Clone()
		{
			// Translations are cloned so the copy can be edited without touching this card.
			Card pairClone = new Card(IsDirect, Word, Transcription, (Translations) this.Translations.Clone());
			pairClone.Equivalent = Equivalent;
			pairClone.HashCode = GetHashCode();
			return pairClone;
		}
		#endregion

		#endregion

		DataCollectionBase.DataItem m_item = null;
	}
}
