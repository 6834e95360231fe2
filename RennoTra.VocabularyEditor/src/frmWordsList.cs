/*
 * Shows the active language's vocabulary cards in a virtual list and lets the user add, edit and
 * delete cards, clear a card's test statistics and open the portion and properties dialogs. It
 * runs either standalone, with its own menu bar and toolbar, or embedded, where its commands are
 * wrapped in AddinControl objects and inserted into the host's menus and toolbar. The host reaches
 * it through PreProcessMessage, which answers icon requests and reacts to direction, language and
 * statistics changes, mostly by calling LoadCards. LoadCards picks the card set for the current
 * direction, binds it to the list, counts memorized cards against the pass mark, fills the status
 * bar and enables commands. The list's ItemParse and CellDraw handlers then build each row's text,
 * score, mark and fonts on demand. m_Cards, m_Direction, m_Memorized and m_PassPoints are the
 * state every handler reads, and each handler keeps it in step with the language's own card
 * collection and the status bar.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;
using RennoTra.VocabularyData;
using RennoTra.Controls;
using RennoTra.AddinInterface;
namespace RennoTra.VocabularyEditor
{
	public class frmWordsList : Form
	{
		#region Variables declaration

		#region Constants

		/// <summary>
		/// m_Direction holds one of these three values. They correspond to the host's "DIRECTION"
		/// parameter strings "Direct", "Inverse" and "Both" and decide which cards are listed and
		/// counted.
		/// </summary>
		const int DIRECTION_DIRECT = 0;
		const int DIRECTION_INVERSE = 1;
		const int DIRECTION_BOTH = 2;

		#endregion

		private System.ComponentModel.IContainer components;

		// ----------------
		// Main user interface

		private ReBar commandBarManager;
		private CommandBar menuBar, toolBar;
		private CommandBarItem viewMenu;

		// Popup menu
		private CommandContextMenu contextMenu;

		// Various controls for view Langauges and for set Direction
		private CommandBarItem[] chkLangs = null, chkDirection = null;

		// ListView fonts
		private Font cFont, tFont;

		// ----------------
		private int m_PassPoints = 0, m_Memorized = 0;
		private float m_fSize;  // Holds defalult font size for the list view control

		// Options for Properties dialog
		private CommandBarItem propsMenu;

		// ----------------
		// Direction group

		private int m_Direction;

		// Current Portion
		private VocabularyData.Cards m_Cards;
		// Interface to main application
		private Configuration m_Config;
		private IAddinCommunicate m_Inst;
		private IAddin m_Addin;
		
		/// <summary>
		/// View menu item that shows or hides txtFindWord. Its state is saved as the
		/// "FastGoVisible" setting, and the item itself is visible only while this form is shown.
		/// </summary>
		private CommandBarItem fastgoCheckbox;
		/// <summary>
		/// Its Checked state mirrors the "ToolbarVisible" setting and, in standalone mode, the
		/// toolbar's visibility.
		/// </summary>
		private CommandBarItem veditorCheckbox;

		// FIELDS
		private bool isEmbeded;
		/// <summary>
		/// Each edit command exists twice, as a menu item and as a toolbar button with a larger
		/// icon. Every enable or disable step below sets both of them, plus the context menu's
		/// dependent copies.
		/// </summary>
		private CommandBarItem addMenu, updateMenu, deleteMenu, portionMenu, clearstatMenu;
		private CommandBarItem addButton, updateButton, deleteButton, portionButton;
		private RennoTra.Controls.VirtualListView lsvCards;
		private TextBox txtFindWord;
		/// <summary>
		/// Input language that was active when txtFindWord got focus; it is restored when the box
		/// loses focus.
		/// </summary>
		private InputLanguage m_DefLang = null;
		#endregion

		private ImageList imgListMidl;
		private ImageList imgListSmall;

		/// <summary>
		/// toEmbed decides whether commands go into this form's own bars or into the host's.
		/// m_Inst, m_Addin and m_Config must be set first, because InitializeCommandBar and
		/// LoadCards use them.
		/// </summary>
		public frmWordsList(bool toEmbed)
		{
			isEmbeded  = toEmbed;
			m_Inst	   = AddinManager.MainInstance;
			m_Addin    = AddinManager.AddinInstance;
			m_Config   = m_Inst.Config;

			// InitializeComponent must run before InitializeCommandBar, which takes icons from
			// imgListSmall and imgListMidl and sets txtFindWord.Visible.
			InitializeComponent();

			// The list must exist before InitializeCommandBar runs, because that method attaches
			// the context menu to it.
			lsvCards = new VirtualListView();
			this.SuspendLayout();
			// lsvCards
			lsvCards.Dock = DockStyle.Fill;
			lsvCards.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((System.Byte)(204)));
			lsvCards.FullRowSelect = true;
			lsvCards.HideSelection = false;
			lsvCards.Location = new Point(0, 0);
			lsvCards.MultiSelect = false;
			lsvCards.Name = "lsvCards";
			lsvCards.Size = new Size(264, 346);
			lsvCards.TabIndex = 0;
			// Double-clicking a row opens the same dialog as the Edit Card command.
			lsvCards.DoubleClick += new System.EventHandler(this.EditCard_Click);
			// These handlers supply each row's translations text, score, memorized mark and fonts
			// from the bound Card when the row is drawn.
			lsvCards.ItemParse += new ItemParseEventHandler(this.lsvCards_ItemParse);
			lsvCards.CellDraw += new CellDrawEventHandler(this.lsvCards_CellDraw);
			// lsvCards.Columns
			lsvCards.CreateColumn("Word", 150, HorizontalAlignment.Left);
			lsvCards.CreateColumn("Translations", 200, HorizontalAlignment.Left);
			lsvCards.CreateColumn("Points", 60, HorizontalAlignment.Right);
			// Set MapingName for datagrid's columns
			lsvCards.Columns[0].MappingName = "Word";

			//Form
			Controls.Add(lsvCards);
			lsvCards.BringToFront();
			this.ResumeLayout(false);

			InitializeCommandBar();

			// This default size is taken before any saved control state is loaded.
			// SetListViewFonts falls back to it when neither card font is taller than the list
			// font.
			m_fSize = lsvCards.Font.Size;

			// Only a standalone form restores its own saved state. The list's state is restored in
			// both modes and saved again whenever the form is hidden.
			if (!isEmbeded)
				m_Inst.LoadControlState(m_Addin, this);
			m_Inst.LoadControlState(m_Addin, lsvCards);
			

			// The languages menu needs contextMenu and, in standalone mode, viewMenu, both of
			// which InitializeCommandBar creates. LoadCards needs every command item to set its
			// enabled state.
			UpdateLanguagesMenu();

			this.LoadCards();

		}

		#region Process messages from wherever

		/// <summary>
		/// Handles host messages by ID and hands the same message back. Icon requests return their
		/// image through ObjectRef, and unknown IDs pass through unchanged.
		/// </summary>
		public AddinMessage PreProcessMessage(AddinMessage aMessage)
		{
			switch (aMessage.ID){
			// After statistics are wiped no card counts as memorized. ResetUI redraws the rows, so
			// ItemParse drops the marks and scores.
			case "STATISTICS_CLEARED":
				this.m_Memorized = 0;
				lsvCards.ResetUI();
				m_Inst.StatusBar.Panels[3].Text = "Memorized: " + m_Memorized.ToString();
				break;
			case "GET_SMALL_ICON":
				aMessage.ObjectRef = this.imgListSmall.Images[9];
				break;
			case "GET_MIDL_ICON":
				aMessage.ObjectRef = this.imgListMidl.Images[7];
				break;
			case "GET_PORTION_ICON":
				aMessage.ObjectRef = this.imgListSmall.Images[10];
				break;
			case "SHOW_PORTION_FORM":
				this.CreatePortion_Click(null, null);
				break;
			case "SHOW_VOCABULARYPROPERTIES_FORM":
				this.Properties_Click(null, null);
				break;
			case "DIRECTION_CHANGED":

				// The parameter is read with an empty default. A value other than the three names
				// leaves m_Direction as it was, but the list is reloaded anyway.
				switch ((string)m_Inst.GetParameter("DIRECTION", string.Empty))
				{
				case "Direct" :
					m_Direction = DIRECTION_DIRECT;
					break;
				case "Inverse" :
					m_Direction = DIRECTION_INVERSE;
					break;
				case "Both" :
					m_Direction = DIRECTION_BOTH;
					break;
				}
				this.LoadCards();

				break;
			case "LANGUAGE_CHANGED":
				// Update Language menu
				UpdateLanguagesMenu();
				LoadCards();
				break;
			}

			return aMessage;
		}

		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Commandbars, Menus definitions

		// Setup commands bars, their items and event handlers
		private void InitializeCommandBar()
		{
			// Builds every command item once. Standalone, the items go into menuBar and toolBar on
			// a ReBar added to this form; embedded, they are wrapped in AddinControl objects and
			// inserted into the host's File, Edit and View menus and Edit toolbar.
			commandBarManager = new ReBar();
			this.menuBar = new CommandBar(CommandBarStyle.Menu);
			this.toolBar = new CommandBar(CommandBarStyle.ToolBar);

			//** File menu
			propsMenu = new CommandBarItem(this.imgListSmall.Images[3],
				"Vocabulary &Properties...", new System.EventHandler(this.Properties_Click));	
			CommandBarItem exitMenu = new CommandBarItem("E&xit", new System.EventHandler(this.Exit_Click));

			// The standalone File menu holds Properties and Exit. Embedded, only Properties and a
			// separator go to the host's File menu, both inserted at index 4 with the separator
			// inserted second.
			if (!isEmbeded){
				this.toolBar.Items.Add(new CommandBarItem(CommandBarItemStyle.Separator));

				CommandBarItem fileMenu = new CommandBarItem("&File");
				this.menuBar.Items.Add(fileMenu);
				fileMenu.Items.Add(new CommandBarItem(CommandBarItemStyle.Separator));
				fileMenu.Items.Add(propsMenu);
				fileMenu.Items.Add(new CommandBarItem(CommandBarItemStyle.Separator));
				fileMenu.Items.Add(exitMenu);
			}
			else{
				// The return value of Controls.Add is used as the index to read the new
				// AddinControl back. This way the control is registered with the add-in before
				// InsertControl places it.
				m_Inst.InsertControl(4, m_Addin.Controls[
					m_Addin.Controls.Add(new AddinControl(AddinControlPlace.MenuFile, AddinControlStyle.Button, propsMenu))]);
				m_Inst.InsertControl(4, m_Addin.Controls[
					m_Addin.Controls.Add(new AddinControl(AddinControlPlace.MenuFile, AddinControlStyle.Separator,
					new CommandBarItem(CommandBarItemStyle.Separator)))]);
			}

			//** Edit menu
			addMenu = new CommandBarItem(this.imgListSmall.Images[4],
				"&Add Card", new System.EventHandler(this.AddCard_Click), Keys.Control | Keys.Insert);
			updateMenu = new CommandBarItem(this.imgListSmall.Images[5],
				"&Edit Card", new System.EventHandler(this.EditCard_Click), Keys.Control | Keys.Enter);
			deleteMenu = new CommandBarItem(this.imgListSmall.Images[6],
				"&Delete Card", new System.EventHandler(this.DeleteCard_Click), Keys.Control | Keys.Delete);
			portionMenu = new CommandBarItem(this.imgListSmall.Images[10],
				"&Create Portion", new System.EventHandler(this.CreatePortion_Click));
			clearstatMenu = new CommandBarItem(this.imgListSmall.Images[12],
				"Clear &Statistics", new System.EventHandler(this.ClearStatistics_Click));

			// The toolbar buttons mirror the menu items, using the medium image list with the same
			// handlers and shortcut keys.
			addButton = new CommandBarItem(this.imgListMidl.Images[4],
				"Add Card", new System.EventHandler(this.AddCard_Click),
				Keys.Control | Keys.Insert);
			updateButton = new CommandBarItem(this.imgListMidl.Images[5],
				"Edit Card", new System.EventHandler(this.EditCard_Click),
				Keys.Control | Keys.Enter);
			deleteButton = new CommandBarItem(this.imgListMidl.Images[6],
				"Delete Card", new System.EventHandler(this.DeleteCard_Click),
				Keys.Control | Keys.Delete);
			portionButton = new CommandBarItem(this.imgListMidl.Images[10],
				"&Create Portion", new System.EventHandler(this.CreatePortion_Click));


			if (!isEmbeded){
				CommandBarItem editMenu = new CommandBarItem("&Edit");
				this.menuBar.Items.Add(editMenu);
				editMenu.Items.Add(addMenu);
				editMenu.Items.Add(updateMenu);
				editMenu.Items.Add(deleteMenu);
				editMenu.Items.Add(new CommandBarItem(CommandBarItemStyle.Separator));
				editMenu.Items.Add(clearstatMenu);
				editMenu.Items.Add(new CommandBarItem(CommandBarItemStyle.Separator));
				editMenu.Items.Add(portionMenu);

				this.toolBar.Items.Add(addButton);
				this.toolBar.Items.Add(updateButton);
				this.toolBar.Items.Add(deleteButton);
				this.toolBar.Items.Add(new CommandBarItem(CommandBarItemStyle.Separator));
				this.toolBar.Items.Add(portionButton);
			}
			else{
				// The toolbar buttons get ascending indexes 0 to 4, with a handlerless separator
				// between Delete and Create Portion.
				m_Inst.InsertControl(0, m_Addin.Controls[
					m_Addin.Controls.Add(new AddinControl(AddinControlPlace.ToolbarEdit, AddinControlStyle.Button, addButton))]);
				m_Inst.InsertControl(1, m_Addin.Controls[
					m_Addin.Controls.Add(new AddinControl(AddinControlPlace.ToolbarEdit, AddinControlStyle.Button, updateButton))]);
				m_Inst.InsertControl(2, m_Addin.Controls[
					m_Addin.Controls.Add(new AddinControl(AddinControlPlace.ToolbarEdit, AddinControlStyle.Button, deleteButton))]);
				m_Inst.InsertControl(3, m_Addin.Controls[
					m_Addin.Controls.Add(new AddinControl(AddinControlPlace.ToolbarEdit, AddinControlStyle.Separator,
						(System.EventHandler)null))]);
				m_Inst.InsertControl(4, m_Addin.Controls[
					m_Addin.Controls.Add(new AddinControl(AddinControlPlace.ToolbarEdit, AddinControlStyle.Button, portionButton))]);

				// The Edit menu entries are all inserted at index 0, in the reverse of the
				// standalone Edit menu order (add, edit, delete, separator, clear statistics,
				// separator, portion).
				m_Inst.InsertControl(0, m_Addin.Controls[
					m_Addin.Controls.Add(new AddinControl(AddinControlPlace.MenuEdit, AddinControlStyle.Button, portionMenu))]);
				m_Inst.InsertControl(0, m_Addin.Controls[
					m_Addin.Controls.Add(new AddinControl(AddinControlPlace.MenuEdit, AddinControlStyle.Separator,
						new CommandBarItem(CommandBarItemStyle.Separator)))]);
				m_Inst.InsertControl(0, m_Addin.Controls[
					m_Addin.Controls.Add(new AddinControl(AddinControlPlace.MenuEdit, AddinControlStyle.Button, clearstatMenu))]);
				m_Inst.InsertControl(0, m_Addin.Controls[
					m_Addin.Controls.Add(new AddinControl(AddinControlPlace.MenuEdit, AddinControlStyle.Separator,
						new CommandBarItem(CommandBarItemStyle.Separator)))]);
				m_Inst.InsertControl(0, m_Addin.Controls[
					m_Addin.Controls.Add(new AddinControl(AddinControlPlace.MenuEdit, AddinControlStyle.Button, deleteMenu))]);
				m_Inst.InsertControl(0, m_Addin.Controls[
					m_Addin.Controls.Add(new AddinControl(AddinControlPlace.MenuEdit, AddinControlStyle.Button, updateMenu))]);
				m_Inst.InsertControl(0, m_Addin.Controls[
					m_Addin.Controls.Add(new AddinControl(AddinControlPlace.MenuEdit, AddinControlStyle.Button, addMenu))]);
				}

			// Context menu
			this.contextMenu = new CommandContextMenu();
			// The context menu shares the menu item objects. The enabling code reaches its own
			// entries through DependentMenuBarItem.
			this.contextMenu.Items.Add(addMenu);
			this.contextMenu.Items.Add(updateMenu);
			this.contextMenu.Items.Add(deleteMenu);
			this.contextMenu.Items.Add(new CommandBarItem(CommandBarItemStyle.Separator));
			this.contextMenu.Items.Add(clearstatMenu);
			this.lsvCards.ContextMenu = this.contextMenu;

			//** View menu
			CommandBarItem mViewToolbar = new CommandBarItem("Toolbar");
			veditorCheckbox = new CommandBarItem("Vocabulary Editor");
			veditorCheckbox.Click += new System.EventHandler(this.veditorCheckbox_Click);
			// Any stored value other than "Yes" counts as hidden, and a missing setting means
			// shown.
			if (m_Config.GetSettingValue(m_Addin, "ToolbarVisible", "Yes") == "Yes") 
				veditorCheckbox.Checked = true;
			else
				veditorCheckbox.Checked = false;

			fastgoCheckbox = new CommandBarItem("FastGo");
			// The item stays hidden until OnVisibleChanged sees the form shown.
			fastgoCheckbox.Visible = false;
			fastgoCheckbox.Click += new System.EventHandler(this.fastgoCheckbox_Click);
			if (m_Config.GetSettingValue(m_Addin, "FastGoVisible", "Yes") == "Yes"){
				fastgoCheckbox.Checked = true;
				txtFindWord.Visible = true;
			}
			else{
				fastgoCheckbox.Checked = false;
				txtFindWord.Visible = false;
			}
			
			CommandBarItem mStatusbar = new CommandBarItem("Statusbar");
		
			// The direction items come from the host through the message's ObjectRef. The same
			// item objects are then added to this form's context menu and, in standalone mode, its
			// View menu.
			AddinMessage msg = new AddinMessage("GET_DIRECTION_MENU");
			m_Inst.RaiseMessage(msg);
			this.chkDirection = (CommandBarItem[])msg.ObjectRef;
			
			// Unlike in the DIRECTION_CHANGED handler, a missing parameter here means Both.
			switch ((string)m_Inst.GetParameter("DIRECTION", "Both"))
			{
				case "Direct" :
					m_Direction = DIRECTION_DIRECT;
					break;
				case "Inverse" :
					m_Direction = DIRECTION_INVERSE;
					break;
				case "Both" :
					m_Direction = DIRECTION_BOTH;
					break;
			}


			contextMenu.Items.Add(new CommandBarItem(CommandBarItemStyle.Separator));
			for (int i=0; i<this.chkDirection.Length; i++)
				contextMenu.Items.Add(this.chkDirection[i]);

			if (!isEmbeded){
				viewMenu = new CommandBarItem("&View");		
				this.menuBar.Items.Add(viewMenu);
				viewMenu.Items.Add(mViewToolbar);
				viewMenu.Items.Add(fastgoCheckbox);
				viewMenu.Items.Add(mStatusbar);
				viewMenu.Items.Add(new CommandBarItem(CommandBarItemStyle.Separator));
				for (int i=0; i<this.chkDirection.Length; i++)
					viewMenu.Items.Add(this.chkDirection[i]);
			

				//** Help menu
				CommandBarItem helpMenu = new CommandBarItem("&Help");		
				this.menuBar.Items.Add(helpMenu);
				helpMenu.Items.Add(new CommandBarItem(CommandBarItemStyle.Separator));
				CommandBarItem mAbout = new CommandBarItem("&About");
				helpMenu.Items.Add(mAbout);

				this.commandBarManager.Bands.Add(this.menuBar);

				// The toolbar starts visible or hidden to match the stored "ToolbarVisible"
				// setting.
				this.toolBar.Visible = (veditorCheckbox.Checked ? true : false);
				this.commandBarManager.Bands.Add(this.toolBar);

				this.Controls.Add(this.commandBarManager);
			}
			else{
				// When embedded, the FastGo checkbox is the only item this form adds to the host's
				// View menu.
				m_Inst.InsertControl(1, m_Addin.Controls[
					m_Addin.Controls.Add(new AddinControl(AddinControlPlace.MenuView, AddinControlStyle.Checkbox, fastgoCheckbox))]);			
			}
		}

		private void Exit_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void Properties_Click(object sender, System.EventArgs e)
		{
			// After OK the host is told that the vocabulary changed. The language items, fonts and
			// rows are then refreshed from the vocabulary.
			using (Form frm = new frmProperties()) {
				frm.ShowDialog();
				if (frm.DialogResult == DialogResult.OK) {
					m_Inst.RaiseMessage(new AddinMessage("VOCABULARY_CHANGED"));

					UpdateLanguagesMenu();

					// SetListViewFonts reads the active language's font, so the call is skipped
					// when no language is active.
					if (m_Inst.ActiveLanguage != null)
						SetListViewFonts();
					lsvCards.ResetUI();
				}
			}
		}
		#endregion

		#region Event handlers

		// Add card into Vocabulary
		private void AddCard_Click(object sender, System.EventArgs e)
		{
			// This needs an active language; LoadCards disables the add command when there is
			// none.
			Cards vCards = m_Inst.ActiveLanguage.Cards;
			Card card = null;
			Form frm;
			int index;
			// In Both view a new card is created with true, as in Direct view; only Inverse view
			// passes false.
			switch (m_Direction) {
				case DIRECTION_DIRECT : 
					card = new Card(true);
					break;
				case DIRECTION_INVERSE :
					card = new Card(false); 
					break;
				case DIRECTION_BOTH :
					card = new Card(true);
					break;
			}
			
			frm = new frmCard(card);
			frm.Text = "Add new Card";
			if (frm.ShowDialog()==DialogResult.OK) {
				// In Both view m_Cards is the language's own collection (see LoadCards), so adding
				// to it is enough. In the other views m_Cards comes from GetCards, so the
				// language's collection is updated as well.
				index = m_Cards.Add(card);
				if (m_Direction != DIRECTION_BOTH)
					vCards.Add(card);
				// The index returned by Add selects the new row.
				lsvCards.ListManager.Position = index;
				lsvCards.ResetUI();
				m_Inst.StatusBar.Panels[2].Text = "Cards: " + m_Cards.Count.ToString();
				// Edit commands are enabled here only while the form is shown; otherwise
				// OnVisibleChanged enables them later.
				if (lsvCards.ListManager.Count > 0 && Visible == true)
				{
					updateMenu.Enabled = true;
					deleteMenu.Enabled = true;
					clearstatMenu.Enabled = true;
					contextMenu.DependentMenuBarItem(updateMenu).Enabled = true;
					contextMenu.DependentMenuBarItem(deleteMenu).Enabled = true;
					contextMenu.DependentMenuBarItem(clearstatMenu).Enabled = true;
					updateButton.Enabled = true;
					deleteButton.Enabled = true;
				}
				m_Inst.ActiveVocabulary.Modified = true;
			}
			frm.Dispose();

		}

		/// <summary>
		/// Returns the card's net test score in the active language: the "Testing" "Bonus" entries
		/// summed, minus the "Testing" "Penalty" entries summed. For example, 25 bonus and 5
		/// penalty give 20. A card with no statistics gives int.MinValue, which stays below any
		/// pass mark and shows as an empty Points cell.
		/// </summary>
		private int GetCardScores(Card card)
		{
			StatItems items = m_Inst.LogStatistics[m_Inst.ActiveLanguage, card];
			if (items != null)
				return items.Sum("Testing","Bonus") - items.Sum("Testing","Penalty");
			else
				return int.MinValue;
		}

		// Edit selected Card in Vocabulary
		private void EditCard_Click(object sender, System.EventArgs e)
		{
			// The dialog edits a clone, so cancelling leaves the listed card untouched. Both
			// checks guard against having no selected row.
			if (lsvCards.SelectedItems.Length > 0 &&
				lsvCards.ListManager.Position>=0) {
				int index = lsvCards.ListManager.Position;
				Cards vCards = m_Inst.ActiveLanguage.Cards;
				Card newCard = (Card)m_Cards[index].Clone();
				Form frm = new frmCard(newCard);
				frm.Text = "Edit existing Card";
				if (frm.ShowDialog()==DialogResult.OK) {
					// The vocabulary is marked modified only when the dialog actually changed the
					// card.
					if (m_Cards[index].Equals(newCard) == false)
						m_Inst.ActiveVocabulary.Modified = true;
					// The language's own copy is found before the list's copy is replaced: index
					// counts rows of the list, not of the language.
					int langIndex = vCards.GetCard(m_Cards[index]);
					m_Cards.Update(index,newCard);
					// In Both view m_Cards is the language's collection, so the single Update
					// above already covered it.
					if (m_Direction != DIRECTION_BOTH)
						vCards.Update(langIndex,newCard);
					lsvCards.ResetUI();
					// The selection follows the edited card wherever it now sorts.
					lsvCards.ListManager.Position = m_Cards.GetCard(newCard);
					m_Inst.StatusBar.Panels[2].Text = "Cards: " + m_Cards.Count.ToString();
					m_Inst.StatusBar.Panels[3].Text = "Memorized: " + m_Memorized.ToString();
				}
				frm.Dispose();
			}
		}

		/// <summary>
		/// Recounts memorized cards for the current direction from m_Cards and shows the result. In
		/// Both view the direct and inverse counts are added, so 4 direct and 3 inverse give 7.
		/// </summary>
		public void UpdateCardsInfo(Cards cards)
		{
			switch (m_Direction) {
				case DIRECTION_DIRECT : 
					m_Memorized = CalculateMemorizedWords(true);
					break;
				case DIRECTION_INVERSE :
					m_Memorized = CalculateMemorizedWords(false);
					break;
				case DIRECTION_BOTH :
					m_Memorized = CalculateMemorizedWords(true);
					m_Memorized += CalculateMemorizedWords(false);
					break;
			}
			m_Inst.StatusBar.Panels[3].Text = "Memorized: " + m_Memorized.ToString();
		}


		// RMV selected Card from Vocabulary
		private void DeleteCard_Click(object sender, System.EventArgs e)
		{
			// The card to delete is taken from the list position. In Both view m_Cards is the
			// language's collection, so one Remove covers both.
			if (lsvCards.SelectedItems.Length > 0) {
				if (MessageBox.Show("Are you sure you want to delete Card?",
					"Confirm Action",MessageBoxButtons.YesNo,MessageBoxIcon.Question,
					MessageBoxDefaultButton.Button2)==DialogResult.Yes) {
					Cards vCards = m_Inst.ActiveLanguage.Cards;
					Card removedCard = m_Cards[lsvCards.ListManager.Position];
					m_Cards.Remove(removedCard);
					if (m_Direction != DIRECTION_BOTH)
						vCards.Remove(removedCard);
					// The card and the mirror cards removed with it leave the memorized count.
					UpdateCardsInfo(m_Cards);

					Cards portion = m_Inst.ActiveLanguage.Portion;
					// Delete all entries of this cards in the Portion. They are found by word and
					// direction: the portion holds its own copies, which Remove would not match.
					int pc = portion.GetCard(removedCard);
					if (pc >= 0)
						portion.RemoveAt(pc);
					// For a direct card, the portion is also searched for one inverse card per
					// translation text. Translations "a" and "b" remove the inverse cards "a" and
					// "b" if they are present.
					if (removedCard.IsDirect == true) {
						foreach (Translation t in removedCard.Translations) {
							int rc = portion.GetCard(new Card(!removedCard.IsDirect, t.Text));
							if (rc >= 0)
								portion.RemoveAt(rc);
						}
					}

					lsvCards.ResetUI();
					m_Inst.StatusBar.Panels[2].Text = "Cards: " + m_Cards.Count.ToString();
					m_Inst.StatusBar.Panels[3].Text = "Memorized: " + m_Memorized.ToString();
					

					// With no rows left, only Add and Create Portion stay enabled.
					if (lsvCards.ListManager.Count == 0)
					{
						updateMenu.Enabled = false;
						deleteMenu.Enabled = false;
						clearstatMenu.Enabled = false;
						contextMenu.DependentMenuBarItem(updateMenu).Enabled = false;
						contextMenu.DependentMenuBarItem(deleteMenu).Enabled = false;
						contextMenu.DependentMenuBarItem(clearstatMenu).Enabled = false;
						updateButton.Enabled = false;
						deleteButton.Enabled = false;
					}
					m_Inst.ActiveVocabulary.Modified = true;
				}
			}
		}

		#endregion

		// Initialize form components
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container ();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager (typeof (VocabularyEditor.frmWordsList));
			this.imgListSmall = new System.Windows.Forms.ImageList (this.components);
			this.txtFindWord = new System.Windows.Forms.TextBox ();
			this.imgListMidl = new System.Windows.Forms.ImageList (this.components);
			this.SuspendLayout ();
			// 
			// imgListSmall
			// 
			this.imgListSmall.ColorDepth = System.Windows.Forms.ColorDepth.Depth16Bit;
			this.imgListSmall.ImageSize = new System.Drawing.Size (16, 16);
			this.imgListSmall.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject ("imgListSmall.ImageStream")));
			this.imgListSmall.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// txtFindWord
			// 
			this.txtFindWord.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.txtFindWord.Location = new System.Drawing.Point (0, 346);
			this.txtFindWord.Name = "txtFindWord";
			this.txtFindWord.Size = new System.Drawing.Size (264, 20);
			this.txtFindWord.TabIndex = 1;
			this.txtFindWord.Text = "";
			this.txtFindWord.KeyPress += new System.Windows.Forms.KeyPressEventHandler (this.txtFindWord_KeyPress);
			this.txtFindWord.TextChanged += new System.EventHandler (this.txtFindWord_TextChanged);
			this.txtFindWord.Leave += new System.EventHandler (this.txtFindWord_Leave);
			this.txtFindWord.Enter += new System.EventHandler (this.txtFindWord_Enter);
			// 
			// imgListMidl
			// 
			this.imgListMidl.ColorDepth = System.Windows.Forms.ColorDepth.Depth16Bit;
			this.imgListMidl.ImageSize = new System.Drawing.Size (24, 24);
			this.imgListMidl.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject ("imgListMidl.ImageStream")));
			this.imgListMidl.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// frmWordsList
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size (5, 13);
			this.ClientSize = new System.Drawing.Size (264, 366);
			this.Controls.Add (this.txtFindWord);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject ("$this.Icon")));
			this.Name = "frmWordsList";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Vocabulary Editor";
			this.ResumeLayout (false);

		}

		/// <summary>
		/// The previous language items are removed from both menus before a fresh array is
		/// requested from the host, so repeated calls replace the items instead of adding more. A
		/// null answer leaves the menus without language items.
		/// </summary>
		private void UpdateLanguagesMenu()
		{
			if (chkLangs != null){
				for (int i=0; i<this.chkLangs.Length; i++)
					this.contextMenu.Items.Remove(this.chkLangs[i]);
				if (!isEmbeded){
					for (int i=0; i<this.chkLangs.Length; i++)
						this.viewMenu.Items.Remove(this.chkLangs[i]);
				}
			}

			AddinMessage msg = new AddinMessage("GET_LANGUAGE_MENU");
			m_Inst.RaiseMessage(msg);
			this.chkLangs = (CommandBarItem[])msg.ObjectRef;

			if (chkLangs != null && !isEmbeded){
				viewMenu.Items.Add(new CommandBarItem(CommandBarItemStyle.Separator));
				for (int i=0; i<this.chkLangs.Length; i++)
					viewMenu.Items.Add(this.chkLangs[i]);
			}
			if (chkLangs != null)
				for (int i=0; i<this.chkLangs.Length; i++)
					contextMenu.Items.Add(this.chkLangs[i]);

			contextMenu.Items = contextMenu.Items;
		}

		// Set Cards.Font and Translations.Font definitions
		private void SetListViewFonts()
		{
			// cFont follows the active language's font and tFont the native language's font. When
			// "UseVocabularyFonts" is "No", the stored family, size and style override them.
			this.cFont = m_Inst.ActiveLanguage.Font;
			this.tFont = m_Inst.ActiveVocabulary.NativeLanguage.Font;
			if (m_Config.GetSettingValue(m_Addin, "UseVocabularyFonts", "Yes") == "No") {
				// The size is parsed as en-US after commas are turned into dots, so a stored
				// "9,75" reads as 9.75. Any failure inside a try leaves that font as the
				// vocabulary font.
				try{cFont = new Font(m_Config.GetSettingValue(m_Addin, "CardsFontFamily", cFont.Name),
					float.Parse(m_Config.GetSettingValue(m_Addin, "CardsFontSize", cFont.Size.ToString(new CultureInfo("en-US"))).Replace(',','.'), new CultureInfo("en-US")),
					(System.Drawing.FontStyle)(Convert.ToInt32(
					m_Config.GetSettingValue(m_Addin, "CardsFontStyle", ((int)cFont.Style).ToString()))));}catch{}
				try{tFont = new Font(m_Config.GetSettingValue(m_Addin, "TranslationsFontFamily", tFont.Name),
					float.Parse(m_Config.GetSettingValue(m_Addin, "TranslationsFontSize", tFont.Size.ToString(new CultureInfo("en-US"))).Replace(',','.'), new CultureInfo("en-US")),
					(System.Drawing.FontStyle)(Convert.ToInt32(
					m_Config.GetSettingValue(m_Addin, "TranslationsFontStyle", ((int)tFont.Style).ToString()))));}catch{}
			}

			// The list keeps its own font family. It takes the taller card font's size only when
			// that font is taller than the list's current font, and otherwise goes back to
			// m_fSize. With cFont height 20, tFont 16 and list font 15, the list gets cFont's
			// size.
			Font tmpFnt = tFont;
			// Determine what font is larger
			if (cFont.Height > tFont.Height)
				tmpFnt = cFont;
			// Check if Listview font is less than temp 
			if (tmpFnt.Height > lsvCards.Font.Height)
				lsvCards.Font = new Font(lsvCards.Font.FontFamily, tmpFnt.Size);
			else
				lsvCards.Font = new Font(lsvCards.Font.FontFamily, m_fSize);
		}

		// Load cards from the selected Language
		private void LoadCards()
		{

			// Dropping the image list hides memorized marks until ItemParse finds a memorized card
			// and attaches imgListSmall again.
			lsvCards.SmallImageList = null;
			// The pass mark is read without an add-in argument and is 18 when unset.
			m_PassPoints = Convert.ToInt32(m_Config.GetSettingValue("PassingPoints", "18"));
			m_Memorized = 0;
			if (m_Inst.ActiveLanguage != null) {
				Language lang = m_Inst.ActiveLanguage;
				StatusBar sb = m_Inst.StatusBar;

				this.SetListViewFonts();

				// Direct and Inverse views list one direction's cards taken from GetCards,
				// labelled as the language name plus "-Direct" or "-Inverse". Both view lists
				// lang.Cards itself, which the add, edit and delete handlers rely on when they
				// skip the second update.
				switch (m_Direction) {
					case DIRECTION_DIRECT : 
						m_Cards = lang.Cards.GetCards(true);
						sb.Panels[1].Text = lang.Name + "-Direct";
						m_Memorized = CalculateMemorizedWords(true);
						break;
					case DIRECTION_INVERSE :
						m_Cards = lang.Cards.GetCards(false);
						sb.Panels[1].Text = lang.Name + "-Inverse";
						m_Memorized = CalculateMemorizedWords(false);
						break;
					case DIRECTION_BOTH :
						m_Cards = lang.Cards;
						sb.Panels[1].Text = lang.Name;
						m_Memorized = CalculateMemorizedWords(true);
						m_Memorized += CalculateMemorizedWords(false);
						break;
				}
				sb.Panels[2].Text = "Cards: " + m_Cards.Count.ToString();
				lsvCards.DataSource = m_Cards;
				sb.Panels[3].Text = "Memorized: " + m_Memorized.ToString();

				portionMenu.Enabled = true;
				portionButton.Enabled = true;
				addMenu.Enabled = true;
				addButton.Enabled = true;
				contextMenu.DependentMenuBarItem(addMenu).Enabled = true;


				// The first row is selected so that Edit and Delete have a target.
				if (lsvCards.ListManager.Count > 0)
					lsvCards.ListManager.Position = 0;

				if (m_Cards.Count > 0 && Visible == true) {
					updateMenu.Enabled = true;
					deleteMenu.Enabled = true;
					clearstatMenu.Enabled = true;
					contextMenu.DependentMenuBarItem(updateMenu).Enabled = true;
					contextMenu.DependentMenuBarItem(deleteMenu).Enabled = true;
					contextMenu.DependentMenuBarItem(clearstatMenu).Enabled = true;
					updateButton.Enabled = true;
					deleteButton.Enabled = true;
				}
				else {
					updateMenu.Enabled = false;
					deleteMenu.Enabled = false;
					clearstatMenu.Enabled = false;
					contextMenu.DependentMenuBarItem(updateMenu).Enabled = false;
					contextMenu.DependentMenuBarItem(deleteMenu).Enabled = false;
					contextMenu.DependentMenuBarItem(clearstatMenu).Enabled = false;
					updateButton.Enabled = false;
					deleteButton.Enabled = false;
				}
			}
			else {
				// Without an active language the list is unbound and every command is disabled,
				// because each handler reads the active language.
				m_Cards = null;
				lsvCards.DataSource = null;
				StatusBar sb = m_Inst.StatusBar;
				sb.Panels[1].Text = "Unavailable";
				sb.Panels[2].Text = "Cards: 0";
				sb.Panels[3].Text = "Memorized: 0";
				addMenu.Enabled = false;
				updateMenu.Enabled = false;
				deleteMenu.Enabled = false;
				clearstatMenu.Enabled = false;
				contextMenu.DependentMenuBarItem(addMenu).Enabled = false;
				contextMenu.DependentMenuBarItem(updateMenu).Enabled = false;
				contextMenu.DependentMenuBarItem(deleteMenu).Enabled = false;
				contextMenu.DependentMenuBarItem(clearstatMenu).Enabled = false;
				addButton.Enabled = false;
				updateButton.Enabled = false;
				deleteButton.Enabled = false;
				portionMenu.Enabled = false;
				portionButton.Enabled = false;
			}
		}

		/// <summary>
		/// Counts the cards of one direction in m_Cards whose score reaches the pass mark. The
		/// score is looked up as the list marks do, so the statistics' lower-cased words match
		/// cards written with capitals.
		/// </summary>
		private int CalculateMemorizedWords(bool isDirect)
		{
			// With a pass mark of 18, a score of 18 counts, while 17 or int.MinValue does not.
			int Memorized = 0;
			foreach (Card card in m_Cards)
				if (card.IsDirect == isDirect && GetCardScores(card) >= m_PassPoints)
					Memorized++;
			return Memorized;
		}

		/// <summary>
		/// Moves the selection to the index GetCard returns for the typed text. Any index outside
		/// 0..Count-1, including a negative one, selects the last row instead.
		/// </summary>
		private void txtFindWord_TextChanged(object sender, System.EventArgs e)
		{
			if (m_Cards != null){
				int rc = m_Cards.GetCard(txtFindWord.Text);
				if (rc < lsvCards.ListManager.Count && rc >= 0)
					lsvCards.ListManager.Position = rc;
				else
					lsvCards.ListManager.Position = lsvCards.ListManager.Count-1;
			}
		}

		private void txtFindWord_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Pressing Enter in the search box edits the selected card.
			if (e.KeyChar == '\r')
				EditCard_Click(null, null);
		}

		private void txtFindWord_Enter(object sender, System.EventArgs e)
		{
			// The current layout is saved before anything else, so Leave can restore it even when
			// auto-switching is off.
			m_DefLang = InputLanguage.CurrentInputLanguage;
			if (m_Config.GetSettingValue(m_Addin, "AutoSwitchKeyboard", "Yes") == "Yes") {
				Language lang = null;
				// Direct view types words of the active language and Inverse view words of the
				// native language. Both view has no single language, so the current keyboard is
				// kept.
				switch(this.m_Direction) {
					case DIRECTION_DIRECT :
						lang = m_Inst.ActiveLanguage;
						break;
					case DIRECTION_INVERSE :
						lang = m_Inst.ActiveVocabulary.NativeLanguage;
						break;
				}
				if (lang != null) {
					InputLanguage newLang = null;
					foreach(InputLanguage li in InputLanguage.InstalledInputLanguages) {
						// A layout matches when its culture's English name equals the language's
						// Keyboard string. If nothing matches, the current layout is kept.
						if (li.Culture.EnglishName == lang.Keyboard) {
							newLang = li;
							break;
						}
					}
					if (newLang != null)
						InputLanguage.CurrentInputLanguage = newLang;
				}
			}
		}

		private void txtFindWord_Leave(object sender, System.EventArgs e)
		{
			InputLanguage.CurrentInputLanguage = m_DefLang;
		}

		private void fastgoCheckbox_Click(object sender, System.EventArgs e)
		{
			// Flips the check mark by hand and saves "Yes" or "No", the same values that are read
			// at startup.
			if (fastgoCheckbox.Checked == false) {
				fastgoCheckbox.Checked = true;
				this.txtFindWord.Visible = true;
				m_Config.SetSettingValue(m_Addin, "FastGoVisible", "Yes");
			}
			else {
				fastgoCheckbox.Checked = false;
				this.txtFindWord.Visible = false;
				m_Config.SetSettingValue(m_Addin, "FastGoVisible", "No");
			}
		}

		/// <summary>
		/// The edit commands and the FastGo item follow the form's visibility. When the form is
		/// shown, the commands are enabled only if there are cards; when it is hidden, they are
		/// disabled and the list's state is saved.
		/// </summary>
		protected override void OnVisibleChanged (EventArgs e)
		{
			base.OnVisibleChanged (e);
			if (this.Visible == true) {
				fastgoCheckbox.Visible = true;
				if (m_Cards != null && m_Cards.Count > 0) {
					updateMenu.Enabled = true;
					deleteMenu.Enabled = true;
					clearstatMenu.Enabled = true;
					contextMenu.DependentMenuBarItem(updateMenu).Enabled = true;
					contextMenu.DependentMenuBarItem(deleteMenu).Enabled = true;
					contextMenu.DependentMenuBarItem(clearstatMenu).Enabled = true;
					updateButton.Enabled = true;
					deleteButton.Enabled = true;
				}
			}
			else {
				fastgoCheckbox.Visible = false;
				updateMenu.Enabled = false;
				deleteMenu.Enabled = false;
				clearstatMenu.Enabled = false;
				m_Inst.SaveControlState(m_Addin, lsvCards);
				updateMenu.Enabled = false;
				deleteMenu.Enabled = false;
				contextMenu.DependentMenuBarItem(updateMenu).Enabled = false;
				contextMenu.DependentMenuBarItem(deleteMenu).Enabled = false;
				contextMenu.DependentMenuBarItem(clearstatMenu).Enabled = false;
				updateButton.Enabled = false;
				deleteButton.Enabled = false;
			}
		}

		protected override void OnClosing (System.ComponentModel.CancelEventArgs e)
		{
			base.OnClosing (e);
			// Standalone forms save their own state here, matching the load in the constructor.
			if (!isEmbeded)
				m_Inst.SaveControlState(m_Addin, this);
		}

		private void veditorCheckbox_Click(object sender, System.EventArgs e)
		{
			// Flips the check mark and the toolbar together and saves the choice as
			// "ToolbarVisible".
			if (veditorCheckbox.Checked == false) {
				veditorCheckbox.Checked = true;
				this.toolBar.Visible = true;
				m_Config.SetSettingValue(m_Addin, "ToolbarVisible", "Yes");
			}
			else {
				veditorCheckbox.Checked = false;
				this.toolBar.Visible = false;
				m_Config.SetSettingValue(m_Addin, "ToolbarVisible", "No");
			}
		}

		private void CreatePortion_Click(object sender, System.EventArgs e)
		{
			Form frm = new frmPortion();
			// A null sender marks a call from the SHOW_PORTION_FORM message rather than a menu
			// click. If the host window is minimized, the dialog is centred on screen, shown in
			// the taskbar and given a caption prefix; otherwise the host is asked to select its
			// main window.
			if (sender == null) {
				AddinMessage msg = new AddinMessage("GET_MAIN_WINDOWSTATE");
				m_Inst.RaiseMessage(msg);
				//Window is minimized
				if ((FormWindowState)msg.ObjectRef == FormWindowState.Minimized) {
					frm.StartPosition = FormStartPosition.CenterScreen;
					frm.Text = "MemoPump - " + frm.Text;
					frm.ShowInTaskbar = true;
				}
				else
					m_Inst.RaiseMessage(new AddinMessage("SELECT_MAIN_WINDOW"));
			}

			frm.ShowDialog();
			frm.Dispose();
		}

		private void ClearStatistics_Click(object sender, System.EventArgs e)
		{
			// Without a selected row there is no card whose statistics could be cleared.
			if (lsvCards.SelectedItems.Length == 0)
				return;
			if (MessageBox.Show("Are you sure you want to Clear Statistics?",
				"Confirm Action",MessageBoxButtons.YesNo,MessageBoxIcon.Question,
				MessageBoxDefaultButton.Button2)==DialogResult.Yes) {
				// Clear current card statistics in all languages
				Card card = m_Cards[lsvCards.ListManager.Position];
				int rc = GetCardScores(card);
				// A card that counted as memorized leaves the count. At zero the image list is
				// dropped, so no mark is drawn until ItemParse attaches it again.
				if (rc >= m_PassPoints) {
					m_Memorized--;
					if (m_Memorized <= 0){
						m_Memorized = 0;
						lsvCards.SmallImageList = null;
					}
				}
				StatItems statItems = m_Inst.LogStatistics[m_Inst.ActiveLanguage, card];

				if (statItems != null) 
					m_Inst.LogStatistics.Remove(m_Inst.ActiveLanguage, card);

				lsvCards.ResetUI();
				m_Inst.StatusBar.Panels[3].Text = "Memorized: " + m_Memorized.ToString();
			}
		}

#region Event handlers for a datagrid
		/// <summary>
		/// Sets image 11, the memorized mark, for scores at or above the pass mark and clears the
		/// image otherwise. Text is set only for the Translations and Points columns; the Word
		/// column relies on its MappingName.
		/// </summary>
		private void lsvCards_ItemParse(object sender, ItemParseEventArgs e)
		{
			Card card = (Card)e.DataboundObject;
			if (card == null)
				return;
			int sc = GetCardScores(card);
			if (sc >= m_PassPoints) {
				if (lsvCards.SmallImageList == null)
					lsvCards.SmallImageList = imgListSmall;
				e.ImageIndex = 11;
			}
			else
				e.ImageIndex = -1;
	
			// Several translations are numbered and joined, so "a", "b", "c" become "1) a;  2) b;
			// 3) c". A single translation is shown plain. With none, the Equivalent is shown after
			// "= ".
			if (e.ColIndex == 1) {
				if (card.Translations.Count > 1)
					e.Text = "1) " + card.Translations[0].Text;
				else if (card.Translations.Count > 0)
					e.Text = card.Translations[0].Text;
				else if (card.Translations.Count == 0 && card.Equivalent.Length > 0)
					e.Text = "= " + card.Equivalent;

				for (int i=2; i<=card.Translations.Count; i++)
					e.Text += ";  " + i.ToString() + ") " + card.Translations[i-1].Text;
			}
			else if (e.ColIndex == 2) {
				// Cards without statistics show an empty score rather than int.MinValue.
				if (sc != int.MinValue) 
					e.Text = sc.ToString();
				else
					e.Text = string.Empty;
			}
		}

		/// <summary>
		/// The Word column uses the card-language font for direct cards and the native font for
		/// inverse ones. The Translations column uses the other font, or the word's own font when
		/// there are no translations and the Equivalent is shown. The Points column keeps the list
		/// font.
		/// </summary>
		private void lsvCards_CellDraw(object sender, CellDrawEventArgs e)
		{
			Card card = (Card)e.DataboundObject;
			if (card == null)
				return;

			switch (e.ColIndex) {
				case 0:
					if (card.IsDirect)
						e.Font = cFont;
					else
						e.Font = tFont;
					break;
				case 1:
					if (card.IsDirect) {
						if (card.Translations.Count > 0)
							e.Font = tFont;
						else
							e.Font = cFont;
					}
					else {
						if (card.Translations.Count > 0)
							e.Font = cFont;
						else
							e.Font = tFont;
					}
					break;
			}
		}
#endregion
	}
}
