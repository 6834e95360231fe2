/*
 * Holds the vocabulary data model: grammar terms, grammatical forms, languages with their card
 * sets, and phrases, each with a typed CollectionBase list. Items and lists share one editing
 * pattern. Clone gives a deep copy that reports the source's hash code. The copy is edited, and
 * then the original's Synchronize takes the copy back. Synchronize matches items by hash code: it
 * updates matched ones in place, appends items that are new in the copy and removes items the copy
 * no longer has. Language also picks random study portions and test variants from its cards, using
 * a Statistics score threshold.
 */
namespace RennoTra {
    namespace VocabularyData {
        using System;
        using System.Collections;
        using System.Drawing;
        using System.Xml.Serialization;

        using System.Resources;

        using RennoTra;

        using RennoTra.VocabularyData;


        #region Grammar - коллекция грамматических терминов (Grammiatical Terms)
        /// <summary>
        /// Typed list of GrammaticalTerm. Lookups by ID or Name scan the list and return the first
        /// match. Contains and IndexOf compare hash codes rather than contents, so a clone's terms
        /// are recognized as the originals they were copied from.
        /// </summary>
        [Serializable()]
        public class Grammar : CollectionBase, ICloneable {
            // Получение объекта по индексу
            public GrammaticalTerm this[int index] {
                get { return (GrammaticalTerm) List[index]; }
                set { List[index] = value; }
            }

            /// <summary>
            /// -1 means this list is not a clone; GetHashCode then falls back to the identity code.
            /// Clone stores the source's code here so the pair is later accepted by Synchronize.
            /// </summary>
            private int HashCode = -1;

            // Конструкторы
            public Grammar () {}

            public Grammar (Grammar value) {
                // Terms are added by reference, so both lists then hold the same term objects.
                AddRange (value);
            }

            public Grammar (GrammaticalTerm [] value) {
                AddRange (value);
            }

            // Поиск объекта по ID
            public GrammaticalTerm GramaticalTerm(string ID) {
                // An empty ID returns null without scanning, and a null ID throws at Length. Terms
                // made with the parameterless constructor have a null ID, so no non-empty ID finds
                // them.
                if (ID.Length == 0) {
                    return null;
                }

                // The scan stops at the first equal ID, so a later term with the same ID is never
                // returned.
                foreach (GrammaticalTerm GramaticalTerm in this)
                    if (GramaticalTerm.ID == ID)
                        return GramaticalTerm;

                return null;
            }

            // Получение объекта по имени
            public GrammaticalTerm this[string name] {
                get {
                    if (name.Length == 0) {
                        return null;
                    }

                    foreach (GrammaticalTerm GramaticalTerm in this)
                        if (GramaticalTerm.Name == name)
                            return GramaticalTerm;

                    return null;
                }
                set {
                    // Only the first term with this name is replaced. If no name matches, the
                    // assigned value is dropped and nothing is added.
                    for (int i = 0; i < List.Count; i++)
                        if (this[i].Name == name) {
                            this[i] = value;
                            break;
                        }
                }
            }

            // Добавление объекта целиком
            public int Add (GrammaticalTerm value) {
                return List.Add(value);
            }

            // Добавление массива объектов целиком
            public void AddRange (GrammaticalTerm [] value) {
                for (int i = 0; i < value.Length; i++)
                    this.Add (value [i]);
            }

            // Добавление коллекции объектов целиком
            public void AddRange (Grammar value) {
                for (int i = 0; i < value.Count; i++)
                    Add ((GrammaticalTerm) value.List [i]);
            }

            // Вставка объекта целиком
            public void Insert (int index, GrammaticalTerm value) {
                List.Insert (index, value);
            }

            // Удаление объекта
            public void Remove (GrammaticalTerm value) {
                // List.Remove finds the item through Equals, which GrammaticalTerm overrides to
                // compare Name and Description. A different object with the same text can be
                // removed here even though Contains would not report it. An absent item leaves the
                // list unchanged.
                List.Remove (value);
            }

            // Проверка, есть ли указанный объект в коллекции
            public bool Contains (GrammaticalTerm value) {
                // Matching is by hash code, so two separately created terms with identical text
                // are not treated as the same. A term's clone is treated as the same, because
                // Clone copies the hash code.
                foreach (GrammaticalTerm GramaticalTerm in this)
                    if (GramaticalTerm.GetHashCode() == value.GetHashCode())
                        return true;
                return false;
            }

            // Поиск позиции указанного объекта
            public int IndexOf (GrammaticalTerm value) {
                // Uses the same hash-code rule as Contains and returns -1 when nothing matches.
                for (int i = 0; i < Count; i++)
                    if (this[i].GetHashCode() == value.GetHashCode())
                        return i;
                return -1;
            }

