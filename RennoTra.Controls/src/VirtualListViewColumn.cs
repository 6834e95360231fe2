/*
 * Describes one column by header, width, alignment, null text and a mapping name, and ties that
 * name to a property of the list's items so that GetValue can read a cell. Bind searches the item
 * properties of the list view's CurrencyManager for the name and caches the match, and GetValue
 * returns null until a descriptor has been found or assigned.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace RennoTra.Controls
{
	#region VirtualListViewColumn
	[DesignTimeVisible(false)]
	public class VirtualListViewColumn :
		Component
	{
		#region Fields (6)
		
		private string _mappingName;
		private int _width;
		private string _headerText;
		private string _nullText;
		private HorizontalAlignment _textAlign;
		/// <summary>
		/// Cached result of the lookup; once it is non-null, Bind returns at once and never
		/// searches again.
		/// </summary>
		private PropertyDescriptor _propertyDescriptor = null;
		
		#endregion
		
		#region Constructors (2)
		
		public VirtualListViewColumn()
		{
			_mappingName = string.Empty;
			_width = 60;
			_headerText = string.Empty;
			_nullText = string.Empty;
			_textAlign = HorizontalAlignment.Left;
		}
		
		/// <summary>
		/// Unlike the parameterless constructor, this leaves MappingName and NullText null instead
		/// of empty.
		/// </summary>
		public VirtualListViewColumn( string HeaderText, int Width, HorizontalAlignment TextAlign )
		{
			_headerText = HeaderText;
			_width = Width;
			_textAlign = TextAlign;
		}
		
		#endregion
		#region Properties (6)

		[Browsable( false )]
		public PropertyDescriptor PropertyDescriptor
		{
			get { return _propertyDescriptor; }
			set { _propertyDescriptor = value; }
		}
		
		[DefaultValue( "" )]
		public string MappingName
		{
			get { return _mappingName; }
			set { _mappingName = value; }
		}
		
		[DefaultValue( "" )]
		public string NullText
		{
			get { return _nullText; }
			set { _nullText = value; }
		}
		
		[DefaultValue( 50 )]
		public int Width
		{
			get { return _width; }
			set { _width = value; }
		}
		
		[DefaultValue( "" )]
		public string HeaderText
		{
			get { return _headerText; }
			set { _headerText = value; }
		}
		
		[DefaultValue( HorizontalAlignment.Left )]
		public HorizontalAlignment TextAlign
		{
			get { return _textAlign; }
			set { _textAlign = value; }
		}

		#endregion
		#region Methods (2)
		
		// Public Methods (1) 
		
		public object GetValue(object Row)
		{
			return _propertyDescriptor == null ? null : _propertyDescriptor.GetValue( Row );
		}
		
		// Internal Methods (1) 
		
		internal void Bind( VirtualListView ListView )
		{
			// Binding happens at most once, so a descriptor assigned by hand or found by an
			// earlier call is kept.
			if( _propertyDescriptor != null )
				return;
			
			CurrencyManager cm = ListView.ListManager;
			// With no list manager yet, the column stays unbound and a later call can try again.
			if( cm == null )
				return;
			
			PropertyDescriptorCollection pdc = cm.GetItemProperties();
			for( int i = 0; i < pdc.Count; i++ )
			{
				PropertyDescriptor pd = pdc[i];
				// Properties whose type implements IList are skipped, so a collection-valued
				// property never binds even if its name matches; among the rest, the first exact,
				// case-sensitive name match wins.
				if( typeof( System.Collections.IList ).IsAssignableFrom( pd.PropertyType ) == false )
					if( pd.Name == MappingName )
					{
						this.PropertyDescriptor = pd;
						break;
					}
			}
		}
		
		#endregion
	}
	#endregion
}
