using System;
using System.Collections;

namespace RennoTra.VocabularyData
{
	/// <summary>
	/// Represent collection of Article class instances
	/// </summary>
	[Serializable]
	public class Articles: CollectionBase, ICloneable
	{
		/// <summary>
		/// Stays -1 until Clone sets it. A collection and its clones then share one hash, which
		/// Synchronize requires.
		/// </summary>
		private int HashCode = -1;
		#region "Constructors"
		/// <summary>Initialize a new instance of the Articles class</summary>
		public Articles() {}
		/// <summary>Initialize a new instance of the Articles class with specified value</summary>
		public Articles(Articles value) 
		{
			AddRange(value);
		}
		/// <summary>Initialize a new instance of the Articles class with specified array of Article objects</summary>
		public Articles(Article[] value) 
		{
			AddRange(value);
		}
		#endregion

		#region "Properties"
		/// <summary>
		/// Gets a value indicating the Article object stored at the specified index
		/// </summary>
		public Article this[int index]
		{
			get {return (Article) List[index];}
			set {List[index] = value;}
		}
		internal Article Article(string ID)
		{
			// An empty ID returns null without scanning; otherwise the first article whose ID
			// matches wins.
			if (ID.Length==0) return null;

			foreach (Article a in this)
			{
				if (a.ID == ID) 
				{
					return a;
				}
			}
			return null;
		}
		/// <summary>
		/// Gets a value indicating the Article object with specified name
		/// </summary>
		public Article this[string name]
		{
			get 
			{
				if (name.Length==0) return null;

				foreach (Article a in this)
				{
					if (a.Name == name) 
					{
						return a;
					}
				}
				return null;
			}
			set 
			{
				// Replaces only the first article with that name. If no article has it, nothing
				// changes.
				for (int i=0; i<List.Count; i++)
				{
					if (this[i].Name != name) continue;
					this[i] = value;
					break;
				}
			}
		}
		#endregion

		#region "Methods"
		/// <summary>
		/// Adds value to the end of the Articles
		/// </summary>
		/// <param name="value">value to add</param>
		public int Add(Article value)
		{
			return List.Add(value);
		}

		/// <summary>
		/// Adds elements of an array to the end of the Articles
		/// </summary>
		/// <param name="value">array</param>
		public void AddRange(Article[] value) 
		{
			for (int i=0; i<value.Length; i++)
				Add(value[i]);
		}
		/// <summary>
		/// Adds elements of an source card to the end of the Articles
		/// </summary>
		/// <param name="value">source card to copy</param>
		public void AddRange(Articles value) 
		{
			for (int i=0; i<value.Count; i++)
				Add((Article) value.List[i]);
		}
		/// <summary>
		/// Inserts an element into the Articles at the specified index
		/// </summary>
		/// <param name="index">index of element</param>
		/// <param name="value">value to insert</param>
		public void Insert(int index, Article value)
		{
			List.Insert(index, value);
		}
		/// <summary>
		/// Removes element with specified value from the Articles
		/// </summary>
		/// <param name="value">value to remove</param>
		public void Remove(Article value) 
		{
			List.Remove(value);
		}
		/// <summary>
		/// Determines whether element with specified value in the Articles
		/// </summary>
		/// <param name="value">value to determine</param>
		/// <returns>true if exist; otherwise, false</returns>
		public bool Contains(Article value)
		{
			foreach (Article a in this)
			{
				// Matches on hash code rather than Equals, so a clone counts as present even after
				// its name or description changed.
				if (a.GetHashCode() == value.GetHashCode())
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Gets the index in the Articles of the first occurrence of the specified element
		/// </summary>
		/// <param name="value">value for search</param>
		/// <returns>zero-based index, if value exist; otherwise, -1</returns>
		public int IndexOf(Article value)
		{
			for (int i=0; i<Count; i++)
				if (this[i].GetHashCode() == value.GetHashCode())
					// Return the index of the value...
					return i;
			return -1;
		}

		/// <summary>
		/// Returns hash code
		/// </summary>
		/// <returns>Returns hash code</returns>
		public override int GetHashCode()
		{
			if (HashCode<0) return base.GetHashCode() & int.MaxValue;
			return HashCode;
		}


		/// <summary>
		/// Synchronize two Articles objects
		/// </summary>
		/// <param name="clone">the Articles to synchronize</param>
		/// <returns>true is its were synchronized</returns>
		public bool Synchronize(Articles clone)
		{
			// Works only between a collection and its clone. Unrelated collections are left as
			// they are, and false is returned.
			if (GetHashCode()!=clone.GetHashCode()) 
			{
				return false;
			}
			bool IsChanging = false;
			foreach (Article a2 in clone)
			{
				int I = IndexOf(a2);
				if (I<0) 
				{ // creating
					// Articles of the clone with no hash match are added as the clone's own
					// instances, not as copies.
					Add(a2);
					IsChanging = true;
				}
				else 
				{ // modifying
					if (this[I].Synchronize(a2)) IsChanging = true;
				}
			}
			// delete if there are some source not existed into clone
			for (int I=0; I<Count; I++)
				if (!clone.Contains(this[I])) 
				{
					RemoveAt(I);
					IsChanging = true;
					I--;
				}
			return IsChanging;
		}
		#endregion

		#region "ICloneable implementation"
		/// <summary>
		/// Retunrs clone object
		/// </summary>
		/// <returns></returns>
		public object Clone()
		{
			Articles sClone = new Articles();
			sClone.HashCode = this.GetHashCode();
			foreach (Article s in this)
			{
				// Each article is cloned so it keeps its hash and can be matched back by IndexOf.
				sClone.List.Add(s.Clone());
			}
			return sClone;
		}
		#endregion
	}
}
