using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace RennoTra.Controls
{
	#region ReBar
	/// <summary>
	/// Holds command bars docked at the top of a window, one band under the other; a hidden band
	/// takes no room.
	/// </summary>
	public class ReBar :
		Control
	{
		private ReBarBandCollection _bands;

		public ReBar()
		{
			_bands = new ReBarBandCollection(this);
			this.Dock = DockStyle.Top;
			// An empty rebar takes no room until a band is laid out.
			this.Height = 0;
		}

		public ReBarBandCollection Bands
		{
			get { return _bands; }
		}

		internal void AddBand(CommandBar Bar)
		{
			// Undocked, a band leaves its placement to OnLayout, and as a ReBar child it only
			// sizes its height.
			Bar.Dock = DockStyle.None;
			Bar.VisibleChanged += new EventHandler(Band_Changed);
			// A band that changes height or visibility moves the bands below it.
			Bar.SizeChanged += new EventHandler(Band_Changed);
			this.Controls.Add(Bar);
			PerformLayout();
		}

		internal void RemoveBand(CommandBar Bar)
		{
			Bar.VisibleChanged -= new EventHandler(Band_Changed);
			Bar.SizeChanged -= new EventHandler(Band_Changed);
			this.Controls.Remove(Bar);
			PerformLayout();
		}

		private void Band_Changed(object sender, EventArgs e)
		{
			PerformLayout();
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			PerformLayout();
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			// A band's own visibility can only be read while the rebar itself is shown.
			if (!this.Visible)
				return;
			int y = 0;
			foreach (CommandBar bar in _bands)
			{
				if (!bar.Visible)
					continue;
				// Bands are stacked at full width; bands 24 and 25 high are placed at 0 and 24,
				// and the rebar becomes 49 high.
				bar.SetBounds(0, y, this.ClientSize.Width, bar.Height);
				y += bar.Height;
			}
			// Setting the height only when it changed avoids another layout pass.
			if (this.Height != y)
				this.Height = y;
		}
	}
	#endregion

	#region ReBarBandCollection
	public class ReBarBandCollection :
		CollectionBase
	{
		private ReBar _owner;

		internal ReBarBandCollection(ReBar Owner)
		{
			_owner = Owner;
		}

		public CommandBar this[int Index]
		{
			get { return (CommandBar)base.List[Index]; }
		}

		public int Add(CommandBar Bar)
		{
			return base.List.Add(Bar);
		}

		public void Remove(CommandBar Bar)
		{
			base.List.Remove(Bar);
		}

		protected override void OnInsertComplete(int index, object value)
		{
			_owner.AddBand((CommandBar)value);
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			_owner.RemoveBand((CommandBar)value);
		}

		protected override void OnClearComplete()
		{
			// By now the list is already empty, so the bands are found among the owner's controls.
			// The copy is walked because RemoveBand changes Controls.
			foreach (Control c in new ArrayList(_owner.Controls))
				if (c is CommandBar)
					_owner.RemoveBand((CommandBar)c);
		}
	}
	#endregion
}
