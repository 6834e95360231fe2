using System;


namespace RennoTra.VocabularyData
{
    /// <summary>
    /// Translation class
    /// </summary>
    [ Serializable() ]
    public class Translation : IComparable, ICloneable
    {
        /// <summary>
        /// Member indicates the translation text
        /// </summary>
        private string				m_Text =			string.Empty;
        /// <summary>
        /// Member indicates the translation article
        /// </summary>
        private Article				m_Article =			null;
        /// <summary>
        /// Member indicates the translation grammatical term
        /// </summary>
        private GrammaticalTerm		m_GTerm =			null;
        /// <summary>
        /// Member indicates the translation transcription
        /// </summary>
        private string				m_Transcription =	string.Empty;
        /// <summary>
        /// Member indicates the translation phrases
        /// </summary>
        private Phrases				m_Phrases =			null;
        /// <summary>
        /// Member indicates the translation wordforms
        /// </summary>
        private Wordforms			m_Wordforms =		null;
        /// <summary>
        /// Member indicates the HashCode of this translation
        /// </summary>
        private int					HashCode =			-1;


        #region Constructors

        /// <summary>
        /// Empty Constructor
        /// </summary>
        public Translation()
        {}

        /// <summary>
        /// Base Constructor
        /// </summary>
        public Translation( string text )
        {
            Text =	text;
        }

        /// <summary>
        /// Article Constructor
        /// </summary>
        public Translation( string text, Article article ) : this( text )
        {
            Article =	article;
        }

        /// <summary>
        /// Article and Transcription Constructor
        /// </summary>
        public Translation( string text, Article article, string transcription) : this( text, article )
        {
            Transcription =	transcription;
        }
        

        /// <summary>
        /// Grammatical term Constructor
        /// </summary>
        public Translation( string text, GrammaticalTerm grammar ) : this( text )
        {
            GrammaticalTerm =	grammar;
        }

        /// <summary>
        /// Phrases Constructor
        /// </summary>
        public Translation( string text, Article article, Phrases phrases ) : this( text, article )
        {
            Phrases =	phrases;
        }

        /// <summary>
        /// Phrases and Transcription Constructor
        /// </summary>
        public Translation( string text, Article article, string transcription, Phrases phrases) : this( text, article, transcription )
        {
            Phrases =	phrases;
        }

        /// <summary>
        /// Grammatical term and Transcription Constructor
        /// </summary>
        public Translation( string text, Article article, GrammaticalTerm grammar, string transcription ) : 
            this( text, article, transcription )
        {
            GrammaticalTerm =	grammar;
        }

        /// <summary>
        /// Grammatical term and Phrases Constructor
        /// </summary>
        public Translation( string text, Article article, GrammaticalTerm grammar, Phrases phrases ) : 
            this( text, article, phrases )
        {
            GrammaticalTerm =	grammar;
        }

        /// <summary>
        /// Full constructor
        /// </summary>
        public Translation( string text, Article article, GrammaticalTerm grammar, string transcription, Phrases phrases ) :
            this( text, article, grammar, phrases )
        {
            Transcription =	transcription;
        }

        #endregion

        #region Get/Set methods

        /// <summary>
        /// Property get/set method for Text member
        /// </summary>
        public string			Text
        {
            get			{	return m_Text;	}
            set			{	m_Text = value;	}
        }

        /// <summary>
        /// Property get/set method for Article member
        /// </summary>
        public Article			Article
        {
            get			{	return m_Article;	}
            set			{	m_Article = value;	}
        }

        /// <summary>
        /// Property get/set method for Phrases member
        /// </summary>
        public Phrases			Phrases
        {
            get			{	return m_Phrases;	}
            set			{	m_Phrases = value;	}
        }

        /// <summary>
        /// Property get/set method for Wordforms member
        /// </summary>
        public Wordforms		Wordforms
        {
            get			{	return m_Wordforms;	}
            set			{	m_Wordforms = value;	}
        }

        /// <summary>
        /// Property get/set method for Transcription member
        /// </summary>
        public string			Transcription
        {
            get			{	return m_Transcription;	}
            set			{	m_Transcription = value;}
        }

        /// <summary>
        /// Property get/set method for GrammaticalTerm member
        /// </summary>
        public GrammaticalTerm	GrammaticalTerm
        {
            get			{	return m_GTerm;	}
            set			{	m_GTerm = value;}
        }

        #endregion

        #region Comparison methods

