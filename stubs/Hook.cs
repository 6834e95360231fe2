// STAND-IN for the Windows global input hook (user32 SetWindowsHookEx with WH_KEYBOARD_LL / WH_MOUSE_LL),
// which does not exist under Mono. It sees the input of this program's own windows only: while a
// low-level hook type is installed it watches the message loop through an IMessageFilter and raises
// KeyDown/KeyUp (modifiers as ControlKey, ShiftKey, Menu) and MouseDown/MouseUp (Left, Right, Middle).
// Input is never swallowed.
using System;
using System.Collections;
using System.Windows.Forms;

namespace RennoTra.Controls
{
	public enum HookType
	{
		WH_KEYBOARD_LL,
		WH_MOUSE_LL
	}

	public class Hook : Control, IMessageFilter
	{
		private ArrayList installed = new ArrayList();
		private bool filtering;

		public Hook()
		{
			SetStyle(ControlStyles.Selectable, false);
			TabStop = false;
		}

		public void Install(HookType type)
		{
			if(!installed.Contains(type)) installed.Add(type);
			Refilter();
		}

		public void Uninstall(HookType type)
		{
			installed.Remove(type);
			Refilter();
		}

		private void Refilter()
		{
			bool want = installed.Contains(HookType.WH_KEYBOARD_LL) || installed.Contains(HookType.WH_MOUSE_LL);
			if(want && !filtering) Application.AddMessageFilter(this);
			if(!want && filtering) Application.RemoveMessageFilter(this);
			filtering = want;
		}

		public bool PreFilterMessage(ref Message m)
		{
			switch(m.Msg)
			{
				case 0x100: case 0x104:	// WM_KEYDOWN, WM_SYSKEYDOWN
					OnKeyDown(new KeyEventArgs((Keys)(m.WParam.ToInt64() & 0xFFFF)));
					break;
				case 0x101: case 0x105:	// WM_KEYUP, WM_SYSKEYUP
					OnKeyUp(new KeyEventArgs((Keys)(m.WParam.ToInt64() & 0xFFFF)));
					break;
				case 0x201: case 0x203: OnMouseDown(Args(MouseButtons.Left)); break;	// (DBL)CLK counts as a press
				case 0x202: OnMouseUp(Args(MouseButtons.Left)); break;
				case 0x204: case 0x206: OnMouseDown(Args(MouseButtons.Right)); break;
				case 0x205: OnMouseUp(Args(MouseButtons.Right)); break;
				case 0x207: case 0x209: OnMouseDown(Args(MouseButtons.Middle)); break;
				case 0x208: OnMouseUp(Args(MouseButtons.Middle)); break;
			}
			return false;
		}

		private static MouseEventArgs Args(MouseButtons button)
		{
			return new MouseEventArgs(button, 1, Control.MousePosition.X, Control.MousePosition.Y, 0);
		}

		protected override void Dispose(bool disposing)
		{
			installed.Clear();
			Refilter();
			base.Dispose(disposing);
		}
	}
}
