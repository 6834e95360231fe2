/*
 * Keeps a list view's columns in a CollectionBase list, adding typed indexing and a typed Add, and
 * holds a link to the owning list view that is set once at construction.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace RennoTra.Controls
{
	#region VirtualListViewColumnCollection
	[DesignTimeVisible(false)]
	public class VirtualListViewColumnCollection :
		CollectionBase
	{
		#region Fields (1)
		
		private VirtualListView _listView;
		
		#endregion
		#region Constructors (1)
		
		internal VirtualListViewColumnCollection( VirtualListView ListView )
		{
			_listView = ListView;
		}
		
		#endregion
		#region Properties (2)
		
		/// <summary>
		/// Both accessors go through CollectionBase.List, so an index out of range throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public VirtualListViewColumn this[int Index]
		{
			get { return (VirtualListViewColumn)base.List[Index]; }
			set { base.List[Index] = value; }
		}
		
		
		public VirtualListView ListView
		{
			get { return _listView; }
		}
		#endregion
		#region Methods (1)
		
		// Public Methods (1) 
		
		public void Add( VirtualListViewColumn Column )
		{
			// Adding neither binds the column nor sets which list view it belongs to.
			base.List.Add( Column );
		}
		#endregion
	}
	#endregion
}
