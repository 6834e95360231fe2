using System;

namespace RennoTra.VocabularyData
{
	/// <summary>
	/// Represents wordform of the language
	/// </summary>
	[Serializable]
	public class Wordform: IComparable, ICloneable
	{
		/// <summary>
		/// Grammatical form of the wordform
		/// </summary>
		private GrammaticalForm m_Form = null;
		/// <summary>
		/// Wordform text
		/// </summary>
		private string m_Text = String.Empty;
        /// <summary>
        /// HashCode
        /// </summary>
        private int HashCode = -1;

		/// <summary>
		/// Initializes wordform
		/// </summary>
		public Wordform()
		{
		}
		/// <summary>
		/// Initializes wordform with text
		/// </summary>
		/// <param name="text">Wordform text</param>
		public Wordform(string text)
		{
			Text = text;
		}
		/// <summary>
		/// Initializes wordform with text and grammatical form
		/// </summary>
		/// <param name="text">Wordform text</param>
		/// <param name="form">Grammatical form</param>
		public Wordform(string text, GrammaticalForm form):this(text)
		{
			GrammaticalForm = form;
		}
		/// <summary>
		/// Gets or sets wordform's text
		/// </summary>
		public string Text
		{
			get
			{
				return m_Text;
			}
			set
			{
				m_Text = value;
			}
		}
		/// <summary>
		/// Gets or sets wordform's grammatical form
		/// </summary>
		public GrammaticalForm GrammaticalForm
		{
			get
			{
				return m_Form;
			}
			set
			{
				m_Form = value;
			}
		}
		/// <summary>
		/// Serves as a hash function for a particular type.
		/// </summary>
		/// <returns>A hash code for the current Object</returns>
		public override int GetHashCode()
		{
            // HashCode stays -1 until Clone copies the source's code in, so a clone and its source
            // hash alike and collections can pair them up.
            if (HashCode < 0)
                return base.GetHashCode() & int.MaxValue;
            else
                return HashCode;
		}
		/// <summary>
		/// Determines whether the specified Object is equal to the current Object.
		/// </summary>
		/// <param name="obj">The Object to compare with the current Object</param>
		/// <returns>true if the specified Object is equal to the current Object; otherwise, false</returns>
		public override bool Equals(object obj)
		{
			if(obj is Wordform)
			{
				Wordform wordform = (Wordform) obj;
				// A null form only equals a null form; the next check covers a non-null form
				// against anything.
				if (m_Form == null && wordform.m_Form != null)
					return false;
				if(m_Form != null && !m_Form.Equals(wordform.m_Form))
					return false;
				// The text comparison is ordinal and case-sensitive, and it throws if this
				// wordform's text was set to null.
				if(m_Text.Equals(wordform.m_Text))
					return true;
				else
					return false;
			}
			else
				return false;
		}
		/// <summary>
		/// Gets card of the wordform in the cards collection
		/// </summary>
		/// <param name="cards">Cards collection</param>
		/// <param name="IsDirect">Specifies if finds using direct or reverse phrases</param>
		/// <returns><see cref="Card"/> object if founds, otherwise null</returns>
		public Card GetCard(Cards cards, bool IsDirect)
		{
            // The index from Cards.GetCard may point at a nearest match, so the word is checked
            // again and null is returned unless it matches exactly.
            int index = cards.GetCard(m_Text, IsDirect, true);
            if(index < 0)
                return null;
            else if(cards[index].Word != m_Text)
                return null;
            else
                return cards[index];
		}
        /// <summary>
        /// Synchronizes wordform with its clone
        /// </summary>
        /// <param name="clone">Clone wordform</param>
        /// <returns>True if wordform has been changed</returns>
        public bool Synchronize(Wordform clone)
        {
            // The form is taken by reference, so after syncing both wordforms share one
            // GrammaticalForm object.
            if(Equals(clone))
                return false;
            m_Text = clone.m_Text;
            m_Form = clone.m_Form;
            return true;
        }
		/// <summary>
		/// Compares the current instance with another object of the same type
		/// </summary>
		/// <param name="obj">An object to compare </param>
		/// <returns>A 32-bit signed integer that indicates the lexical relationship between the two comparands. </returns>
		public int CompareTo(object obj)
		{
			// Only the text is compared; the grammatical form is ignored, so two wordforms with
			// different forms may compare as 0.
			if(obj is string)
				return m_Text.CompareTo(obj);
			else if(obj is Wordform)
				return m_Text.CompareTo(((Wordform) obj).m_Text);
			else
				return -1;
		}
		/// <summary>
		/// Creates a new object that is a copy of the current instance
		/// </summary>
		/// <returns>A new object that is a copy of this instance</returns>
		public object Clone()
		{
			// The grammatical form is shared with the clone rather than copied.
			Wordform clone = new Wordform(Text, GrammaticalForm);
            // The clone carries this hash code, which Synchronize uses to find its source.
            clone.HashCode = GetHashCode();
			return clone;
		}
	}
}
