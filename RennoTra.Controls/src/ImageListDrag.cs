using System;
using System.Drawing;
using System.Windows.Forms;

namespace RennoTra.Controls
{
	#region ImageListDrag
	/// <summary>
	/// Shows an image of the dragged items beside the pointer during a drag. The image window is
	/// kept off the pointer so that it never takes the drop.
	/// </summary>
	public class ImageListDrag
	{
		private ImageList _imagelist = new ImageList();
		private DragWindow _window;
		private Point _hotspot;

		/// <summary>Never null: an empty list stands in until one is set.</summary>
		public ImageList Imagelist
		{
			get { return _imagelist; }
			set { _imagelist = value == null ? new ImageList() : value; }
		}

		/// <summary>Shows image ImageIndex with its point (X, Y) at the pointer; a bad index shows nothing.</summary>
		public void StartDrag(int ImageIndex, int X, int Y)
		{
			CompleteDrag();
			if (ImageIndex < 0 || ImageIndex >= _imagelist.Images.Count)
				return;
			_hotspot = new Point(X, Y);
			_window = new DragWindow(_imagelist.Images[ImageIndex]);
			Move();
			_window.Show();
		}

		/// <summary>Moves the image to the pointer.</summary>
		public void DragDrop()
		{
			if (_window != null)
				Move();
		}

		/// <summary>Hides the image; does nothing when none is shown.</summary>
		public void CompleteDrag()
		{
			if (_window == null)
				return;
			_window.Dispose();
			_window = null;
		}

		private void Move()
		{
			Point p = Cursor.Position;
			Rectangle r = new Rectangle(p.X - _hotspot.X, p.Y - _hotspot.Y, _window.Width, _window.Height);
			if (r.Contains(p))
				r.Y = p.Y + 20;
			_window.Location = r.Location;
		}

		private class DragWindow :
			Form
		{
			public DragWindow(Image Image)
			{
				this.FormBorderStyle = FormBorderStyle.None;
				this.ShowInTaskbar = false;
				this.StartPosition = FormStartPosition.Manual;
				this.TopMost = true;
				this.Enabled = false;
				this.BackgroundImage = Image;
				this.ClientSize = Image.Size;
				this.MinimumSize = Image.Size;
			}

			protected override bool ShowWithoutActivation
			{
				get { return true; }
			}
		}
	}
	#endregion
}
