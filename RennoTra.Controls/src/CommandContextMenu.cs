using System;
using System.Collections;
using System.Windows.Forms;

namespace RennoTra.Controls
{
	#region CommandContextMenu
	/// <summary>
	/// A context menu built from CommandBarItems. Its entries follow the items' changes, a click
	/// raises the item's Click, and the items' shortcuts work while the control owning the menu
	/// has the focus.
	/// </summary>
	public class CommandContextMenu :
		ContextMenu
	{
		#region Fields (2)

		private CommandBarItemCollection _items;
		private ArrayList _watched = new ArrayList();

		#endregion
		#region Constructors (1)

		public CommandContextMenu()
		{
			this.Items = new CommandBarItemCollection();
		}

		#endregion
		#region Properties (1)

		/// <summary>Setting it, even to the same collection, rebuilds the menu entries.</summary>
		public CommandBarItemCollection Items
		{
			get { return _items; }
			set
			{
				if (_items != null)
					_items.Changed -= new EventHandler(Items_Changed);
				_items = value == null ? new CommandBarItemCollection() : value;
				_items.Changed += new EventHandler(Items_Changed);
				Items_Changed(this, EventArgs.Empty);
			}
		}

		#endregion
		#region Methods

		/// <summary>The menu entry made for the item; a detached entry for an item not in the menu.</summary>
		public MenuItem DependentMenuBarItem(CommandBarItem Item)
		{
			ArrayList found = FindEntries(this.MenuItems, Item, new ArrayList());
			return found.Count > 0 ? (MenuItem)found[0] : new MenuItem();
		}

		/// <summary>
		/// MenuItem.Shortcut cannot hold every key (Enter among them), so the menu matches the items'
		/// shortcuts itself.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if (CommandBarItem.ProcessShortcut(_items, keyData))
				return true;
			return base.ProcessCmdKey(ref msg, keyData);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				Watch(new ArrayList());
			base.Dispose(disposing);
		}

		private void Items_Changed(object sender, EventArgs e)
		{
			Rebuild(this.MenuItems, _items);
			ArrayList all = new ArrayList();
			CommandBar.Collect(_items, all);
			Watch(all);
		}

		private void Item_Changed(object sender, EventArgs e)
		{
			foreach (CommandMenuItem entry in FindEntries(this.MenuItems, (CommandBarItem)sender, new ArrayList()))
				entry.Apply();
		}

		private void Item_ItemsChanged(object sender, EventArgs e)
		{
			Items_Changed(this, EventArgs.Empty);
		}

		private static void Rebuild(Menu.MenuItemCollection Entries, CommandBarItemCollection Items)
		{
			Entries.Clear();
			foreach (CommandBarItem item in Items)
			{
				CommandMenuItem entry = new CommandMenuItem(item);
				Entries.Add(entry);
				Rebuild(entry.MenuItems, item.Items);
			}
		}

		private static ArrayList FindEntries(Menu.MenuItemCollection Entries, CommandBarItem Item, ArrayList Found)
		{
			foreach (MenuItem entry in Entries)
			{
				if (entry is CommandMenuItem && ((CommandMenuItem)entry).Item == Item)
					Found.Add(entry);
				FindEntries(entry.MenuItems, Item, Found);
			}
			return Found;
		}

		private void Watch(ArrayList Items)
		{
			foreach (CommandBarItem item in _watched)
			{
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

		#region CommandMenuItem
		/// <summary>The menu entry of one item.</summary>
		private class CommandMenuItem :
			MenuItem
		{
			public readonly CommandBarItem Item;

			public CommandMenuItem(CommandBarItem Item)
			{
				this.Item = Item;
				Apply();
			}

			public void Apply()
			{
				this.Text = Item.Style == CommandBarItemStyle.Separator ? "-" : Item.Text;
				this.Enabled = Item.Enabled;
				this.Checked = Item.Checked;
				this.Visible = Item.Visible;
			}

			protected override void OnClick(EventArgs e)
			{
				Item.PerformClick();
			}
		}
		#endregion
	}
	#endregion
}