            public override int GetHashCode() {
                // The mask clears the sign bit, so the result is never negative and -1 can mark an
                // unset HashCode. For example, an identity code of -7 (0xFFFFFFF9) becomes
                // 2147483641.
                if (HashCode < 0)
                    return base.GetHashCode() & int.MaxValue;
                else
                    return HashCode;
            }

            /// <summary>
            /// Accepts only a list produced by this list's Clone (or its clone chain), because only
            /// then do the hash codes agree. Any other list returns false and nothing changes.
            /// Returns true if any term was added, updated or removed.
            /// </summary>
            public bool Synchronize (Grammar clone) {
                if (GetHashCode() != clone.GetHashCode())
                    return false;

                bool WasChanged = false;

                int index;

                // Синхронизация объектов
                foreach (GrammaticalTerm GramaticalTerm in clone) {
                    // A term cloned from this list carries its original's code and is updated in
                    // place. A term added to the clone afterwards keeps its own code, so it is
                    // appended here as that same object, not as a copy.
                    index = IndexOf(GramaticalTerm);
                    if (index < 0) {
                        Add(GramaticalTerm);
                        WasChanged = true;
                    } else if (this[index].Synchronize(GramaticalTerm))
                        WasChanged = true;
                }

                // Удаление объетов, не пресутствующих в "образце"
                for (int i = 0; i < Count; i++)
                    if (!clone.Contains (this[i])) {
                        // RemoveAt shifts the later terms down, so --i makes the loop check index
                        // i again. For [A, B, C] with B gone from the clone: at i = 1, B is
                        // removed and C moves to 1; --i and the loop's ++ bring i back to 1 to
                        // test C. This pass runs after the add pass, so freshly appended terms are
                        // found in the clone and kept.
                        RemoveAt (i);
                        WasChanged = true;
                        --i;
                    }

                return WasChanged;
            }

            public object Clone () {
                // Deep copy: each term is cloned, and both the list and every term carry their
                // source's hash code.
                Grammar clone = new Grammar();
                clone.HashCode = GetHashCode();
                foreach (GrammaticalTerm GramaticalTerm in this)
                    clone.List.Add (GramaticalTerm.Clone());
                return clone;
            }
        }
        #endregion

        #region GrammiaticalFroms - коллекция описаний грамматических категорий (поколение для местоимений, число для существительных и ...)
        /// <summary>
        /// Typed list of GrammaticalForm with the same lookup, hash-matching and Clone/Synchronize
        /// rules as Grammar.
        /// </summary>
        [Serializable()]
        public class GrammarForms : CollectionBase, ICloneable {
            // Получение объекта по индексу
            public GrammaticalForm this[int index] {
                get { return (GrammaticalForm) List[index]; }
                set { List[index] = value; }
            }

            /// <summary>
            /// -1 until Clone sets it to the source list's hash code.
            /// </summary>
            private int HashCode = -1;

            // Конструкторы
            public GrammarForms () {}

            public GrammarForms (GrammarForms value) {
                AddRange (value);
            }

            public GrammarForms (GrammaticalForm [] value) {
                AddRange (value);
            }

            // Поиск объекта по ID
            public GrammaticalForm GrammaticalForm(string ID) {
                // An empty ID returns null, a null ID throws, and forms without an ID are never
                // found.
                if (ID.Length == 0) {
                    return null;
                }

                foreach (GrammaticalForm GrammaticalForm in this)
                    if (GrammaticalForm.ID == ID)
                        return GrammaticalForm;

                return null;
            }

            // Получение объекта по имени
            public GrammaticalForm this[string name] {
                get {
                    if (name.Length == 0) {
                        return null;
                    }

                    foreach (GrammaticalForm GrammaticalForm in this)
                        if (GrammaticalForm.Name == name)
                            return GrammaticalForm;

                    return null;
                }
                set {
                    // Replaces only the first form with the given name; an unmatched name adds
                    // nothing.
                    for (int i = 0; i < List.Count; i++)
                        if (this[i].Name == name) {
                            this[i] = value;
                            break;
                        }
                }
            }

            // Добавление объекта целиком
            public int Add (GrammaticalForm value) {
                return List.Add(value);
            }

            // Добавление массива объектов целиком
            public void AddRange (GrammaticalForm [] value) {
                for (int i = 0; i < value.Length; i++)
                    this.Add (value [i]);
            }

            // Добавление коллекции объектов целиком
            public void AddRange (GrammarForms value) {
                for (int i = 0; i < value.Count; i++)
                    Add ((GrammaticalForm) value.List [i]);
            }

            // Вставка объекта целиком
            public void Insert (int index, GrammaticalForm value) {
                List.Insert (index, value);
            }

            // Удаление объекта
            public void Remove (GrammaticalForm value) {
                // Removal matches by the overridden Equals (Name and Description), unlike Contains
                // and IndexOf, which compare hash codes.
                List.Remove (value);
            }

