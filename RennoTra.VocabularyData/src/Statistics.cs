/*
 * Keeps per-word test statistics for each language and direction, and saves or loads them as XML
 * files under the user's profile or the application folder. Statistics maps a bucket key built as
 * upper-cased language name, a colon and the direction flag ("True" or "False") to a Hashtable.
 * That Hashtable maps each lower-cased word to a StatItems. StatItems groups StatItem records by
 * action name and keeps running integer totals of aggregate items. Each StatItem carries named
 * values and may hold nested StatItems. Loading merges file contents into the existing buckets,
 * and every StatItem passes through StatItems.Add, so the totals that Score reads are rebuilt from
 * the file.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections;


namespace RennoTra.VocabularyData
{
    /// <summary>
    /// Outer store whose entries map bucket keys such as "EN:True" to Hashtables of lower-cased
    /// word to StatItems; m_Stats is a separate collection written only by SaveLog.
    /// </summary>
    [ Serializable() ]
    public class Statistics : DictionaryBase
    {
        /// <summary>
        /// Main statistics store
        /// </summary>
        private StatItems m_Stats;

        /// <summary>
        /// The per-word buckets start empty, and m_Stats starts as an empty StatItems that never
        /// passes through the bucket keys.
        /// </summary>
        public Statistics()
            :	base()
        {
            // init
            m_Stats = new StatItems();
        }

        /// <summary>
        /// Returns the live m_Stats collection, so whatever callers add to it is what SaveLog later
        /// writes under the "log" root.
        /// </summary>
        public StatItems Stats
        {
            get { return m_Stats; }
        }

        #region Index Accessor Methods

        /// <summary>
        /// Grammar word statisctics accessor method
        /// </summary>
        public Hashtable	this[Language lang, bool IsDirect]
        {
            // Returns the bucket Hashtable itself rather than a copy, so adding or removing
            // entries in it changes this store directly.
            get
            {
                if ( Dictionary.Contains( lang.Name.ToUpper() + ":" + IsDirect.ToString() ) )
                    return Dictionary[lang.Name.ToUpper() + ":" + IsDirect.ToString()] as Hashtable;
                else
                    return null;
            }
        }

        /// <summary>
        /// Grammar word statisctics accessor method
        /// </summary>
        public StatItems	this[Language lang, bool IsDirect, string word]
        {
            get
            {
                // With no language the lookup falls back to scanning every bucket for the word,
                // whichever direction it is in.
                if ( lang == null )
                    return this[word];

                if ( !Dictionary.Contains( lang.Name.ToUpper() + ":" + IsDirect.ToString() ) )
                    return null;
                // Both the bucket and the lower-cased word must exist; a missing one yields null
                // instead of an exception.
                if ( !((Hashtable)Dictionary[lang.Name.ToUpper() + ":" + IsDirect.ToString()]).Contains( word.ToLower() ) )
                    return null;
                return ((Hashtable)Dictionary[lang.Name.ToUpper() + ":" + IsDirect.ToString()])[word.ToLower()] as StatItems;
            }
            set
            {
                // Add creates the bucket and an empty StatItems for the word when they are absent,
                // so the following assignment can replace the word's entry with the given value.
                Add( lang, IsDirect, word );

                ((Hashtable)Dictionary[lang.Name.ToUpper() + ":" + IsDirect.ToString()])[word.ToLower()] = value;
            }
        }

        /// <summary>
        /// Grammar word statisctics accessor method
        /// </summary>
        public StatItems this[Language lang, Card card]
        {
            get
            {
                // A null card yields null, and a null language falls back to the
                // direction-filtered scan over all languages.
                if ( card == null )
                    return null;

                if ( lang == null )
                    return this[card];

                return this[lang, card.IsDirect, card.Word];
            }
            set
            {
                if ( card == null )
                    return;

                this[lang, card.IsDirect, card.Word] = value;
            }
        }

        /// <summary>
        /// Grammar word statistics handling accessor method
        /// </summary>
        public StatItems this[string word]
        {
            get
            {
                // Scans every bucket in Hashtable enumeration order and returns the first match,
                // so a word recorded under several languages or directions yields one of them
                // without a defined preference.
                foreach ( DictionaryEntry entry in Dictionary )
                    if ( ((Hashtable)entry.Value).ContainsKey( word.ToLower() ) )
                        return ((Hashtable)entry.Value)[word.ToLower()] as StatItems;
                return null;
            }
        }

        /// <summary>
        /// Grammar word statistics handling accessor method
        /// </summary>
        public StatItems this[bool IsDirect, string word]
        {
            get
            {
                // Splits each bucket key at the colon and compares the part after it with the flag
                // text; for example, "DE:False" matches only when IsDirect is false.
                foreach ( DictionaryEntry entry in Dictionary )
                    if ( ((string)entry.Key).Split(':').Length > 1 
                        && ((string)entry.Key).Split(':')[1] == IsDirect.ToString()
                        && ((Hashtable)entry.Value).ContainsKey( word.ToLower() ) )
                        return ((Hashtable)entry.Value)[word.ToLower()] as StatItems;
                return null;
            }
        }

        /// <summary>
        /// Grammar word statisctics accessor method
        /// </summary>
        public StatItems this[Card card] 
        {
            get
            {
                if ( card == null )
                    return null;

                return this[card.IsDirect, card.Word];
            } 
        }

        #endregion

        #region Check methods

        /// <summary>
        /// This method determins if the card was tested in specified language
        /// </summary>
        public bool Contains( Language lang )
        {
            if ( lang == null )
                return false;

            // Counts a language as present when either direction bucket exists, even if that
            // bucket has become empty after its words were removed.
            if ( Dictionary.Contains( lang.Name.ToUpper() + ":" + true.ToString() ) )
                return true;
            if ( Dictionary.Contains( lang.Name.ToUpper() + ":" + false.ToString() ) )
                return true;
            return false;
        }

        public bool Contains( string word ) 
        {
            // Word matching ignores case because every bucket stores its keys lower-cased; a null
            // word throws on ToLower.
            foreach ( DictionaryEntry entry in Dictionary )
                if ( ((Hashtable)entry.Value).ContainsKey( word.ToLower() ) )
                    return true;
            return false;
        }

        public bool Contains( bool IsDirect, string word ) 
        {
            foreach ( DictionaryEntry entry in Dictionary )
                if ( ((string)entry.Key).Split(':').Length > 1
                    && ((string)entry.Key).Split(':')[1] == IsDirect.ToString()
                    && ((Hashtable)entry.Value).ContainsKey( word.ToLower() ) )
                    return true;
            return false;
        }

        /// <summary>
        /// This method determins if the card was tested in specified language
        /// </summary>
        public bool Contains( Card card )
        {
            if ( card == null )
                return false;

            // Searches every language, but only buckets whose direction matches the card's.
            return Contains( card.IsDirect, card.Word );
        }

        /// <summary>
        /// This method determins if the card was tested in specified language
        /// </summary>
        public bool Contains( Language lang, bool IsDirect, string word )
        {
            // A null language widens the check to all languages for the given direction.
            if ( lang == null )
                return Contains( IsDirect, word );

            if ( !Dictionary.Contains( lang.Name.ToUpper() + ":" + IsDirect.ToString() ) )
                return false;

            if ( !((Hashtable)Dictionary[lang.Name.ToUpper() + ":" + IsDirect.ToString()]).ContainsKey( word.ToLower() ) )
                return false;

            return true;
        }

        /// <summary>
        /// This method determins if the card was tested in specified language
        /// </summary>
        public bool Contains( Language lang, string word )
        {
            if ( lang == null )
                return Contains( word );

            // Without a direction, the word counts as present in the language if it appears in
            // either the direct or the reverse bucket.
            if ( Contains( lang, true, word ) )
                return true;

            if ( Contains( lang, false, word ) )
                return true;

            return false;
        }

        /// <summary>
        /// This method determins if the card was tested in specified language
        /// </summary>
        public bool Contains( Language lang, Card card )
        {
            if ( card == null )
                return false;
            // The card's own direction is checked here.
            return Contains( lang, card.IsDirect, card.Word );
        }

        #endregion

        #region Score Calculation methods

        /// <summary>
        /// This method determns the total score for the card in specified language
        /// </summary>
        public int Score( Language lang, Card card )
        {
            // Resolves the card through the language-and-card indexer, so a null language searches
            // all languages in the card's direction and a null card yields null.
            StatItems	l_items = this[lang, card];

            // int.MinValue marks a card that has no statistics, which keeps it apart from a real
            // score of zero.
            if ( l_items == null )
                return int.MinValue;

            // Subtracts the aggregate "Penalty" total from the aggregate "Bonus" total under the
            // "Testing" action; for example, Bonus totals of 2 and 5 against a Penalty of 3 give 7
            // - 3 = 4, and a missing total counts as 0.
            return l_items.Sum( "Testing", "Bonus" ) - l_items.Sum( "Testing", "Penalty" );
        }

        #endregion

        #region Add methods

        /// <summary>
        /// Add method
        /// </summary>
        public StatItems Add( Language lang, bool IsDirect, string word )
        {
            // Returns the existing StatItems for the word when one exists, so calling Add twice
            // never replaces gathered statistics.
            StatItems l_statitems = null;

            // A null language or an empty word adds nothing and returns null; a null word throws
            // on its Length.
            if ( lang == null || word.Length == 0 )
                return null;

            // Creates the direction bucket for the language on first use.
            if ( !Dictionary.Contains( lang.Name.ToUpper() + ":" + IsDirect.ToString() ) )
                Dictionary.Add( lang.Name.ToUpper() + ":" + IsDirect.ToString(), new Hashtable() );

            Hashtable	l_hashtable = (Hashtable)Dictionary[lang.Name.ToUpper() + ":" + IsDirect.ToString()];

            // Words are stored lower-cased, so "House" and "house" share one StatItems.
            if ( !l_hashtable.ContainsKey( word.ToLower() ) )
                l_hashtable.Add( word.ToLower(), l_statitems = new StatItems() );
            else
                l_statitems = (StatItems)l_hashtable[word.ToLower()];

            return l_statitems;

        }

        /// <summary>
        /// Add method
        /// </summary>
        public StatItems Add( Language lang, Card card )
        {
            if ( card == null )
                return null;

            return Add( lang, card.IsDirect, card.Word );
        }

        #endregion
        
        #region Remove methods

        /// <summary>
        /// Remove the card statistics
        /// </summary>
        public void Remove( string word )
        {
            // Clears the word in both directions across all languages.
            Remove( true, word );
            Remove( false, word );
        }

        /// <summary>
        /// Remove the card statistics
        /// </summary>
        public void Remove( bool IsDirect, string word )
        {
            // Only the inner Hashtables are changed while the outer dictionary is enumerated,
            // which leaves the outer enumeration valid; emptied buckets remain in place.
            foreach ( DictionaryEntry entry in Dictionary )
                if ( ((string)entry.Key).Split(':').Length > 1
                    && ((string)entry.Key).Split(':')[1] == IsDirect.ToString()
                    && ((Hashtable)entry.Value).ContainsKey( word.ToLower() ) )
                    ((Hashtable)entry.Value).Remove( word.ToLower() );
        }

        /// <summary>
        /// Remove the card statistics
        /// </summary>
        public void Remove( Card card )
        {
            if ( card == null )
                return;

            Remove( card.IsDirect, card.Word );
        }

        /// <summary>
        /// Remove the language statistics
        /// </summary>
        public void Remove( Language lang )
        {
            if ( lang == null )
                return;

            // Drops both direction buckets of the language together with every word statistic in
            // them.
            if ( Dictionary.Contains( lang.Name.ToUpper() + ":" + true.ToString() ) )
                Dictionary.Remove( lang.Name.ToUpper() + ":" + true.ToString() );
            if ( Dictionary.Contains( lang.Name.ToUpper() + ":" + false.ToString() ) )
                Dictionary.Remove( lang.Name.ToUpper() + ":" + false.ToString() );
        }

        /// <summary>
        /// Remove method for word
        /// </summary>
        public void Remove( Language lang, bool IsDirect, string word )
        {
            // A null language removes the word from every language in the given direction.
            if ( lang == null )
                Remove( IsDirect, word );

            else if ( Contains( lang, IsDirect, word ) )
                ((Hashtable)Dictionary[lang.Name.ToUpper() + ":" + IsDirect.ToString()]).Remove( word.ToLower() );
        }

        /// <summary>
        /// Remove method for word
        /// </summary>
        public void Remove( Language lang, string word )
        {
            if ( lang == null )
            {
                // A null language removes the word from all languages and both directions.
                Remove( word );
                return;
            }

            Remove( lang, true, word );
            Remove( lang, false, word );
        }

        /// <summary>
        /// Remove the card statistics
        /// </summary>
        public void Remove( Language lang, Card card )
        {
            // A null card removes the whole language, with both directions, instead of doing
            // nothing.
            if ( card == null )
            {
                Remove( lang );
                return;
            }

            Remove( lang, card.IsDirect, card.Word );
        }

        #endregion

        #region Load methods

        public bool	LoadStatistics( FilePlace place )
        {
            // Stays false unless the file exists and the whole document has been read and merged.
            bool		retval =	false;
            string		path =		string.Empty;

            // Any other enum value leaves the path empty, which makes FileInfo throw inside the
            // try below, so the method returns false.
            switch ( place )
            {
                case FilePlace.Profile:
                    // Profile storage sits under the local application data folder.
                    path =	Environment.GetFolderPath( Environment.SpecialFolder.LocalApplicationData ) +
                        @"\RennoTra\\RennoTra.stat";
                    break;
                case FilePlace.Application:
                    // Application storage keeps a separate subfolder per domain and user name
                    // beneath the working directory's Profiles folder.
                    path =	Environment.CurrentDirectory +	@"\Profiles\\" + 
                        Environment.UserDomainName + "." + 
                        Environment.UserName +	@"\RennoTra.stat";
                    break;
            }

            try
            {
                // Every exception is swallowed, so a parse error part of the way through leaves
                // the entries merged so far in the store while still returning false.
                FileInfo	l_file = new FileInfo( path );

                if ( l_file.Exists )
                {
                    XmlDocument l_xml = new XmlDocument();
                    // With no resolver, the XmlDocument does not fetch external DTDs or entities
                    // named in the file.
                    l_xml.XmlResolver = null;
                    l_xml.Load( path );

                    // Merges into the current contents rather than clearing them first, so loading
                    // twice appends each StatItem twice and doubles the aggregate totals.
                    LoadStatFromXML( l_xml );
                    retval = true;
                }
            }
            catch
            {
            }

            return retval;
        }

        private void LoadStatFromXML( XmlDocument xml )
        {
            // Expects root children shaped like SaveStatToXML output: Language nodes with a Key
            // attribute holding Card nodes with a Key attribute; the root element's name is not
            // checked.
            XmlNode	nLangs =	xml.DocumentElement;

            foreach ( XmlNode nLang in nLangs.ChildNodes )
            {
                // Keys are taken as written in the file and are not re-cased, so lookups only find
                // them if they were saved in the upper-case and lower-case forms this class
                // produces.
                string		key =	nLang.Attributes.GetNamedItem("Key").Value;
                Hashtable	hash =	new Hashtable();

                // Reuses an existing bucket for the key so that file data is added to what is
                // already in memory.
                if ( !Dictionary.Contains(key) )
                    Dictionary.Add( key, hash );
                else
                    hash =	Dictionary[key] as Hashtable;

                foreach ( XmlNode nStat in nLang.ChildNodes )
                {
                    // The same key variable is reused here for the card's word key.
                    key =	nStat.Attributes.GetNamedItem("Key").Value;

                    StatItems	sis =	new StatItems();

                    if ( !hash.Contains(key) )
                        hash.Add( key, sis );
                    else
                        sis =	hash[key] as StatItems;

                    // Appends the card's saved records to its StatItems, existing or new.
                    GetStatItems( nStat, sis );
                }
            }
        }

        private void GetStatItems( XmlNode root, StatItems stitems )
        {
            StatItem	si;

            // Each StatItems node supplies the action name through its Action attribute, and each
            // of its child nodes becomes one StatItem.
            foreach ( XmlNode nStatItems in root.SelectNodes( "StatItems" ) )
                foreach ( XmlNode nStatItem in nStatItems.ChildNodes )
                {
                    // Convert.ToBoolean accepts the "True" and "False" text written by
                    // AddStatItems; a missing attribute throws a NullReferenceException, which
                    // LoadStatistics catches.
                    si =	new StatItem( 
                        nStatItems.Attributes.GetNamedItem("Action").Value,
                        Convert.ToBoolean( nStatItem.Attributes.GetNamedItem("isAggregate").Value ) );

                    // Data is parsed as Int32 so that aggregate values feed the integer totals; a
                    // duplicate Name in one StatItem makes StatValues.Add throw.
                    foreach ( XmlNode nValue in nStatItem.SelectNodes( "Value" ) )
                        si.Values.Add( 
                            nValue.Attributes.GetNamedItem("Name").Value, 
                            Convert.ToInt32( nValue.Attributes.GetNamedItem("Data").Value ) );

                    // Nested StatItems elements are read recursively into a fresh child
                    // collection, mirroring how AddStatItems writes HasChildren items.
                    if ( nStatItem.SelectNodes( "StatItems" ).Count > 0 )
                    {
                        si.ChildStatItems =	new StatItems();
                        GetStatItems( nStatItem, si.ChildStatItems );
                    }

                    // The item is added only after its values are filled in, because StatItems.Add
                    // reads those values at that moment to update its totals.
                    stitems.Add( si );
                }
        }

        #endregion

        #region Save methods

        /// <summary>
        /// Writes m_Stats under a "log" root, using the same StatItems layout that the statistics
        /// file uses beneath each card.
        /// </summary>
        private XmlDocument SaveLogToXML()
        {
            XmlDocument		xml =	new XmlDocument();

            xml.AppendChild( xml.CreateXmlDeclaration("1.0", "utf-8", string.Empty) );
            // CreateNode with an empty namespace URI produces an element with no namespace.
            XmlNode		root =		xml.AppendChild( xml.CreateNode( XmlNodeType.Element, "log", string.Empty ) );

            // Walks the whole tree of m_Stats, so nested child StatItems are included.
            AddStatItems( xml, root, m_Stats );

            return xml;
        }

        private void AddStatItems( XmlDocument xml, XmlNode root, StatItems stats )
        {
            // Each entry of a StatItems maps an action name to the ArrayList of its StatItem
            // records; one StatItems element is written for each action.
            foreach ( DictionaryEntry stat in stats )
            {
                XmlNode		nStats =	root.AppendChild( xml.CreateNode( XmlNodeType.Element, "StatItems", string.Empty ) );
                XmlAttribute	atAction =	nStats.Attributes.Append( xml.CreateAttribute( "Action" ) );
                atAction.Value =	stat.Key.ToString();

                // Cast directly from the DictionaryBase value, which StatItems.Add always stores
                // as an ArrayList.
                ArrayList	l_Items =	(ArrayList)stat.Value;

                for ( int i = 0; i < l_Items.Count; i++ )
                {
                    StatItem	si = l_Items[i] as StatItem;

                    XmlNode		nStatItem =	nStats.AppendChild( xml.CreateNode( XmlNodeType.Element, "StatItem", string.Empty ) );
                    XmlAttribute	atAggrega =	nStatItem.Attributes.Append( xml.CreateAttribute( "isAggregate" ) );
                    // bool.ToString writes "True" or "False", which Convert.ToBoolean reads back
                    // on load.
                    atAggrega.Value =	si.isAggregate.ToString();

                    foreach ( DictionaryEntry value in si.Values )
                    {
                        XmlNode	nValue =	nStatItem.AppendChild( xml.CreateNode( XmlNodeType.Element, "Value", string.Empty ) );
                        XmlAttribute	atName =	nValue.Attributes.Append( xml.CreateAttribute( "Name" ) );
                        atName.Value =		value.Key.ToString();
                        XmlAttribute	atData =	nValue.Attributes.Append( xml.CreateAttribute( "Data" ) );
                        atData.Value =		value.Value.ToString();
                    }

                    // Child collections are nested inside the StatItem element, where GetStatItems
                    // looks for them with SelectNodes("StatItems").
                    if ( si.HasChildren )
                        AddStatItems( xml, nStatItem, si.ChildStatItems );
                }
            }
        }

        /// <summary>
        /// Produces the layout LoadStatFromXML reads: statistics, then Language with its bucket
        /// key, then Card with its lower-cased word, then the StatItems groups.
        /// </summary>
        private XmlDocument SaveStatToXML()
        {
            XmlDocument		xml =	new XmlDocument();

            xml.AppendChild( xml.CreateXmlDeclaration("1.0", "utf-8", string.Empty) );
            XmlNode		root =		xml.AppendChild( xml.CreateNode( XmlNodeType.Element, "statistics", string.Empty ) );


            // Empty buckets are still written as Language elements with no cards, so on load they
            // come back as empty buckets.
            foreach ( DictionaryEntry item in Dictionary )
            {

                XmlNode		nLang =		root.AppendChild( xml.CreateNode( XmlNodeType.Element, "Language", string.Empty ) );
                XmlAttribute	atLang =	nLang.Attributes.Append( xml.CreateAttribute( "Key" ) );
                atLang.Value =	item.Key.ToString();

                Hashtable	hash =		(Hashtable)item.Value;

                foreach ( DictionaryEntry stat in hash )
                {
                    // Value data is written with ToString; only values that parse as Int32 can be
                    // loaded back, since GetStatItems converts every Data attribute with
                    // Convert.ToInt32.
                    XmlNode		nStat =		nLang.AppendChild( xml.CreateNode( XmlNodeType.Element, "Card", string.Empty ) );
                    XmlAttribute	atStat =	nStat.Attributes.Append( xml.CreateAttribute( "Key" ) );
                    atStat.Value =	stat.Key.ToString();

                    AddStatItems( xml, nStat, (StatItems)stat.Value );
                }
            }

            return xml;
        }

        /// <summary>
        /// Writes the whole word store as RennoTra.stat in the folder chosen by place, creating
        /// that folder when needed, and returns false on any failure.
        /// </summary>
        public bool	SaveStatistics( FilePlace place )
        {
            string		path =		string.Empty;
            DirectoryInfo	dir =		null;
            switch ( place )
            {
                case FilePlace.Profile:
                    dir	=		new DirectoryInfo( Environment.GetFolderPath( Environment.SpecialFolder.LocalApplicationData ) +
                        @"\RennoTra" );
                    break;
                case FilePlace.Application:
                    dir	=		new DirectoryInfo( Environment.CurrentDirectory +
                        @"\Profiles\\" + Environment.UserDomainName + "." + Environment.UserName );
                    break;
            }

            try
            {
                // Any other place value leaves dir null, and the resulting exception is caught and
                // turned into a false return.
                if ( !dir.Exists )
                    dir.Create();

                // The same file name that LoadStatistics reads, so a save followed by a load with
                // the same place round-trips the data.
                path =	dir.FullName + @"\RennoTra.stat";

                XmlDocument		xml =	SaveStatToXML();

                if ( xml != null )
                    xml.Save( path );
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes m_Stats into a new log file in the same folder that SaveStatistics uses.
        /// </summary>
        public bool	SaveLog( FilePlace place )
        {
            string		path =		string.Empty;
            DirectoryInfo	dir =		null;
            switch ( place )
            {
                case FilePlace.Profile:
                    dir	=		new DirectoryInfo( Environment.GetFolderPath( Environment.SpecialFolder.LocalApplicationData ) +
                        @"\RennoTra" );
                    break;
                case FilePlace.Application:
                    dir	=		new DirectoryInfo( Environment.CurrentDirectory +
                        @"\Profiles\\" + Environment.UserDomainName + "." + Environment.UserName );
                    break;
            }

            try
            {
                if ( !dir.Exists )
                    dir.Create();

                // The file name is the local time in yyyyMMddHHmmss format, fourteen digits
                // followed by ".log"; two saves within the same second target the same name.
                path =	dir.FullName + @"\" + DateTime.Now.ToString( "yyyyMMddHHmmss" ) + ".log";

                XmlDocument		xml =	SaveLogToXML();

                if ( xml != null )
                    xml.Save( path );
            }
            catch
            {
                return false;
            }

            return true;
        }

        #endregion
    }


    /// <summary>
    /// One recorded event: an action name, a flag saying whether its integer values count toward
    /// the totals, the named values and optional nested items.
    /// </summary>
    [ Serializable() ]
    public class StatItem
    {
        private string		m_Action;
        /// <summary>
        /// Only items with this flag set add their integer values to StatItems totals.
        /// </summary>
        private	bool		m_Aggregate = false;
        private StatItems	m_SChilds;
        private StatValues	m_SValues;

        public StatItem()
        {
            m_Action =	string.Empty;
            m_SChilds =	null;
            // Values always starts as an empty collection so that the constructors below can add
            // to it directly; child items start as null.
            m_SValues =	new StatValues();
        }

        public StatItem( string action ) : this()
        {
            // Each constructor chains through this() first, so Values exists before a value is
            // added or replaced.
            Action =	action;
        }

        public StatItem( string action, bool aggregate ) : this( action )
        {
            isAggregate = aggregate;
        }

        public StatItem( string action, StatValues values ) : this( action )
        {
            Values =	values;
        }

        public StatItem( string action, bool aggregate, StatValues values ) : this( action, aggregate )
        {
            Values =	values;
        }

        public StatItem( string action, string dataname, object datavalue ) : this( action )
        {
            Values.Add( dataname, datavalue );
        }

        public StatItem( string action, bool aggregate, string dataname, object datavalue ) : this( action, aggregate )
        {
            Values.Add( dataname, datavalue );
        }

        public StatItem( string action, StatItems childstatitems ) : this( action )
        {
            ChildStatItems =	childstatitems;
        }


        public string Action
        {
            get			{	return m_Action;	}
            set			{	m_Action =	value;	}
        }

        public StatItems ChildStatItems
        {
            get			{	return m_SChilds;	}
            set			{	m_SChilds =	value;	}
        }

        public bool		isAggregate
        {
            get			{	return m_Aggregate;	}
            set			{	m_Aggregate = value;	}
        }

        public StatValues	Values
        {
            get			{	return m_SValues;	}
            set			{	m_SValues =	value;	}
        }

        public bool		HasChildren
        {
            get
            {
                // A null or empty child collection both count as having no children, so neither is
                // written as a nested element.
                if ( m_SChilds == null )
                    return false;
                if ( m_SChilds.Count == 0 )
                    return false;
                return true;
            }
        }
    }


    /// <summary>
    /// Groups StatItem records by action into ArrayLists and keeps m_Sums, the running totals of
    /// integer values from aggregate items.
    /// </summary>
    [ Serializable() ]
    public class StatItems : DictionaryBase
    {
        /// <summary>
        /// Each key is the action name joined directly to the value name with no separator; for
        /// example, action "Testing" with value "Bonus" is stored under "TestingBonus".
        /// </summary>
        private Hashtable		m_Sums;

        public StatItems() : base()
        {
            m_Sums =	new Hashtable();
        }


        public ICollection	Actions
        {	get	{	return Dictionary.Keys;	}	}

        public ICollection	Stats
        {	get	{	return Dictionary.Values;	}	}


        /// <summary>
        /// The action must be present, because a missing action gives null and ToArray then throws;
        /// the array returned is a copy of the list.
        /// </summary>
        public StatItem[]	this[string action]
        {
            get
            {	return ((ArrayList)Dictionary[action]).ToArray( typeof(StatItem) ) as StatItem[];	}
        }


        public bool	Contains( string action )
        {	return Dictionary.Contains( action );	}

        public int	Sum( string action, string dataname )
        {
            // An absent total reads as 0, which also covers an action with no aggregate items.
            if ( !m_Sums.ContainsKey( action + dataname ) )
                return 0;

            return (int)m_Sums[action + dataname];
        }


        public void	Add( string action  )
        {
            if ( !Dictionary.Contains( action ) )
                Dictionary.Add( action, new ArrayList() );
        }

        public void	Add( StatItem statitem )
        {
            if ( statitem == null )
                return;

            // Makes sure the action's list exists before the item is appended to it.
            Add( statitem.Action );

            ((ArrayList)Dictionary[statitem.Action]).Add( statitem );

            // For aggregate items, each int value is added to its action-and-name total; for
            // example, Bonus 2 then Bonus 3 under "Testing" leave m_Sums["TestingBonus"] at 5, and
            // values of other types are skipped.
            if ( statitem.isAggregate )
                foreach ( DictionaryEntry value in statitem.Values )
                {
                    string	valuename =		statitem.Action + value.Key.ToString();
                    if ( value.Value is int )
                        if ( !m_Sums.Contains( valuename ) )
                            m_Sums.Add( valuename, value.Value );
                        else
                            m_Sums[valuename] =	((int)m_Sums[valuename]) + ((int)value.Value);
                }
        }


        /// <summary>
        /// Removes the action's list along with every total whose key starts with the action text.
        /// </summary>
        public void	Remove( string action )
        {
            Dictionary.Remove( action );

            ArrayList	l_keys =	new ArrayList();

            // Keys are collected first and removed afterwards, because removing from m_Sums during
            // its own enumeration would break the enumerator.
            foreach ( DictionaryEntry sum in m_Sums )
                if ( sum.Key.ToString().StartsWith( action, StringComparison.Ordinal ) )
                    l_keys.Add( sum.Key );

            foreach ( object key in l_keys )
                m_Sums.Remove( key );
        }

        /// <summary>
        /// ArrayList.Remove finds the item with Equals, which StatItem does not override, so only
        /// that same instance is removed, and only its first occurrence.
        /// </summary>
        public void	Remove( StatItem statitem )
        {
            if ( statitem == null )
                return;

            if ( !Dictionary.Contains( statitem.Action ) )
                return;

            ((ArrayList)Dictionary[statitem.Action]).Remove( statitem );

            // Subtracts the item's int values from the totals, reversing what Add did for an
            // aggregate item.
            if ( statitem.isAggregate )
                foreach ( DictionaryEntry value in statitem.Values )
                {
                    string	valuename =		statitem.Action + value.Key.ToString();
                    if ( value.Value is int )
                        if ( m_Sums.Contains( valuename ) )
                            m_Sums[valuename] =	((int)m_Sums[valuename]) - ((int)value.Value);
                }

            // An action whose list becomes empty is dropped, while its totals stay in m_Sums,
            // usually at zero.
            if ( ((ArrayList)Dictionary[statitem.Action]).Count == 0 )
                Dictionary.Remove( statitem.Action );
        }
    }


    /// <summary>
    /// A name-to-object map for one StatItem's values; the indexer overwrites an existing name,
    /// while Add throws on a duplicate name.
    /// </summary>
    [ Serializable() ]
    public class StatValues : DictionaryBase
    {
        public StatValues() : base()
        {}


        public object	this[string name]
        {
            get			{	return Dictionary[name];	}
            set			{	Dictionary[name] = value;	}
        }

        public ICollection	Names
        {	get	{	return Dictionary.Keys;		}	}

        public ICollection	Data
        {	get	{	return Dictionary.Values;	}	}


        public bool	Contains( string name )
        {
            return Dictionary.Contains( name );
        }

        public void	Add( string name, object data )
        {
            Dictionary.Add( name, data );
        }
        
        public void	Remove( string name )
        {
            Dictionary.Remove( name );
        }
    }
}
