// Stand-in for the user32 calls of RennoTra.Controls (GetScrollInfo, SetScrollInfo, SendMessage with
// WM_VSCROLL), which this platform does not have. It works on the control behind the window handle:
// for a text box the scroll range is its lines, the position its first visible line, and moving the
// position or SB_BOTTOM scrolls the text. Other controls and messages are left untouched.
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace RennoTra.Controls
{
	public class Win32
	{
		[StructLayout(LayoutKind.Sequential)]
		public struct SCROLLINFO
		{
			public int cbSize;
			public int fMask;
			public int nMin;
			public int nMax;
			public int nPage;
			public int nPos;
			public int nTrackPos;
		}

		public class constants
		{
			public const int SIF_RANGE = 0x1;
			public const int SIF_PAGE = 0x2;
			public const int SIF_POS = 0x4;
			public const int SIF_TRACKPOS = 0x10;
			public const int SIF_ALL = SIF_RANGE | SIF_PAGE | SIF_POS | SIF_TRACKPOS;
			public const int SB_VERT = 1;
			public const int SB_BOTTOM = 7;
			public const int WM_VSCROLL = 0x115;
		}

		public static bool GetScrollInfo(IntPtr hWnd, int nBar, ref SCROLLINFO lpsi)
		{
			TextBoxBase box = Control.FromHandle(hWnd) as TextBoxBase;
			if (box == null || nBar != constants.SB_VERT)
				return false;
			int lineHeight = Math.Max(1, box.Font.Height);
			lpsi.nMin = 0;
			lpsi.nMax = box.GetLineFromCharIndex(box.TextLength);
			lpsi.nPage = Math.Max(1, box.ClientSize.Height / lineHeight);
			lpsi.nPos = box.GetLineFromCharIndex(box.GetCharIndexFromPosition(new System.Drawing.Point(1, 1)));
			lpsi.nTrackPos = lpsi.nPos;
			return true;
		}

		/// <summary>With SIF_POS, scrolls the text so that line nPos (clamped) comes first.</summary>
		public static int SetScrollInfo(IntPtr hWnd, int nBar, ref SCROLLINFO lpsi, bool bRedraw)
		{
			TextBoxBase box = Control.FromHandle(hWnd) as TextBoxBase;
			if (box == null || nBar != constants.SB_VERT)
				return 0;
			if ((lpsi.fMask & constants.SIF_POS) != 0)
				ScrollToLine(box, lpsi.nPos);
			SCROLLINFO now = new SCROLLINFO();
			GetScrollInfo(hWnd, nBar, ref now);
			return now.nPos;
		}

		/// <summary>Handles WM_VSCROLL with SB_BOTTOM: scrolls the text to its last line.</summary>
		public static int SendMessage(IntPtr hWnd, int Msg, int wParam, IntPtr lParam)
		{
			TextBoxBase box = Control.FromHandle(hWnd) as TextBoxBase;
			if (box != null && Msg == constants.WM_VSCROLL && wParam == constants.SB_BOTTOM)
				ScrollToLine(box, box.GetLineFromCharIndex(box.TextLength));
			return 0;
		}

		/// <summary>Brings the line into view through the caret, then puts the selection back.</summary>
		private static void ScrollToLine(TextBoxBase Box, int Line)
		{
			int start = Box.SelectionStart;
			int length = Box.SelectionLength;
			int last = Box.GetLineFromCharIndex(Box.TextLength);
			int index = Box.GetFirstCharIndexFromLine(Math.Max(0, Math.Min(Line, last)));
			Box.Select(index < 0 ? Box.TextLength : index, 0);
			Box.ScrollToCaret();
			Box.Select(start, length);
		}
	}
}