        /// <summary>
        /// Method overloaded to return the stored hash code, or the default one when none is stored
        /// </summary>
        public override int GetHashCode()
        {
            // -1 means no hash has been assigned. Only Clone assigns one, copying the source's
            // hash so a clone hashes like its original.
            if ( HashCode < 0 )
                return base.GetHashCode() & int.MaxValue;
            return HashCode;
        }

        /// <summary>
        /// Method overloaded to compare the translations
        /// </summary>
        public override bool Equals(object obj)
        {
            if ( !(obj is Translation) )
                return false;
            
            Translation		l_trans = (Translation)obj;

            if ( m_Article == null && l_trans.m_Article != null )
                return false;
            if ( m_Article != null && !m_Article.Equals( l_trans.m_Article ) )
                return false;

            if ( m_GTerm == null && l_trans.m_GTerm != null )
                return false;
            if ( m_GTerm != null && !m_GTerm.Equals( l_trans.m_GTerm ) )
                return false;

            // Phrases and wordforms must both be null or both be present. One present and one null
            // makes the translations unequal.
            if ( m_Phrases == null && l_trans.Phrases != null )
                return false;
            if ( m_Phrases != null && l_trans.Phrases == null )
                return false;

            if ( m_Wordforms == null && l_trans.m_Wordforms != null )
                return false;
            if ( m_Wordforms != null && l_trans.m_Wordforms == null )
                return false;

            // Throws if this object's Text or Transcription is null. The other side's null only
            // yields false.
            if ( !m_Text.Equals( l_trans.m_Text ) || !Transcription.Equals( l_trans.m_Transcription ) )
                return false;

            if ( m_Phrases != null && l_trans.Phrases != null )
            {
                if ( m_Phrases.Count != l_trans.Phrases.Count )
                    return false;

                foreach ( Phrase	phrase in m_Phrases )
                {
                    // Order-insensitive: each phrase must exist in the other collection and equal
                    // the entry found there. Together with the equal counts, this is what counts
                    // as a match.
                    if ( !l_trans.Phrases.Contains( phrase ) )
                        return false;
                    else if ( !l_trans.Phrases[l_trans.Phrases.IndexOf( phrase )].Equals( phrase ) )
                        return false;
                }
            }

            if ( m_Wordforms != null && l_trans.m_Wordforms != null )
            {
                if ( m_Wordforms.Count != l_trans.m_Wordforms.Count )
                    return false;

                foreach ( Wordform	wordform in m_Wordforms )
                {
                    if ( !l_trans.Wordforms.Contains( wordform ) )
                        return false;
                    else if ( !l_trans.Wordforms[l_trans.Wordforms.IndexOf( wordform )].Equals( wordform ) )
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Method overloaded to sort the translations
        /// </summary>
        public int CompareTo( object obj )
        {
            // Orders by Text only, so translations that differ in other fields can sort as equal.
            // Anything other than a string or Translation sorts first.
            if ( obj is string )
                return m_Text.CompareTo( obj );
            else if ( obj is Translation )
                return m_Text.CompareTo( ((Translation)obj).m_Text );

            return  -1;
        }
        #endregion

        #region Syncronization methods

        /// <summary>
        /// Synchronize method
        /// </summary>
        public bool	Synchronize( Translation clone )
        {
            // Returns false when nothing changed, so the caller can skip marking data as modified.
            if ( Equals( clone ) )
                return false;

            m_Text =				clone.m_Text;
            // Article and grammar are shared by reference with the clone, not copied.
            m_Article =				clone.m_Article;
            m_GTerm =				clone.m_GTerm;
            m_Transcription =		clone.m_Transcription;

            // An existing collection is merged in place, so outside references to it stay valid.
            // Otherwise the clone's collection, possibly null, is adopted by reference.
            if ( m_Phrases != null && clone.m_Phrases != null )
                m_Phrases.Synchronize( clone.m_Phrases );
            else
                m_Phrases = clone.m_Phrases;

            if ( m_Wordforms != null && clone.m_Wordforms != null )
                m_Wordforms.Synchronize( clone.m_Wordforms );
            else
                m_Wordforms = clone.m_Wordforms;

            return true;
        }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            // Article and grammar references are shared. Phrases and wordforms are copied below so
            // later edits to the clone do not reach the source.
            Translation	newinstance = new Translation( Text, Article, GrammaticalTerm, Transcription );

            if ( Phrases != null )
                newinstance.Phrases = (Phrases)Phrases.Clone();
            
            if ( Wordforms != null )
                newinstance.Wordforms = (Wordforms)Wordforms.Clone();

            newinstance.HashCode = GetHashCode();

            return newinstance;
        }

        #endregion
    }
}
