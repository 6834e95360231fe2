using System;

namespace RennoTra.VocabularyData
{
	/// <summary>
	/// Represent a source code of grammatical article of noun
	/// </summary>
	[Serializable]
	public class Article: IComparable, ICloneable
	{
		private string m_Name;
		private string m_Description;
		/// <summary>
		/// Stays -1 until Clone copies a hash in. While it is negative, GetHashCode falls back to
		/// the object's own hash, so an original and its clones report the same value.
		/// </summary>
		int HashCode = -1;
		private string m_ID = string.Empty;

		#region "Constructors"
		/// <summary>Initialize a new instance of the Article class</summary>
		public Article() {}
		/// <summary>Initialize a new instance of the Article class with specified name</summary>
		/// <param name="Name">Article of noun</param>
		public Article(string Name)
		{
			// ID is fixed from the name given here. Renaming through Name later leaves it
			// unchanged, and the parameterless constructor leaves it empty.
			m_ID = Name;
			this.Name = Name;
		}
		/// <summary>Initialize a new instance of the Article class with specified name and value</summary>
		/// <param name="Name">Article of noun</param>
		/// <param name="Description">Description of article</param>
		public Article(string Name, string Description): this(Name)
		{
			this.Description = Description;
		}
		#endregion

		#region "Properties"
		/// <summary>
		/// Id of article
		/// </summary>
		internal string ID
		{
			get {return m_ID;}
		}
		/// <summary>
		/// Article of noun
		/// </summary>
		public string Name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}
		/// <summary>
		/// Article Description
		/// </summary>
		public string Description
		{
			get { return m_Description; }
			set { m_Description = value; }
		}
		#endregion

		#region "Methods"

		#region "Object override"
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
		/// Determines whether one article is like another
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			if (obj is Article) 
			{
				Article a = (Article) obj;
				// Name and Description may be null; two nulls compare equal. ID and hash code take
				// no part in the comparison.
				if (string.Equals(m_Name, a.m_Name) 
					&& string.Equals(m_Description, a.m_Description)) 
				{
					return true;
				}
				return false;
			}
			return false;
		}
		#endregion

		/// <summary>
		/// Synchronize two Articles objects
		/// </summary>
		/// <param name="clone">the Article to synchronize</param>
		/// <returns>true is its were synchronized</returns>
		public bool Synchronize(Article clone)
		{
			// Copies the name and description only; ID and hash code keep their own values.
			if (this.Equals(clone)) return false;
			m_Name = clone.m_Name;
			m_Description = clone.m_Description;
			return true;
		}

		#region "IComparable implementation"
		/// <summary>
		/// Compares the current instance with another object
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public int CompareTo(object obj)
		{
			// A bare string is compared with the name. Any other type ranks this article first.
			if (obj is string) return m_Name.CompareTo(obj);
			if (obj is Article) return m_Name.CompareTo(((Article) obj).m_Name);
			return -1;
		}
		#endregion

		#region "ICloneable implementation"
		/// <summary>
		/// Retunrs clone object
		/// </summary>
		/// <returns></returns>
		public object Clone()
		{
			// The clone's ID comes from the current Name, not from m_ID.
			Article aClone = new Article(this.Name, this.Description);
			aClone.HashCode = this.GetHashCode();
			return aClone;
		}
		#endregion

		#endregion
	}
}
