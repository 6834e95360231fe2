using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RennoTra.Controls
{
	#region CommandBarStyle
	/// <summary>
	/// Only Menu is told apart by the code here; every other style builds a ToolStrip with buttons
	/// at the top level.
	/// </summary>
	public enum CommandBarStyle
	{
		/// <summary>A menu bar: its items drop down their sub-items.</summary>
		Menu,
		ToolBar,
		Flat,
		ButtonMenu,
		StandardSmallColor,
		Horizontal
	}
	#endregion

	#region CommandBar
	/// <summary>
	/// A menu bar or a toolbar showing CommandBarItems. It sizes itself to its items, follows their
	/// changes and handles their shortcuts: a menu bar every shortcut in its window, a toolbar only
	/// Ctrl and Alt combinations (plain keys belong to the focused list's context menu).
	/// </summary>
	public class CommandBar :
		Control
	{
		#region Fields (4)

		private CommandBarStyle _style;
		private CommandBarItemCollection _items;
		private ToolStrip _strip;
		private ArrayList _watched = new ArrayList();

		#endregion
		#region Constructors (1)

		public CommandBar(CommandBarStyle Style)
		{
			_style = Style;
			_items = new CommandBarItemCollection();
			_items.Changed += new EventHandler(Items_Changed);

			if (_style == CommandBarStyle.Menu)
				_strip = new MenuStrip();
			else
			{
				_strip = new ToolStrip();
				_strip.GripStyle = ToolStripGripStyle.Hidden;
				_strip.ShowItemToolTips = true;
			}
			_strip.Dock = DockStyle.Fill;
			// Items never move to an overflow menu, so the bar must grow to fit them, which
			// UpdateSize sees to.
			_strip.CanOverflow = false;
			this.Controls.Add(_strip);
			this.Dock = DockStyle.Top;
			UpdateSize();
		}

		#endregion
		#region Properties (2)

		public CommandBarStyle Style
		{
			get { return _style; }
		}

		public CommandBarItemCollection Items
		{
			get { return _items; }
		}

		#endregion
		#region Methods

		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged(e);
			UpdateSize();
		}

		protected override void OnDockChanged(EventArgs e)
		{
			base.OnDockChanged(e);
			UpdateSize();
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			UpdateSize();
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			// Shortcuts reach this bar only while it has a window handle.
			ShortcutFilter.Register(this);
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			ShortcutFilter.Unregister(this);
			base.OnHandleDestroyed(e);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				ShortcutFilter.Unregister(this);
				// Unhooks every item, so items that outlive the bar no longer call into it or keep
				// it alive.
				Watch(new ArrayList());
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// A bar placed freely takes the size of its items; a docked one or a ReBar band keeps the
		/// width it is given and takes its items' height.
		/// </summary>
		private void UpdateSize()
		{
			if (_strip == null)
				return;
			Size pref = _strip.GetPreferredSize(Size.Empty);
			// Mono's strip keeps its default height whatever its items need.
			foreach (ToolStripItem entry in _strip.Items)
				if (entry.Available)
					pref.Height = Math.Max(pref.Height, entry.GetPreferredSize(Size.Empty).Height + entry.Margin.Vertical + _strip.Padding.Vertical);
			if (this.Dock == DockStyle.None && !(this.Parent is ReBar))
				this.Size = pref;
			else
				this.Height = pref.Height;
		}

		internal bool ProcessShortcut(Keys KeyData)
		{
			// A toolbar lets plain and Shift-only keys pass; a menu bar tries every key.
			if (_style != CommandBarStyle.Menu && (KeyData & (Keys.Control | Keys.Alt)) == 0)
				return false;
			return CommandBarItem.ProcessShortcut(_items, KeyData);
		}

		private void Items_Changed(object sender, EventArgs e)
		{
			// Rebuilding can add or drop items anywhere in the tree, so the watched set is
			// collected again afterwards.
			Rebuild(_strip.Items, _items, true);
			Rewatch();
			UpdateSize();
		}

		private void Item_ItemsChanged(object sender, EventArgs e)
		{
			CommandBarItem item = (CommandBarItem)sender;
			// The same item may sit in several places, and every entry showing it is rebuilt.
			foreach (ToolStripItem entry in FindEntries(_strip.Items, item, new ArrayList()))
				if (entry is ToolStripDropDownItem)
					Rebuild(((ToolStripDropDownItem)entry).DropDownItems, item.Items, false);
			Rewatch();
			UpdateSize();
		}

		private void Item_Changed(object sender, EventArgs e)
		{
			CommandBarItem item = (CommandBarItem)sender;
			foreach (ToolStripItem entry in FindEntries(_strip.Items, item, new ArrayList()))
				Apply(entry, item);
			UpdateSize();
		}

		private void Rebuild(ToolStripItemCollection Entries, CommandBarItemCollection Items, bool TopLevel)
		{
			// Clearing and refilling inside one suspended layout keeps the strip from laying out
			// once per entry.
			_strip.SuspendLayout();
			Entries.Clear();
			foreach (CommandBarItem item in Items)
				Entries.Add(CreateEntry(item, TopLevel));
			_strip.ResumeLayout(true);
		}

		private ToolStripItem CreateEntry(CommandBarItem Item, bool TopLevel)
		{
			ToolStripItem entry;
			if (Item.Style == CommandBarItemStyle.Separator)
				entry = new ToolStripSeparator();
			else if (_style == CommandBarStyle.Menu || !TopLevel)
				entry = new ToolStripMenuItem();
			else if (Item.Items.Count > 0)
				entry = new ToolStripDropDownButton();
			else
				entry = new ToolStripButton();
			// Entry_Click and FindEntries find the item through this tag.
			entry.Tag = Item;
			entry.Click += new EventHandler(Entry_Click);
			if (entry is ToolStripDropDownItem)
				foreach (CommandBarItem sub in Item.Items)
					((ToolStripDropDownItem)entry).DropDownItems.Add(CreateEntry(sub, false));
			Apply(entry, Item);
			return entry;
		}

		private void Apply(ToolStripItem Entry, CommandBarItem Item)
		{
			// Available is set rather than Visible, since Visible reads false while the strip
			// itself is hidden.
			Entry.Available = Item.Visible;
			Entry.Enabled = Item.Enabled;
			if (Entry is ToolStripSeparator)
				return;
			Entry.Image = Item.Image;
			if (Entry is ToolStripMenuItem)
			{
				Entry.Text = Item.Text;
				((ToolStripMenuItem)Entry).Checked = Item.Checked;
				if (Item.Shortcut != Keys.None)
					((ToolStripMenuItem)Entry).ShortcutKeyDisplayString = TypeDescriptor.GetConverter(typeof(Keys)).ConvertToString(Item.Shortcut);
			}
			else
			{
				// Toolbar buttons show their image; the text becomes the tooltip.
				Entry.Text = Item.PlainText;
				Entry.ToolTipText = Item.PlainText;
				Entry.DisplayStyle = Item.Image != null ? ToolStripItemDisplayStyle.Image : ToolStripItemDisplayStyle.Text;
				if (Entry is ToolStripButton)
					((ToolStripButton)Entry).Checked = Item.Checked;
				// Images keep their own size, the toolbar's 16 or 24 pixels.
				Entry.ImageScaling = ToolStripItemImageScaling.None;
			}
		}

		private void Entry_Click(object sender, EventArgs e)
		{
			((CommandBarItem)((ToolStripItem)sender).Tag).PerformClick();
		}

		private static ArrayList FindEntries(ToolStripItemCollection Entries, CommandBarItem Item, ArrayList Found)
		{
			foreach (ToolStripItem entry in Entries)
			{
				if (entry.Tag == Item)
					Found.Add(entry);
				if (entry is ToolStripDropDownItem)
					FindEntries(((ToolStripDropDownItem)entry).DropDownItems, Item, Found);
			}
			return Found;
		}

		private void Rewatch()
		{
			ArrayList all = new ArrayList();
			Collect(_items, all);
			Watch(all);
		}

		internal static void Collect(CommandBarItemCollection Items, ArrayList All)
		{
			// The Contains check lists an item reachable twice only once, and stops endless
			// recursion when an item contains itself.
			foreach (CommandBarItem item in Items)
				if (!All.Contains(item))
				{
					All.Add(item);
					Collect(item.Items, All);
				}
		}

		/// <summary>Listens to exactly the given items.</summary>
		private void Watch(ArrayList Items)
		{
			foreach (CommandBarItem item in _watched)
			{
				// A new delegate removes the old one, because delegates compare equal by target
				// and method.
				item.Changed -= new EventHandler(Item_Changed);
				item.ItemsChanged -= new EventHandler(Item_ItemsChanged);
			}
			_watched = Items;
			foreach (CommandBarItem item in _watched)
			{
				item.Changed += new EventHandler(Item_Changed);
				item.ItemsChanged += new EventHandler(Item_ItemsChanged);
			}
		}

		#endregion

		#region ShortcutFilter
		/// <summary>
		/// Sees every key press of the program before the focused control does and hands it to the
		/// visible bars of the window the key was pressed in.
		/// </summary>
		private class ShortcutFilter :
			IMessageFilter
		{
			private const int WM_KEYDOWN = 0x100;
			private const int WM_SYSKEYDOWN = 0x104;

			private static ShortcutFilter _filter;
			private static ArrayList _bars = new ArrayList();

			public static void Register(CommandBar Bar)
			{
				if (!_bars.Contains(Bar))
					_bars.Add(Bar);
				// One filter serves every bar and stays installed; Unregister only drops the bar
				// from the list.
				if (_filter == null)
				{
					_filter = new ShortcutFilter();
					Application.AddMessageFilter(_filter);
				}
			}

			public static void Unregister(CommandBar Bar)
			{
				_bars.Remove(Bar);
			}

			public bool PreFilterMessage(ref Message m)
			{
				if (m.Msg != WM_KEYDOWN && m.Msg != WM_SYSKEYDOWN)
					return false;
				Control target = Control.FromChildHandle(m.HWnd);
				if (target == null)
					return false;
				Control top = target.TopLevelControl;
				// WParam carries the virtual key and the modifiers come from the current key
				// state; Ctrl+S gives Keys.S | Keys.Control.
				Keys keyData = ((Keys)(int)(long)m.WParam & Keys.KeyCode) | Control.ModifierKeys;
				// A copy is walked because a shortcut's click may create or close bars, which
				// changes the list.
				foreach (CommandBar bar in (ArrayList)_bars.Clone())
					if (bar.Visible && bar.Enabled && bar.TopLevelControl == top && bar.ProcessShortcut(keyData))
						return true;
				return false;
			}
		}
		#endregion
	}
	#endregion
}
