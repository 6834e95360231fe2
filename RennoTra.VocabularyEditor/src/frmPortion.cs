/*
 * A dialog that splits the active language's cards into two lists, available cards and the
 * portion, and lets the user move cards between them with buttons, double-click or drag and drop.
 * OnLoad takes copies of the language's Cards and Portion with GetCards(true) and filters the
 * available copy. It binds both copies to two VirtualListView controls, and each move edits both
 * copies and refreshes both views. The language's own portion is rebuilt from the copy only when
 * the form closes with OK. Cell text is produced per row by lsvCards_ItemParse and cell fonts by
 * lsvCards_CellDraw, and both lists share these handlers.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using RennoTra.AddinInterface;
using RennoTra.VocabularyData;
using RennoTra.Controls;

namespace RennoTra.VocabularyEditor
{
	/// <summary>
	/// Gets its shared application objects from AddinManager in the constructor, so
	/// AddinManager.MainInstance and AddinInstance must be set before the form is created.
	/// </summary>
	public class frmPortion : FormBase
	{
		System.Windows.Forms.Panel pnlLists;
		System.Windows.Forms.Panel pnlCards;
		System.Windows.Forms.Panel pnlCardsLabel;
		System.Windows.Forms.Label lblCards;
		System.Windows.Forms.Panel pnlLeftBtns;
		System.Windows.Forms.Button btnAddCards;
		System.Windows.Forms.Button btnAddCard;
		System.Windows.Forms.TextBox txtFindCard;
		System.Windows.Forms.Panel pnlPortion;
		System.Windows.Forms.Panel pnlRightBtns;
		System.Windows.Forms.Button btnDelCards;
		System.Windows.Forms.Button btnDelCard;
		System.Windows.Forms.Panel pnlPortionLabel;
		System.Windows.Forms.Label lblPortion;
		System.Windows.Forms.Splitter splitter1;
		System.Windows.Forms.GroupBox gbLine;
		System.Windows.Forms.Button btnCancel;
		System.Windows.Forms.Button btnOk;
		System.Windows.Forms.Button btnAutoCreate;
		System.Windows.Forms.Panel pnlButtons;
		System.Windows.Forms.Label lblFPortionCount;
		System.Windows.Forms.Label lblFCardsCount;

		/// <summary>
		/// Both lists are built in the constructor rather than in InitializeComponent, so the
		/// designer does not manage them.
		/// </summary>
		private VirtualListView lsvCards;
		private VirtualListView lsvPortion;

		/// <summary>
		/// cFont is used for a direct card's word and tFont for its translations; reverse cards
		/// swap them. Both are set in OnLoad.
		/// </summary>
		private System.Drawing.Font cFont, tFont;

		/// <summary>
		/// Holds the image list shown under the cursor while dragging; DrawDragImage replaces its
		/// image list at the start of every drag.
		/// </summary>
		private ImageListDrag imgListDrag;

		private IAddinCommunicate m_Inst;
		private IAddin m_Addin;
		private Configuration m_Config;
		/// <summary>
		/// Working copies bound as the lists' DataSource; moves change only these until SavePortion
		/// copies m_Portion back.
		/// </summary>
		private Cards m_Cards;
		private Cards m_Portion;
		/// <summary>
		/// Cards whose score is at or above this value are left out of the available list; it
		/// defaults to 18 when the setting is absent.
		/// </summary>
		private int m_PassPoints;
		/// <summary>
		/// Number of cards requested from CreatePortion by Auto Create; it defaults to 30.
		/// </summary>
		private int m_PortionCount;
		private bool m_Modified;

		/// <summary>
		/// Input language in effect when the find box gained focus, put back when it loses focus.
		/// </summary>
		private InputLanguage m_DefLang = null;

		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Returned by GetCardScores when a card has no statistics, so the Points cell is left
		/// blank.
		/// </summary>
		private const int NoScores = -10001;

		public frmPortion()
		{
			InitializeComponent();

			// Layout stays suspended while both lists are created and docked, then resumes once
			// without forcing a layout pass.
			this.SuspendLayout();

			lsvCards = new VirtualListView();
			lsvCards.Dock = DockStyle.Fill;
			lsvCards.Font = new Font("Microsoft Sans Serif", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			lsvCards.FullRowSelect = true;
			lsvCards.HideSelection = false;
			lsvCards.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			lsvCards.Location = new System.Drawing.Point(0, 26);
			lsvCards.MultiSelect = true;
			lsvCards.Name = "lsvCards";
			lsvCards.Size = new System.Drawing.Size(288, 280);
			lsvCards.AllowDrop = true;
			lsvCards.TabIndex = 1;
			lsvCards.DoubleClick += new System.EventHandler(lsvCards_DoubleClick);
			lsvCards.DragOver += new System.Windows.Forms.DragEventHandler(ListView_DragOver);
			lsvCards.DragDrop += new System.Windows.Forms.DragEventHandler(ListView_DragDrop);
			lsvCards.DragEnter += new DragEventHandler(ListView_DragEnter);
			lsvCards.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(ListView_ItemDrag);
			lsvCards.QueryContinueDrag += new System.Windows.Forms.QueryContinueDragEventHandler(ListView_QueryContinueDrag);
			lsvCards.GiveFeedback += new System.Windows.Forms.GiveFeedbackEventHandler(lsvCards_GiveFeedback);
			lsvCards.SelectedIndexChanged += new System.EventHandler(this.lsvCards_SelectedIndexChanged);
			// The virtual list asks these handlers for each cell's text and font; only the Word
			// column is mapped directly to a card property.
			lsvCards.ItemParse += new ItemParseEventHandler(lsvCards_ItemParse);
			lsvCards.CellDraw += new CellDrawEventHandler(lsvCards_CellDraw);
			lsvCards.CreateColumn("Word", 80, HorizontalAlignment.Left);
			lsvCards.CreateColumn("Translations", 125, HorizontalAlignment.Left);
			lsvCards.CreateColumn("Points", 60, HorizontalAlignment.Right);
			lsvCards.Columns[0].MappingName = "Word";
			pnlCards.Controls.Add(lsvCards);
			// Bringing the Fill-docked list to the front makes it dock last, so it takes only the
			// space left by the label and button panels.
			lsvCards.BringToFront();

			lsvPortion = new VirtualListView();
			lsvPortion.Dock = DockStyle.Fill;
			lsvPortion.Font = new Font("Microsoft Sans Serif", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			lsvPortion.FullRowSelect = true;
			lsvPortion.HideSelection = false;
			lsvPortion.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			lsvPortion.Location = new System.Drawing.Point(0, 26);
			lsvPortion.MultiSelect = true;
			lsvPortion.Name = "lsvPortion";
			lsvPortion.Size = new System.Drawing.Size(301, 300);
			lsvPortion.AllowDrop = true;
			lsvPortion.TabIndex = 1;
			lsvPortion.DoubleClick += new System.EventHandler(lsvPortion_DoubleClick);
			lsvPortion.DragOver += new System.Windows.Forms.DragEventHandler(ListView_DragOver);
			lsvPortion.DragDrop += new System.Windows.Forms.DragEventHandler(ListView_DragDrop);
			lsvPortion.DragEnter += new DragEventHandler(ListView_DragEnter);
			lsvPortion.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(ListView_ItemDrag);
			lsvPortion.QueryContinueDrag += new System.Windows.Forms.QueryContinueDragEventHandler(ListView_QueryContinueDrag);
			lsvPortion.GiveFeedback += new System.Windows.Forms.GiveFeedbackEventHandler(lsvCards_GiveFeedback);
			lsvPortion.SelectedIndexChanged += new System.EventHandler(this.lsvPortion_SelectedIndexChanged);
			lsvPortion.ItemParse += new ItemParseEventHandler(lsvCards_ItemParse);
			lsvPortion.CellDraw += new CellDrawEventHandler(lsvCards_CellDraw);
			lsvPortion.CreateColumn("Word", 90, HorizontalAlignment.Left);
			lsvPortion.CreateColumn("Translations", 130, HorizontalAlignment.Left);
			lsvPortion.CreateColumn("Points", 60, HorizontalAlignment.Right);
			lsvPortion.Columns[0].MappingName = "Word";
			pnlPortion.Controls.Add(lsvPortion);
			lsvPortion.BringToFront();

			this.ResumeLayout(false);

			imgListDrag = new ImageListDrag();

			// int.Parse throws if either setting holds a non-numeric value.
			m_Inst = AddinManager.MainInstance;
			m_Addin = AddinManager.AddinInstance;
			m_Config = m_Inst.Config;
			m_PassPoints = int.Parse(m_Config.GetSettingValue("PassingPoints", "18"));
			m_PortionCount = int.Parse(m_Config.GetSettingValue("PortionCards", "30"));
			m_Modified = false;
		}

		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// The base handler runs first; only an OK result saves, and any other result discards the
		/// working copies.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing (e);

			if (this.DialogResult == DialogResult.OK)
			{
				SavePortion();
			}
		}

		/// <summary>
		/// Rebuilds the language's portion from m_Portion. For each portion card it also adds, from
		/// the language's cards, the card matching each translation text (built as Card(false,
		/// text)), unless the portion already holds it. For example, a card with translations "a"
		/// and "b" adds itself, then the language card for "a" and the one for "b" if each exists.
		/// Translations with no matching card are skipped.
		/// </summary>
		private void SavePortion()
		{
			// With no active language there is nothing to write to, so the dialog closes without
			// saving.
			if (m_Inst.ActiveLanguage == null)
				return;

			Cards lang_Cards = m_Inst.ActiveLanguage.Cards;
			Cards lang_Portion = m_Inst.ActiveLanguage.Portion;

			lang_Portion.Clear();

			foreach (Card card in m_Portion)
			{
				lang_Portion.Add(card);

				foreach (Translation transl in card.Translations)
				{
					Card translCard = new Card(false, transl.Text);

					if (lang_Portion.GetCard(translCard) < 0)
					{
						int indx = lang_Cards.GetCard(translCard);
						if (indx >= 0)
						{
							lang_Portion.Add(lang_Cards[indx]);
						}
					}
				}
			}
		}

		/// <summary>
		/// Returning early leaves Auto Create disabled and m_Cards null, which
		/// txtFindCard_TextChanged checks for.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (m_Inst.ActiveLanguage == null)
				return;

			btnAutoCreate.Enabled = true;

			// load vocabulary cards
			m_Cards = m_Inst.ActiveLanguage.Cards.GetCards(true);
			m_Portion = m_Inst.ActiveLanguage.Portion.GetCards(true);
			cFont = m_Inst.ActiveLanguage.Font;
			tFont = m_Inst.ActiveVocabulary.NativeLanguage.Font;
			// When vocabulary fonts are turned off, each font part is read from config with the
			// vocabulary font's own value as the default, so a missing key keeps that part. A
			// value that fails to convert leaves the whole vocabulary font in place.
			if (m_Config.GetSettingValue(m_Addin, "UseVocabularyFonts", "Yes") == "No")
			{
				try
				{
					cFont = new System.Drawing.Font(
						m_Config.GetSettingValue(m_Addin, "CardsFontFamily", cFont.Name),
						System.Convert.ToSingle(m_Config.GetSettingValue(m_Addin, "CardsFontSize", cFont.Size.ToString())),
						(System.Drawing.FontStyle)System.Convert.ToInt32(m_Config.GetSettingValue(m_Addin, "CardsFontStyle", ((int)cFont.Style).ToString())));
				}
				catch {}
				
				try
				{
					tFont = new System.Drawing.Font(
						m_Config.GetSettingValue(m_Addin, "TranslationsFontFamily", tFont.Name),
						System.Convert.ToSingle(m_Config.GetSettingValue(m_Addin, "TranslationsFontSize", tFont.Size.ToString())),
						(System.Drawing.FontStyle)System.Convert.ToInt32(m_Config.GetSettingValue(m_Addin, "TranslationsFontStyle", ((int)tFont.Style).ToString())));
				}
				catch {}
			}

			// The larger of the two card fonts decides the list font size, so rows are tall enough
			// for either. For example, if cFont is 20 pixels high and the list font 16, the list
			// font becomes its own family at cFont's size.
			Font biggest = tFont;
			if (cFont.Height > tFont.Height)
				biggest = cFont;

			if (biggest.Height > lsvCards.Font.Height)
				lsvCards.Font = new System.Drawing.Font(lsvCards.Font.FontFamily, biggest.Size);
			if (biggest.Height > lsvPortion.Font.Height)
				lsvPortion.Font = new System.Drawing.Font(lsvPortion.Font.FontFamily, biggest.Size);

			this.LoadCards();
			this.LoadPortion();
		}

		/// <summary>
		/// Runs after m_Cards and m_Portion are reassigned, both in OnLoad and after Auto Create.
		/// </summary>
		private void LoadCards()
		{
			// Passed cards are left out. Score looks the card up under its lower-cased word, as
			// the statistics store it.
			for (int index = m_Cards.Count - 1; index >= 0; index--)
			{
				// Walking backwards keeps RemoveAt from shifting cards that have not been checked
				// yet.
				if (m_Inst.LogStatistics.Score(m_Inst.ActiveLanguage, m_Cards[index]) >= m_PassPoints)
				{
					m_Cards.RemoveAt(index);
				}
			}

			// Cards already in the portion are dropped, so a card appears in at most one of the
			// two lists.
			foreach (Card card in m_Portion)
			{
				if (m_Cards.GetCard(card) >= 0)
					m_Cards.Remove(card);
			}

			this.lsvCards.DataSource = m_Cards;
			this.lblFCardsCount.Text = this.lsvCards.ListManager.Count.ToString();
			// With an empty list the position is not set.
			if (this.lsvCards.ListManager.Count > 0)
			{
				this.lsvCards.ListManager.Position = 0;
				this.btnAddCard.Enabled = true;
				this.btnAddCards.Enabled = true;
			}
			else
			{
				btnAddCard.Enabled = false;
				btnAddCards.Enabled = false;
			}
		}

		/// <summary>
		/// Binds the portion copy and sets the remove buttons and the count label from its size.
		/// </summary>
		private void LoadPortion()
		{
			lsvPortion.DataSource = m_Portion;
			this.lblFPortionCount.Text = this.lsvPortion.ListManager.Count.ToString();
			if (lsvPortion.ListManager.Count > 0)
			{
				this.btnDelCard.Enabled = true;
				this.btnDelCards.Enabled = true;
			}
			else
			{
				btnDelCard.Enabled = false;
				btnDelCards.Enabled = false;
			}
		}

		/// <summary>
		/// Builds a three-column row. Translations are numbered and the trailing "; " is cut: "cat"
		/// and "tomcat" give "1) cat; 2) tomcat". With no translations the column stays null, and
		/// Remove is skipped. Points are the Testing bonus sum minus the Testing penalty sum.
		/// </summary>
		private System.Windows.Forms.ListViewItem CreateListItem(Card card)
		{
			string[] strs = new string[3];
			strs[0] = card.Word;
			for (int i = 0; i < card.Translations.Count; i++)
				strs[1] += System.Convert.ToString(i + 1) + ") " + card.Translations[i].Text + "; ";
			if (card.Translations.Count > 0)
				strs[1] = strs[1].Remove(strs[1].Length - 2, 2);

			// Statistics of both directions are kept under the active language. Reverse cards
			// swap the word and translation fonts.
			StatItems log = m_Inst.LogStatistics[m_Inst.ActiveLanguage, card];
			if (log != null)
				strs[2] = System.Convert.ToString(log.Sum("Testing", "Bonus") - log.Sum("Testing", "Penalty"));

			System.Windows.Forms.ListViewItem item = new System.Windows.Forms.ListViewItem(strs);
			item.UseItemStyleForSubItems = false;
			if (card.IsDirect)
			{
				item.SubItems[0].Font = cFont;
				item.SubItems[1].Font = tFont;
			}
			else
			{
				item.SubItems[0].Font = tFont;
				item.SubItems[1].Font = cFont;
			}

			return item;
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmPortion));
			this.pnlLists = new System.Windows.Forms.Panel();
			this.pnlPortion = new System.Windows.Forms.Panel();
			this.pnlRightBtns = new System.Windows.Forms.Panel();
			this.btnDelCard = new System.Windows.Forms.Button();
			this.btnDelCards = new System.Windows.Forms.Button();
			this.pnlPortionLabel = new System.Windows.Forms.Panel();
			this.lblFPortionCount = new System.Windows.Forms.Label();
			this.lblPortion = new System.Windows.Forms.Label();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.pnlCards = new System.Windows.Forms.Panel();
			this.txtFindCard = new System.Windows.Forms.TextBox();
			this.pnlLeftBtns = new System.Windows.Forms.Panel();
			this.btnAddCard = new System.Windows.Forms.Button();
			this.btnAddCards = new System.Windows.Forms.Button();
			this.pnlCardsLabel = new System.Windows.Forms.Panel();
			this.lblFCardsCount = new System.Windows.Forms.Label();
			this.lblCards = new System.Windows.Forms.Label();
			this.pnlButtons = new System.Windows.Forms.Panel();
			this.btnAutoCreate = new System.Windows.Forms.Button();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.gbLine = new System.Windows.Forms.GroupBox();
			this.pnlLists.SuspendLayout();
			this.pnlPortion.SuspendLayout();
			this.pnlRightBtns.SuspendLayout();
			this.pnlPortionLabel.SuspendLayout();
			this.pnlCards.SuspendLayout();
			this.pnlLeftBtns.SuspendLayout();
			this.pnlCardsLabel.SuspendLayout();
			this.pnlButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlLists
			// 
			this.pnlLists.Controls.Add(this.pnlPortion);
			this.pnlLists.Controls.Add(this.splitter1);
			this.pnlLists.Controls.Add(this.pnlCards);
			this.pnlLists.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlLists.DockPadding.Left = 8;
			this.pnlLists.DockPadding.Right = 8;
			this.pnlLists.DockPadding.Top = 8;
			this.pnlLists.Location = new System.Drawing.Point(0, 0);
			this.pnlLists.Name = "pnlLists";
			this.pnlLists.Size = new System.Drawing.Size(608, 374);
			this.pnlLists.TabIndex = 0;
			// 
			// pnlPortion
			// 
			this.pnlPortion.Controls.Add(this.pnlRightBtns);
			this.pnlPortion.Controls.Add(this.pnlPortionLabel);
			this.pnlPortion.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlPortion.Location = new System.Drawing.Point(299, 8);
			this.pnlPortion.Name = "pnlPortion";
			this.pnlPortion.Size = new System.Drawing.Size(301, 366);
			this.pnlPortion.TabIndex = 2;
			// 
			// pnlRightBtns
			// 
			this.pnlRightBtns.Controls.Add(this.btnDelCard);
			this.pnlRightBtns.Controls.Add(this.btnDelCards);
			this.pnlRightBtns.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlRightBtns.DockPadding.Bottom = 8;
			this.pnlRightBtns.DockPadding.Left = 8;
			this.pnlRightBtns.DockPadding.Top = 8;
			this.pnlRightBtns.Location = new System.Drawing.Point(0, 326);
			this.pnlRightBtns.Name = "pnlRightBtns";
			this.pnlRightBtns.Size = new System.Drawing.Size(301, 40);
			this.pnlRightBtns.TabIndex = 2;
			// 
			// btnDelCard
			// 
			this.btnDelCard.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnDelCard.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnDelCard.Location = new System.Drawing.Point(197, 8);
			this.btnDelCard.Name = "btnDelCard";
			this.btnDelCard.Size = new System.Drawing.Size(48, 24);
			this.btnDelCard.TabIndex = 0;
			this.btnDelCard.Text = "<";
			this.btnDelCard.Click += new System.EventHandler(this.btnDelCard_Click);
			// 
			// btnDelCards
			// 
			this.btnDelCards.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnDelCards.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnDelCards.Location = new System.Drawing.Point(253, 8);
			this.btnDelCards.Name = "btnDelCards";
			this.btnDelCards.Size = new System.Drawing.Size(48, 24);
			this.btnDelCards.TabIndex = 2;
			this.btnDelCards.Text = "<<";
			this.btnDelCards.Click += new System.EventHandler(this.btnDelCards_Click);
			// 
			// pnlPortionLabel
			// 
			this.pnlPortionLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pnlPortionLabel.Controls.Add(this.lblFPortionCount);
			this.pnlPortionLabel.Controls.Add(this.lblPortion);
			this.pnlPortionLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlPortionLabel.DockPadding.Top = 3;
			this.pnlPortionLabel.Location = new System.Drawing.Point(0, 0);
			this.pnlPortionLabel.Name = "pnlPortionLabel";
			this.pnlPortionLabel.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.pnlPortionLabel.Size = new System.Drawing.Size(301, 26);
			this.pnlPortionLabel.TabIndex = 0;
			// 
			// lblFPortionCount
			// 
			this.lblFPortionCount.AutoSize = true;
			this.lblFPortionCount.Dock = System.Windows.Forms.DockStyle.Left;
			this.lblFPortionCount.Font = (System.Drawing.Font)new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.lblFPortionCount.Location = new System.Drawing.Point(76, 3);
			this.lblFPortionCount.Name = "lblFPortionCount";
			this.lblFPortionCount.Size = new System.Drawing.Size(11, 16);
			this.lblFPortionCount.TabIndex = 1;
			this.lblFPortionCount.Text = "0";
			this.lblFPortionCount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblPortion
			// 
			this.lblPortion.AutoSize = true;
			this.lblPortion.Dock = System.Windows.Forms.DockStyle.Left;
			this.lblPortion.Location = new System.Drawing.Point(0, 3);
			this.lblPortion.Name = "lblPortion";
			this.lblPortion.Size = new System.Drawing.Size(76, 16);
			this.lblPortion.TabIndex = 0;
			this.lblPortion.Text = "Portion Cards:";
			this.lblPortion.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// splitter1
			// 
			this.splitter1.Location = new System.Drawing.Point(296, 8);
			this.splitter1.MinExtra = 120;
			this.splitter1.MinSize = 120;
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(3, 366);
			this.splitter1.TabIndex = 1;
			this.splitter1.TabStop = false;
			// 
			// pnlCards
			// 
			this.pnlCards.Controls.Add(this.txtFindCard);
			this.pnlCards.Controls.Add(this.pnlLeftBtns);
			this.pnlCards.Controls.Add(this.pnlCardsLabel);
			this.pnlCards.Dock = System.Windows.Forms.DockStyle.Left;
			this.pnlCards.Location = new System.Drawing.Point(8, 8);
			this.pnlCards.Name = "pnlCards";
			this.pnlCards.Size = new System.Drawing.Size(288, 366);
			this.pnlCards.TabIndex = 0;
			// 
			// txtFindCard
			// 
			this.txtFindCard.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.txtFindCard.Location = new System.Drawing.Point(0, 306);
			this.txtFindCard.Name = "txtFindCard";
			this.txtFindCard.Size = new System.Drawing.Size(288, 20);
			this.txtFindCard.TabIndex = 2;
			this.txtFindCard.Text = "";
			this.txtFindCard.TextChanged += new System.EventHandler(this.txtFindCard_TextChanged);
			this.txtFindCard.Leave += new System.EventHandler(this.txtFindCard_Leave);
			this.txtFindCard.Enter += new System.EventHandler(this.txtFindCard_Enter);
			// 
			// pnlLeftBtns
			// 
			this.pnlLeftBtns.Controls.Add(this.btnAddCard);
			this.pnlLeftBtns.Controls.Add(this.btnAddCards);
			this.pnlLeftBtns.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlLeftBtns.DockPadding.Bottom = 8;
			this.pnlLeftBtns.DockPadding.Right = 8;
			this.pnlLeftBtns.DockPadding.Top = 8;
			this.pnlLeftBtns.Location = new System.Drawing.Point(0, 326);
			this.pnlLeftBtns.Name = "pnlLeftBtns";
			this.pnlLeftBtns.Size = new System.Drawing.Size(288, 40);
			this.pnlLeftBtns.TabIndex = 2;
			// 
			// btnAddCard
			// 
			this.btnAddCard.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.btnAddCard.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnAddCard.Location = new System.Drawing.Point(56, 8);
			this.btnAddCard.Name = "btnAddCard";
			this.btnAddCard.Size = new System.Drawing.Size(48, 24);
			this.btnAddCard.TabIndex = 0;
			this.btnAddCard.Text = ">";
			this.btnAddCard.Click += new System.EventHandler(this.btnAddCard_Click);
			// 
			// btnAddCards
			// 
			this.btnAddCards.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.btnAddCards.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnAddCards.Location = new System.Drawing.Point(0, 8);
			this.btnAddCards.Name = "btnAddCards";
			this.btnAddCards.Size = new System.Drawing.Size(48, 24);
			this.btnAddCards.TabIndex = 1;
			this.btnAddCards.Text = ">>";
			this.btnAddCards.Click += new System.EventHandler(this.btnAddCards_Click);
			// 
			// pnlCardsLabel
			// 
			this.pnlCardsLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pnlCardsLabel.Controls.Add(this.lblFCardsCount);
			this.pnlCardsLabel.Controls.Add(this.lblCards);
			this.pnlCardsLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlCardsLabel.DockPadding.Top = 3;
			this.pnlCardsLabel.Location = new System.Drawing.Point(0, 0);
			this.pnlCardsLabel.Name = "pnlCardsLabel";
			this.pnlCardsLabel.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.pnlCardsLabel.Size = new System.Drawing.Size(288, 26);
			this.pnlCardsLabel.TabIndex = 0;
			// 
			// lblFCardsCount
			// 
			this.lblFCardsCount.AutoSize = true;
			this.lblFCardsCount.Dock = System.Windows.Forms.DockStyle.Left;
			this.lblFCardsCount.Font = (System.Drawing.Font)new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.lblFCardsCount.Location = new System.Drawing.Point(87, 3);
			this.lblFCardsCount.Name = "lblFCardsCount";
			this.lblFCardsCount.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.lblFCardsCount.Size = new System.Drawing.Size(11, 16);
			this.lblFCardsCount.TabIndex = 1;
			this.lblFCardsCount.Text = "0";
			this.lblFCardsCount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblCards
			// 
			this.lblCards.AutoSize = true;
			this.lblCards.Dock = System.Windows.Forms.DockStyle.Left;
			this.lblCards.Location = new System.Drawing.Point(0, 3);
			this.lblCards.Name = "lblCards";
			this.lblCards.Size = new System.Drawing.Size(87, 16);
			this.lblCards.TabIndex = 0;
			this.lblCards.Text = "Available Cards:";
			this.lblCards.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// pnlButtons
			// 
			this.pnlButtons.Controls.Add(this.btnAutoCreate);
			this.pnlButtons.Controls.Add(this.btnOk);
			this.pnlButtons.Controls.Add(this.btnCancel);
			this.pnlButtons.Controls.Add(this.gbLine);
			this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlButtons.DockPadding.Bottom = 8;
			this.pnlButtons.DockPadding.Left = 8;
			this.pnlButtons.DockPadding.Right = 8;
			this.pnlButtons.Location = new System.Drawing.Point(0, 374);
			this.pnlButtons.Name = "pnlButtons";
			this.pnlButtons.Size = new System.Drawing.Size(608, 40);
			this.pnlButtons.TabIndex = 2;
			// 
			// btnAutoCreate
			// 
			this.btnAutoCreate.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnAutoCreate.Enabled = false;
			this.btnAutoCreate.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnAutoCreate.Location = new System.Drawing.Point(304, 8);
			this.btnAutoCreate.Name = "btnAutoCreate";
			this.btnAutoCreate.Size = new System.Drawing.Size(112, 24);
			this.btnAutoCreate.TabIndex = 2;
			this.btnAutoCreate.Text = "&Auto Create";
			this.btnAutoCreate.Click += new System.EventHandler(this.btnAutoCreate_Click);
			// 
			// btnOk
			// 
			this.btnOk.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnOk.Location = new System.Drawing.Point(432, 8);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(80, 24);
			this.btnOk.TabIndex = 3;
			this.btnOk.Text = "&OK";
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnCancel.Location = new System.Drawing.Point(520, 8);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(80, 24);
			this.btnCancel.TabIndex = 4;
			this.btnCancel.Text = "&Cancel";
			// 
			// gbLine
			// 
			this.gbLine.Dock = System.Windows.Forms.DockStyle.Top;
			this.gbLine.Location = new System.Drawing.Point(8, 0);
			this.gbLine.Name = "gbLine";
			this.gbLine.Size = new System.Drawing.Size(592, 2);
			this.gbLine.TabIndex = 0;
			this.gbLine.TabStop = false;
			// 
			// frmPortion
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(608, 414);
			this.Controls.Add(this.pnlLists);
			this.Controls.Add(this.pnlButtons);
			this.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(616, 448);
			this.Name = "frmPortion";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Portion Editor";
			this.pnlLists.ResumeLayout(false);
			this.pnlPortion.ResumeLayout(false);
			this.pnlRightBtns.ResumeLayout(false);
			this.pnlPortionLabel.ResumeLayout(false);
			this.pnlCards.ResumeLayout(false);
			this.pnlLeftBtns.ResumeLayout(false);
			this.pnlCardsLabel.ResumeLayout(false);
			this.pnlButtons.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// DoDragDrop blocks until the drop or cancel, so CompleteDrag runs after the drag ends.
		/// The source list itself is the drag data, which the drop handlers use to find the source.
		/// The hotspot is the middle of the image's top edge.
		/// </summary>
		private void ListView_ItemDrag(object sender, ItemDragEventArgs e)
		{
			this.DrawDragImage((VirtualListView)sender);
			imgListDrag.StartDrag(0, imgListDrag.Imagelist.ImageSize.Width/2, 0);

			((VirtualListView)sender).DoDragDrop((VirtualListView)sender, DragDropEffects.Move);

			imgListDrag.CompleteDrag();
		}

		private void ListView_DragEnter(object sender, DragEventArgs e)
		{
			// Any VirtualListView payload is accepted here; DragOver rejects the case where the
			// source and target are the same list.
			if(e.Data.GetDataPresent(((VirtualListView)sender).GetType()))
				e.Effect = DragDropEffects.Move;
		}

		/// <summary>
		/// Dropping onto the list the drag began in gets no effect, so the drop handler ignores it.
		/// </summary>
		private void ListView_DragOver(object sender, DragEventArgs e)
		{
			if(e.Data.GetDataPresent(((VirtualListView)sender).GetType()) && 
				((VirtualListView)e.Data.GetData("RennoTra.Controls.VirtualListView")).Equals((VirtualListView)sender))
				e.Effect = DragDropEffects.None;
		}

		/// <summary>
		/// Only a Move effect performs the transfer, which DragOver denies for a same-list drop.
		/// </summary>
		private void ListView_DragDrop(object sender, DragEventArgs e)
		{
			if(e.Effect == DragDropEffects.Move)
			{
				imgListDrag.CompleteDrag();
				this.MoveFromListToList(
					(VirtualListView)e.Data.GetData("RennoTra.Controls.VirtualListView"),
					(VirtualListView)sender, true);
			}
		}

		private void ListView_GiveFeedback(object sender, GiveFeedbackEventArgs e)
		{
		}

		private void ListView_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
		{
			imgListDrag.DragDrop();
		}

		/// <summary>
		/// The direction is chosen only from the source's Name, and the source list's current
		/// selection is what moves.
		/// </summary>
		private void MoveFromListToList(VirtualListView source, VirtualListView destination, bool remove)
		{
			if (source.Name == "lsvCards")
			{
				this.AddCardsToPortion(false);
			}
			else if (source.Name == "lsvPortion")
			{
				this.DeleteCardsFromPortion(false);
			}
		}

		/// <summary>
		/// Moves the selected cards, or all cards, from the available copy into the portion copy.
		/// The index returned by each Add is kept so the moved cards can be reselected in the
		/// portion list after both views are reset.
		/// </summary>
		private void AddCardsToPortion(bool AllCards)
		{
			int[] index = new int[0];

			if (!AllCards)
			{
				Object[] selItems = this.lsvCards.SelectedItems;
				index = new int[selItems.Length];

				for (int i = 0; i < selItems.Length; i++)
				{
					index[i] = m_Portion.Add((Card)selItems[i]);
					m_Cards.Remove((Card)selItems[i]);
				}
			}
			else
			{
				// The whole list is copied first and cleared afterwards, since removing inside the
				// loop would shift the indexes being read. No cards are reselected in this case.
				index = new int[m_Cards.Count];
				for (int i=0; i < m_Cards.Count; i++)
				{
					index[i] = m_Portion.Add(m_Cards[i]);
				}

				m_Cards.Clear();
			}

			this.lsvCards.ResetUI();
			this.lsvPortion.ResetUI();

			// Selections in both lists are cleared before the moved cards are selected again.
			this.lsvCards.Selected(-1);
			this.lsvPortion.Selected(-1);

			if (!AllCards)
			{
				for (int i=0; i < index.Length; i++)
				{
					this.lsvPortion.Selected(index[i]);
				}
			}

			// The add buttons are only turned off here and the remove buttons only on, because
			// this move cannot empty the portion or refill the available list.
			if (this.lsvCards.ListManager.Count == 0)
			{
				this.btnAddCard.Enabled = false;
				this.btnAddCards.Enabled = false;
			}
			if (this.lsvPortion.ListManager.Count > 0)
			{
				this.btnDelCard.Enabled = true;
				this.btnDelCards.Enabled = true;
			}

			lblFCardsCount.Text = this.lsvCards.ListManager.Count.ToString();
			lblFPortionCount.Text = this.lsvPortion.ListManager.Count.ToString();

			m_Modified = true;
		}

		/// <summary>
		/// The mirror of AddCardsToPortion: the moved cards go from the portion copy back into the
		/// available copy and are reselected there.
		/// </summary>
		private void DeleteCardsFromPortion(bool AllCards)
		{
			int[] index = new int[0];

			if (!AllCards)
			{
				Object[] selItems = this.lsvPortion.SelectedItems;
				index = new int[selItems.Length];

				for (int i = 0; i < selItems.Length; i++)
				{
					index[i] = m_Cards.Add((Card)selItems[i]);
					m_Portion.Remove((Card)selItems[i]);
				}
			}
			else
			{
				index = new int[m_Portion.Count];
				for (int i=0; i < m_Portion.Count; i++)
				{
					index[i] = m_Cards.Add(m_Portion[i]);
				}

				m_Portion.Clear();
			}

			this.lsvPortion.ResetUI();
			this.lsvCards.ResetUI();

			this.lsvPortion.Selected(-1);
			this.lsvCards.Selected(-1);

			if (!AllCards)
			{
				for (int i=0; i < index.Length; i++)
				{
					this.lsvCards.Selected(index[i]);
				}
			}

			if (this.lsvPortion.ListManager.Count == 0)
			{
				btnDelCard.Enabled = false;
				btnDelCards.Enabled = false;
			}
			if (this.lsvCards.ListManager.Count > 0)
			{
				btnAddCard.Enabled = true;
				btnAddCards.Enabled = true;
			}

			lblFCardsCount.Text = this.lsvCards.ListManager.Count.ToString();
			lblFPortionCount.Text = this.lsvPortion.ListManager.Count.ToString();

			m_Modified = true;
		}

		/// <summary>
		/// Draws the selected cards into one bitmap of at most 256 by 256 pixels for the drag
		/// image. With 5 selected rows 18 pixels high, the image is 90 pixels tall.
		/// </summary>
		private void DrawDragImage(VirtualListView lsv)
		{
			if (lsv.SelectedItems.Length == 0)
				return;

			ImageList imglst = new ImageList();

			int width = 256;
			int height = 256;

			if (lsv.Bounds.Width < 256)
				width = lsv.Bounds.Width;
			// Row 0's height is used as the height of every row; the list has rows here because
			// the selection is not empty.
			if (lsv.SelectedItems.Length * lsv.GetItemRect(0).Height < 256)
				height = lsv.SelectedItems.Length * lsv.GetItemRect(0).Height;
			imglst.ImageSize = new Size(width, height);
			this.imgListDrag.Imagelist = imglst;

			Bitmap bmp = new Bitmap(imglst.ImageSize.Width, imglst.ImageSize.Height);

			Graphics g = Graphics.FromImage(bmp);
			imglst.Images.Clear();

			g.FillRectangle(SystemBrushes.Highlight, 0, 0, bmp.Width, bmp.Height);

			float y = 0;
			Brush br = SystemBrushes.HighlightText;
			Cards cards = new Cards(false);

			// Create temporal collection
			foreach (Card card in lsv.SelectedItems)
				cards.Add(card);

			// Each card gets one line: the word, " - ", then numbered translations, with fonts
			// swapped for reverse cards.
			Font FirstFont = cFont;
			Font SecondFont = tFont;
			for (int i=0; i < cards.Count; i++)
			{
				Card card = cards[i];
				float x = 0;

				if (card.IsDirect)
				{
					FirstFont = cFont;
					SecondFont = tFont;
				}
				else
				{
					FirstFont = tFont;
					SecondFont = cFont;
				}

				x += gDrawString(g, card.Word, FirstFont, br, x, y);
				x += gDrawString(g, " - ", lsv.Font, br, x, y);

				int cnt = 1;
				foreach (Translation transl in card.Translations)
				{
					x += gDrawString(g, cnt.ToString() + ") ", lsv.Font, br, x, y);
					x += gDrawString(g, transl.Text, SecondFont, br, x, y);
					x += gDrawString(g, "  ", lsv.Font, br, x, y);
					cnt += 1;
				}

				if (lsv.ListManager.Count > 0)
				{
					y += lsv.GetItemRect(0).Height;
					// When three more rows would reach 256 pixels and cards remain, a summary line
					// replaces the middle cards. With 20-pixel rows and 15 cards, after card 9 y
					// is 200 and 200+60 is 256 or more, so "......... 4 cards" is drawn and i
					// jumps to 13. The last card is drawn next, and the 4 skipped cards (10 to 13)
					// match the count shown.
					if (y + 3*lsv.GetItemRect(0).Height >= 256 && i < cards.Count-1)
					{
						x = 0;
						x += gDrawString(g, "......... " + System.Convert.ToString(cards.Count - i - 2) + " cards", lsv.Font, br, x, y);
						y += lsv.GetItemRect(0).Height;
						i = cards.Count-2;
					}
				}
			}

			// Black is passed as the transparent color when the bitmap is added to the image list.
			imglst.Images.Add(bmp, Color.Black);
		}

		/// <summary>
		/// Draws text at x within the 256-pixel-wide image and returns how far x should move. Text
		/// that fits is drawn whole, a start past 255 draws nothing and returns 0, and otherwise
		/// characters are added one by one while they leave room for "...". That "..." is drawn
		/// after the cut text.
		/// </summary>
		private float gDrawString(Graphics grph, string text, Font fnt, Brush brush, float x, float y)
		{
			float width = grph.MeasureString(text, fnt).Width;

			if (width + x < 256)
			{
				grph.DrawString(text, fnt, brush, x, y);
				return width;
			}
			else if (x > 255)
			{
				return 0;
			}
			else
			{
				width = grph.MeasureString("...", fnt).Width;
				string str = String.Empty;
				for (int i=0; i < text.Length; i++)
				{
					if (x + grph.MeasureString(str + text[i], fnt).Width > 255 - width)
						break;
					str += text[i];
				}

				grph.DrawString(str, fnt, brush, x, y);
				width = grph.MeasureString(str, fnt).Width;
				grph.DrawString("...", fnt, brush, width+x, y);

				return width + grph.MeasureString("...", fnt).Width;
			}
		}

		private void btnAddCards_Click(object sender, System.EventArgs e)
		{
			AddCardsToPortion(true);
		}

		private void btnAddCard_Click(object sender, System.EventArgs e)
		{
			AddCardsToPortion(false);
		}

		private void btnDelCard_Click(object sender, System.EventArgs e)
		{
			DeleteCardsFromPortion(false);
		}

		private void btnDelCards_Click(object sender, System.EventArgs e)
		{
			DeleteCardsFromPortion(true);
		}

		private void lsvCards_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (this.lsvCards.SelectedItems.Length > 0)
			{
				this.btnAddCard.Enabled = true;
			}
			else
			{
				this.btnAddCard.Enabled = false;
			}
		}

		private void lsvPortion_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (this.lsvPortion.SelectedItems.Length > 0)
			{
				this.btnDelCard.Enabled = true;
			}
			else
			{
				this.btnDelCard.Enabled = false;
			}
		}

		/// <summary>
		/// MultiSelect is turned off while Position is set, so only the found row is selected. A
		/// text that is not found moves to the last row.
		/// </summary>
		private void txtFindCard_TextChanged(object sender, System.EventArgs e)
		{
			if (m_Cards != null)
			{
				lsvCards.MultiSelect = false;
				int indx = this.m_Cards.GetCard(this.txtFindCard.Text);
				if (indx < this.lsvCards.ListManager.Count && indx >= 0)
					this.lsvCards.ListManager.Position = indx;
				else
					this.lsvCards.ListManager.Position = this.lsvCards.ListManager.Count-1;
				lsvCards.MultiSelect = true;
			}
		}

		/// <summary>
		/// The current input language is saved before any switch so Leave can restore it. The
		/// keyboard is switched only to an installed language whose culture English name equals the
		/// language's Keyboard value.
		/// </summary>
		private void txtFindCard_Enter(object sender, System.EventArgs e)
		{
			m_DefLang = InputLanguage.CurrentInputLanguage;

			if (m_Config.GetSettingValue(m_Addin, "AutoSwitchKeyboard", "Yes") == "Yes")
			{
				Language language = m_Inst.ActiveLanguage;
				if (language != null)
				{
					InputLanguage lang = null;
					foreach (InputLanguage input in InputLanguage.InstalledInputLanguages)
					{
						if (input.Culture.EnglishName == language.Keyboard)
						{
							lang = input;
							break;
						}
					}

					if (lang != null)
					{
						InputLanguage.CurrentInputLanguage = lang;
					}
				}
			}
		}

		private void txtFindCard_Leave(object sender, System.EventArgs e)
		{
			InputLanguage.CurrentInputLanguage = m_DefLang;
		}

		/// <summary>
		/// Replaces both working copies with a new portion from CreatePortion and a fresh copy of
		/// the language's cards. The save still waits for OK.
		/// </summary>
		private void btnAutoCreate_Click(object sender, System.EventArgs e)
		{
			m_Portion = m_Inst.ActiveLanguage.CreatePortion(m_Inst.LogStatistics, m_PortionCount, m_PassPoints).GetCards(true);
			m_Cards = m_Inst.ActiveLanguage.Cards.GetCards(true);

			this.LoadCards();
			this.LoadPortion();
		}

		private void lsvCards_DoubleClick(object sender, EventArgs e)
		{
			AddCardsToPortion(false);
		}

		private void lsvPortion_DoubleClick(object sender, EventArgs e)
		{
			DeleteCardsFromPortion(false);
		}

		/// <summary>
		/// Score is the Testing bonus sum minus the Testing penalty sum, or NoScores when the card
		/// has no statistics.
		/// </summary>
		private int GetCardScores(Card card)
		{
			StatItems statItems;

			statItems = this.m_Inst.LogStatistics[m_Inst.ActiveLanguage, card];

			if (statItems != null)
			{
				return statItems.Sum("Testing", "Bonus") - statItems.Sum("Testing", "Penalty");
			}

			return NoScores;
		}

		private void lsvCards_ItemParse(object sender, ItemParseEventArgs e)
		{
			Card card = (Card)e.DataboundObject;

			if (card == null) return;

			// One translation is shown without a number; several are numbered, as "1) a;  2) b".
			if (e.ColIndex == 1)
			{
				if (card.Translations.Count > 1)
					e.Text = "1) " + card.Translations[0].Text;
				else if (card.Translations.Count > 0)
					e.Text = card.Translations[0].Text;

				for (int i = 2; i <= card.Translations.Count; i++)
				{
					e.Text += ";  " + i + ") " + card.Translations[i-1].Text;
				}
			}

			if (e.ColIndex == 2)
			{
				int scores = GetCardScores(card);

				if (scores != NoScores)
					e.Text = scores.ToString();
				else
					e.Text = string.Empty;
			}
		}

		/// <summary>
		/// Column 0 gets the word font and column 1 the translation font, swapped for reverse
		/// cards. The Points column keeps the list's own font.
		/// </summary>
		private void lsvCards_CellDraw(object sender, CellDrawEventArgs e)
		{
			Card card = (Card)e.DataboundObject;

			if (card == null) return;

			switch (e.ColIndex)
			{
				case 0:
					if (card.IsDirect)
						e.Font = cFont;
					else
						e.Font = tFont;
					break;
				case 1:
					if (card.IsDirect)
						e.Font = tFont;
					else
						e.Font = cFont;
					break;
			}
		}

		private void lsvCards_DragOver(object sender, DragEventArgs e)
		{
			Trace.WriteLine("lsvCards_DragOver");
		}

		private void lsvCards_DragDrop(object sender, DragEventArgs e)
		{
			Trace.WriteLine("lsvCards_DragDrop");
		}

		private void lsvCards_DragEnter(object sender, DragEventArgs e)
		{
			Trace.WriteLine("lsvCards_DragEnter");
		}

		/// <summary>
		/// Attached as the GiveFeedback handler of both lists, so it writes one trace line per
		/// feedback event during a drag.
		/// </summary>
		private void lsvCards_GiveFeedback(object sender, GiveFeedbackEventArgs e)
		{
			Trace.WriteLine("lsvCards_GiveFeedback");
		}
	}
}
