using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace RennoTra.Controls
{
	public delegate void ItemParseEventHandler(object sender, ItemParseEventArgs e);

	public delegate void CellDrawEventHandler(object sender, CellDrawEventArgs e);

	#region VirtualListView
	/// <summary>
	/// A details list view bound to a list through a CurrencyManager. Rows are made on demand: the
	/// column mappings give each cell's text, then ItemParse may change text and image, and CellDraw
	/// font and colours. The selected row and ListManager.Position follow each other.
	/// </summary>
	public class VirtualListView :
		ListView
	{
		#region Fields (8)

		private VirtualListViewColumnCollection _columns;
		private object _dataSource;
		private CurrencyManager _listManager;
		/// <summary>Set while the view and the position are brought together, to stop the echo.</summary>
		private bool _syncing;
		private ListViewItem _dragItem;
		private ListViewItem _draggedItem;
		private Rectangle _dragBox = Rectangle.Empty;
		private bool _raisingItemDrag;

		#endregion
		#region Constructors (1)

		public VirtualListView()
		{
			_columns = new VirtualListViewColumnCollection(this);
			this.View = View.Details;
			this.VirtualMode = true;
			this.OwnerDraw = true;
		}

		#endregion
		#region Events (2)

		public event ItemParseEventHandler ItemParse;

		public event CellDrawEventHandler CellDraw;

		#endregion
		#region Properties (4)

		public new VirtualListViewColumnCollection Columns
		{
			get { return _columns; }
		}

		/// <summary>The bound list (e.g. Cards), or null for an empty view.</summary>
		public object DataSource
		{
			get { return _dataSource; }
			set
			{
				if (_listManager != null)
					_listManager.PositionChanged -= new EventHandler(ListManager_PositionChanged);
				_dataSource = value;
				_listManager = null;
				if (value != null)
				{
					if (this.BindingContext == null)
						this.BindingContext = new BindingContext();
					_listManager = (CurrencyManager)this.BindingContext[value];
					_listManager.PositionChanged += new EventHandler(ListManager_PositionChanged);
					foreach (VirtualListViewColumn column in _columns)
						column.Bind(this);
				}
				ResetUI();
			}
		}

		public CurrencyManager ListManager
		{
			get { return _listManager; }
		}

		/// <summary>The bound objects of the selected rows, in row order.</summary>
		public new object[] SelectedItems
		{
			get
			{
				int[] rows = SelectedRows();
				ArrayList items = new ArrayList();
				foreach (int row in rows)
					if (_listManager != null && row < _listManager.Count)
						items.Add(_listManager.List[row]);
				return items.ToArray();
			}
		}

		#endregion
		#region Methods

		/// <summary>Adds a column both to the mappings and to the view's header.</summary>
		public void CreateColumn(string HeaderText, int Width, HorizontalAlignment TextAlign)
		{
			_columns.Add(new VirtualListViewColumn(HeaderText, Width, TextAlign));
			base.Columns.Add(HeaderText, Width, TextAlign);
		}

		/// <summary>
		/// Re-reads the row count after the list changed, selects the row at Position and repaints.
		/// </summary>
		public void ResetUI()
		{
			_syncing = true;
			try
			{
				int count = 0;
				if (_listManager != null)
				{
					// Refresh would move the position back to the first row.
					int position = _listManager.Position;
					_listManager.Refresh();
					count = _listManager.Count;
					_listManager.Position = Math.Min(position, count - 1);
				}
				this.SelectedIndices.Clear();
				if (this.VirtualListSize != count)
					this.VirtualListSize = count;
				if (_listManager != null && _listManager.Position >= 0 && _listManager.Position < count)
					ShowRow(_listManager.Position);
			}
			finally
			{
				_syncing = false;
			}
			this.Invalidate();
		}

		/// <summary>-1 clears the selection; a row number adds that row to it.</summary>
		public void Selected(int Index)
		{
			if (Index < 0)
				this.SelectedIndices.Clear();
			else if (Index < this.VirtualListSize)
				this.SelectedIndices.Add(Index);
		}

		protected virtual void OnItemParse(ItemParseEventArgs e)
		{
			if (ItemParse != null)
				ItemParse(this, e);
		}

		protected virtual void OnCellDraw(CellDrawEventArgs e)
		{
			if (CellDraw != null)
				CellDraw(this, e);
		}

		private int[] SelectedRows()
		{
			int[] rows = new int[this.SelectedIndices.Count];
			this.SelectedIndices.CopyTo(rows, 0);
			Array.Sort(rows);
			return rows;
		}

		private void ShowRow(int Row)
		{
			this.SelectedIndices.Add(Row);
			this.FocusedItem = this.Items[Row];
			this.EnsureVisible(Row);
		}

		private void ListManager_PositionChanged(object sender, EventArgs e)
		{
			if (_syncing)
				return;
			_syncing = true;
			try
			{
				// The list may have grown since the last ResetUI.
				if (this.VirtualListSize < _listManager.Count)
					this.VirtualListSize = _listManager.Count;
				this.SelectedIndices.Clear();
				if (_listManager.Position >= 0 && _listManager.Position < this.VirtualListSize)
					ShowRow(_listManager.Position);
			}
			finally
			{
				_syncing = false;
			}
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			// A row selected before the view had a window is shown once the window is up: the
			// base view takes no selection before.
			if (_listManager != null)
				BeginInvoke(new MethodInvoker(ResetUI));
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			// Same for a row chosen while the view was hidden.
			if (this.Visible && this.IsHandleCreated && _listManager != null && this.SelectedIndices.Count == 0)
				BeginInvoke(new MethodInvoker(ResetUI));
		}

		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			if (!_syncing && _listManager != null && this.SelectedIndices.Count > 0)
			{
				_syncing = true;
				try
				{
					_listManager.Position = SelectedRows()[0];
				}
				finally
				{
					_syncing = false;
				}
			}
			base.OnSelectedIndexChanged(e);
		}

		protected override void OnRetrieveVirtualItem(RetrieveVirtualItemEventArgs e)
		{
			object row = null;
			if (_listManager != null && e.ItemIndex < _listManager.Count)
				row = _listManager.List[e.ItemIndex];
			ListViewItem item = new ListViewItem();
			for (int col = 0; col < _columns.Count; col++)
			{
				string text = string.Empty;
				if (row != null)
				{
					object value = _columns[col].GetValue(row);
					text = value != null ? value.ToString() : (_columns[col].NullText == null ? string.Empty : _columns[col].NullText);
				}
				ItemParseEventArgs args = new ItemParseEventArgs(e.ItemIndex, col, row, text, -1);
				if (row != null)
					OnItemParse(args);
				if (col == 0)
				{
					item.Text = args.Text;
					item.ImageIndex = args.ImageIndex;
				}
				else
					item.SubItems.Add(args.Text);
			}
			e.Item = item;
			base.OnRetrieveVirtualItem(e);
		}

		protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
		{
			e.DrawDefault = true;
			base.OnDrawColumnHeader(e);
		}

		protected override void OnDrawItem(DrawListViewItemEventArgs e)
		{
			e.DrawDefault = false;
			base.OnDrawItem(e);
		}

		protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
		{
			int col = e.ColumnIndex;
			object row = null;
			if (_listManager != null && e.ItemIndex < _listManager.Count)
				row = _listManager.List[e.ItemIndex];
			bool selected = this.SelectedIndices.Contains(e.ItemIndex);
			CellDrawEventArgs args = new CellDrawEventArgs(e.ItemIndex, col, row, this.Font,
				selected ? SystemColors.Highlight : this.BackColor,
				selected ? SystemColors.HighlightText : this.ForeColor);
			if (row != null)
				OnCellDraw(args);

			Rectangle r = e.Bounds;
			if (col == 0)
				r.Width = base.Columns[0].Width;
			using (SolidBrush back = new SolidBrush(args.BackColor))
				e.Graphics.FillRectangle(back, r);

			if (col == 0 && this.SmallImageList != null)
			{
				if (e.Item.ImageIndex >= 0 && e.Item.ImageIndex < this.SmallImageList.Images.Count)
					this.SmallImageList.Draw(e.Graphics, r.X + 1, r.Y + (r.Height - this.SmallImageList.ImageSize.Height) / 2, e.Item.ImageIndex);
				r.X += this.SmallImageList.ImageSize.Width + 2;
				r.Width -= this.SmallImageList.ImageSize.Width + 2;
			}

			TextFormatFlags flags = TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter |
				TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix;
			HorizontalAlignment align = col < _columns.Count ? _columns[col].TextAlign : HorizontalAlignment.Left;
			if (align == HorizontalAlignment.Right)
				flags |= TextFormatFlags.Right;
			else if (align == HorizontalAlignment.Center)
				flags |= TextFormatFlags.HorizontalCenter;
			r.Inflate(-2, 0);
			TextRenderer.DrawText(e.Graphics, e.SubItem.Text, args.Font != null ? args.Font : this.Font, r, args.ForeColor, flags);
			base.OnDrawSubItem(e);
		}

		protected override void OnColumnWidthChanged(ColumnWidthChangedEventArgs e)
		{
			if (e.ColumnIndex < _columns.Count)
				_columns[e.ColumnIndex].Width = base.Columns[e.ColumnIndex].Width;
			base.OnColumnWidthChanged(e);
		}

		// ItemDrag is raised here from the mouse, once per press; the base control's own is dropped
		// as it comes unreliably.

		protected override void OnMouseDown(MouseEventArgs e)
		{
			_dragItem = null;
			if (e.Button == MouseButtons.Left)
			{
				_dragItem = this.GetItemAt(e.X, e.Y);
				Size drag = SystemInformation.DragSize;
				_dragBox = new Rectangle(e.X - drag.Width / 2, e.Y - drag.Height / 2, drag.Width, drag.Height);
			}
			base.OnMouseDown(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (_dragItem != null && (e.Button & MouseButtons.Left) != 0 && !_dragBox.Contains(e.X, e.Y))
			{
				// Raised once the base control is through with this move: it looks the pressed row up
				// again after OnMouseMove, and the drop may have shortened the list by then.
				_draggedItem = _dragItem;
				_dragItem = null;
				BeginInvoke(new MethodInvoker(RaiseItemDrag));
			}
			base.OnMouseMove(e);
		}

		private void RaiseItemDrag()
		{
			_raisingItemDrag = true;
			try
			{
				OnItemDrag(new ItemDragEventArgs(MouseButtons.Left, _draggedItem));
			}
			finally
			{
				_raisingItemDrag = false;
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			_dragItem = null;
			base.OnMouseUp(e);
		}

		protected override void OnItemDrag(ItemDragEventArgs e)
		{
			if (_raisingItemDrag)
				base.OnItemDrag(e);
		}

		#endregion
	}
	#endregion
}
