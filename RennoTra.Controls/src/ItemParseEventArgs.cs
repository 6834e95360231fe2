/*
 * Carries a cell's row and column index and bound object, plus a text and an image index that a
 * handler can fill in; only those last two can change after construction.
 */
using System.ComponentModel;

namespace RennoTra.Controls
{
	#region ItemParseEventArgs
	[DesignTimeVisible(false)]
	public class ItemParseEventArgs :
		System.EventArgs
	{
		#region Fields (5)

		private readonly int _rowIndex;
		private readonly int _colIndex;
		private readonly object _databoundObject;
		private int _imageIndex;
		private string _text;

		#endregion
		#region Constructors (2)

		/// <summary>
		/// A handler that sets nothing leaves ImageIndex at -1 and Text as an empty string.
		/// </summary>
		public ItemParseEventArgs(int RowIndex, int ColIndex, object DataboundObject)
		{
			_rowIndex = RowIndex;
			_colIndex = ColIndex;
			_databoundObject = DataboundObject;
			_imageIndex = -1;
			_text = string.Empty;
		}

		/// <summary>
		/// Chains to the three-argument constructor and then overwrites its defaults, so a null
		/// Text passed here is kept as null.
		/// </summary>
		public ItemParseEventArgs(int RowIndex, int ColIndex, object DataboundObject, string Text, int ImageIndex)
			: this(RowIndex, ColIndex, DataboundObject)
		{
			_imageIndex = ImageIndex;
			_text = Text;
		}

		#endregion
		#region Properties (5)

		public int RowIndex
		{
			get { return _rowIndex; }
		}
		
		public int ColIndex
		{
			get { return _colIndex; }
		}
		
		public object DataboundObject
		{
			get { return _databoundObject; }
		}

		public int ImageIndex
		{
			get { return _imageIndex; }
			set { _imageIndex = value; }
		}

		public string Text
		{
			get { return _text; }
			set { _text = value; }
		}
		#endregion
	}
	#endregion
}
