using System;
using System.Collections;

namespace RennoTra.VocabularyData
{
	/// <summary>
	/// Represents collection of the wordforms
	/// </summary>
	[Serializable]
	public class Wordforms : CollectionBase, ICloneable
	{
        /// <summary>
        /// Hash code
        /// </summary>
        private int HashCode = -1;
		/// <summary>
		/// Initializes collection of the wordforms
		/// </summary>
		public Wordforms()
		{
		}
		/// <summary>
		/// Initializes collection of the wordforms from another collection
		/// </summary>
		/// <param name="value">Collection of the wordforms</param>
		public Wordforms(Wordforms value)
		{
			AddRange(value);
		}
		/// <summary>
		/// Initializes collection of the wordforms from array
		/// </summary>
		/// <param name="value">Array of wordforms</param>
		public Wordforms(Wordform[] value)
		{
			AddRange(value);
		}
		/// <summary>
		/// Gets or sets wordform
		/// </summary>
		public Wordform this[int index]
		{
			get
			{
				return (Wordform) List[index];
			}
			set
			{
				List[index] = value;
			}
		}
		/// <summary>
		/// Adds wordform to the collection
		/// </summary>
		/// <param name="value">Wordform</param>
		/// <returns>Index of the inserted wordform</returns>
		public int Add(Wordform value)
		{
			return List.Add(value);
		}
		/// <summary>
		/// Adds array of wordforms to the collection
		/// </summary>
		/// <param name="value">Wordforms</param>
		public void AddRange(Wordform[] value)
		{
			for(int i=0; i<value.Length; i++ )
				Add(value[i]);
		}
		/// <summary>
		/// Adds collection of wordforms to the collection
		/// </summary>
		/// <param name="value">Wordforms</param>
		public void AddRange(Wordforms value)
		{
			for (int i = 0; i < value.Count; i++)
                Add((Wordform) value.List[i]);
		}
		/// <summary>
		/// Inserts wordform to the collection
		/// </summary>
		/// <param name="index">Position</param>
		/// <param name="value">Wordform</param>
		public void Insert(int index, Wordform value)
		{
			List.Insert(index, value);
		}
		/// <summary>
		/// Removes wordform from the collection
		/// </summary>
		/// <param name="value">Wordform</param>
		public void Remove(Wordform value)
		{
			List.Remove(value);
		}
		/// <summary>
		/// Determines if collection contains wordform
		/// </summary>
		/// <param name="value">Wordform</param>
		/// <returns>true if collection contains wordform, false otherwise</returns>
		public bool Contains(Wordform value)
		{
			// Matching is by hash code, not Equals: a clone matches its source even after its text
			// or form has been edited.
			foreach(Wordform wordform in this)
				if(wordform.GetHashCode() == value.GetHashCode())
					return true;
			return false;
		}
		/// <summary>
		/// Gets the index of the wordform 
		/// </summary>
		/// <param name="value">Wordform</param>
		public int IndexOf(Wordform value)
		{
			// Uses the same hash-code matching as Contains, so an edited clone is found at its
			// source's position.
			for(int i=0; i<Count; i++)
				if(this[i].GetHashCode() == value.GetHashCode())
					return i;
            return -1;
		}
        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>A hash code for the current Object</returns>
        public override int GetHashCode()
        {
            if (HashCode < 0)
                return base.GetHashCode() & int.MaxValue;
            else
                return HashCode;
        }
        /// <summary>
        /// Synchronizes wordforms with its clone synchronizing item by item
        /// </summary>
        public bool Synchronize(Wordforms clone)
        {
            // Only a clone of this collection, or a collection sharing its hash code, is accepted;
            // anything else returns false and nothing changes.
            if (GetHashCode() != clone.GetHashCode())
                return false;
            bool changed = false;
            int index;
            // Adding all
            foreach (Wordform wordform in clone)
            {
                // A wordform added to the clone after cloning has no matching hash code, so it is
                // appended as the same object, not a copy.
                index = IndexOf(wordform);
                if (index < 0)
                {
                    // Appending inside the foreach is allowed because the loop walks the clone,
                    // not this collection.
                    Add(wordform);
                    changed = true;
                }
                else if (this[index].Synchronize(wordform))
                    changed = true;
            }
            // Removing unused
            for (int i = 0; i < Count; i++)
            {
                // The check runs after the additions, so wordforms that were just added are found
                // in the clone and kept.
                if (!clone.Contains(this[i]))
                {
                    RemoveAt(i);
                    changed = true;
                    // Steps back so the item that slid into slot i is checked too; for example,
                    // removing at 2 of 5 moves the old index 3 to 2.
                    i--;
                }
            }
            return changed;
        }
		/// <summary>
		/// Creates a new object that is a copy of the current instance
		/// </summary>
		/// <returns>A new object that is a copy of this instance</returns>
		public object Clone()
		{
            Wordforms clone = new Wordforms();
            // The hash code is set before any item is added, so the clone can later be
            // synchronized back into this collection.
            clone.HashCode = GetHashCode();
			foreach(Wordform wordform in this)
				clone.List.Add(wordform.Clone());
			return clone;
		}
	}
}
