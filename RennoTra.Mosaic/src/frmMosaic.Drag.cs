using System.Drawing;
using System.Windows.Forms;

namespace RennoTra.Mosaic
{
	public partial class frmMosaic
	{
		/// <summary>
		/// A press on an item sets the drag box around the pointer; ListBox_MouseMove starts the drag
		/// once the pointer leaves it. A press beside the items sets no box.
		/// </summary>
		private void ListBox_MouseDown(object sender, MouseEventArgs e)
		{
			if(((ListBox)sender).IndexFromPoint(e.X, e.Y) != ListBox.NoMatches)
			{
				Size dragSize			= SystemInformation.DragSize;
				dragBoxFromMouseDown	= new Rectangle(new Point(e.X - (dragSize.Width / 2),
					e.Y - (dragSize.Height / 2)), dragSize);
			}
			else
				dragBoxFromMouseDown	= Rectangle.Empty;
		}
	}
}