            // Проверка, есть ли указанный объект в коллекции
            public bool Contains (GrammaticalForm value) {
                // Only a form's own object or its clone matches here, because the comparison is by
                // hash code.
                foreach (GrammaticalForm GrammaticalForm in this)
                    if (GrammaticalForm.GetHashCode() == value.GetHashCode())
                        return true;
                return false;
            }

            // Поиск позиции указанного объекта
            public int IndexOf (GrammaticalForm value) {
                for (int i = 0; i < Count; i++)
                    if (this[i].GetHashCode() == value.GetHashCode())
                        return i;
                return -1;
            }

            public override int GetHashCode() {
                if (HashCode < 0)
                    return base.GetHashCode() & int.MaxValue;
                else
                    return HashCode;
            }

            /// <summary>
            /// Returns false for a list that did not come from this one's Clone. Otherwise it
            /// updates hash-matched forms, appends forms new in the clone and removes forms the
            /// clone lacks.
            /// </summary>
            public bool Synchronize (GrammarForms clone) {
                if (GetHashCode() != clone.GetHashCode())
                    return false;

                bool WasChanged = false;

                int index;

                // Синхронизация объектов
                foreach (GrammaticalForm GrammaticalForm in clone) {
                    index = IndexOf(GrammaticalForm);
                    if (index < 0) {
                        Add(GrammaticalForm);
                        WasChanged = true;
                    } else if (this[index].Synchronize(GrammaticalForm))
                        WasChanged = true;
                }

                // Удаление объетов, не пресутствующих в "образце"
                for (int i = 0; i < Count; i++)
                    if (!clone.Contains (this[i])) {
                        // Steps back after removal so the form that slid into slot i is also
                        // checked.
                        RemoveAt (i);
                        WasChanged = true;
                        --i;
                    }

                return WasChanged;
            }

            public object Clone () {
                // The copy reports this list's hash code and holds cloned forms, each reporting
                // its source form's code.
                GrammarForms clone = new GrammarForms();
                clone.HashCode = GetHashCode();
                foreach (GrammaticalForm GrammaticalForm in this)
                    clone.List.Add (GrammaticalForm.Clone());
                return clone;
            }
        }
        #endregion

        #region GrammiaticalForm - описание грамматической категории (поколение для местоимений, число для существительных и ...)
        /// <summary>
        /// A named grammatical category with a description. ID is fixed from the constructor's name
        /// and does not follow later Name changes.
        /// </summary>
        [Serializable()]
        public class GrammaticalForm : IComparable, ICloneable {
            // Внутренние переменные
            private int HashCode = -1;

            // Конструкторы
            public GrammaticalForm () {}

            public GrammaticalForm (string Name) {
                // ID and Name start equal. The parameterless constructor leaves ID, Name and
                // Description null.
                m_ID = Name;
                this.Name = Name;
            }

            public GrammaticalForm (string Name, string Description) : this (Name) {
                this.Description = Description;
            }

            // Опознавательный знак
            internal string ID {
                get { return m_ID; }
            }
            /// <summary>
            /// Only the constructors assign this; the setters and Synchronize never change it.
            /// </summary>
            private string m_ID;

            // Свойства
            public string Name {
                get { return m_Name; }
                set { m_Name = value; }
            }
            private string m_Name;

            public string Description {
                get { return m_Description; }
                set { m_Description = value; }
            }
            private string m_Description;

            // Перегрузка методов
            public override int GetHashCode() {
                // Never negative: it is either the masked identity code or a code copied in by
                // Clone.
                if (HashCode < 0)
                    return base.GetHashCode() & int.MaxValue;
                else
                    return HashCode;
            }

            /// <summary>
            /// Compares Name and Description by value. A null value equals only another null.
            /// Hash codes are identity-based, so equal forms can still have different hash codes.
            /// </summary>
            public override bool Equals (object obj) {
                if (obj is GrammaticalForm) {
                    GrammaticalForm GrammaticalForm = (GrammaticalForm) obj;
                    if (String.Equals (m_Name, GrammaticalForm.m_Name) &&
                        String.Equals (m_Description, GrammaticalForm.m_Description))
                        return true;
                    return false;

                } else
                    return false;
            }

            /// <summary>
            /// Returns false when Name and Description already match. Otherwise it copies both and
            /// returns true. ID and HashCode are not copied, so the form's identity within its list
            /// does not change.
            /// </summary>
            public bool Synchronize (GrammaticalForm clone) {
                if (Equals (clone))
                    return false;
                m_Name = clone.m_Name;
                m_Description = clone.m_Description;
                return true;
            }

            public int CompareTo (object obj) {
                // Compares Name directly with a string argument and with another form's Name. Any
                // other argument type yields -1, and a null Name throws.
                if (obj is string)
                    return m_Name.CompareTo (obj);
                if (obj is GrammaticalForm)
                    return m_Name.CompareTo (((GrammaticalForm) obj).m_Name);

                return -1;
            }

