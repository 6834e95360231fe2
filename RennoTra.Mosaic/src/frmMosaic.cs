/*
 * A practice form that shows a column of cards beside a shuffled column of their answers and lets
 * the user pair them by selection or by drag and drop. PreparePractice reads the scoring and font
 * settings, picks or builds the active language's portion, opens a statistics entry and calls
 * GetTestVariants. GetTestVariants fills both lists with the same Card objects and shuffles the
 * answer side. Each check or memorize adds bonus or penalty items to the shared Statistics object,
 * removes memorized cards from the portion, moves solved cards to the right-answers list and
 * raises an UpdateCardsInfo message. The form runs standalone, where closing is cancelled and the
 * window only hides, or embedded, where two MenuView check items toggle the log and right-answers
 * panels and their states are written to configuration when visibility changes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using System.Globalization;

using RennoTra.AddinInterface;
using RennoTra.Controls;
using RennoTra.VocabularyData;

namespace RennoTra.Mosaic
{
	/// <summary>
	/// Summary description for frmMosaic.
	/// </summary>
	public partial class frmMosaic : RennoTra.Controls.FormBase
	{
		// Member variables

		private bool						isEmbeded;
		/// <summary>
		/// Configuration store. Most keys are read per add-in through m_Addin, while PortionCards,
		/// PassingPoints, EnableProportioning and PortionCreating are read without it.
		/// </summary>
		private RennoTra.AddinInterface.Configuration	m_Config;
		/// <summary>
		/// Shared statistics. Each answer adds Testing items with a Bonus or Penalty value, and a
		/// card's points are its Bonus sum minus its Penalty sum.
		/// </summary>
		private RennoTra.VocabularyData.Statistics	m_Stat;
		/// <summary>
		/// Bonus added per right answer, default 4.
		/// </summary>
		private int							m_Bonus;
		/// <summary>
		/// Penalty added per wrong answer, default 2.
		/// </summary>
		private int							m_Penalty;
		/// <summary>
		/// When true, a wrong pairing also penalises the card whose answer was chosen.
		/// </summary>
		private bool						m_DoublePenalty;
		/// <summary>
		/// Session-level statistics item created in PreparePractice; its ChildStatItems collects
		/// one entry per checked or memorized card.
		/// </summary>
		private StatItem					m_StItem;
		/// <summary>
		/// Per-card item, replaced on each check or memorize, that holds the outcome of that
		/// action.
		/// </summary>
		private StatItem					m_StItemChild;
		/// <summary>
		/// Net points at or above this value mark a card memorized and remove it from the portion;
		/// default 18.
		/// </summary>
		private int							m_PassPoints;

		// Member variables of current Cards

		private IAddin						m_Addin;
		private IAddinCommunicate			m_Inst;
		/// <summary>
		/// Fonts for the studied language (cFont), the native language (tFont) and transcriptions
		/// (trFont), set in PreparePractice and used for drawing and logging.
		/// </summary>
		private Font						cFont;
		private Font						tFont;
		private Font						trFont;
		/// <summary>
		/// All cards of the active language; null when no language is active.
		/// </summary>
		private Cards						m_Cards;
		/// <summary>
		/// Portion the practice draws from; it shrinks as cards become memorized.
		/// </summary>
		private Cards						m_Portion;

		// Member variable for DragDrop of ListBoxes

		private RennoTra.Controls.ImageListDrag imgListDrag;
		/// <summary>
		/// Area around the press point. A drag starts only after the pointer leaves it, and MouseUp
		/// resets it to Empty.
		/// </summary>
		private Rectangle dragBoxFromMouseDown;

		// Member variables for Commandbar Items

		private RennoTra.Controls.CommandBarItem StatLogChk;
		/// <summary>
		/// Both check items exist only once the form has been embedded; while the form runs
		/// standalone they stay null.
		/// </summary>
		private RennoTra.Controls.CommandBarItem RAnswersChk;

		// Controls of frmMosaic
		private System.Windows.Forms.Panel pnlBtns;
		private System.Windows.Forms.Button btnCheck;
		private System.Windows.Forms.Label lblShowAnswer;
		private System.Windows.Forms.Button btnMemorize;
		private System.Windows.Forms.Label lblNewPractice;
		private System.Windows.Forms.Button btnPractice;
		private System.Windows.Forms.Label lblFinish;
		private System.Windows.Forms.Button btnFinish;
		private RennoTra.Controls.StatisticsLog stLog;
		private System.Windows.Forms.ImageList imgListSmall;
		private System.Windows.Forms.ImageList imgListMidl;
		private System.Windows.Forms.Splitter splt;
		private System.Windows.Forms.Panel pnlMain;
		private System.Windows.Forms.GroupBox gbCards;
		private System.Windows.Forms.GroupBox gbRAnswers;
		private System.Windows.Forms.Splitter spltH;
		private System.Windows.Forms.ListBox lstCards;
		private System.Windows.Forms.Splitter spltV;
		private System.Windows.Forms.ListBox lstAnswers;
		private System.Windows.Forms.ListBox lstRAnswers;
		private System.Windows.Forms.RichTextBox rtxt;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Constructor
		/// </summary>
		public frmMosaic(bool toEmbed)
		{
			// isEmbeded must be set first because InitializeCommandbar reads it.
			// InitializeComponent must run before InitializeCommandbar, which sets the visibility
			// of stLog, splt, gbRAnswers and spltH. The add-in fields must also be assigned before
			// it, because it reads m_Config and m_Addin.
			isEmbeded = toEmbed;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			imgListDrag = new ImageListDrag();

			m_Addin		= AddinManager.AddinInstance;
			m_Inst		= AddinManager.MainInstance;
			m_Config	= m_Inst.Config;
			m_Stat		= m_Inst.LogStatistics;

			InitializeCommandbar();

			// Embedded forms hide the Close button and its spacer label. The form's own saved
			// state is restored only when it runs standalone.
			if(isEmbeded)
			{
				btnFinish.Visible = false;
				lblFinish.Visible = false;
			}
			else
				m_Inst.LoadControlState(m_Addin, this);

			// The saved sizes of the log, the cards list and the right-answers group are restored
			// in both modes; OnVisibleChanged saves the same controls when the form hides.
			m_Inst.LoadControlState(m_Addin, stLog);
			m_Inst.LoadControlState(m_Addin, lstCards);
			m_Inst.LoadControlState(m_Addin, gbRAnswers);

			// Starting practice when form is loaded for the first time

			PreparePractice();

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Creates the two MenuView check items for an embedded form and sets the panels from the
		/// stored ShowStatistics and ShowRightAnswers settings (default Yes); any other stored
		/// value hides them. It returns at once when the form is standalone, and PreProcessMessage
		/// calls it again on first embedding.
		/// </summary>
		private void InitializeCommandbar()
		{
			if(!isEmbeded) return;

			StatLogChk						= new CommandBarItem("Statistics Log");
			// Items start hidden; OnVisibleChanged shows them only while the form is visible.
			StatLogChk.Visible				= false;
			StatLogChk.Click				+= new System.EventHandler(StatLogChk_Click);
			if(m_Config.GetSettingValue(m_Addin, "ShowStatistics", "Yes") == "Yes")
			{
				StatLogChk.Checked			= true;
				stLog.Visible				= true;
				splt.Visible				= true;
			}
			else
			{
				StatLogChk.Checked			= false;
				stLog.Visible				= false;
				splt.Visible				= false;
			}
			// The value returned by Controls.Add is used as an index to fetch the newly added
			// item, which is then handed to the host.
			m_Inst.InsertControl(1, m_Addin.Controls[m_Addin.Controls.Add(new AddinControl(
				AddinControlPlace.MenuView, AddinControlStyle.Checkbox, StatLogChk))]);
				

			RAnswersChk						= new CommandBarItem("Right Answers");
			RAnswersChk.Visible				= false;
			RAnswersChk.Click				+= new System.EventHandler(RAnswersChk_Click);
			if(m_Config.GetSettingValue(m_Addin, "ShowRightAnswers", "Yes") == "Yes")
			{
				RAnswersChk.Checked			= true;
				gbRAnswers.Visible			= true;
				spltH.Visible				= true;
			}
			else
			{
				RAnswersChk.Checked			= false;
				gbRAnswers.Visible			= false;
				spltH.Visible				= false;
			}
			m_Inst.InsertControl(1, m_Addin.Controls[m_Addin.Controls.Add(new AddinControl(
				AddinControlPlace.MenuView, AddinControlStyle.Checkbox, RAnswersChk))]);
							
		}

		/// <summary>
		/// Toggles the statistics log and its splitter together and flips the check mark by hand;
		/// the new state is saved to ShowStatistics only in OnVisibleChanged.
		/// </summary>
		private void StatLogChk_Click(object sender, System.EventArgs e)
		{
			if(StatLogChk.Checked)
			{
				stLog.Visible				= false;
				splt.Visible				= false;
				StatLogChk.Checked			= false;
			}
			else
			{
				stLog.Visible				= true;
				splt.Visible				= true;
				StatLogChk.Checked			= true;
			}
		}

		/// <summary>
		/// Same toggle for the right-answers group and its splitter; the state is saved later as
		/// ShowRightAnswers.
		/// </summary>
		private void RAnswersChk_Click(object sender, System.EventArgs e)
		{
			if(RAnswersChk.Checked)
			{
				gbRAnswers.Visible			= false;
				spltH.Visible				= false;
				RAnswersChk.Checked			= false;
			}
			else
			{
				gbRAnswers.Visible			= true;
				spltH.Visible				= true;
				RAnswersChk.Checked			= true;
			}
		}

		/// <summary>
		/// The button panel docks at the bottom, then the log and its splitter, and pnlMain fills
		/// the rest. Inside pnlMain the right-answers group docks at the bottom and the cards group
		/// fills. lstCards and lstAnswers share all mouse and drag handlers, and all three lists
		/// are owner-drawn through ListBox_DrawItem. AcceptButton makes Enter run Check, and
		/// CancelButton makes Escape run Close.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmMosaic));
			this.pnlBtns = new System.Windows.Forms.Panel();
			this.btnCheck = new System.Windows.Forms.Button();
			this.lblShowAnswer = new System.Windows.Forms.Label();
			this.btnMemorize = new System.Windows.Forms.Button();
			this.lblNewPractice = new System.Windows.Forms.Label();
			this.btnPractice = new System.Windows.Forms.Button();
			this.lblFinish = new System.Windows.Forms.Label();
			this.btnFinish = new System.Windows.Forms.Button();
			this.stLog = new RennoTra.Controls.StatisticsLog();
			this.imgListSmall = new System.Windows.Forms.ImageList(this.components);
			this.imgListMidl = new System.Windows.Forms.ImageList(this.components);
			this.splt = new System.Windows.Forms.Splitter();
			this.pnlMain = new System.Windows.Forms.Panel();
			this.gbCards = new System.Windows.Forms.GroupBox();
			this.rtxt = new System.Windows.Forms.RichTextBox();
			this.lstAnswers = new System.Windows.Forms.ListBox();
			this.spltV = new System.Windows.Forms.Splitter();
			this.lstCards = new System.Windows.Forms.ListBox();
			this.spltH = new System.Windows.Forms.Splitter();
			this.gbRAnswers = new System.Windows.Forms.GroupBox();
			this.lstRAnswers = new System.Windows.Forms.ListBox();
			this.pnlBtns.SuspendLayout();
			this.pnlMain.SuspendLayout();
			this.gbCards.SuspendLayout();
			this.gbRAnswers.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlBtns
			// 
			this.pnlBtns.Controls.Add(this.btnCheck);
			this.pnlBtns.Controls.Add(this.lblShowAnswer);
			this.pnlBtns.Controls.Add(this.btnMemorize);
			this.pnlBtns.Controls.Add(this.lblNewPractice);
			this.pnlBtns.Controls.Add(this.btnPractice);
			this.pnlBtns.Controls.Add(this.lblFinish);
			this.pnlBtns.Controls.Add(this.btnFinish);
			this.pnlBtns.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlBtns.DockPadding.Bottom = 8;
			this.pnlBtns.DockPadding.Left = 8;
			this.pnlBtns.DockPadding.Top = 8;
			this.pnlBtns.Location = new System.Drawing.Point(8, 376);
			this.pnlBtns.Name = "pnlBtns";
			this.pnlBtns.Size = new System.Drawing.Size(616, 40);
			this.pnlBtns.TabIndex = 5;
			// 
			// btnCheck
			// 
			this.btnCheck.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnCheck.Dock = System.Windows.Forms.DockStyle.Right;
			this.btnCheck.Enabled = false;
			this.btnCheck.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnCheck.Location = new System.Drawing.Point(256, 8);
			this.btnCheck.Name = "btnCheck";
			this.btnCheck.Size = new System.Drawing.Size(80, 24);
			this.btnCheck.TabIndex = 0;
			this.btnCheck.Text = "&Check";
			this.btnCheck.Click += new System.EventHandler(this.btnCheck_Click);
			// 
			// lblShowAnswer
			// 
			this.lblShowAnswer.Dock = System.Windows.Forms.DockStyle.Right;
			this.lblShowAnswer.Location = new System.Drawing.Point(336, 8);
			this.lblShowAnswer.Name = "lblShowAnswer";
			this.lblShowAnswer.Size = new System.Drawing.Size(8, 24);
			this.lblShowAnswer.TabIndex = 1;
			// 
			// btnMemorize
			// 
			this.btnMemorize.DialogResult = System.Windows.Forms.DialogResult.Yes;
			this.btnMemorize.Dock = System.Windows.Forms.DockStyle.Right;
			this.btnMemorize.Enabled = false;
			this.btnMemorize.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnMemorize.Location = new System.Drawing.Point(344, 8);
			this.btnMemorize.Name = "btnMemorize";
			this.btnMemorize.Size = new System.Drawing.Size(80, 24);
			this.btnMemorize.TabIndex = 2;
			this.btnMemorize.Text = "&Memorized";
			this.btnMemorize.Click += new System.EventHandler(this.btnMemorize_Click);
			// 
			// lblNewPractice
			// 
			this.lblNewPractice.Dock = System.Windows.Forms.DockStyle.Right;
			this.lblNewPractice.Location = new System.Drawing.Point(424, 8);
			this.lblNewPractice.Name = "lblNewPractice";
			this.lblNewPractice.Size = new System.Drawing.Size(8, 24);
			this.lblNewPractice.TabIndex = 3;
			// 
			// btnPractice
			// 
			this.btnPractice.DialogResult = System.Windows.Forms.DialogResult.Abort;
			this.btnPractice.Dock = System.Windows.Forms.DockStyle.Right;
			this.btnPractice.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnPractice.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.btnPractice.Location = new System.Drawing.Point(432, 8);
			this.btnPractice.Name = "btnPractice";
			this.btnPractice.Size = new System.Drawing.Size(96, 24);
			this.btnPractice.TabIndex = 4;
			this.btnPractice.Text = "&New Practice";
			this.btnPractice.Click += new System.EventHandler(this.btnPractice_Click);
			// 
			// lblFinish
			// 
			this.lblFinish.Dock = System.Windows.Forms.DockStyle.Right;
			this.lblFinish.Location = new System.Drawing.Point(528, 8);
			this.lblFinish.Name = "lblFinish";
			this.lblFinish.Size = new System.Drawing.Size(8, 24);
			this.lblFinish.TabIndex = 5;
			// 
			// btnFinish
			// 
			this.btnFinish.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnFinish.Dock = System.Windows.Forms.DockStyle.Right;
			this.btnFinish.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnFinish.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.btnFinish.Location = new System.Drawing.Point(536, 8);
			this.btnFinish.Name = "btnFinish";
			this.btnFinish.Size = new System.Drawing.Size(80, 24);
			this.btnFinish.TabIndex = 6;
			this.btnFinish.Text = "Cl&ose";
			this.btnFinish.Click += new System.EventHandler(this.btnFinish_Click);
			// 
			// stLog
			// 
			this.stLog.CurrentVariant = 0;
			this.stLog.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.stLog.Location = new System.Drawing.Point(8, 296);
			this.stLog.MemorizedVariants = 0;
			this.stLog.Name = "stLog";
			this.stLog.PlannedVariants = 0;
			this.stLog.ProcessedVariants = 0;
			this.stLog.RightAnswers = 0;
			this.stLog.Size = new System.Drawing.Size(616, 80);
			this.stLog.TabIndex = 4;
			this.stLog.TabStop = false;
			this.stLog.WrongAnswers = 0;
			// 
			// imgListSmall
			// 
			this.imgListSmall.ImageSize = new System.Drawing.Size(16, 16);
			this.imgListSmall.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgListSmall.ImageStream")));
			this.imgListSmall.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imgListMidl
			// 
			this.imgListMidl.ImageSize = new System.Drawing.Size(24, 24);
			this.imgListMidl.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgListMidl.ImageStream")));
			this.imgListMidl.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// splt
			// 
			this.splt.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.splt.Location = new System.Drawing.Point(8, 293);
			this.splt.MinExtra = 100;
			this.splt.MinSize = 100;
			this.splt.Name = "splt";
			this.splt.Size = new System.Drawing.Size(616, 3);
			this.splt.TabIndex = 3;
			this.splt.TabStop = false;
			// 
			// pnlMain
			// 
			this.pnlMain.Controls.Add(this.gbCards);
			this.pnlMain.Controls.Add(this.spltH);
			this.pnlMain.Controls.Add(this.gbRAnswers);
			this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlMain.Location = new System.Drawing.Point(8, 8);
			this.pnlMain.Name = "pnlMain";
			this.pnlMain.Size = new System.Drawing.Size(616, 285);
			this.pnlMain.TabIndex = 0;
			// 
			// gbCards
			// 
			this.gbCards.Controls.Add(this.rtxt);
			this.gbCards.Controls.Add(this.lstAnswers);
			this.gbCards.Controls.Add(this.spltV);
			this.gbCards.Controls.Add(this.lstCards);
			this.gbCards.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gbCards.Location = new System.Drawing.Point(0, 0);
			this.gbCards.Name = "gbCards";
			this.gbCards.Size = new System.Drawing.Size(616, 178);
			this.gbCards.TabIndex = 0;
			this.gbCards.TabStop = false;
			this.gbCards.Text = "Cards (0)";
			// 
			// rtxt
			// 
			this.rtxt.BackColor = System.Drawing.SystemColors.Control;
			this.rtxt.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.rtxt.Location = new System.Drawing.Point(256, 16);
			this.rtxt.Name = "rtxt";
			this.rtxt.TabIndex = 3;
			this.rtxt.Text = "";
			this.rtxt.Visible = false;
			// 
			// lstAnswers
			// 
			this.lstAnswers.AllowDrop = true;
			this.lstAnswers.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lstAnswers.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.lstAnswers.HorizontalScrollbar = true;
			this.lstAnswers.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lstAnswers.IntegralHeight = false;
			this.lstAnswers.Location = new System.Drawing.Point(299, 16);
			this.lstAnswers.Name = "lstAnswers";
			this.lstAnswers.Size = new System.Drawing.Size(314, 159);
			this.lstAnswers.TabIndex = 2;
			this.lstAnswers.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ListBox_MouseDown);
			this.lstAnswers.DragOver += new System.Windows.Forms.DragEventHandler(this.ListBox_DragOver);
			this.lstAnswers.DragDrop += new System.Windows.Forms.DragEventHandler(this.ListBox_DragDrop);
			this.lstAnswers.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ListBox_MouseUp);
			this.lstAnswers.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ListBox_MouseMove);
			this.lstAnswers.DragEnter += new System.Windows.Forms.DragEventHandler(this.ListBox_DragEnter);
			this.lstAnswers.GiveFeedback += new System.Windows.Forms.GiveFeedbackEventHandler(this.ListBox_GiveFeedback);
			this.lstAnswers.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.ListBox_DrawItem);
			// 
			// spltV
			// 
			this.spltV.Location = new System.Drawing.Point(296, 16);
			this.spltV.MinExtra = 100;
			this.spltV.MinSize = 100;
			this.spltV.Name = "spltV";
			this.spltV.Size = new System.Drawing.Size(3, 159);
			this.spltV.TabIndex = 1;
			this.spltV.TabStop = false;
			// 
			// lstCards
			// 
			this.lstCards.AllowDrop = true;
			this.lstCards.Dock = System.Windows.Forms.DockStyle.Left;
			this.lstCards.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.lstCards.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.lstCards.HorizontalScrollbar = true;
			this.lstCards.IntegralHeight = false;
			this.lstCards.Location = new System.Drawing.Point(3, 16);
			this.lstCards.Name = "lstCards";
			this.lstCards.Size = new System.Drawing.Size(293, 159);
			this.lstCards.TabIndex = 0;
			this.lstCards.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ListBox_MouseDown);
			this.lstCards.DragOver += new System.Windows.Forms.DragEventHandler(this.ListBox_DragOver);
			this.lstCards.DragDrop += new System.Windows.Forms.DragEventHandler(this.ListBox_DragDrop);
			this.lstCards.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ListBox_MouseUp);
			this.lstCards.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ListBox_MouseMove);
			this.lstCards.DragEnter += new System.Windows.Forms.DragEventHandler(this.ListBox_DragEnter);
			this.lstCards.GiveFeedback += new System.Windows.Forms.GiveFeedbackEventHandler(this.ListBox_GiveFeedback);
			this.lstCards.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.ListBox_DrawItem);
			// 
			// spltH
			// 
			this.spltH.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.spltH.Location = new System.Drawing.Point(0, 178);
			this.spltH.MinExtra = 100;
			this.spltH.MinSize = 100;
			this.spltH.Name = "spltH";
			this.spltH.Size = new System.Drawing.Size(616, 3);
			this.spltH.TabIndex = 1;
			this.spltH.TabStop = false;
			// 
			// gbRAnswers
			// 
			this.gbRAnswers.Controls.Add(this.lstRAnswers);
			this.gbRAnswers.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.gbRAnswers.Location = new System.Drawing.Point(0, 181);
			this.gbRAnswers.Name = "gbRAnswers";
			this.gbRAnswers.Size = new System.Drawing.Size(616, 104);
			this.gbRAnswers.TabIndex = 2;
			this.gbRAnswers.TabStop = false;
			this.gbRAnswers.Text = "Right Answers (0)";
			// 
			// lstRAnswers
			// 
			this.lstRAnswers.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lstRAnswers.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.lstRAnswers.HorizontalScrollbar = true;
			this.lstRAnswers.IntegralHeight = false;
			this.lstRAnswers.Location = new System.Drawing.Point(3, 16);
			this.lstRAnswers.Name = "lstRAnswers";
			this.lstRAnswers.Size = new System.Drawing.Size(610, 85);
			this.lstRAnswers.TabIndex = 0;
			this.lstRAnswers.TabStop = false;
			this.lstRAnswers.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.ListBox_DrawItem);
			// 
			// frmMosaic
			// 
			this.AcceptButton = this.btnCheck;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnFinish;
			this.ClientSize = new System.Drawing.Size(632, 416);
			this.Controls.Add(this.pnlMain);
			this.Controls.Add(this.splt);
			this.Controls.Add(this.stLog);
			this.Controls.Add(this.pnlBtns);
			this.DockPadding.Left = 8;
			this.DockPadding.Right = 8;
			this.DockPadding.Top = 8;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimumSize = new System.Drawing.Size(640, 450);
			this.Name = "frmMosaic";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "MemoPump - Mosaic";
			this.pnlBtns.ResumeLayout(false);
			this.pnlMain.ResumeLayout(false);
			this.gbCards.ResumeLayout(false);
			this.gbRAnswers.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Closing only minimizes and hides the form. For a standalone form the close is cancelled
		/// so the same instance can be shown again; an embedded form lets the close go ahead.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);

			this.WindowState = FormWindowState.Minimized;
			this.Hide();

			if(!isEmbeded)
				e.Cancel = true;
		}

		/// <summary>
		/// Handle Messages
		/// </summary>
		public RennoTra.AddinInterface.AddinMessage PreProcessMessage(AddinMessage aMessage)
		{
			// Handles host messages by ID and returns the same message, with ObjectRef filled for
			// icon requests; unknown IDs pass through unchanged. LANGUAGE_CHANGED restarts
			// practice so the lists and fonts match the new language. The two SHOW_AS messages
			// switch between standalone and embedded mode at run time.
			switch(aMessage.ID)
			{
				case "LOG_CLEAR":
					stLog.ClearLog();
					break;
				case "GET_ICON":
					aMessage.ObjectRef = this.Icon;
					break;
				case "GET_SMALL_ICON":
					// Icon requests return the first image of the 16-pixel or 24-pixel image list.
					aMessage.ObjectRef	= imgListSmall.Images[0];
					break;
				case "GET_MIDL_ICON":
					aMessage.ObjectRef	= imgListMidl.Images[0];
					break;
				case "LANGUAGE_CHANGED":
					PreparePractice();
					break;
				case "SHOW_AS_SINGLE_FORM":
					btnFinish.Visible = true;
					lblFinish.Visible = true;
					isEmbeded = false;
					break;
				case "SHOW_AS_EMBEDED_FORM":
					btnFinish.Visible = false;
					lblFinish.Visible = false;
					isEmbeded = true;
					// A form built standalone gets its check items when it is first embedded.
					if (StatLogChk == null) InitializeCommandbar();
					break;
			}
			return aMessage;
		}

		/// <summary>
		/// Saves layout when the form hides and restores its own state when it is shown. For an
		/// embedded form it also writes the panel check states to configuration, shows the check
		/// items only while the form is visible and sets the parent's minimum size.
		/// </summary>
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);

			// Current Maximize and Minimised control state

			if(!this.Visible)
			{
				// The form's own state is skipped when either dimension is zero; the child
				// controls are saved regardless.
				if(this.Width != 0 && this.Height != 0)
					m_Inst.SaveControlState(m_Addin, this);
				m_Inst.SaveControlState(m_Addin, stLog);
				m_Inst.SaveControlState(m_Addin, gbRAnswers);
				m_Inst.SaveControlState(m_Addin, lstCards);
			}
			else
				m_Inst.LoadControlState(m_Addin, this);

			// Embeding commandbar items

			if(!isEmbeded) return;

			// Test Statistic log visible state

			if(StatLogChk.Checked)
				m_Config.SetSettingValue(m_Addin, "ShowStatistics", "Yes");
			else
				m_Config.SetSettingValue(m_Addin, "ShowStatistics", "No");

			if(this.Visible)
				StatLogChk.Visible	= true;
			else
				StatLogChk.Visible	= false;

			// Right Answers visible state

			if(RAnswersChk.Checked)
				m_Config.SetSettingValue(m_Addin, "ShowRightAnswers", "Yes");
			else
				m_Config.SetSettingValue(m_Addin, "ShowRightAnswers", "No");

			if(this.Visible)
				RAnswersChk.Visible	= true;
			else
				RAnswersChk.Visible	= false;

			// Forms Minimum size

			int sizeOtherControls = 0;
			// Sums the heights of the parent's other visible controls, leaving this form out by
			// comparing hash codes. Example: two other visible controls 25 and 22 pixels high give
			// 47, so with this form's 640x450 minimum the parent gets 640x497. Hiding resets the
			// parent to 0x0.
			for(int i = 0; i < this.ParentForm.Controls.Count; i++)
			{
				Control ctrl = this.ParentForm.Controls[i];
				if(ctrl.Visible && ctrl.GetHashCode() != this.GetHashCode())
					sizeOtherControls += ctrl.Height;
			}
			if(this.Visible)
				this.ParentForm.MinimumSize = new Size(
					this.MinimumSize.Width, this.MinimumSize.Height + sizeOtherControls);
			else
				this.ParentForm.MinimumSize = new Size(0, 0);

		}

		/// <summary>
		/// Prepare Testing session
		/// </summary>
		private void PreparePractice()
		{
			// Starts a practice session: resets the lists, loads scoring and font settings,
			// chooses or builds the portion, logs a session entry and calls GetTestVariants. Each
			// early return shows a message in rtxt and disables Check and Memorized.
			ResetControls();

			// Fill testing Cards array

			if(m_Inst.ActiveLanguage != null)
				m_Cards	= m_Inst.ActiveLanguage.Cards;
			else
				m_Cards	= null;

			// Past this check ActiveLanguage is non-null, since m_Cards is set to null whenever
			// ActiveLanguage is null.
			if(m_Cards == null)
			{
				ShowPracticeSummary("There are no Cards for testing.", false);
				btnCheck.Enabled	= false;
				btnMemorize.Enabled	= false;
				return;
			}

			// Settings are stored as text, so a non-numeric value makes int.Parse throw.
			int	 portionCards	= int.Parse(m_Config.GetSettingValue("PortionCards", "30"));
			m_PassPoints		= int.Parse(m_Config.GetSettingValue("PassingPoints", "18"));
			m_Bonus				= int.Parse(m_Config.GetSettingValue(m_Addin, "BonusByCards", "4"));
			m_Penalty			= int.Parse(m_Config.GetSettingValue(m_Addin, "PenaltyByCards", "2"));
			if(m_Config.GetSettingValue(m_Addin, "DoublePenalty", "No") == "Yes")
				m_DoublePenalty	= true;
			else
				m_DoublePenalty	= false;

			stLog.ClearStatistics();
			stLog.CurrentVariant	= 1;
			// PlannedVariants limits how many cards GetTestVariants asks for and, when
			// proportioning is off, sets the portion size; CurrentVariant starts at 1.
			stLog.PlannedVariants	= Convert.ToInt32(m_Config.GetSettingValue(m_Addin, "TestingCards", "15"));

			// Cards Font prapare

			cFont				= m_Inst.ActiveLanguage.Font;
			tFont				= m_Inst.ActiveVocabulary.NativeLanguage.Font;
			trFont				= m_Inst.ActiveVocabulary.FontTranscription;
			
			// If use own cards fonts or vocabulary fonts

			if(	m_Config.GetSettingValue(m_Addin, "UseVocabularyFonts", "Yes") == "No")
			{
				// Each font is rebuilt from its own Family, Size and Style settings. Each setting
				// defaults to the vocabulary font's value, so a missing key keeps that font. Sizes
				// are written and parsed as en-US after commas are turned into dots, so a stored
				// "10,5" reads as 10.5. A failing setting falls into the empty catch and leaves
				// that font unchanged.
				try
				{
					cFont			= new Font(
						m_Config.GetSettingValue(m_Addin, "CardsFontFamily", cFont.Name),
						float.Parse(m_Config.GetSettingValue(m_Addin, "CardsFontSize", cFont.Size.ToString(new CultureInfo("en-US"))).Replace(',', '.'),
						new CultureInfo("en-US")),
						(FontStyle)Convert.ToInt32(m_Config.GetSettingValue(m_Addin, "CardsFontStyle", ((int)cFont.Style).ToString())));
				}
				catch{}
				try
				{
					tFont			= new Font(
						m_Config.GetSettingValue(m_Addin, "TranslationsFontFamily", tFont.Name),
						float.Parse(m_Config.GetSettingValue(m_Addin, "TranslationsFontSize", tFont.Size.ToString(new CultureInfo("en-US"))).Replace(',', '.'),
						new CultureInfo("en-US")),
						(FontStyle)Convert.ToInt32(m_Config.GetSettingValue(m_Addin, "TranslationsFontStyle", ((int)tFont.Style).ToString())));
				}
				catch{}
				try
				{
					trFont			= new Font(
						m_Config.GetSettingValue(m_Addin, "TranscriptionsFontFamily", trFont.Name),
						float.Parse(m_Config.GetSettingValue(m_Addin, "TranscriptionsFontSize", trFont.Size.ToString(new CultureInfo("en-US"))).Replace(',', '.'),
						new CultureInfo("en-US")),
						(FontStyle)Convert.ToInt32(m_Config.GetSettingValue(m_Addin, "TranscriptionsFontStyle", ((int)trFont.Style).ToString())));
				}
				catch{}
			}

			// Calculating of Item height

			int itemHeight		= cFont.Height;
			// All three lists are OwnerDrawFixed, so one row height must fit the tallest of the
			// three fonts; heights of 13, 16 and 15 give 16.
			if(tFont.Height > itemHeight)
				itemHeight		= tFont.Height;
			if(trFont.Height > itemHeight)
				itemHeight		= trFont.Height;

			lstCards.ItemHeight		= itemHeight;
			lstAnswers.ItemHeight	= itemHeight;
			lstRAnswers.ItemHeight	= itemHeight;

			// Testing Cards selection

			if(m_Config.GetSettingValue("EnableProportioning", "Yes") == "Yes")
			{
				// ManualPortionCreate uses the portion as it stands. AutomaticAddNewCard first
				// calls RestorePortion with the portion size and passing points.
				// AutomaticPortionCreate builds a new portion only when GetCards(true) on the
				// current one is empty. An unknown mode leaves m_Portion as it was.
				switch(m_Config.GetSettingValue("PortionCreating", "AutomaticPortionCreate"))
				{
					case "ManualPortionCreate":
						m_Portion = m_Inst.ActiveLanguage.Portion;
						break;
					case "AutomaticAddNewCard":
						m_Inst.ActiveLanguage.RestorePortion(m_Stat, portionCards, m_PassPoints);
						m_Portion = m_Inst.ActiveLanguage.Portion;
						break;
					case "AutomaticPortionCreate":
						if(m_Inst.ActiveLanguage.Portion.GetCards(true).Count == 0)
						{
							m_Inst.ActiveLanguage.Portion = m_Inst.ActiveLanguage.CreatePortion(m_Stat, portionCards, m_PassPoints);
						}
						m_Portion = m_Inst.ActiveLanguage.Portion;
						break;
				}
			}
			else
			{
				// Without proportioning, a fresh portion of PlannedVariants cards is built for
				// each session.
				m_Portion = m_Inst.ActiveLanguage.CreatePortion(m_Stat, stLog.PlannedVariants, m_PassPoints);
			}
			// In manual mode an empty portion is not reported here; GetTestVariants then shows the
			// message asking for a new portion.
			if(m_Portion.GetCards(true).Count == 0 && m_Config.GetSettingValue("PortionCreating", "AutomaticPortionCreate") != "ManualPortionCreate")
			{
				ShowPracticeSummary("You have memorized all Cards for " + m_Inst.ActiveLanguage.Name + " language in this Vocabulary!", false);
				btnCheck.Enabled	= false;
				btnMemorize.Enabled	= false;
				return;
			}

			// Preparing statistics log

			m_StItem		= new StatItem("Begin practice: Mosaic");
			// The session header goes to the text log, and the same values are stored on m_StItem
			// under the keys shown.
			stLog.AddTextLog(m_StItem.Action + "\n", FontStyle.Bold);

			m_StItem.Values.Add("Date", DateTime.Now);
			stLog.TextLogReset();
			stLog.AddTextLog("\tDate: " + m_StItem.Values["Date"].ToString() + "  ");

			m_StItem.Values.Add("Number of Questions", stLog.PlannedVariants);
			stLog.AddTextLog("Number of Questions: " + m_StItem.Values["Number of Questions"].ToString() + "  ");

			m_StItem.Values.Add("Test Direction", m_Config.GetSettingValue(m_Addin, "TestingDirection", "Both"));
			stLog.AddTextLog ("Test Direction: " + m_StItem.Values["Test Direction"].ToString() + "\n");

			m_StItem.Values.Add("Passed Points", m_PassPoints);
			stLog.AddTextLog ("\tPassed Points: " + m_StItem.Values["Passed Points"].ToString() + "  ");

			m_StItem.Values.Add("Bonus for Right Answer", m_Bonus);
			stLog.AddTextLog ("Bonus for Right Answer: " + m_StItem.Values["Bonus for Right Answer"].ToString() + "  ");

			m_StItem.Values.Add("Penalty for Wrong Answer", m_Penalty);
			stLog.AddTextLog ("Penalty for Wrong Answer: " + m_StItem.Values["Penalty for Wrong Answer"].ToString() + "  ");

			m_StItem.Values.Add("Double Penalty", m_DoublePenalty);
			stLog.AddTextLog ("Double Penalty: " + m_StItem.Values["Double Penalty"].ToString() + "\n");

			m_Stat.Stats.Add(m_StItem);

			// ChildStatItems must exist before GetTestVariants enables the buttons, because
			// btnCheck_Click and btnMemorize_Click append to it.
			m_StItem.ChildStatItems	= new StatItems();

			// Start testing session

			GetTestVariants();
		}

		/// <summary>
		/// Returns both panes to list view: hides rtxt, clears all three lists and resets the group
		/// titles. GetTestVariants calls it again, so right answers from an earlier round are
		/// cleared each time.
		/// </summary>
		private void ResetControls()
		{
			// Resetting controls

			rtxt.Visible					= false;
			rtxt.Dock						= DockStyle.None;

			gbCards.Text					= "Cards (0)";
			gbRAnswers.Text					= "Right Answers (0)";

			lstCards.Items.Clear();
			lstCards.Visible				= true;

			lstAnswers.Items.Clear();
			lstAnswers.Visible				= true;

			lstRAnswers.Items.Clear();

			spltV.Visible					= true;
		}

		/// <summary>
		/// Fills one round. After the checks for no cards, an empty portion and no remaining
		/// variants, it asks the active language for up to PlannedVariants cards in the chosen
		/// direction. It puts the same Card objects in lstCards and lstAnswers, shuffles lstAnswers
		/// and selects the first row of each.
		/// </summary>
		private void GetTestVariants()
		{
			ResetControls();

			// Selectind Testing Cards from Portion to "selected range" array

			if(m_Cards == null)
			{
				ShowPracticeSummary("There are no Cards for testing.", false);
				btnCheck.Enabled	= false;
				btnMemorize.Enabled	= false;
				return;
			}

			if(m_Cards.Count == 0)
			{
				ShowPracticeSummary("There are no Cards for testing.", false);
				btnCheck.Enabled	= false;
				btnMemorize.Enabled	= false;
				return;
			}
			// An empty portion ends the round with a summary; in the automatic modes m_Portion is
			// reread from the language.
			if(m_Portion.GetCards(true).Count == 0)
			{
				switch(m_Config.GetSettingValue("PortionCreating", "AutomaticPortionCreate"))
				{
					case "ManualPortionCreate":
						ShowPracticeSummary("You have memorized all Cards in this Portion. Create new Portion and try again!", true);
						break;
					case "AutomaticAddNewCard":
						ShowPracticeSummary("You have memorized all Cards in this Portion. Begin new Pracice for creating new Portion!", true);
						m_Portion = m_Inst.ActiveLanguage.Portion;
						break;
					case "AutomaticPortionCreate":
						ShowPracticeSummary("You have memorized all Cards in this Portion. Begin new Pracice for creating new Portion!", true);
						m_Portion = m_Inst.ActiveLanguage.Portion;
						break;
				}
				btnCheck.Enabled	= false;
				btnMemorize.Enabled	= false;
				return;
			}
			// RemainingVariants comes from stLog; zero or less means the planned count has been
			// reached, so the summary is shown.
			if(stLog.RemainingVariants <= 0)
			{
				ShowPracticeSummary("You have finished Practice Successfully!", true);
				btnCheck.Enabled	= false;
				btnMemorize.Enabled	= false;
				return;
			}

			Random	rndm			= new Random(DateTime.Now.Millisecond);

			// Geting test Direction
			string directionMode	= string.Empty;
			// DIRECTION comes from the host, not from the TestingDirection setting that is logged.
			// Direct passes true and Inverse passes false; Both picks one of the two with equal
			// odds for the whole round.
			directionMode			= (string)m_Inst.GetParameter("DIRECTION", "Direct");
			Cards testCards			= null;
			switch(directionMode)
			{
				case "Direct":
					testCards		= m_Inst.ActiveLanguage.GetTestingVariants(
						true, stLog.PlannedVariants);
					break;
				case "Inverse":
					testCards		= m_Inst.ActiveLanguage.GetTestingVariants(
						false, stLog.PlannedVariants);
					break;
				case "Both":
					if(rndm.Next(2) == 1)
						testCards	= m_Inst.ActiveLanguage.GetTestingVariants(
						true, stLog.PlannedVariants);
					else
						testCards	= m_Inst.ActiveLanguage.GetTestingVariants(
						false, stLog.PlannedVariants);
					break;
			}

			if(testCards.Count == 0)
			{
				ShowPracticeSummary("Don't have Cards for Testing Practices", false);
				btnCheck.Enabled	= false;
				btnMemorize.Enabled	= false;
				return;
			}

			btnCheck.Enabled		= true;
			btnMemorize.Enabled     = true;

			foreach(Card card in testCards)
			{
				lstCards.Items.Add(card);
				lstAnswers.Items.Add(card);
			}

			// Mixing falsly asnwers
		
			Random rndList = new Random();
			object obj;
			// Each pass removes item i and reinserts it at a random index from 0 to Count-2 of the
			// shortened list. Example with 3 items: removing item 0 leaves 2, and Next(0, 2) puts
			// it at index 0 or 1.
			for(int i = 0; i < lstAnswers.Items.Count; i++)
			{
				obj = lstAnswers.Items[i];
				lstAnswers.Items.RemoveAt(i);
				lstAnswers.Items.Insert(rndList.Next(0, lstAnswers.Items.Count), obj);
			}

			gbCards.Text					= "Cards (" + testCards.Count.ToString() + ")";

			// Select first cards in listboxes

			if(lstCards.Items.Count > 0 && lstAnswers.Items.Count > 0)
			{
				// Selecting the first rows gives Check a pair to compare; with no items the
				// buttons are disabled instead.
				lstCards.SelectedIndex		= 0;
				lstAnswers.SelectedIndex	= 0;
			}
			else
			{
				btnCheck.Enabled			= false;
				btnMemorize.Enabled			= false;
			}
		}

		/// <summary>
		/// Replaces both lists with rtxt docked to fill and writes the message in 14-point bold.
		/// With ShowSummary true it appends counts from stLog. Each SelectionFont set before
		/// SelectedText styles only the text inserted next at the caret.
		/// </summary>
		private void ShowPracticeSummary(string message, bool ShowSummary)
		{
			// Showing summary of practice

			lstCards.Visible				= false;
			lstAnswers.Visible				= false;
			spltV.Visible					= false;

			rtxt.Clear();
			rtxt.Visible					= true;
			rtxt.Dock						= DockStyle.Fill;

			rtxt.ReadOnly					= true;
			rtxt.ScrollBars					= RichTextBoxScrollBars.Vertical;
			rtxt.TabStop					= false;

			rtxt.SelectionFont				= new Font(rtxt.Font.FontFamily, 14, FontStyle.Bold);
			rtxt.SelectedText				= message;

			if(!ShowSummary) return;

			rtxt.SelectionFont				= rtxt.Font.Clone() as Font;
			rtxt.SelectedText				= "\n\t";
			rtxt.SelectionFont				= new Font(rtxt.Font.FontFamily, 12, FontStyle.Underline);
			rtxt.SelectedText				= "Practice Summary:";
			
			rtxt.SelectionFont				= rtxt.Font.Clone() as Font;
			rtxt.SelectedText				= "\n\t\t";
			rtxt.SelectedText				= "Cards Processed: " + stLog.ProcessedVariants.ToString();
			rtxt.SelectedText				= "\n\t\t";
			// CurrentVariant starts at 1, so skipped cards are CurrentVariant - 1 - ProcessedVariants.
			rtxt.SelectedText				= "Cards Skipped: " + Convert.ToString (stLog.CurrentVariant - 1 - stLog.ProcessedVariants);
			rtxt.SelectedText				= "\n\t\t";
			rtxt.SelectedText				= "Right Answers: " + stLog.RightAnswers.ToString();
			rtxt.SelectedText				= "\n\t\t";
			rtxt.SelectedText				= "Wrong Answers: " + stLog.WrongAnswers.ToString();
			rtxt.SelectedText				= "\n\t\t";
			rtxt.SelectedText				= "Memorized Cards: " + stLog.MemorizedVariants.ToString();
			rtxt.SelectedText				= "\n\t\t";
		}

		/// <summary>
		/// Works like closing a standalone form: it saves the form's state, then minimizes and
		/// hides it without disposing it.
		/// </summary>
		private void btnFinish_Click(object sender, System.EventArgs e)
		{
			m_Inst.SaveControlState(m_Addin, this);
			this.WindowState = FormWindowState.Minimized;
			this.Hide();
		}

		/// <summary>
		/// Starts a whole new session, rereading settings and rebuilding the portion and the
		/// statistics entry.
		/// </summary>
		private void btnPractice_Click(object sender, System.EventArgs e)
		{
			PreparePractice();
		}

		/// <summary>
		/// Picks colors by row state. The focused row gets the highlight colors, a selected but
		/// unfocused row gets the control background, and all other rows use the list's own colors.
		/// </summary>
		private void ListBox_DrawItem(object sender, DrawItemEventArgs e)
		{
			ListBox lst				= sender as ListBox;

			if((e.State & DrawItemState.Focus) == DrawItemState.Focus)
			{
				DrawListItem(lst, e, SystemBrushes.Highlight, SystemBrushes.HighlightText);
			}
			else if((e.State & DrawItemState.Selected) == DrawItemState.Selected)
			{
				DrawListItem(lst, e, SystemBrushes.Control, new SolidBrush(lst.ForeColor));
			}
			else
			{
				DrawListItem(lst, e, new SolidBrush(lst.BackColor), new SolidBrush(lst.ForeColor));
			}
		}

		/// <summary>
		/// Draws one row as a run of strings, advancing x by each measured width so pieces in
		/// different fonts line up. Which fields appear depends on lst.Name and the card's
		/// IsDirect. A negative index, as in an empty list, draws nothing.
		/// </summary>
		private void DrawListItem(ListBox lst, DrawItemEventArgs e, Brush ItemBrush, Brush ItemTextBrush)
		{
			if(e.Index < 0)
				return;

			// Setup start position

			float x					= e.Bounds.X;
			float y					= e.Bounds.Y;

			// Calculate items size

			Card card				= lst.Items[e.Index] as Card;
	
			e.Graphics.FillRectangle(ItemBrush, e.Bounds);

			switch(lst.Name)
			{
				//
				// CARDS LISTBOX
				//
				case "lstCards":
					// Card side: a direct card shows its word in cFont, followed by its
					// transcription in trFont inside brackets drawn in the list's family at
					// cFont's size. An inverse card shows only its word in tFont.
					if(card.IsDirect)
					{
						e.Graphics.DrawString(card.Word, cFont, ItemTextBrush, x, y);
						if(card.Transcription.Length > 0)
						{
							Font	nfont = new Font(lst.Font.FontFamily, cFont.Size);
							x			+= e.Graphics.MeasureString(card.Word, cFont).Width;
							e.Graphics.DrawString(" [", nfont, ItemTextBrush, x, y);
							x			+= e.Graphics.MeasureString(" [", nfont).Width;
							e.Graphics.DrawString(card.Transcription, trFont, ItemTextBrush, x, y);
							x			+= e.Graphics.MeasureString(card.Transcription, trFont).Width;
							e.Graphics.DrawString("]", nfont, ItemTextBrush, x, y);
						}
					}
					else
						e.Graphics.DrawString(card.Word, tFont, ItemTextBrush, x, y);
					break;

				//
				// ANSWERS LISTBOX
				//
				case "lstAnswers":
					// Answer side shows the translations numbered, as in "1) a  2) b  ". Direct
					// cards use tFont; inverse cards use cFont and add any transcription in
					// brackets.
					if(card.IsDirect)
					{
						Font	nFont = new Font(lst.Font.FontFamily, tFont.Size);
						int		nmb	= 1;
						foreach(Translation trl in card.Translations)
						{
							e.Graphics.DrawString(nmb.ToString() + ") ", nFont, ItemTextBrush, x, y);
							x		+= e.Graphics.MeasureString(nmb.ToString() + ") ", nFont).Width;
							e.Graphics.DrawString(trl.Text, tFont, ItemTextBrush, x, y);
							x		+= e.Graphics.MeasureString(trl.Text, tFont).Width;
							e.Graphics.DrawString("  ", nFont, ItemTextBrush, x, y);
							x		+= e.Graphics.MeasureString("  ", nFont).Width;
							nmb++;
						}
					}
					else
					{
						int		nmb	= 1;
						Font	nFont = new Font(lst.Font.FontFamily, cFont.Size);
						foreach(Translation trl in card.Translations)
						{
							e.Graphics.DrawString(nmb.ToString() + ") ", nFont, ItemTextBrush, x, y);
							x		+= e.Graphics.MeasureString(nmb.ToString() + ") ", nFont).Width;
							e.Graphics.DrawString(trl.Text, cFont, ItemTextBrush, x, y);
							x		+= e.Graphics.MeasureString(trl.Text, cFont).Width;
							if(trl.Transcription.Length > 0)
							{
								e.Graphics.DrawString(" [", nFont, ItemTextBrush, x, y);
								x	+= e.Graphics.MeasureString(" [", nFont).Width;
								e.Graphics.DrawString(trl.Transcription, trFont, ItemTextBrush, x, y);
								x	+= e.Graphics.MeasureString(trl.Transcription, trFont).Width;
								e.Graphics.DrawString("]", nFont, ItemTextBrush, x, y);
								x	+= e.Graphics.MeasureString("]", nFont).Width;
							}
							e.Graphics.DrawString("  ", nFont, ItemTextBrush, x, y);
							x		+= e.Graphics.MeasureString("  ", nFont).Width;
							nmb++;
						}
					}
					break;
				//
				// RIGHT ANSWERS LISTBOX
				//
				case "lstRAnswers":
					// Right-answer rows show the word, " - ", the numbered translations and the
					// card's current points.
					if(card.IsDirect)
					{
						Font	nFont = new Font(lst.Font.FontFamily, cFont.Size);
						e.Graphics.DrawString(card.Word, cFont, ItemTextBrush, x, y);
						x			+= e.Graphics.MeasureString(card.Word, cFont).Width;
						if(card.Transcription.Length > 0)
						{
							e.Graphics.DrawString(" [", nFont, ItemTextBrush, x, y);
							x		+= e.Graphics.MeasureString(" [", nFont).Width;
							e.Graphics.DrawString(card.Transcription, trFont, ItemTextBrush, x, y);
							x		+= e.Graphics.MeasureString(card.Transcription, trFont).Width;
							e.Graphics.DrawString("]", nFont, ItemTextBrush, x, y);
							x		+= e.Graphics.MeasureString("]", nFont).Width;
						}
						e.Graphics.DrawString(" - ", nFont, ItemTextBrush, x, y);
						x			+= e.Graphics.MeasureString(" - ", nFont).Width;
						int		nmb	= 1;
						nFont = new Font(lst.Font.FontFamily, tFont.Size);
						foreach(Translation trl in card.Translations)
						{
							e.Graphics.DrawString(nmb.ToString() + ") ", nFont, ItemTextBrush, x, y);
							x		+= e.Graphics.MeasureString(nmb.ToString() + ") ", nFont).Width;
							e.Graphics.DrawString(trl.Text, tFont, ItemTextBrush, x, y);
							x		+= e.Graphics.MeasureString(trl.Text, tFont).Width;
							e.Graphics.DrawString("  ", nFont, ItemTextBrush, x, y);
							x		+= e.Graphics.MeasureString("  ", nFont).Width;
							nmb++;
						}
						// Points are the card's Testing Bonus sum minus its Penalty sum, or 0 when
						// the card has no statistics. Example: two bonuses of 4 and one penalty of
						// 2 give 6.
						int points		= 0;
						if(m_Stat[m_Inst.ActiveLanguage, card] != null)
							points		= m_Stat[m_Inst.ActiveLanguage, card].Sum("Testing", "Bonus") 
								- m_Stat[m_Inst.ActiveLanguage, card].Sum("Testing", "Penalty");
						e.Graphics.DrawString("Points: " + points.ToString(), nFont, ItemTextBrush, x, y);
					}
					else
					{
						Font	nFont = new Font(lst.Font.FontFamily, tFont.Size);
						e.Graphics.DrawString(card.Word, tFont, ItemTextBrush, x, y);
						x			+= e.Graphics.MeasureString(card.Word, tFont).Width;
						e.Graphics.DrawString(" - ", nFont, ItemTextBrush, x, y);
						x			+= e.Graphics.MeasureString(" - ", nFont).Width;
						int		nmb	= 1;
						nFont = new Font(lst.Font.FontFamily, cFont.Size);
						foreach(Translation trl in card.Translations)
						{
							e.Graphics.DrawString(nmb.ToString() + ") ", nFont, ItemTextBrush, x, y);
							x		+= e.Graphics.MeasureString(nmb.ToString() + ") ", nFont).Width;
							e.Graphics.DrawString(trl.Text, cFont, ItemTextBrush, x, y);
							x		+= e.Graphics.MeasureString(trl.Text, cFont).Width;
							if(trl.Transcription.Length > 0)
							{
								e.Graphics.DrawString(" [", nFont, ItemTextBrush, x, y);
								x	+= e.Graphics.MeasureString(" [", nFont).Width;
								e.Graphics.DrawString(trl.Transcription, trFont, ItemTextBrush, x, y);
								x	+= e.Graphics.MeasureString(trl.Transcription, trFont).Width;
								e.Graphics.DrawString("]", nFont, ItemTextBrush, x, y);
								x	+= e.Graphics.MeasureString("]", nFont).Width;
							}
							e.Graphics.DrawString("  ", nFont, ItemTextBrush, x, y);
							x		+= e.Graphics.MeasureString("  ", nFont).Width;
							nmb++;
						}
						int points		= 0;
						if(m_Stat[m_Inst.ActiveLanguage, card] != null)
							points		= m_Stat[m_Inst.ActiveLanguage, card].Sum("Testing", "Bonus") 
								- m_Stat[m_Inst.ActiveLanguage, card].Sum("Testing", "Penalty");
						e.Graphics.DrawString("Points: " + points.ToString(), nFont, ItemTextBrush, x, y);
					}
					break;
			}
		}

		/// <summary>
		/// Check user answer
		/// </summary>
		private void btnCheck_Click(object sender, System.EventArgs e)
		{
			// Select Cards

			Card selCard			= lstCards.SelectedItem as Card;
			// Needs a selection in both lists. The button is enabled only while rows exist, and a
			// drop calls this handler with null arguments after DragOver has set the selections.
			Card selAnswer			= lstAnswers.SelectedItem as Card;

			// Check user selection compare

			bool Correct			= false;
			// rightCards holds the cards reported in the UpdateCardsInfo message at the end; the
			// chosen answer card joins it only under double penalty.
			Cards rightCards		= new Cards(false);
			rightCards.Add(selCard);

			// A pairing is right when both cards have the same number of translations and each
			// translation text of the card appears among the answer's. Example: {a, b} against {b,
			// a} is right, while {a, b} against {a, c} fails on b. A different card with the same
			// translations therefore also counts as right.
			if(selCard.Translations.Count	== selAnswer.Translations.Count)
				foreach(Translation trl1 in selCard.Translations)
				{
					Correct			= false;
					foreach(Translation trl2 in selAnswer.Translations)
					{
						if(trl1.Text == trl2.Text)
						{
							Correct	= true;
							break;
						}
					}
					if(!Correct)
						break;
				}

			// Statistics and log actions

			Language		curLang	= m_Inst.ActiveLanguage;

			Font			strFont	= null;
			int				points	= 0;
			int				pos;
			StatItem		Item;

			// Each check adds a Show Card child under the session item, and the outcome is
			// attached below it.
			m_StItemChild			= new StatItem("Show Card");
			m_StItemChild.Values.Add("Card", selCard.Word);
			m_StItemChild.ChildStatItems = new StatItems();
			m_StItem.ChildStatItems.Add(m_StItemChild);

			stLog.TextLogReset();
			stLog.AddTextLog("Selected Card:", FontStyle.Underline);
			if(selCard.IsDirect)
				stLog.AddTextLog(" " + selCard.Word, cFont);
			else
				stLog.AddTextLog(" " + selCard.Word, tFont);
			stLog.AddTextLog("\n", null);

			if(Correct)
			{
				// A right answer adds m_Bonus to the card and to each translation's statistics
				// entry with the opposite direction flag, then recomputes the card's net points.
				m_Stat.Add(curLang, selCard).Add(new StatItem(
					"Testing", true, "Bonus", m_Bonus));
				points				= m_Stat[curLang, selCard].Sum("Testing", "Bonus")
					- m_Stat[curLang, selCard].Sum("Testing", "Penalty");

				if(!selCard.IsDirect)
				{
					foreach(Translation trl in selCard.Translations)
						m_Stat.Add(curLang, true, trl.Text).Add(new StatItem(
							"Testing", true, "Bonus", m_Bonus));
					strFont			= cFont;
				}
				else
				{
					foreach(Translation trl in selCard.Translations)
						m_Stat.Add(curLang, false, trl.Text).Add(new StatItem(
							"Testing", true, "Bonus", m_Bonus));
					strFont			= tFont;
				}
					
				Item				= new StatItem("Right Answer");
				string answArray	= string.Empty;
				foreach(Translation trl in selCard.Translations)
				{
					if(answArray.Length > 0)
						answArray	= answArray + ", " + trl.Text;
					else
						answArray	= trl.Text;
				}
				Item.Values.Add("Answer", answArray);
				m_StItemChild.ChildStatItems.Add(Item);
				
				stLog.ProcessedVariants++;
				stLog.RightAnswers++;

				stLog.AddTextLog("\tRight Answer: ", null);
				stLog.AddTextLog(answArray, strFont, Color.Green);
				stLog.AddTextLog("  Points: " + points.ToString(), null, Color.Empty);

				// Reaching m_PassPoints memorizes the card: the opposite-direction entry of each
				// translation and the card itself are removed from the portion. Example with bonus
				// 4, penalty 2 and pass 18: five right answers from zero give 20, and five after
				// one wrong answer give 18; either passes.
				if(points >= m_PassPoints)
				{
					if(!selCard.IsDirect)
						foreach(Translation trl in selCard.Translations)
						{
							pos		= curLang.Portion.GetCard(trl.Text, true, true);
							if(pos >= 0)
								curLang.Portion.RemoveAt(pos);
						}
					else
						foreach(Translation trl in selCard.Translations)
						{
							pos		= curLang.Portion.GetCard(trl.Text, false, true);
							if(pos >= 0)
								curLang.Portion.RemoveAt(pos);
						}
					if(curLang.Portion.GetCard(selCard) >= 0)
						curLang.Portion.Remove(selCard);

					stLog.MemorizedVariants++;
					stLog.AddTextLog("   ", null);
					stLog.AddTextLog("Memorized", FontStyle.Underline);
				}
				stLog.AddTextLog("\n", null);

				// A right pair leaves both lists, and the right-answers list gets the card and
				// selects it. The selection stays at the same index, or moves up one when the last
				// row was removed: with rows 0 to 2 and row 2 removed, row 1 is selected.
				int selIndex		= lstCards.SelectedIndex;
				int selIndex2		= lstAnswers.SelectedIndex;

				lstCards.Items.Remove(selCard);
				lstAnswers.Items.Remove(selAnswer);
				lstRAnswers.Items.Add(selCard);
				lstRAnswers.SetSelected(lstRAnswers.Items.Count - 1, true);

				if(selIndex < lstCards.Items.Count)
					lstCards.SelectedIndex	= selIndex;
				else if(lstCards.Items.Count > 0)
					lstCards.SelectedIndex	= selIndex - 1;
				if(selIndex2 < lstAnswers.Items.Count)
					lstAnswers.SelectedIndex	= selIndex2;
				else if(lstAnswers.Items.Count > 0)
					lstAnswers.SelectedIndex	= selIndex2 - 1;

				gbCards.Text				= "Cards (" + lstCards.Items.Count.ToString() + ")";
				gbRAnswers.Text				= "Right Answers (" + lstRAnswers.Items.Count.ToString() + ")";

				// Stop testing if not have more complicted cards

				if(lstCards.Items.Count == 0)
				{
					btnCheck.Enabled		= false;
					btnMemorize.Enabled		= false;
				}
			}
			else
			{
				// A wrong answer adds m_Penalty to the card and to its opposite-direction
				// translation entries. The lists are left unchanged so the card can be tried
				// again, and ProcessedVariants is not incremented.
				m_Stat.Add(curLang, selCard).Add(new StatItem(
					"Testing", true, "Penalty", m_Penalty));
				points				= m_Stat[curLang, selCard].Sum("Testing", "Bonus")
					- m_Stat[curLang, selCard].Sum("Testing", "Penalty");

				if(!selCard.IsDirect)
				{
					foreach(Translation trl in selCard.Translations)
						m_Stat.Add(curLang, true, trl.Text).Add(new StatItem(
							"Testing", true, "Penalty", m_Penalty));
					strFont			= cFont;
				}
				else
				{
					foreach(Translation trl in selCard.Translations)
						m_Stat.Add(curLang, false, trl.Text).Add(new StatItem(
							"Testing", true, "Penalty", m_Penalty));
					strFont			= tFont;
				}

				Item				= new StatItem("Wrong Answer");
				string answArray	= string.Empty;
				foreach(Translation trl in selAnswer.Translations)
				{
					if(answArray.Length > 0)
						answArray	= answArray + ", " + trl.Text;
					else
						answArray	= trl.Text;
				}
				Item.Values.Add("Answer", answArray);
				m_StItemChild.ChildStatItems.Add(Item);
				// end statistic form front site

				stLog.WrongAnswers++;
				stLog.AddTextLog("\tWrong Answer: ", null);
				stLog.AddTextLog(answArray, strFont, Color.Red);

				// second site statistic
				int			points2	= 0;
				stLog.TextLogReset();
				// With double penalty the chosen answer card is also penalised, its points are
				// shown next to the card's, and it is reported together with the card.
				if(m_DoublePenalty)
				{
					rightCards.Add(selAnswer);
					m_Stat.Add(curLang, selAnswer).Add(new StatItem(
						"Testing", true, "Penalty", m_Penalty));
					points2	= m_Stat[curLang, selAnswer].Sum("Testing", "Bonus")
						- m_Stat[curLang, selAnswer].Sum("Testing", "Penalty");
				}
				
				stLog.AddTextLog(" - ", null, Color.Empty);
				if(selAnswer.IsDirect)
				{
					stLog.AddTextLog(selAnswer.Word, cFont);
				}
				else
				{
					stLog.AddTextLog(selAnswer.Word, tFont);
				}
					
				// The wrong-answer item records the answer card's word as well as its translation
				// text.
				Item.Values.Add("Card", selAnswer.Word);
				if(m_DoublePenalty && points2 != -10001)
					stLog.AddTextLog("  Card Points: " + points.ToString() + "  Answer Points: " + points2.ToString(), null);
				else
					stLog.AddTextLog("  Card Points: " + points.ToString(), null);
				stLog.AddTextLog("\n");
			}
			// Send right answer info to "Card manager"
			m_Inst.RaiseMessage(new AddinMessage("UpdateCardsInfo", rightCards));
		}

		/// <summary>
		/// Marks the selected card memorized outright by adding a Bonus of m_PassPoints, which
		/// raises its net points by exactly the passing value. It then removes the card and its
		/// opposite-direction translation entries from the portion.
		/// </summary>
		private void btnMemorize_Click(object sender, System.EventArgs e)
		{
			Language currentLang	= m_Inst.ActiveLanguage;
			Card selCard			= lstCards.SelectedItem as Card;

			m_Stat.Add(currentLang, selCard).Add(new StatItem(
				"Testing", true, "Bonus", m_PassPoints));

			int pos;
			if(!selCard.IsDirect)
				foreach(Translation trl in selCard.Translations)
				{
					m_Stat.Add(currentLang, true, trl.Text).Add(new StatItem(
						"Testing", true, "Bonus", m_PassPoints));

					pos	= currentLang.Portion.GetCard(trl.Text, true, true);
					if(pos >= 0)
						currentLang.Portion.RemoveAt(pos);
				}
			else
				foreach(Translation trl in selCard.Translations)
				{
					m_Stat.Add(currentLang, false, trl.Text).Add(new StatItem(
						"Testing", true, "Bonus", m_PassPoints));

					pos	= currentLang.Portion.GetCard(trl.Text, false, true);
					if(pos >= 0)
						currentLang.Portion.RemoveAt(pos);
				}
			currentLang.Portion.Remove(selCard);

			// Remove cards from listboxes

			int selIndex			= lstCards.SelectedIndex;
			int selIndex2			= lstAnswers.SelectedIndex;
			lstCards.Items.Remove(selCard);

			// The answer row is removed by object first. When the same card is not in lstAnswers,
			// the first answer card with the same translation set is removed, using the same
			// count-and-text match as btnCheck_Click. If none matches, no answer row is removed.
			if(lstAnswers.Items.Contains(selCard))
				lstAnswers.Items.Remove(selCard);
			else
			{
				int index	= -1;
				for(int i	= 0; i < lstAnswers.Items.Count; i++)
				{
					Card answerCard	= lstAnswers.Items[i] as Card;
					if(selCard.Translations.Count == answerCard.Translations.Count)
					{
						foreach(Translation trl1 in selCard.Translations)
						{
							index	= -1;
							foreach(Translation trl2 in answerCard.Translations)
							{
								if(trl1.Text == trl2.Text)
								{
									index = i;
									break;
								}
							}
							if(index < 0) break;
						}
					}
					if(index >= 0) break;
				}
				if(index >= 0)
					lstAnswers.Items.RemoveAt(index);
			}

			// Add card to right answers list

			lstRAnswers.Items.Add(selCard);
			// Selection and group titles are then updated in the same way as after a right check.
			lstRAnswers.SetSelected(lstRAnswers.Items.Count - 1, true);

			// Selecting next position in cards and answers list

			if(selIndex < lstCards.Items.Count)
				lstCards.SelectedIndex	= selIndex;
			else if(lstCards.Items.Count > 0)
				lstCards.SelectedIndex	= selIndex - 1;

			if(selIndex2 < lstAnswers.Items.Count)
				lstAnswers.SelectedIndex	= selIndex2;
			else if(lstAnswers.Items.Count > 0)
				lstAnswers.SelectedIndex	= selIndex2 - 1;

			// Updating number of selected and passed cards

			gbCards.Text				= "Cards (" + lstCards.Items.Count.ToString() + ")";
			gbRAnswers.Text				= "Right Answers (" + lstRAnswers.Items.Count.ToString() + ")";

			// Stop testing if not have more complicted cards

			if(lstCards.Items.Count == 0)
			{
				btnCheck.Enabled		= false;
				btnMemorize.Enabled		= false;
			}

			// Update statisticsLog

			stLog.MemorizedVariants++;
			// Memorizing counts as both processed and memorized, and it is logged as a Show Card
			// child holding a Memorized item.
			stLog.ProcessedVariants++;

			m_StItemChild				= new StatItem("Show Card");
			m_StItemChild.Values.Add("Card", selCard.Word);
			m_StItemChild.ChildStatItems = new StatItems();
			m_StItem.ChildStatItems.Add(m_StItemChild);

			stLog.TextLogReset();
			stLog.AddTextLog("Selected Card:", FontStyle.Underline);
			if(selCard.IsDirect)
				stLog.AddTextLog(" " + selCard.Word, cFont);
			else
				stLog.AddTextLog(" " + selCard.Word, tFont);
			stLog.AddTextLog("\t", null);
			stLog.AddTextLog("Memorized", FontStyle.Underline);
			stLog.AddTextLog("\n", null);
			m_StItemChild.ChildStatItems.Add(new StatItem("Memorized"));

			// Send right answer info to "Card manager"
			Cards rightCards		= new Cards(false);
			rightCards.Add(selCard);
			m_Inst.RaiseMessage(new AddinMessage("UpdateCardsInfo", rightCards));
		}
		
		/// <summary>
		/// Starts a drag that shows an image of the selected row, with the hotspot derived from the
		/// image size. DoDragDrop blocks until the drop ends, and the drag image is cleared after
		/// it returns.
		/// </summary>
		private void ListBox_ItemDrag(object sender, System.Windows.Forms.ItemDragEventArgs e)
		{
			DrawDragImage((ListBox)sender);

			imgListDrag.StartDrag(0, imgListDrag.Imagelist.ImageSize.Width / 2, -imgListDrag.Imagelist.ImageSize.Height);
			((ListBox)sender).DoDragDrop((ListBox)sender, DragDropEffects.Move);
			imgListDrag.CompleteDrag();
		}

		private void ListBox_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
	
			// Only ListBox data is accepted, since drags put the source ListBox itself in the data
			// object.
			if(e.Data.GetDataPresent(((ListBox)sender).GetType()))
			{
				e.Effect = DragDropEffects.Move; 
			}
		}

		private void ListBox_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
		{
			ListBox lstDest = sender as ListBox;
			// Dropping back on the source list is refused. Over the other list, the row under the
			// pointer is selected, so the drop compares the dragged row with it.
			if(e.Data.GetDataPresent(lstDest.GetType()))
			{
				ListBox lstSource = (ListBox)e.Data.GetData("System.Windows.Forms.ListBox");
				if(lstSource.Equals(sender))
				{
					e.Effect = DragDropEffects.None;
					return;
				}
		
				// IndexFromPoint gives a negative value when the pointer is off the rows, and the
				// selection is then left alone.
				int newIndex = lstDest.IndexFromPoint(lstDest.PointToClient(new Point(e.X, e.Y)));
				if(newIndex != lstDest.SelectedIndex && newIndex >= 0)
				{
					lstDest.SetSelected(newIndex, true);
				}
			}
		}

		/// <summary>
		/// A move drop runs the same check as the Check button against the two current selections.
		/// </summary>
		private void ListBox_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if(e.Effect == DragDropEffects.Move)
			{
				
				imgListDrag.CompleteDrag();
				btnCheck_Click(null, null);
			}
		}

		/// <summary>
		/// GiveFeedback fires repeatedly while a drag runs, so imgListDrag.DragDrop is called on
		/// each pointer update.
		/// </summary>
		private void ListBox_GiveFeedback(object sender, GiveFeedbackEventArgs e)
		{
			imgListDrag.DragDrop();
		}

		/// <summary>
		/// Clearing the rectangle stops MouseMove from starting a drag until the next press.
		/// </summary>
		private void ListBox_MouseUp(object sender, MouseEventArgs e)
		{
			dragBoxFromMouseDown	= Rectangle.Empty;
			imgListDrag.CompleteDrag();
		}

		private void ListBox_MouseMove(object sender, MouseEventArgs e)
		{
			// A drag starts only with the left button held and the pointer outside the press
			// rectangle, so small movements during a click do not start one.
			if(((e.Button & MouseButtons.Left) == MouseButtons.Left) &&
				(dragBoxFromMouseDown != Rectangle.Empty && 
				!dragBoxFromMouseDown.Contains(e.X, e.Y)))
			{
				DrawDragImage((ListBox)sender);
				imgListDrag.StartDrag(0, imgListDrag.Imagelist.ImageSize.Width / 2, -imgListDrag.Imagelist.ImageSize.Height);
				((ListBox)sender).DoDragDrop((ListBox)sender, DragDropEffects.Move);
				imgListDrag.CompleteDrag();
			}
		}

		/// <summary>
		/// Renders the selected row into a bitmap of at most 256x256 for imgListDrag, with
		/// highlight text on a highlight background. Width is the smaller of 256 and the list
		/// width. Height is the number of selected rows times the row height, capped at 256, so one
		/// 16-pixel row gives 16. lstRAnswers has no case, so its image is background only.
		/// </summary>
		private void DrawDragImage(ListBox lst)
		{
			if(lst.SelectedItems.Count == 0) return;
			// draw capture image
			ImageList		imgList		= new ImageList();
			int				imgW		= 256;
			int				imgH		= 256;
			if(lst.Bounds.Width < imgW) imgW = lst.Bounds.Width;
			if(lst.SelectedItems.Count * lst.GetItemRectangle(0).Height < imgH) imgH = lst.SelectedItems.Count * lst.GetItemRectangle(0).Height;

			imgList.ImageSize				= new Size(imgW, imgH);
			imgListDrag.Imagelist			= imgList;

			Bitmap bmp						= new Bitmap(imgList.ImageSize.Width, imgList.ImageSize.Height);
			Graphics grh					= System.Drawing.Graphics.FromImage(bmp);
			imgList.Images.Clear();

			grh.FillRectangle(SystemBrushes.Highlight, 0, 0, bmp.Width, bmp.Height);
			float x							= 0;
			float y							= 0;
			Brush brush						= SystemBrushes.HighlightText;
			
			Card card						= lst.SelectedItem as Card;
			
			switch(lst.Name)
			{
				//
				// CARDS LISTBOX
				//
				case "lstCards":
					if(card.IsDirect)
					{
						x					+= gDrawString(grh, card.Word, cFont, brush, x, y);
						if(card.Transcription.Length > 0)
						{
							Font	nfont = new Font(lst.Font.FontFamily, cFont.Size);
							x			+= gDrawString(grh, " [", nfont, brush, x, y);
							x			+= gDrawString(grh, card.Transcription, trFont, brush, x, y);
							x			+= gDrawString(grh, "]", nfont, brush, x, y);
						}
					}
					else
						x					+= gDrawString(grh, card.Word, tFont, brush, x, y);
					break;

				//
				// ANSWERS LISTBOX
				//
				case "lstAnswers":
					
					if(card.IsDirect)
					{
						Font	nFont		= new Font(lst.Font.FontFamily, tFont.Size);
						int		nmb			= 1;
						foreach(Translation trl in card.Translations)
						{
							x				+= gDrawString(grh, nmb.ToString() + ") ", nFont, brush, x, y);
							x				+= gDrawString(grh, trl.Text, tFont, brush, x, y);
							x				+= gDrawString(grh, "  ", nFont, brush, x, y);
							nmb++;
						}
					}
					else
					{
						int		nmb			= 1;
						Font	nFont		= new Font(lst.Font.FontFamily, cFont.Size);
						foreach(Translation trl in card.Translations)
						{
							x				+= gDrawString(grh, nmb.ToString() + ") ", nFont, brush, x, y);
							x				+= gDrawString(grh, trl.Text, cFont, brush, x, y);
							if(trl.Transcription.Length > 0)
							{
								x			+= gDrawString(grh, " [", nFont, brush, x, y);
								x			+= gDrawString(grh, trl.Transcription, trFont, brush, x, y);
								x			+= gDrawString(grh, "]", nFont, brush, x, y);
							}
							x				+= gDrawString(grh, "  ", nFont, brush, x, y);
							nmb++;
						}
					}
					break;
			}

			// Black is passed as the mask color when the bitmap is added, so black pixels become
			// transparent.
			imgList.Images.Add(bmp, Color.Black);
		}

		/// <summary>
		/// Draws text at x within a 256-pixel-wide image and returns the width used, so callers can
		/// advance x. Text that would reach the edge is cut character by character and followed by
		/// "...". Nothing is drawn when x is already past 255. Example: at x 200, an 80-wide word
		/// with 10-wide dots keeps characters while x plus their width stays within 245, then draws
		/// the dots after them.
		/// </summary>
		private float gDrawString(Graphics grph, string text, Font fnt, Brush brush, float x, float y)
		{
			float	width = grph.MeasureString(text, fnt).Width;
			if(width + x < 256)
			{
				grph.DrawString(text, fnt, brush, x, y);
				return width;
			}
			if(x > 255)
				return 0;
			// if width + x > 256
			width = grph.MeasureString("...", fnt).Width;
			string outText = string.Empty;
			for(int i = 0; i < text.Length; i ++)
			{
				if(x + grph.MeasureString(outText + text[i].ToString(), fnt).Width > 255 - width)
					break;
				outText += text[i].ToString();
			}
			grph.DrawString(outText, fnt, brush, x, y);
			width = grph.MeasureString(outText, fnt).Width;
			grph.DrawString("...", fnt, brush, width + x, y);
			return width + grph.MeasureString("...", fnt).Width;
		}
	}
}
