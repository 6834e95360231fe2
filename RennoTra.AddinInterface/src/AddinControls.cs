using System;
using System.Collections;

namespace RennoTra.AddinInterface
{
	/// <summary>
	/// A collection of elements of type AddinControl
	/// </summary>
	public class AddinControls : CollectionBase    // IList(object based container class)
	{
		/// <summary>
		/// Maps each RefControl object to its AddinControl for the object indexer. Only the first
		/// control added for a given reference is kept.
		/// </summary>
		private Hashtable mRefControls = new Hashtable();
		/// <summary>
		/// Initializes a new instance of AddinControls
		/// </summary>
		public AddinControls()
		{
		}

		/// <summary>
		/// Initializes a new instance of AddinControls based on another AddinControls
		/// </summary>
		public AddinControls(AddinControls value)
		{
			// A null argument throws NullReferenceException inside AddRange.
			this.AddRange(value);
		}

		/// <summary>
		/// Initializes a new instance of AddinControls containing any array of AddinControl objects
		/// </summary>
		public AddinControls(AddinControl[] value)
		{
			this.AddRange(value);
		}

		/// <summary>
		/// Collection indexer.
		/// </summary>
		public AddinControl this[int index]
		{
			get {
				return( (AddinControl) List[index] );
			}
			set {
				// Replacing an element here leaves the reference map unchanged.
				List[index] = value;
			}
		}

		/// <summary>
		/// Adds an AddinControl with the specified value to the AddinControls
		/// </summary>
		public int Add(AddinControl value)
		{
			// The reference is registered before the duplicate check. Re-adding the same control
			// does not throw, and a second control with a known reference goes into the list but
			// not into the map.
			if (value.RefControl != null && !this.mRefControls.ContainsKey(value.RefControl))
			{
				this.mRefControls.Add(value.RefControl, value);
			}
			// A control already in the list is not added twice. Its existing index is returned
			// instead.
			if (!List.Contains(value))
			{
				return( List.Add( value ) );
			}
			else
			{
				return List.IndexOf(value);
			}
		}

		/// <summary>
		/// Adds a range of AddinControl objects to the AddinControls
		/// </summary>
		public void AddRange(AddinControl[] value)
		{
			for (int ix=0; ix<value.Length; ix++)
				this.Add(value[ix]);
		}

		/// <summary>
		/// Adds the content of an AddinControls to the AddinControls
		/// </summary>
		public void AddRange(AddinControls value)
		{
			for (int ix=0; ix < value.Count; ix++)
				this.Add(value[ix]);
		}
	
		/// <summary>
		/// Returns true if the AddinControls contains the specified value
		/// </summary>
		public bool Contains(AddinControl value)
		{
			return( List.Contains( value ) );
		}

		/// <summary>
		/// Returns the index in the AddinControls of the specified value
		/// </summary>
		public int IndexOf(AddinControl value)
		{
			return( List.IndexOf( value ) );
		}

		/// <summary>
		/// Inserts an AddinControl at the specified position in this AddinControls
		/// </summary>
		public void Insert(int index, AddinControl value)
		{
			if (value.RefControl != null && !this.mRefControls.ContainsKey(value.RefControl))
			{
				this.mRefControls.Add(value.RefControl, value);
			}
			// Unlike Add, Insert does not check whether the control is already in the list.
			List.Insert(index, value);
		}

		/// <summary>
		/// Removes a specific AddinControl from the AddinControls
		/// </summary>
		public void Remove(AddinControl value)
		{
			// The mapping is dropped even when it belongs to another control with the same
			// reference.
			if (value.RefControl != null && this.mRefControls.ContainsKey(value.RefControl))
			{
				this.mRefControls.Remove(value.RefControl);
			}
			List.Remove(value);
		}

		/// <summary>
		/// Removes the AddinControl at the specified index from the AddinControls
		/// </summary>
		public void RemoveAt(int index)
		{
			// Goes through Remove so the reference map stays in step with the list.
			this.Remove((AddinControl)this.List[index]);
		}
		
		/// <summary>
		/// Collection indexer. Returns the AddinControl for the specified control.
		/// </summary>
		public AddinControl this[object RefControl]
		{
			get
			{
				// Returns null for references that were never registered. A null key throws
				// ArgumentNullException from Hashtable.
				return (AddinControl)this.mRefControls[RefControl];
			}
		}
    }

}