            public object Clone () {
                // The clone's ID comes from the current Name. If Name was changed after
                // construction, the clone's ID differs from the source's ID.
                GrammaticalForm clone = new GrammaticalForm (Name, Description);
                clone.HashCode = GetHashCode();
                return clone;
            }
        }
        #endregion

        #region GrammaticalTerm - общепринятый термин в преподавании грамматика (артикль, глагол, суффикс ...)
        /// <summary>
        /// A grammatical term with a description. It behaves like GrammaticalForm: a fixed ID,
        /// value equality on Name and Description, and hash codes carried across Clone.
        /// </summary>
        [Serializable()]
        public class GrammaticalTerm : IComparable, ICloneable {
            // Внутренние переменные
            private int HashCode = -1;

            // Конструкторы
            public GrammaticalTerm () {}

            public GrammaticalTerm (string Name) {
                // ID is taken from the constructor's name once and does not follow later Name
                // changes.
                m_ID = Name;
                this.Name = Name;
            }

            public GrammaticalTerm (string Name, string Description) : this (Name) {
                this.Description = Description;
            }

            // Опознавательный знак
            internal string ID {
                get { return m_ID; }
            }
            private string m_ID;

            // Свойства
            public string Name {
                get { return m_Name; }
                set { m_Name = value; }
            }
            private string m_Name;

            public string Description {
                get { return m_Description; }
                set { m_Description = value; }
            }
            private string m_Description;

            // Перегрузка методов
            public override int GetHashCode() {
                if (HashCode < 0)
                    return base.GetHashCode() & int.MaxValue;
                else
                    return HashCode;
            }

            /// <summary>
            /// Null Name or Description is equal only to another null, since neither is
            /// initialized in the parameterless constructor.
            /// </summary>
            public override bool Equals (object obj) {
                if (obj is GrammaticalTerm) {
                    GrammaticalTerm GrammaticalTerm = (GrammaticalTerm) obj;
                    if (String.Equals (m_Name, GrammaticalTerm.m_Name) &&
                        String.Equals (m_Description, GrammaticalTerm.m_Description))
                        return true;
                    return false;

                } else
                    return false;
            }

            /// <summary>
            /// Returns false when nothing differs. Otherwise it takes the clone's Name and
            /// Description and keeps its own ID and hash code.
            /// </summary>
            public bool Synchronize (GrammaticalTerm clone) {
                if (Equals (clone))
                    return false;
                m_Name = clone.m_Name;
                m_Description = clone.m_Description;
                return true;
            }

            /// <summary>
            /// Orders by Name, comparing against either a string or another term's Name. Other
            /// types give -1.
            /// </summary>
            public int CompareTo (object obj) {
                if (obj is string)
                    return m_Name.CompareTo (obj);
                if (obj is GrammaticalTerm)
                    return m_Name.CompareTo (((GrammaticalTerm) obj).m_Name);

                return -1;
            }

            public object Clone () {
                // Builds the copy through the two-argument constructor, so its ID equals the
                // current Name, then stamps the source's hash code.
                GrammaticalTerm clone = new GrammaticalTerm (Name, Description);
                clone.HashCode = GetHashCode();
                return clone;
            }
        }
        #endregion

        
        #region Language - описание языка и связанных с ним св-в
        /// <summary>
        /// A study language: name, keyboard, text direction and font, plus the full card set and
        /// the current study portion. CreatePortion, RestorePortion and GetTestingVariants pick
        /// cards at random from these sets.
        /// </summary>
        [Serializable()]
        public class Language : IComparable, ICloneable {
            // Внутренние переменные
            private int HashCode = -1;

            /// <summary>
            /// The full card set. The portion-building methods read candidates from here by index.
            /// </summary>
            private Cards m_Cards;
            /// <summary>
            /// The current study portion. RestorePortion fills this object in place, and
            /// GetTestingVariants draws from it.
            /// </summary>
            private Cards m_Portion;

            /// <summary>
            /// The font is kept as name, size and style and rebuilt on every Font read.
            /// </summary>
            private string m_FontName;
            private float m_FontSize;
            private System.Drawing.FontStyle m_FontStyle;

            // Конструкторы
            public Language () {
                HashCode = -1;

                m_Name = String.Empty;
                m_Keyboard = String.Empty;
                m_RightToLeft = false;

                // These defaults match the fallback font the Font getter returns when construction
                // fails.
                m_FontName = "Microsoft Sans Serif";
                m_FontSize = 8.0f;
                m_FontStyle = FontStyle.Regular;

                m_Cards = new Cards();
                // Each new Language gets its own Cards and Portion objects.
                m_Portion = new Cards (false);
            }

            public Language (string Name) : this() {
                this.Name = Name;
            }

            public Language (string Name, string Keyboard) : this (Name) {
                this.Keyboard = Keyboard;
            }
            /// <summary>
            /// Copies only the font's name, size and style; a null Font throws here.
            /// </summary>
            public Language (string Name, string Keyboard, Font Font)
                : this (Name, Keyboard) {
 
                m_FontName = Font.Name;
                m_FontSize = Font.Size;
                m_FontStyle = Font.Style;
            }

