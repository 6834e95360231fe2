/*
 * Drives RennoTra.Controls widgets inside real, shown forms. It covers one CommandBarItem shared
 * by a menu bar, a toolbar and a context menu, and a VirtualListView bound to a vocabulary's
 * cards. A mouse drag is made with the external xdotool program, so that test needs a desktop
 * session. It also checks that a StatisticsLog stays scrolled to its end and that RTFBuilder
 * writes the expected RTF. The list tests load example.xml through TestData.Copy and dispose the
 * vocabulary at the end.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Drawing;
using System.Windows.Forms;
using RennoTra.Controls;
using RennoTra.Controls.Text;
using RennoTra.VocabularyData;
using Xunit;

namespace RennoTra.Tests
{
	public class ControlsTests
	{
		/// <summary>
		/// This returns the entry a CommandBar made for its item at index, found in the ToolStrip
		/// that is the bar's first control.
		/// </summary>
		static ToolStripItem Entry(CommandBar bar, int index)
		{
			return ((ToolStrip)bar.Controls[0]).Items[index];
		}

		[Fact]
		public void SharedItemFollowsChangesInEveryBarAndMenuAndClicksOnce()
		{
			int clicks = 0;
			object from = null;
			// The handler counts its runs and records the sender, so the checks below can show
			// that each surface clicks once with the shared item as sender.
			CommandBarItem edit = new CommandBarItem(null, "&Edit Card", delegate(object s, EventArgs e) { clicks++; from = s; }, Keys.Control | Keys.Enter);
			CommandBarItem card = new CommandBarItem("&Card");
			CommandBar menuBar = new CommandBar(CommandBarStyle.Menu);
			menuBar.Items.Add(card);
			card.Items.Add(edit);
			CommandBar toolBar = new CommandBar(CommandBarStyle.ToolBar);
			toolBar.Items.Add(edit);
			CommandContextMenu menu = new CommandContextMenu();
			menu.Items.Add(edit);
			menu.Items = menu.Items;
			using (Form form = new Form())
			{
				toolBar.Dock = DockStyle.None;
				form.Controls.Add(toolBar);
				// An undocked toolbar with one button must size itself to its content, wider than
				// 0 and narrower than 100 pixels.
				Assert.True(toolBar.Width > 0 && toolBar.Width < 100);
				form.Controls.Add(menuBar);
				form.Show();

				edit.Enabled = false;
				edit.Text = "&Change Card";
				ToolStripMenuItem inMenu = (ToolStripMenuItem)((ToolStripMenuItem)Entry(menuBar, 0)).DropDownItems[0];
				Assert.False(inMenu.Enabled);
				Assert.Equal("&Change Card", inMenu.Text);
				Assert.False(Entry(toolBar, 0).Enabled);
				// The toolbar shows the text as a tooltip with the & marker removed, so "&Change
				// Card" becomes "Change Card"; menu entries keep the marker.
				Assert.Equal("Change Card", Entry(toolBar, 0).ToolTipText);
				Assert.False(menu.DependentMenuBarItem(edit).Enabled);
				Assert.Equal("&Change Card", menu.DependentMenuBarItem(edit).Text);

				edit.Enabled = true;
				// Enabled is restored first, because PerformClick on a disabled item raises no
				// Click.
				menu.DependentMenuBarItem(edit).PerformClick();
				Assert.Equal(1, clicks);
				Assert.Same(edit, from);
				Entry(toolBar, 0).PerformClick();
				inMenu.PerformClick();
				// One click each from the context menu, the toolbar and the menu bar gives 3;
				// Checked stays false.
				Assert.Equal(3, clicks);
				Assert.False(edit.Checked);
			}
		}

		[Fact]
		public void ListBoundToCardsShowsRowsAndKeepsPositionAndSelectionTogether()
		{
			Vocabulary voc = Vocabulary.LoadXml(TestData.Copy("example.xml"));
			Cards cards = voc.Languages["German"].Cards;
			using (Form form = new Form())
			{
				VirtualListView list = new VirtualListView();
				list.Dock = DockStyle.Fill;
				list.CreateColumn("Word", 150, HorizontalAlignment.Left);
				list.CreateColumn("Points", 60, HorizontalAlignment.Right);
				list.Columns[0].MappingName = "Word";
				// Column 1 is filled here as "p" plus the row index, so row 2 shows "p2"; column 0
				// comes from Word through MappingName.
				list.ItemParse += delegate(object s, ItemParseEventArgs e) { if (e.ColIndex == 1) e.Text = "p" + e.RowIndex; };
				form.Controls.Add(list);
				form.Show();
				list.DataSource = cards;

				// The German cards of example.xml number 4.
				Assert.Equal(4, list.VirtualListSize);
				Assert.Equal(cards[2].Word, list.Items[2].Text);
				Assert.Equal("p2", list.Items[2].SubItems[1].Text);

				list.ListManager.Position = 2;
				Assert.Equal(cards[2].Word, ((Card)list.SelectedItems[0]).Word);
				Assert.Single(list.SelectedItems);
				// After Selected(-1) and then Selected(1), the position and the single selected
				// row must both be row 1.
				list.Selected(-1);
				list.Selected(1);
				Assert.Equal(1, list.ListManager.Position);
				Assert.Equal(cards[1].Word, ((Card)list.SelectedItems[0]).Word);

				// After the data changes, ResetUI is called; the size then grows from 4 to 5, and
				// the selected index must still equal the position.
				int added = cards.Add(new Card(true, "Zug"));
				list.ResetUI();
				Assert.Equal(5, list.VirtualListSize);
				Assert.Equal("Zug", list.Items[added].Text);
				Assert.Equal(list.ListManager.Position, list.SelectedIndices[0]);
			}
			voc.Dispose();
		}

		[Fact]
		public void DragOfTheLastRowThatShortensTheListRaisesItemDragOnceAndNoError()
		{
			Vocabulary voc = Vocabulary.LoadXml(TestData.Copy("example.xml"));
			Cards cards = voc.Languages["German"].Cards;
			Exception error = null;
			// Exceptions raised in UI handlers arrive here instead of failing the test directly,
			// so they are captured and checked below.
			ThreadExceptionEventHandler onError = delegate(object s, ThreadExceptionEventArgs e) { error = e.Exception; };
			Application.ThreadException += onError;
			using (Form form = new Form())
			{
				VirtualListView list = new VirtualListView();
				list.Dock = DockStyle.Fill;
				list.CreateColumn("Word", 150, HorizontalAlignment.Left);
				list.Columns[0].MappingName = "Word";
				int drags = 0;
				// As the portion dialog's drop does: the dragged card leaves the list.
				list.ItemDrag += delegate(object s, ItemDragEventArgs e) { drags++; cards.RemoveAt(cards.Count - 1); list.ResetUI(); };
				form.Controls.Add(list);
				form.Show();
				list.DataSource = cards;
				Pump(500);

				// The point is 20 pixels in and 3 below the top of the last row, which is the row
				// the handler removes.
				Point row = list.PointToScreen(new Point(20, list.GetItemRect(cards.Count - 1).Top + 3));
				// The left button is pressed on the row, moved 10 and then 30 pixels right, and
				// released; the sleeps let the loop handle each step.
				Process xdotool = Process.Start("xdotool", string.Format(
					"mousemove {0} {1} sleep 0.2 mousedown 1 sleep 0.2 mousemove {2} {1} sleep 0.2 mousemove {3} {1} sleep 0.2 mouseup 1",
					row.X, row.Y, row.X + 10, row.X + 30));
				// This thread receives the input, so its message loop must keep running while
				// xdotool works.
				while (!xdotool.HasExited)
					Pump(50);
				Pump(300);

				Assert.Null(error);
				Assert.Equal(1, drags);
				Assert.Equal(cards.Count, list.VirtualListSize);
			}
			Application.ThreadException -= onError;
			voc.Dispose();
		}

		/// <summary>
		/// Runs the message loop for about the given time, in 10 ms sleeps.
		/// </summary>
		static void Pump(int Milliseconds)
		{
			DateTime end = DateTime.Now.AddMilliseconds(Milliseconds);
			while (DateTime.Now < end)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
		}

		[Fact]
		public void LogWithLineBreaksStaysScrolledToItsEnd()
		{
			using (Form form = new Form())
			{
				StatisticsLog log = new StatisticsLog();
				log.Dock = DockStyle.Fill;
				form.Controls.Add(log);
				form.Show();
				// 40 lines ending in a line break, plus "End", are more lines than the box can
				// show at once, so it must scroll.
				for (int i = 0; i < 40; i++)
					log.AddTextLog("Line " + i + "\n");
				log.AddTextLog("End");
				Application.DoEvents();
				RichTextBox box = Find<RichTextBox>(log);
				int lastVisible = box.GetLineFromCharIndex(box.GetCharIndexFromPosition(new Point(1, box.ClientSize.Height - 2)));
				Assert.Equal(box.GetLineFromCharIndex(box.TextLength), lastVisible);
			}
		}

		/// <summary>
		/// Searches depth first and returns the first descendant of type T, or null.
		/// </summary>
		static T Find<T>(Control parent) where T : Control
		{
			foreach (Control c in parent.Controls)
			{
				if (c is T)
					return (T)c;
				T inner = Find<T>(c);
				if (inner != null)
					return inner;
			}
			return null;
		}

		[Fact]
		public void RtfOfTwoLinesKeepsBothWordsAndDoublesThePointSize()
		{
			RTFBuilder rtf = new RTFBuilder();
			rtf.Append("Green\nNext");
			rtf.Font = new Font("Arial", 8.25f);
			rtf.Append(" small");
			string text = rtf.GetRTF();
			// The default 12 points and 8.25 points, in half points.
			Assert.Contains(@"\fs24\", text);
			Assert.Contains(@"\fs16\", text);
			using (RichTextBox box = new RichTextBox())
			{
				box.Rtf = text;
				// A trailing line break that the box adds is trimmed before comparing.
				Assert.Equal("Green\nNext small", box.Text.TrimEnd('\n'));
			}
		}

		[Fact]
		public void RtfStylesFollowEachFont()
		{
			RTFBuilder rtf = new RTFBuilder();
			rtf.Font = new Font("Arial", 10, FontStyle.Bold);
			rtf.Append("bold");
			rtf.Font = new Font("Arial", 10);
			rtf.Append("plain");
			rtf.Font = new Font("Arial", 10, FontStyle.Bold | FontStyle.Italic | FontStyle.Strikeout);
			rtf.Append("all");
			Assert.Equal(FontStyle.Bold | FontStyle.Italic | FontStyle.Strikeout, rtf.Font.Style);
			string text = rtf.GetRTF();
			// Each styled run turns its styles off again (\b0, \i0, \strike0) before its group
			// closes; the plain run carries only \cf0.
			Assert.Contains(@"\b bold\b0 }", text);
			Assert.Contains(@"\cf0 plain}", text);
			Assert.Contains(@"\b \i \strike all\b0 \i0 \strike0 }", text);
		}
	}
}
