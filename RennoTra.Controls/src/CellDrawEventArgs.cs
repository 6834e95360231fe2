/*
 * Carries one cell's row and column index and its bound object, which are fixed at construction,
 * along with a font and a background and text color that any handler receiving the object can
 * overwrite.
 */
using System.ComponentModel;
using System.Drawing;

namespace RennoTra.Controls
{
	#region CellDrawEventArgs
	[DesignTimeVisible(false)]
	public class CellDrawEventArgs :
		System.EventArgs
	{
		#region Fields (6)
		
		private readonly int _rowIndex;
		private readonly int _colIndex;
		private Color _backColor;
		private Color _foreColor;
		private Font _font;
		private readonly object _databoundObject;
		
		#endregion
		#region Constructors (2)
		
		/// <summary>
		/// Colors default to the system window background and window text colors, and the font is
		/// stored exactly as passed, even if it is null.
		/// </summary>
		public CellDrawEventArgs(int RowIndex, int ColIndex, object DataboundObject, System.Drawing.Font Font)
		{
			_rowIndex = RowIndex;
			_colIndex = ColIndex;
			_databoundObject = DataboundObject;
			_font = Font;
			_backColor = System.Drawing.SystemColors.Window;
			_foreColor = System.Drawing.SystemColors.WindowText;
		}

		/// <summary>
		/// Runs the four-argument constructor first, so its default colors are set and then
		/// replaced by the given ones.
		/// </summary>
		public CellDrawEventArgs(int RowIndex, int ColIndex, object DataboundObject, System.Drawing.Font Font, System.Drawing.Color BackColor, System.Drawing.Color ForeColor)
			: this(RowIndex, ColIndex, DataboundObject, Font)
		{
			_backColor = BackColor;
			_foreColor = ForeColor;
		}
		
		#endregion
		#region Properties (6)
		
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
		
		public Color BackColor
		{
			get { return _backColor; }
			set { _backColor = value; }
		}
		
		public Color ForeColor
		{
			get { return _foreColor; }
			set { _foreColor = value; }
		}
		
		public Font Font
		{
			get { return _font; }
			set { _font = value; }
		}
		#endregion
	}
	#endregion
}