            public Language (string Name, string Keyboard, Font Font, bool RightToLeft)
                : this (Name, Keyboard, Font) {
                m_RightToLeft = RightToLeft;
            }

            // Свойства
            public string Keyboard {
                get { return m_Keyboard; }
                set { m_Keyboard = value; }
            }
            private string m_Keyboard;

            public bool RightToLeft {
                get { return m_RightToLeft; }
                set { m_RightToLeft = value; }
            }
            private bool m_RightToLeft;

            public string Name {
                get { return m_Name; }
                set { m_Name = value; }
            }
            private string m_Name;

            public Font Font {
                get {
                    try {
                        // A new Font object is created on every read, so callers receive separate
                        // instances.
                        return new System.Drawing.Font (
                            m_FontName,
                            m_FontSize,
                            m_FontStyle); }
                    catch {
                        // Any construction failure returns the default font. The stored fields
                        // keep the failing values, so every later read falls back again.
                        return new System.Drawing.Font (
                            "Microsoft Sans Serif",
                            8.0f,
                            FontStyle.Regular); }
                }
                set {
                    m_FontName = value.Name;
                    m_FontSize = value.Size;
                    m_FontStyle = value.Style; }
            }

            public Cards Cards {
                get { return m_Cards; }
                set { m_Cards = value; }
            }

            public Cards Portion {
                get { return m_Portion; }
                set { m_Portion = value; }
            }

            // Перегрузка методов
            public override int GetHashCode() {
                if (HashCode < 0)
                    return base.GetHashCode() & int.MaxValue;
                else
                    return HashCode;
            }

            /// <summary>
            /// Builds a new portion of direct cards whose score is below the threshold, plus their
            /// related cards. Each pick starts at a random index and scans forward with wraparound
            /// for the first qualifying card. Selection stops when count picks are made, when every
            /// direct card has been tried, or when a full scan finds nothing.
            /// </summary>
            public Cards CreatePortion (Statistics stat, int count, int score) {
                Cards clone = Cards.CreateCardsCollection (false);
                // The seed is the current millisecond (0 to 999), so calls made in the same
                // millisecond draw the same start positions.
                Random rand = new Random (DateTime.Now.Millisecond);
                // Direct cards come first, so only indexes below their number are drawn from.
                int max = Cards.GetCards (true).Count;

                int top = 0, start, rtop;
                bool loop;
                Card card, ncard;
                int i;

                // top counts only cards picked by score. Related cards added alongside are not
                // counted, so the portion can hold more than count cards.
                while (top < count && top < max) {
                    // The upper bound is exclusive, so start is in 0 to max - 1.
                    start = rand.Next (0, max);
                    rtop = start;
                    loop = false;

                    while (!loop) {
                        card = Cards [rtop];

                        // A card qualifies when its score is under the threshold and the portion
                        // does not yet hold it (the code treats a negative GetCard result as
                        // absent). Cards already pulled in as related cards are skipped here.
                        if (stat.Score (this, card) < score && 
                            clone.GetCard (card) < 0) {
                            
                            clone.Add (card);
                            ++top;

                            // включаем в порцию все родственные записи
                            foreach (Translation translation in card.Translations) {
                                // A probe card is built from each translation's text. Only the
                                // stored card found in Cards under that probe is added; the probe
                                // itself is never added.
                                ncard = new Card (false, translation.Text);

                                if (clone.GetCard (ncard) < 0) {
                                    i = Cards.GetCard (ncard);

                                    if (i >= 0)
                                        clone.Add (Cards [i]);
                                }
                            }

                            // Ends this scan after one pick, so the next pick starts from a new
                            // random index.
                            break;

                        } else {
                            // Wraps around the direct-card range. With max = 5 and start = 3, the
                            // scan visits 3, 4, 0, 1, 2, and the step back to 3 sets loop.
                            ++rtop;
                            if (rtop == max)
                                rtop = 0;
                            if (rtop == start)
                                loop = true;
                        }
                    }

                    // A full circle without a pick means no remaining card qualifies, so further
                    // random starts would find nothing.
                    if (loop) // nothing items were added => break loop
                        break;
                }

                return clone;
            }

