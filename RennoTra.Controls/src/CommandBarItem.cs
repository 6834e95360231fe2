using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace RennoTra.Controls
{
	#region CommandBarItemStyle
	public enum CommandBarItemStyle
	{
		Push,
		Toggle,
		Separator
	}
	#endregion

	#region CommandBarItem
	/// <summary>
	/// One command: a model object, not a control. The same item may sit in several bars and menus
	/// at once; each of them shows it and follows later changes of its state.
	/// </summary>
	public class CommandBarItem
	{
		#region Fields (9)

		private string _text = string.Empty;
		private Image _image;
		private Keys _shortcut = Keys.None;
		private CommandBarItemStyle _style = CommandBarItemStyle.Push;
		private bool _enabled = true;
		private bool _checked;
		private bool _visible = true;
		private CommandBarItemCollection _items;

		#endregion
		#region Constructors (5)

		public CommandBarItem(string Text)
		{
			_text = Text;
			_items = new CommandBarItemCollection();
			_items.Changed += new EventHandler(Items_Changed);
		}

		public CommandBarItem(CommandBarItemStyle Style) : this(string.Empty)
		{
			_style = Style;
		}

		public CommandBarItem(string Text, EventHandler Click) : this(Text)
		{
			if (Click != null)
				this.Click += Click;
		}

		public CommandBarItem(Image Image, string Text, EventHandler Click) : this(Text, Click)
		{
			_image = Image;
		}

		public CommandBarItem(Image Image, string Text, EventHandler Click, Keys Shortcut) : this(Image, Text, Click)
		{
			_shortcut = Shortcut;
		}

		#endregion
		#region Events (3)

		/// <summary>Raised with the item as sender; it never changes Checked by itself.</summary>
		public event EventHandler Click;

		/// <summary>Text, image, shortcut, style, Enabled, Checked or Visible changed.</summary>
		internal event EventHandler Changed;

		/// <summary>A sub-item was added or removed.</summary>
		internal event EventHandler ItemsChanged;

		#endregion
		#region Properties (8)

		public string Text
		{
			get { return _text; }
			set { _text = value; OnChanged(); }
		}

		public Image Image
		{
			get { return _image; }
			set { _image = value; OnChanged(); }
		}

		public Keys Shortcut
		{
			get { return _shortcut; }
			set { _shortcut = value; OnChanged(); }
		}

		public CommandBarItemStyle Style
		{
			get { return _style; }
			set { _style = value; OnChanged(); }
		}

		public bool Enabled
		{
			get { return _enabled; }
			set { _enabled = value; OnChanged(); }
		}

		public bool Checked
		{
			get { return _checked; }
			set { _checked = value; OnChanged(); }
		}

		public bool Visible
		{
			get { return _visible; }
			set { _visible = value; OnChanged(); }
		}

		public CommandBarItemCollection Items
		{
			get { return _items; }
		}

		#endregion
		#region Methods (5)

		internal void PerformClick()
		{
			if (Click != null)
				Click(this, EventArgs.Empty);
		}

		/// <summary>
		/// Finds the enabled, visible item of this tree with the given shortcut and clicks it.
		/// </summary>
		internal static bool ProcessShortcut(CommandBarItemCollection Items, Keys KeyData)
		{
			foreach (CommandBarItem item in Items)
			{
				if (!item.Enabled || !item.Visible || item.Style == CommandBarItemStyle.Separator)
					continue;
				if (item.Shortcut == KeyData && KeyData != Keys.None)
				{
					item.PerformClick();
					return true;
				}
				if (ProcessShortcut(item.Items, KeyData))
					return true;
			}
			return false;
		}

		/// <summary>The text without mnemonic ampersands and trailing dots, for tooltips.</summary>
		internal string PlainText
		{
			get
			{
				string s = _text == null ? string.Empty : _text.Replace("&&", "\u0001").Replace("&", "").Replace("\u0001", "&");
				return s.EndsWith("...") ? s.Substring(0, s.Length - 3) : s;
			}
		}

		private void OnChanged()
		{
			if (Changed != null)
				Changed(this, EventArgs.Empty);
		}

		private void Items_Changed(object sender, EventArgs e)
		{
			if (ItemsChanged != null)
				ItemsChanged(this, EventArgs.Empty);
		}

		#endregion
	}
	#endregion

	#region CommandBarItemCollection
	/// <summary>
	/// Ordered list of command items; the bar, menu or item owning it rebuilds its entries when the
	/// list changes.
	/// </summary>
	public class CommandBarItemCollection :
		CollectionBase
	{
		internal event EventHandler Changed;

		public CommandBarItem this[int Index]
		{
			get { return (CommandBarItem)base.List[Index]; }
			set { base.List[Index] = value; }
		}

		public int Add(CommandBarItem Item)
		{
			return base.List.Add(Item);
		}

		public void Insert(int Index, CommandBarItem Item)
		{
			base.List.Insert(Index, Item);
		}

		public void Remove(CommandBarItem Item)
		{
			base.List.Remove(Item);
		}

		public bool Contains(CommandBarItem Item)
		{
			return base.List.Contains(Item);
		}

		public int IndexOf(CommandBarItem Item)
		{
			return base.List.IndexOf(Item);
		}

		protected override void OnInsertComplete(int index, object value) { OnChanged(); }
		protected override void OnRemoveComplete(int index, object value) { OnChanged(); }
		protected override void OnSetComplete(int index, object oldValue, object newValue) { OnChanged(); }
		protected override void OnClearComplete() { OnChanged(); }

		private void OnChanged()
		{
			if (Changed != null)
				Changed(this, EventArgs.Empty);
		}
	}
	#endregion
}
