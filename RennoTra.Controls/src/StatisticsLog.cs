/*
 * A Windows Forms user control that shows eight counters in labels above a read-only rich text
 * log. Each counter setter stores its value and writes it straight into its bordered label.
 * Remaining variants and total answers are recomputed from the other counters, so they have no
 * setters. The AddTextLog overloads set the selection font and color, insert the text at the
 * caret, and scroll the log to the bottom when the text contains a newline. TextLogReset restores
 * the default formatting.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Windows.Forms;

namespace RennoTra.Controls
{
	public class StatisticsLog : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// The counters should be changed only through their properties, so that each label stays
		/// in step with its field.
		/// </summary>
		private int m_PlannedVariants;
		private int m_ProcessedVariants;
		/// <summary>
		/// Derived as planned minus processed, for example 10 - 3 = 7. It is not clamped, so it
		/// goes negative if processed exceeds planned.
		/// </summary>
		private int m_RemainingVariants;
		private int m_CurrentVariant;
		private int m_MemorizedVariants;

		/// <summary>
		/// Derived as right plus wrong, for example 5 + 2 = 7.
		/// </summary>
		private int m_TotalAnswers;
		private int m_RightAnswers;
		private int m_WrongAnswers;

		private System.Windows.Forms.GroupBox gbStatistics;
		private System.Windows.Forms.Panel pnlLog;
		private System.Windows.Forms.RichTextBox rtxtLog;
		private System.Windows.Forms.Panel pnlTotals;
		private System.Windows.Forms.GroupBox gbStatVariants;
		private System.Windows.Forms.GroupBox gbStatAnswers;
		private System.Windows.Forms.Label lblFMemorized;
		private System.Windows.Forms.Label lblMemorized;
		private System.Windows.Forms.Label lblFCurrent;
		private System.Windows.Forms.Label lblFRemaining;
		private System.Windows.Forms.Label lblFProcessed;
		private System.Windows.Forms.Label lblFPlanned;
		private System.Windows.Forms.Label lblCurrent;
		private System.Windows.Forms.Label lblRemaining;
		private System.Windows.Forms.Label lblPlanned;
		private System.Windows.Forms.Label lblProcessed;
		private System.Windows.Forms.Label lblFWrong;
		private System.Windows.Forms.Label lblWrong;
		private System.Windows.Forms.Label lblFRight;
		private System.Windows.Forms.Label lblRight;
		private System.Windows.Forms.Label lblFTotal;
		private System.Windows.Forms.Label lblTotal;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public StatisticsLog()
		{
			InitializeComponent();

			// The value labels keep their designer captions until a setter runs, for example
			// through ClearStatistics.
			m_PlannedVariants = 0;
			m_ProcessedVariants = 0;
			m_RemainingVariants = 0;
			m_CurrentVariant = 0;
			m_MemorizedVariants = 0;
			m_TotalAnswers = 0;
			m_RightAnswers = 0;
			m_WrongAnswers = 0;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if ( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.gbStatistics = new System.Windows.Forms.GroupBox();
			this.pnlLog = new System.Windows.Forms.Panel();
			this.rtxtLog = new System.Windows.Forms.RichTextBox();
			this.pnlTotals = new System.Windows.Forms.Panel();
			this.gbStatVariants = new System.Windows.Forms.GroupBox();
			this.lblFMemorized = new System.Windows.Forms.Label();
			this.lblMemorized = new System.Windows.Forms.Label();
			this.lblFCurrent = new System.Windows.Forms.Label();
			this.lblFRemaining = new System.Windows.Forms.Label();
			this.lblFProcessed = new System.Windows.Forms.Label();
			this.lblFPlanned = new System.Windows.Forms.Label();
			this.lblCurrent = new System.Windows.Forms.Label();
			this.lblRemaining = new System.Windows.Forms.Label();
			this.lblPlanned = new System.Windows.Forms.Label();
			this.lblProcessed = new System.Windows.Forms.Label();
			this.gbStatAnswers = new System.Windows.Forms.GroupBox();
			this.lblFWrong = new System.Windows.Forms.Label();
			this.lblWrong = new System.Windows.Forms.Label();
			this.lblFRight = new System.Windows.Forms.Label();
			this.lblRight = new System.Windows.Forms.Label();
			this.lblFTotal = new System.Windows.Forms.Label();
			this.lblTotal = new System.Windows.Forms.Label();
			this.gbStatistics.SuspendLayout();
			this.pnlLog.SuspendLayout();
			this.pnlTotals.SuspendLayout();
			this.gbStatVariants.SuspendLayout();
			this.gbStatAnswers.SuspendLayout();
			this.SuspendLayout();
			// 
			// gbStatistics
			// 
			this.gbStatistics.Controls.Add(this.pnlLog);
			this.gbStatistics.Controls.Add(this.pnlTotals);
			this.gbStatistics.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gbStatistics.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gbStatistics.Location = new System.Drawing.Point(0, 0);
			this.gbStatistics.Name = "gbStatistics";
			this.gbStatistics.Size = new System.Drawing.Size(624, 144);
			this.gbStatistics.TabIndex = 0;
			this.gbStatistics.TabStop = false;
			this.gbStatistics.Text = "Statistics";
			// 
			// pnlLog
			// 
			this.pnlLog.Controls.Add(this.rtxtLog);
			this.pnlLog.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlLog.DockPadding.All = 4;
			this.pnlLog.Location = new System.Drawing.Point(3, 72);
			this.pnlLog.Name = "pnlLog";
			this.pnlLog.Size = new System.Drawing.Size(618, 69);
			this.pnlLog.TabIndex = 2;
			// 
			// rtxtLog
			// 
			this.rtxtLog.Dock = System.Windows.Forms.DockStyle.Fill;
			this.rtxtLog.Location = new System.Drawing.Point(4, 4);
			this.rtxtLog.Name = "rtxtLog";
			this.rtxtLog.ReadOnly = true;
			this.rtxtLog.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
			this.rtxtLog.ShowSelectionMargin = true;
			this.rtxtLog.Size = new System.Drawing.Size(610, 61);
			this.rtxtLog.TabIndex = 2;
			this.rtxtLog.TabStop = false;
			this.rtxtLog.Text = "";
			// 
			// pnlTotals
			// 
			this.pnlTotals.Controls.Add(this.gbStatVariants);
			this.pnlTotals.Controls.Add(this.gbStatAnswers);
			this.pnlTotals.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlTotals.DockPadding.All = 4;
			this.pnlTotals.Location = new System.Drawing.Point(3, 16);
			this.pnlTotals.Name = "pnlTotals";
			this.pnlTotals.Size = new System.Drawing.Size(618, 56);
			this.pnlTotals.TabIndex = 3;
			// 
			// gbStatVariants
			// 
			this.gbStatVariants.Controls.Add(this.lblFMemorized);
			this.gbStatVariants.Controls.Add(this.lblMemorized);
			this.gbStatVariants.Controls.Add(this.lblFCurrent);
			this.gbStatVariants.Controls.Add(this.lblFRemaining);
			this.gbStatVariants.Controls.Add(this.lblFProcessed);
			this.gbStatVariants.Controls.Add(this.lblFPlanned);
			this.gbStatVariants.Controls.Add(this.lblCurrent);
			this.gbStatVariants.Controls.Add(this.lblRemaining);
			this.gbStatVariants.Controls.Add(this.lblPlanned);
			this.gbStatVariants.Controls.Add(this.lblProcessed);
			this.gbStatVariants.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gbStatVariants.Location = new System.Drawing.Point(0, 0);
			this.gbStatVariants.Name = "gbStatVariants";
			this.gbStatVariants.Size = new System.Drawing.Size(376, 56);
			this.gbStatVariants.TabIndex = 0;
			this.gbStatVariants.TabStop = false;
			this.gbStatVariants.Text = "Variants";
			// 
			// lblFMemorized
			// 
			this.lblFMemorized.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblFMemorized.Location = new System.Drawing.Point(296, 32);
			this.lblFMemorized.Name = "lblFMemorized";
			this.lblFMemorized.Size = new System.Drawing.Size(72, 16);
			this.lblFMemorized.TabIndex = 9;
			this.lblFMemorized.Text = "Memorized";
			this.lblFMemorized.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// lblMemorized
			// 
			this.lblMemorized.Location = new System.Drawing.Point(296, 16);
			this.lblMemorized.Name = "lblMemorized";
			this.lblMemorized.Size = new System.Drawing.Size(72, 16);
			this.lblMemorized.TabIndex = 8;
			this.lblMemorized.Text = "Memorized";
			this.lblMemorized.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// lblFCurrent
			// 
			this.lblFCurrent.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblFCurrent.Location = new System.Drawing.Point(224, 32);
			this.lblFCurrent.Name = "lblFCurrent";
			this.lblFCurrent.Size = new System.Drawing.Size(72, 16);
			this.lblFCurrent.TabIndex = 7;
			this.lblFCurrent.Text = "Current";
			this.lblFCurrent.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// lblFRemaining
			// 
			this.lblFRemaining.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblFRemaining.Location = new System.Drawing.Point(152, 32);
			this.lblFRemaining.Name = "lblFRemaining";
			this.lblFRemaining.Size = new System.Drawing.Size(72, 16);
			this.lblFRemaining.TabIndex = 5;
			this.lblFRemaining.Text = "Remaining";
			this.lblFRemaining.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// lblFProcessed
			// 
			this.lblFProcessed.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblFProcessed.Location = new System.Drawing.Point(80, 32);
			this.lblFProcessed.Name = "lblFProcessed";
			this.lblFProcessed.Size = new System.Drawing.Size(72, 16);
			this.lblFProcessed.TabIndex = 3;
			this.lblFProcessed.Text = "Processed";
			this.lblFProcessed.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// lblFPlanned
			// 
			this.lblFPlanned.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblFPlanned.Location = new System.Drawing.Point(8, 32);
			this.lblFPlanned.Name = "lblFPlanned";
			this.lblFPlanned.Size = new System.Drawing.Size(72, 16);
			this.lblFPlanned.TabIndex = 1;
			this.lblFPlanned.Text = "Planned";
			this.lblFPlanned.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// lblCurrent
			// 
			this.lblCurrent.Location = new System.Drawing.Point(224, 16);
			this.lblCurrent.Name = "lblCurrent";
			this.lblCurrent.Size = new System.Drawing.Size(72, 16);
			this.lblCurrent.TabIndex = 6;
			this.lblCurrent.Text = "Current";
			this.lblCurrent.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// lblRemaining
			// 
			this.lblRemaining.Location = new System.Drawing.Point(152, 16);
			this.lblRemaining.Name = "lblRemaining";
			this.lblRemaining.Size = new System.Drawing.Size(72, 16);
			this.lblRemaining.TabIndex = 4;
			this.lblRemaining.Text = "Remaining";
			this.lblRemaining.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// lblPlanned
			// 
			this.lblPlanned.Location = new System.Drawing.Point(8, 16);
			this.lblPlanned.Name = "lblPlanned";
			this.lblPlanned.Size = new System.Drawing.Size(72, 16);
			this.lblPlanned.TabIndex = 0;
			this.lblPlanned.Text = "Planned";
			this.lblPlanned.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// lblProcessed
			// 
			this.lblProcessed.Location = new System.Drawing.Point(80, 16);
			this.lblProcessed.Name = "lblProcessed";
			this.lblProcessed.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.lblProcessed.Size = new System.Drawing.Size(72, 16);
			this.lblProcessed.TabIndex = 2;
			this.lblProcessed.Text = "Processed";
			this.lblProcessed.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// gbStatAnswers
			// 
			this.gbStatAnswers.Controls.Add(this.lblFWrong);
			this.gbStatAnswers.Controls.Add(this.lblWrong);
			this.gbStatAnswers.Controls.Add(this.lblFRight);
			this.gbStatAnswers.Controls.Add(this.lblRight);
			this.gbStatAnswers.Controls.Add(this.lblFTotal);
			this.gbStatAnswers.Controls.Add(this.lblTotal);
			this.gbStatAnswers.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gbStatAnswers.Location = new System.Drawing.Point(376, 0);
			this.gbStatAnswers.Name = "gbStatAnswers";
			this.gbStatAnswers.Size = new System.Drawing.Size(232, 56);
			this.gbStatAnswers.TabIndex = 1;
			this.gbStatAnswers.TabStop = false;
			this.gbStatAnswers.Text = "Answers";
			// 
			// lblFWrong
			// 
			this.lblFWrong.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblFWrong.Location = new System.Drawing.Point(152, 32);
			this.lblFWrong.Name = "lblFWrong";
			this.lblFWrong.Size = new System.Drawing.Size(72, 16);
			this.lblFWrong.TabIndex = 5;
			this.lblFWrong.Text = "Wrong";
			this.lblFWrong.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// lblWrong
			// 
			this.lblWrong.Location = new System.Drawing.Point(152, 16);
			this.lblWrong.Name = "lblWrong";
			this.lblWrong.Size = new System.Drawing.Size(72, 16);
			this.lblWrong.TabIndex = 4;
			this.lblWrong.Text = "Wrong";
			this.lblWrong.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// lblFRight
			// 
			this.lblFRight.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblFRight.Location = new System.Drawing.Point(80, 32);
			this.lblFRight.Name = "lblFRight";
			this.lblFRight.Size = new System.Drawing.Size(72, 16);
			this.lblFRight.TabIndex = 3;
			this.lblFRight.Text = "Right";
			this.lblFRight.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// lblRight
			// 
			this.lblRight.Location = new System.Drawing.Point(80, 16);
			this.lblRight.Name = "lblRight";
			this.lblRight.Size = new System.Drawing.Size(72, 16);
			this.lblRight.TabIndex = 2;
			this.lblRight.Text = "Right";
			this.lblRight.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// lblFTotal
			// 
			this.lblFTotal.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblFTotal.Location = new System.Drawing.Point(8, 32);
			this.lblFTotal.Name = "lblFTotal";
			this.lblFTotal.Size = new System.Drawing.Size(72, 16);
			this.lblFTotal.TabIndex = 1;
			this.lblFTotal.Text = "Planned";
			this.lblFTotal.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// lblTotal
			// 
			this.lblTotal.Location = new System.Drawing.Point(8, 16);
			this.lblTotal.Name = "lblTotal";
			this.lblTotal.Size = new System.Drawing.Size(72, 16);
			this.lblTotal.TabIndex = 0;
			this.lblTotal.Text = "Total";
			this.lblTotal.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// StatisticsLog
			// 
			this.Controls.Add(this.gbStatistics);
			this.Name = "StatisticsLog";
			this.Size = new System.Drawing.Size(624, 144);
			this.gbStatistics.ResumeLayout(false);
			this.pnlLog.ResumeLayout(false);
			this.pnlTotals.ResumeLayout(false);
			this.gbStatVariants.ResumeLayout(false);
			this.gbStatAnswers.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		// Staticstics
		public int PlannedVariants 
		{
			get { return m_PlannedVariants; }
			set 
			{
				m_PlannedVariants = value;
				// Remaining is recomputed in both this setter and ProcessedVariants, so the two
				// can be set in either order.
				m_RemainingVariants = m_PlannedVariants - m_ProcessedVariants;
				lblFPlanned.Text = m_PlannedVariants.ToString();
				lblFRemaining.Text = m_RemainingVariants.ToString();
			}
		}

		public int ProcessedVariants
		{
			get { return m_ProcessedVariants; }
			set 
			{
				m_ProcessedVariants = value;
				m_RemainingVariants = m_PlannedVariants - m_ProcessedVariants;
				lblFProcessed.Text = m_ProcessedVariants.ToString();
				lblFRemaining.Text = m_RemainingVariants.ToString();
			}
		}

		public int RemainingVariants
		{
			get { return m_RemainingVariants; }
		}

		public int CurrentVariant 
		{
			get { return m_CurrentVariant; }
			set 
			{
				m_CurrentVariant = value;
				lblFCurrent.Text = m_CurrentVariant.ToString();
			}
		}
		public int MemorizedVariants
		{
			get { return m_MemorizedVariants; }
			set 
			{ 
				m_MemorizedVariants = value; 
				lblFMemorized.Text = m_MemorizedVariants.ToString();
			}
		
		}
		public int RightAnswers
		{
			get { return m_RightAnswers; }
			set 
			{ 
				m_RightAnswers = value;
				// Total is refreshed here and in WrongAnswers, so it always matches the last pair
				// that was set.
				m_TotalAnswers = m_RightAnswers + m_WrongAnswers;
				lblFRight.Text = m_RightAnswers.ToString();
				lblFTotal.Text = m_TotalAnswers.ToString();
			}
		}

		public int WrongAnswers
		{
			get { return m_WrongAnswers; }
			set 
			{ 
				m_WrongAnswers = value;
				m_TotalAnswers = m_RightAnswers + m_WrongAnswers;
				lblFWrong.Text = m_WrongAnswers.ToString();
				lblFTotal.Text = m_TotalAnswers.ToString();
			}
		}

		public int TotalAnswers
		{
			get { return m_TotalAnswers; }
		}

		/// <summary>
		/// This goes through the setters rather than the fields, so every label shows 0. Remaining
		/// and total reset to 0 as a side effect.
		/// </summary>
		public void ClearStatistics()
		{
			PlannedVariants     = 0;
			ProcessedVariants   = 0;
			CurrentVariant      = 0;
			MemorizedVariants   = 0;
			RightAnswers        = 0;
			WrongAnswers        = 0;

		}

		public void ClearLog()
		{
			rtxtLog.Clear();
		}

		public void TextLogReset()
		{
			// Later plain AddTextLog(text) calls would otherwise keep the font or color left by an
			// earlier styled call.
			rtxtLog.SelectionFont  = rtxtLog.Font;
			rtxtLog.SelectionColor = rtxtLog.ForeColor;
		}

		public void AddTextLog(string text)
		{
			// Assigning SelectedText inserts at the caret, or replaces any selection, with the
			// current selection font and color. The caret then follows the inserted text.
			rtxtLog.SelectedText = text;

			// The log scrolls only after text that contains a newline. A null text throws here.
			int lastCrlf = text.LastIndexOf("\n");

			if ( lastCrlf >= 0 )
			{
				// Scroll down
                
				Win32.SCROLLINFO scrollInfo = new Win32.SCROLLINFO(); 
				// GetScrollInfo needs cbSize set to the struct size, and SIF_ALL asks for every
				// field.
				scrollInfo.cbSize = Marshal.SizeOf( typeof( Win32.SCROLLINFO ) ); 
				scrollInfo.fMask  = Win32.constants.SIF_ALL; 
				Win32.GetScrollInfo(rtxtLog.Handle, Win32.constants.SB_VERT, ref scrollInfo); 
				int oldPos = scrollInfo.nPos; 
				// SIF_POS makes SetScrollInfo write only the position, which is moved to the range
				// maximum.
				scrollInfo.nPos   = scrollInfo.nMax; 
				scrollInfo.fMask  = Win32.constants.SIF_POS; 
				Win32.SetScrollInfo(rtxtLog.Handle, Win32.constants.SB_VERT, ref scrollInfo, true); 
                

				// The position is read again to see whether the bar actually moved. If it moved,
				// WM_VSCROLL with SB_BOTTOM makes the text follow the bar. If it was already at
				// the bottom, no message is sent.
				Win32.GetScrollInfo(rtxtLog.Handle, Win32.constants.SB_VERT, ref scrollInfo); 

				if ( scrollInfo.nPos != oldPos )
				{
					Win32.SendMessage(rtxtLog.Handle, Win32.constants.WM_VSCROLL, Win32.constants.SB_BOTTOM, IntPtr.Zero ); 
				}
			}

		}

		public void AddTextLog(string text, Font font)
		{
			// A null font means the control's default font.
			if ( font == null )
			{
				rtxtLog.SelectionFont = rtxtLog.Font;				
			}
			else
			{
				rtxtLog.SelectionFont = font;
			}

			AddTextLog( text );

		}

		public void AddTextLog(string text, FontStyle fontstyle)
		{
			// This builds a font from the current selection font with the style replaced, for
			// example Bold. It stays in effect for later writes until TextLogReset.
			AddTextLog( text, new Font( rtxtLog.SelectionFont, fontstyle ) );
		}

		public void AddTextLog(string text, Font font, Color color)
		{
			// Color.Empty means the control's default ForeColor.
			if ( color == Color.Empty )
			{
				rtxtLog.SelectionColor = rtxtLog.ForeColor;				
			}
			else
			{
				rtxtLog.SelectionColor = color;
			}

			// The color is set before the font overload runs, so both apply to the inserted text.
			AddTextLog( text, font );

		}
	}
}