            /// <summary>
            /// Tops up the existing portion in place rather than building a new one. It uses the
            /// same random scan and related-card rule as CreatePortion, and returns the same object
            /// that Portion holds.
            /// </summary>
            public Cards RestorePortion (Statistics stat, int count, int score) {
                Cards portion = m_Portion;

                int top = portion.GetCards (true).Count;
                // A portion that already has count direct cards is returned unchanged.
                if (top >= count)
                    return portion;

                Random rand = new Random (DateTime.Now.Millisecond);
                // The same bound as in CreatePortion: the number of direct cards.
                int max = Cards.GetCards (true).Count;

                int start, rtop;
                bool loop;
                Card card, ncard;
                int i;

                // Counting starts from the direct cards already present, so only the missing
                // number of picks is added. For example, with 3 present and count 10, at most 7
                // are picked.
                while (top < count && top < max) {
                    start = rand.Next (0, max);
                    rtop = start;
                    loop = false;

                    while (!loop) {
                        card = Cards [rtop];

                        if (stat.Score (this, card) < score && 
                            portion.GetCard (card) < 0) {
                            
                            // Adding here changes the object that Portion holds, so the result
                            // persists on this Language.
                            portion.Add (card);
                            ++top;

                            // включаем в порцию все родственные записи
                            foreach (Translation translation in card.Translations) {
                                ncard = new Card (false, translation.Text);

                                if (portion.GetCard (ncard) < 0) {
                                    i = Cards.GetCard (ncard);

                                    if (i >= 0)
                                        portion.Add (Cards [i]);
                                }
                            }

                            break;

                        } else {
                            ++rtop;
                            if (rtop == max)
                                rtop = 0;
                            if (rtop == start)
                                loop = true;
                        }
                    }

                    if (loop) // nothing items were added => break loop
                        break;
                }

                return portion;
            }

            /// <summary>
            /// Picks up to count distinct cards of the given direction from the portion in random
            /// order. Each pick starts at a random index and scans forward with wraparound to the
            /// first card not yet chosen.
            /// </summary>
            public Cards GetTestingVariants (bool IsDirect, int count) {
                Cards clone = m_Portion.CreateCardsCollection (false);
                // Only the portion's cards are used, not the full card set.
                Cards cards = m_Portion.GetCards (IsDirect);
                
                Random rand = new Random (DateTime.Now.Millisecond);

                int top, rtop;
                bool loop;
                Card card;

                // Stops at count cards or once as many cards are chosen as are available; count <=
                // 0 gives an empty result.
                while (clone.Count < count && clone.Count < cards.Count) {
                    top = rand.Next (0, cards.Count);
                    rtop = top;
                    loop = false;

                    while (!loop) {
                        card = cards[rtop];

                        // Cards already chosen are skipped. If the scan returns to its start
                        // without a free card, selection stops early.
                        if (clone.GetCard (card) < 0) {
                            clone.Add (card);
                            break;

                        } else {
                            ++rtop;
                            if (rtop == cards.Count)
                                rtop = 0;
                            if (rtop == top)
                                loop = true;
                        }
                    }

                    if (loop) // nothing items were added => break loop
                        break;
                }

                return clone;
            }

            /// <summary>
            /// Compares name, keyboard, font parts and direction. Cards and Portion take no part,
            /// and a null Name or Keyboard throws.
            /// </summary>
            public override bool Equals (object obj) {
                if (obj is Language) {
                    Language l = (Language) obj;
                    if (m_Name.Equals (l.m_Name) &&
                        m_Keyboard.Equals (l.m_Keyboard) && 

                        m_FontName.Equals (l.m_FontName) && 
                        m_FontSize.Equals (l.m_FontSize) && 
                        m_FontStyle.Equals (l.m_FontStyle) &&

                        m_RightToLeft.Equals (l.m_RightToLeft)
                        
                        )

                        return true;

                    return false;

                } else
                    return false;
            }

            public int CompareTo (object obj) {
                if (obj is string)
                    return m_Name.CompareTo (obj);
                if (obj is Language)
                    return m_Name.CompareTo (((Language) obj).m_Name);

                return -1;
            }

            /// <summary>
            /// Returns false as soon as the descriptive fields are equal, even if the clone holds a
            /// different Cards object, so in that case its cards are not taken. Otherwise it copies
            /// the fields and the Cards reference and leaves Portion as it is.
            /// </summary>
            public bool Synchronize (Language clone) {
                if (Equals (clone))
                    return false;

                m_Name  = clone.m_Name;
                m_Keyboard = clone.m_Keyboard;

                m_FontName = clone.m_FontName;
                m_FontSize = clone.m_FontSize;
                m_FontStyle = clone.m_FontStyle;

                m_RightToLeft = clone.m_RightToLeft;

                Cards = clone.Cards;

                return true;
            }

            public object Clone () {
                // Passes through the Font property, so unbuildable font values reach the clone as
                // the fallback font. The constructor gives the clone its own new Portion, and the
                // next line shares this Cards object, so card edits made through the clone show up
                // here.
                Language clone = new Language (Name, m_Keyboard, Font, m_RightToLeft);
                clone.Cards = this.Cards;
                // The clone reports this language's hash code, so Languages.Synchronize matches it
                // back to this object.
                clone.HashCode = GetHashCode();
                return clone;
            }
        }
        #endregion

        #region Languages - коллекция с описаниями языков и связанных с ними св-в
        /// <summary>
        /// Typed list of Language. It has a name lookup and the same hash-matching and
        /// Clone/Synchronize rules as the other lists, but no ID lookup.
        /// </summary>
        [Serializable()]
        public class Languages : CollectionBase, ICloneable {
            // Получение объекта по индексу
            public Language this[int index] {
                get { return (Language) List[index]; }
                set { List[index] = value; }
            }

            private int HashCode = -1;

            // Конструкторы
            public Languages () {}

            public Languages (Languages value) {
                AddRange (value);
            }

            public Languages (Language [] value) {
                AddRange (value);
            }

            // Получение объекта по имени
            public Language this[string name] {
                get {
                    // An empty name returns null, a null name throws, and the first matching
                    // language wins.
                    if (name.Length == 0) {
                        return null;
                    }

                    foreach (Language language in this)
                        if (language.Name == name)
                            return language;

                    return null;
                }
                set {
                    // Replaces the first language with that name; an unmatched name leaves the
                    // list unchanged.
                    for (int i = 0; i < List.Count; i++)
                        if (this[i].Name == name) {
                            this[i] = value;
                            break;
                        }
                }
            }

            // Добавление объекта целиком
            public int Add (Language value) {
                return List.Add(value);
            }

            // Добавление массива объектов целиком
            public void AddRange (Language [] value) {
                for (int i = 0; i < value.Length; i++)
                    this.Add (value [i]);
            }

            // Добавление коллекции объектов целиком
            public void AddRange (Languages value) {
                for (int i = 0; i < value.Count; i++)
                    Add ((Language) value.List [i]);
            }

            // Вставка объекта целиком
            public void Insert (int index, Language value) {
                List.Insert (index, value);
            }

            // Удаление объекта
            public void Remove (Language value) {
                // List.Remove matches through Language.Equals, which compares descriptive fields,
                // not hash codes.
                List.Remove (value);
            }

            // Проверка, есть ли указанный объект в коллекции
            public bool Contains (Language value) {
                // Matches by hash code, so only a language itself or a clone of it counts as
                // contained.
                foreach (Language language in this)
                    if (language.GetHashCode() == value.GetHashCode())
                        return true;
                return false;
            }

            // Поиск позиции указанного объекта
            public int IndexOf (Language value) {
                for (int i = 0; i < Count; i++)
                    if (this[i].GetHashCode() == value.GetHashCode())
                        return i;
                return -1;
            }

            public override int GetHashCode() {
                if (HashCode < 0)
                    return base.GetHashCode() & int.MaxValue;
                else
                    return HashCode;
            }

            /// <summary>
            /// Works only with a list cloned from this one. Matched languages update through
            /// Language.Synchronize, which can replace their Cards reference; languages new in the
            /// clone are appended as the clone's objects, and missing ones are removed.
            /// </summary>
            public bool Synchronize (Languages clone) {
                if (GetHashCode() != clone.GetHashCode())
                    return false;

                bool WasChanged = false;

                int index;

                // Синхронизация объектов
                foreach (Language language in clone) {
                    index = IndexOf (language);
                    if (index < 0) {
                        Add (language);
                        WasChanged = true;
                    } else if (this[index].Synchronize (language))
                        WasChanged = true;
                }

                // Удаление объетов, не пресутствующих в "образце"
                for (int i = 0; i < Count; i++)
                    if (!clone.Contains (this[i])) {
                        // After RemoveAt the index steps back so the shifted language is tested
                        // too.
                        RemoveAt (i);
                        WasChanged = true;
                        --i;
                    }

                return WasChanged;
            }

            public object Clone () {
                // The copied list holds cloned languages, which share their card sets with the
                // originals but have new portions.
                Languages clone = new Languages();
                clone.HashCode = GetHashCode();
                foreach (Language language in this)
                    clone.List.Add (language.Clone());
                return clone;
            }
        }
        #endregion

        #region Phrase - описание словарной фразы (карточки)
        /// <summary>
        /// A text with its translation. Both default to empty strings, and hash codes carry across
        /// Clone as in the other item types.
        /// </summary>
        [Serializable()]
        public class Phrase : IComparable, ICloneable {
            // Внутренние переменные
            private int HashCode = -1;

            // Конструкторы
            public Phrase () {}

            public Phrase (string text) {
                Text = text;
            }

            public Phrase (string text, string translation) : this (text) {
                Translation = translation;
            }

            // Свойства
            public string Text {
                get { return m_Text; }
                set { m_Text = value; }
            }
            /// <summary>
            /// The initializers let a phrase made with the parameterless constructor compare and
            /// sort without hitting null, unless a caller later assigns null.
            /// </summary>
            private string m_Text = string.Empty;

            public string Translation {
                get { return m_Translation; }
                set { m_Translation = value; }
            }
            private string m_Translation = string.Empty;

            // Перегрузка методов
            public override int GetHashCode() {
                if (HashCode < 0)
                    return base.GetHashCode() & int.MaxValue;
                else
                    return HashCode;
            }

            /// <summary>
            /// Compares Text and Translation by value; a null Text or Translation on this phrase
            /// throws.
            /// </summary>
            public override bool Equals (object obj) {
                if (obj is Phrase) {
                    Phrase trw = (Phrase) obj;
                    if (m_Text.Equals (trw.m_Text) &&
                        m_Translation.Equals (trw.m_Translation))
                        return true;
                    return false;

                } else
                    return false;
            }

            /// <summary>
            /// Returns false when both strings already match. Otherwise it copies them and returns
            /// true, keeping its own hash code.
            /// </summary>
            public bool Synchronize (Phrase clone) {
                if (Equals (clone))
                    return false;
                m_Text = clone.m_Text;
                m_Translation = clone.m_Translation;
                return true;
            }

            /// <summary>
            /// Orders by Text against a string or another phrase's Text; other argument types give
            /// -1.
            /// </summary>
            public int CompareTo (object obj) {
                if (obj is string)
                    return m_Text.CompareTo (obj);
                if (obj is Phrase)
                    return m_Text.CompareTo (((Phrase) obj).m_Text);

                return -1;
            }

            public object Clone () {
                // The copy is built from the current strings and reports this phrase's hash code.
                Phrase clone = new Phrase (Text, Translation);
                clone.HashCode = GetHashCode();
                return clone;
            }
        }
        #endregion

        #region Phrases - коллекция с описанием словарных фраз (карточек)
        /// <summary>
        /// Typed list of Phrase with no name or ID lookup. It follows the same hash-matching and
        /// Clone/Synchronize rules as the other lists.
        /// </summary>
        [Serializable()]
        public class Phrases : CollectionBase, ICloneable {
            // Получение объекта по индексу
            public Phrase this[int index] {
                get { return (Phrase) List[index]; }
                set { List[index] = value; }
            }

            private int HashCode = -1;

            // Конструкторы
            public Phrases () {}

            public Phrases (Phrases value) {
                AddRange (value);
            }

            public Phrases (Phrase [] value) {
                AddRange (value);
            }

            // Добавление объекта целиком
            public int Add (Phrase value) {
                return List.Add(value);
            }

            // Добавление массива объектов целиком
            public void AddRange (Phrase [] value) {
                for (int i = 0; i < value.Length; i++)
                    this.Add (value [i]);
            }

            // Добавление коллекции объектов целиком
            public void AddRange (Phrases value) {
                for (int i = 0; i < value.Count; i++)
                    Add ((Phrase) value.List [i]);
            }

            // Вставка объекта целиком
            public void Insert (int index, Phrase value) {
                List.Insert (index, value);
            }

            // Удаление объекта
            public void Remove (Phrase value) {
                // Removal goes through Phrase.Equals, so any phrase with the same Text and
                // Translation can be removed.
                List.Remove (value);
            }

            // Проверка, есть ли указанный объект в коллекции
            public bool Contains (Phrase value) {
                // Matching is by hash code: a phrase equal in text but created separately is not
                // reported as contained.
                foreach (Phrase phrase in this)
                    if (phrase.GetHashCode() == value.GetHashCode())
                        return true;
                return false;
            }

            // Поиск позиции указанного объекта
            public int IndexOf (Phrase value) {
                for (int i = 0; i < Count; i++)
                    if (this[i].GetHashCode() == value.GetHashCode())
                        return i;
                return -1;
            }

            public override int GetHashCode() {
                if (HashCode < 0)
                    return base.GetHashCode() & int.MaxValue;
                else
                    return HashCode;
            }

            /// <summary>
            /// A list not made by this one's Clone returns false without changes. Otherwise matched
            /// phrases update, new ones are appended by reference and missing ones are removed.
            /// </summary>
            public bool Synchronize (Phrases clone) {
                if (GetHashCode() != clone.GetHashCode())
                    return false;

                bool WasChanged = false;

                int index;

                // Синхронизация объектов
                foreach (Phrase phrase in clone) {
                    index = IndexOf (phrase);
                    if (index < 0) {
                        Add (phrase);
                        WasChanged = true;
                    } else if (this[index].Synchronize (phrase))
                        WasChanged = true;
                }

                // Удаление объетов, не пресутствующих в "образце"
                for (int i = 0; i < Count; i++)
                    if (!clone.Contains (this[i])) {
                        // After removal the loop steps back one place, so the phrase moved into
                        // slot i is checked next.
                        RemoveAt (i);
                        WasChanged = true;
                        --i;
                    }

                return WasChanged;
            }

            public object Clone () {
                // Each phrase is cloned, and both the list and its phrases keep their source's
                // hash codes.
                Phrases clone = new Phrases();
                clone.HashCode = GetHashCode();
                foreach (Phrase phrase in this)
                    clone.List.Add (phrase.Clone());
                return clone;
            }
        }
        #endregion
    }
}
