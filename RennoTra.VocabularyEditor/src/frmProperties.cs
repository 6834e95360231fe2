/*
 * Shows a modal properties dialog for the active vocabulary and writes the accepted changes back
 * when the dialog closes with OK. The dialog covers the native language, keyboard, fonts, foreign
 * languages, articles, grammatical terms, grammatical forms and descriptive text. The constructor
 * clones the four collections, and the add, edit and delete handlers work only on these clones,
 * using per-item dialogs and keeping each list row at the same index as its object. One shared set
 * of add, edit and delete items serves all four toolbars and the context menu, and
 * tbMain.SelectedIndex picks which clone they act on. OnLoad fills the controls. OnClosing calls
 * SaveProperties, which copies text and fonts straight into the vocabulary, merges each clone back
 * with Synchronize, clears references to deleted articles, terms and forms, and flags the
 * vocabulary as modified only if something differed.
 */
namespace RennoTra.VocabularyEditor
{
	using System;
	using RennoTra.Controls;
	using System.Windows.Forms;
	using System.Drawing;

	/// 
	/// Configuration of vocabulary
	/// 
	public class frmProperties : RennoTra.Controls.FormBase
	{
		// Variables
		private RennoTra.VocabularyData.Vocabulary mVcb = null;
		/// <summary>
		/// Working copies of the vocabulary's collections, made by Clone in the constructor; every
		/// list edit goes here, and they reach mVcb only through Synchronize in SaveProperties.
		/// </summary>
		private RennoTra.VocabularyData.Languages mLangs = null;
		private RennoTra.VocabularyData.Articles mArticles = null;
		private RennoTra.VocabularyData.Grammar mGrammar = null;
		private RennoTra.VocabularyData.GrammarForms mForms = null;
		/// <summary>
		/// Starts false and is set only by SaveProperties when a compared value differs or a
		/// Synchronize call returns true; at the end it is passed on as mVcb.Modified.
		/// </summary>
		private bool m_Modified; // returns whether the model are modified 
		/// <summary>
		/// Items removed in btnDelete_Click, each list null until its first delete; SaveProperties
		/// uses them to null out references that translations and wordforms still hold.
		/// </summary>
		private RennoTra.VocabularyData.Articles delArticles = null;
		private RennoTra.VocabularyData.Grammar delGrammar = null;
		private RennoTra.VocabularyData.GrammarForms delForms = null;

		// Command bars
		private RennoTra.Controls.CommandBar tbrLangs;
		/// <summary>
		/// Each of the four bars sits in the header panel of one list tab and holds the same three
		/// item instances.
		/// </summary>
		private RennoTra.Controls.CommandBar tbrArticles;
		private RennoTra.Controls.CommandBar tbrGrammar;
		private RennoTra.Controls.CommandBar tbrForms;
		private RennoTra.Controls.CommandContextMenu cMenu;
		/// <summary>
		/// Shared by all bars and the context menu, so enabling, disabling or renaming one of these
		/// changes every place it appears.
		/// </summary>
		private RennoTra.Controls.CommandBarItem btnAdd;
		private RennoTra.Controls.CommandBarItem btnEdit;
		private RennoTra.Controls.CommandBarItem btnDelete;

		// Controls
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.Label lblLanguages;
		private System.Windows.Forms.Panel pnlLangs;
		private System.Windows.Forms.ListView lsvLangs;
		private System.Windows.Forms.ImageList imgListSml;
		private System.Windows.Forms.TabControl tbMain;
		private System.Windows.Forms.Panel pnlArticles;
		private System.Windows.Forms.Label lblArticles;
		private System.Windows.Forms.ListView lsvArticles;
		private System.Windows.Forms.ColumnHeader columnHeader4;
		private System.Windows.Forms.ColumnHeader columnHeader7;
		private System.Windows.Forms.TabPage tbpLanguages;
		private System.Windows.Forms.TabPage tbpArticles;
		private System.Windows.Forms.TabPage tbpVocabulary;
		private System.Windows.Forms.Label lblName;
		private System.Windows.Forms.TextBox txtName;
		private System.Windows.Forms.TextBox txtAuthor;
		private System.Windows.Forms.Label lblAuthor;
		private System.Windows.Forms.TextBox txtEmail;
		private System.Windows.Forms.Label lblEmail;
		private System.Windows.Forms.TextBox txtCompany;
		private System.Windows.Forms.Label lblCompany;
		private System.Windows.Forms.TextBox txtHomepage;
		private System.Windows.Forms.Label lblHomepage;
		private System.Windows.Forms.TextBox txtDescription;
		private System.Windows.Forms.Label lblDescription;
		private System.Windows.Forms.GroupBox gbNative;
		private System.Windows.Forms.Button btnFont;
		private System.Windows.Forms.TextBox txtFont;
		private System.Windows.Forms.TextBox txtLanguage;
		private System.Windows.Forms.Label lblFont;
		private System.Windows.Forms.ComboBox cmbKeyboard;
		private System.Windows.Forms.Label lblKeyboard;
		private System.Windows.Forms.Label lblLanguage;
		private System.Windows.Forms.TabPage tbpGrammar;
		private System.Windows.Forms.Panel pnlGrammar;
		private System.Windows.Forms.Label lblGrammar;
		private System.Windows.Forms.ListView lsvGrammar;
		private System.Windows.Forms.ColumnHeader columnHeader5;
		private System.Windows.Forms.ColumnHeader columnHeader6;
		private System.Windows.Forms.Button btnTFont;
		private System.Windows.Forms.TextBox txtTFont;
		private System.Windows.Forms.Label lblTFont;
		private System.Windows.Forms.TabPage tbpForms;
		private System.Windows.Forms.ListView lsvForms;
		private System.Windows.Forms.ColumnHeader columnHeader8;
		private System.Windows.Forms.ColumnHeader columnHeader9;
		private System.Windows.Forms.Panel pnlForms;
		private System.Windows.Forms.Label lblForms;
		private System.ComponentModel.IContainer components;

		#region Constructor, Destructors, Command Bar
		/// <summary>
		/// InitializeComponent must run before InitializeCommandbar, because the bars need
		/// imgListSml and the panels and labels it creates.
		/// </summary>
		public frmProperties()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Initialization of command bar
			this.InitializeCommandbar();

			// Mark the current vocabulary
			mVcb = AddinInterface.AddinManager.MainInstance.ActiveVocabulary;

			// Clone the instances of languages, articles and grammar
			mLangs = (RennoTra.VocabularyData.Languages)mVcb.Languages.Clone();
			// Clones are taken once, so Cancel leaves the vocabulary's own collection objects
			// unmerged; list rows and these clones are filled later by LoadProperties during
			// OnLoad.
			mArticles = (RennoTra.VocabularyData.Articles)mVcb.Articles.Clone();
			mGrammar = (RennoTra.VocabularyData.Grammar)mVcb.Grammar.Clone();
			mForms = (RennoTra.VocabularyData.GrammarForms)mVcb.GrammarForms.Clone();
			
			// The model is not modified by default
			m_Modified = false;
		}
		/// <summary>
		/// Builds four horizontal bars, puts the same three items on each, places each bar at the
		/// right edge of its list's header panel, and attaches one context menu to all four lists.
		/// </summary>
		private void InitializeCommandbar()
		{
			// Create the command bars
			tbrLangs = new CommandBar(CommandBarStyle.Horizontal);
			tbrArticles = new CommandBar(CommandBarStyle.Horizontal);
			tbrGrammar = new CommandBar(CommandBarStyle.Horizontal);
			tbrForms = new CommandBar(CommandBarStyle.Horizontal);

			// Context menu
			cMenu = new CommandContextMenu();
			
			// Create the buttons
			btnAdd = new CommandBarItem(imgListSml.Images[0], "Add Language", new System.EventHandler(btnAdd_Click), Keys.Insert);
			// Images 0, 1 and 2 of imgListSml supply the icons, and Insert, Enter and Delete are
			// the shortcut keys. The "Language" captions fit tab 0 and are replaced by
			// tbMain_SelectedIndexChanged when another tab is shown.
			btnEdit = new CommandBarItem(imgListSml.Images[1], "Edit Language", new System.EventHandler(btnEdit_Click), Keys.Enter);
			btnDelete = new CommandBarItem(imgListSml.Images[2], "Delete Language", new System.EventHandler(btnDelete_Click), Keys.Delete);
			
			// Add the Buttons to the CommandBars
			tbrLangs.Items.Add(btnAdd);
			tbrLangs.Items.Add(btnEdit);
			tbrLangs.Items.Add(btnDelete);	

			// Docking is turned off so Location applies. A new bar has Left 0, so Right equals its
			// width. For example, a panel client width of 388 and a bar width of 70 give x = 318,
			// which puts the bar flush with the right edge. SendToBack keeps the fill-docked label
			// behind the bar.
			tbrLangs.Dock = DockStyle.None;
			pnlLangs.Controls.Add(tbrLangs);
			lblLanguages.SendToBack();
			tbrLangs.Location = new Point(pnlLangs.ClientSize.Width - tbrLangs.Right, (0));

			tbrArticles.Items.Add(btnAdd);
			tbrArticles.Items.Add(btnEdit);
			tbrArticles.Items.Add(btnDelete);	

			tbrArticles.Dock = DockStyle.None;
			pnlArticles.Controls.Add(tbrArticles);
			lblArticles.SendToBack();
			tbrArticles.Location = new Point(pnlArticles.ClientSize.Width - tbrArticles.Right, (0));

			tbrGrammar.Items.Add(btnAdd);
			tbrGrammar.Items.Add(btnEdit);
			tbrGrammar.Items.Add(btnDelete);	

			tbrGrammar.Dock = DockStyle.None;
			pnlGrammar.Controls.Add(tbrGrammar);
			lblGrammar.SendToBack();
			tbrGrammar.Location = new Point(pnlGrammar.ClientSize.Width - tbrGrammar.Right, (0));

			tbrForms.Items.Add(btnAdd);
			tbrForms.Items.Add(btnEdit);
			tbrForms.Items.Add(btnDelete);	

			tbrForms.Dock = DockStyle.None;
			pnlForms.Controls.Add(tbrForms);
			lblForms.SendToBack();
			tbrForms.Location = new Point(pnlForms.ClientSize.Width - tbrForms.Right, (0));

			// Add the elements to context menu
			cMenu.Items.Add(btnAdd);
			// The menu gets the same three item objects as the bars, so its entries follow the
			// same click handlers and captions.
			cMenu.Items.Add(btnEdit);
			cMenu.Items.Add(btnDelete);
			cMenu.Items = cMenu.Items; // this will initiate a refresh
			// One menu instance serves all four lists; the handlers decide what to act on by the
			// selected tab, not by which list opened the menu.
			lsvLangs.ContextMenu = this.cMenu;
			lsvArticles.ContextMenu = this.cMenu;
			lsvGrammar.ContextMenu = this.cMenu;
			lsvForms.ContextMenu = this.cMenu;
		}
		#endregion // Constructor, Destructors, Command Bar

		#region Load and Save
		/// <summary>
		/// Called from OnLoad. It fills the native-language controls from mVcb directly and the
		/// four list views from the clones, row i matching clone item i, and selects the first row
		/// of each non-empty list.
		/// </summary>
		private void LoadProperties()
		{
			txtLanguage.Text = mVcb.NativeLanguage.Name;
			txtFont.Font = mVcb.NativeLanguage.Font;
			// Fonts are shown as "Name; Style; Size Unit", for example "Arial; Regular; 10 Point";
			// the same format is built in the add, edit and font-button handlers.
			txtFont.Text = (txtFont.Font.Name + "; " + txtFont.Font.Style.ToString() + "; " + 
				txtFont.Font.Size.ToString() + " " + txtFont.Font.Unit.ToString());
			// Add default keyboard to the list of available keyboards
			cmbKeyboard.Items.Add("<Default>");
			// Display transcription font
			txtTFont.Font = mVcb.FontTranscription;
			txtTFont.Text = (txtTFont.Font.Name + "; " + txtTFont.Font.Style.ToString() + "; " + 
				txtTFont.Font.Size.ToString() + " " + txtTFont.Font.Unit.ToString());

			// Item 0 of cmbKeyboard is "<Default>", so installed layouts sit one place higher than
			// their index in InstalledInputLanguages. If nothing matches, index 0 stays selected.
			int iSelectIndex = 0;
			for (int iLang=0; iLang<System.Windows.Forms.InputLanguage.InstalledInputLanguages.Count; iLang++)
			{
				System.Windows.Forms.InputLanguage ilKeyboard = 
					System.Windows.Forms.InputLanguage.InstalledInputLanguages[iLang];
				if (mVcb.NativeLanguage.Keyboard == ilKeyboard.Culture.EnglishName)
				{
					// A stored keyboard matching the third installed layout (iLang 2) selects
					// combo item 3.
					iSelectIndex = iLang+1; // the first don't exist in the list
				}
				cmbKeyboard.Items.Add(ilKeyboard.Culture.EnglishName);
			}
			cmbKeyboard.SelectedIndex = iSelectIndex;
			//
			// Languages
			//
			foreach(RennoTra.VocabularyData.Language lang in mLangs)
			{
				// Three columns: name, keyboard and font text, in the order of lsvLangs' column
				// headers.
				string[] sLang = new string[3];
				sLang[0] = lang.Name;
				sLang[1] = lang.Keyboard;
				Font fontLang = lang.Font;
				sLang[2] = (fontLang.Name + "; " + fontLang.Style.ToString() + "; " + 
					fontLang.Size.ToString() + " " + fontLang.Unit.ToString());

				lsvLangs.Items.Add(new ListViewItem(sLang));
			}
			// Only the languages list disables edit and delete when empty, because tab 0 is the
			// one shown first; later tab switches recompute these states from the counts.
			if (lsvLangs.Items.Count > 0)
			{
				lsvLangs.Items[0].Selected = true;
				lsvLangs.Items[0].Focused = true;
			}
			else
			{
				// Both the shared bar items and the context menu's entries for them are disabled.
				btnEdit.Enabled = false;
				btnDelete.Enabled = false;
				cMenu.DependentMenuBarItem(btnEdit).Enabled = false;
				cMenu.DependentMenuBarItem(btnDelete).Enabled = false;
			}

			// Articles
			//
			foreach(RennoTra.VocabularyData.Article article in mArticles)
			{
				// Articles, terms and forms each fill a two-column row of name and description.
				string[] sArticle = new string[2];
				sArticle[0] = article.Name;
				sArticle[1] = article.Description;

				lsvArticles.Items.Add(new ListViewItem(sArticle));
			}
			if (lsvArticles.Items.Count > 0)
			{
				lsvArticles.Items[0].Selected = true;
				lsvArticles.Items[0].Focused = true;
			}

			// Grammatical terms
			//
			foreach(RennoTra.VocabularyData.GrammaticalTerm gts in mGrammar)
			{
				string[] sGrammaticalTerm = new string[2];
				sGrammaticalTerm[0] = gts.Name;
				sGrammaticalTerm[1] = gts.Description;

				lsvGrammar.Items.Add(new ListViewItem(sGrammaticalTerm));
			}
			if (lsvGrammar.Items.Count > 0)
			{
				lsvGrammar.Items[0].Selected = true;
				lsvGrammar.Items[0].Focused = true;
			}

			// Grammatical forms
			//
			foreach(RennoTra.VocabularyData.GrammaticalForm gf in mForms)
			{
				string[] sGrammaticalForm = new string[2];
				sGrammaticalForm[0] = gf.Name;
				sGrammaticalForm[1] = gf.Description;

				lsvForms.Items.Add(new ListViewItem(sGrammaticalForm));
			}
			if (lsvForms.Items.Count > 0)
			{
				lsvForms.Items[0].Selected = true;
				lsvForms.Items[0].Focused = true;
			}
			
			// Vocabulary
			//
			txtName.Text = this.mVcb.Name;
			// The descriptive fields are read from mVcb itself, not from a clone, and are compared
			// back against it in SaveProperties.
			txtAuthor.Text = this.mVcb.Author;
			txtCompany.Text = this.mVcb.Company;
			txtEmail.Text = this.mVcb.Email;
			txtHomepage.Text = this.mVcb.Homepage;
			txtDescription.Text = this.mVcb.Description;
		}
		/// <summary>
		/// Runs only from OnClosing when the result is OK. Each value is written to mVcb only if it
		/// differs, each clone is merged with Synchronize, and then translations and wordforms that
		/// point at deleted items lose that reference. Any change sets m_Modified, and that sets
		/// mVcb.Modified.
		/// </summary>
		private void SaveProperties()
		{
			//
			// Languages
			//
			// Keyboard layout
			if (mVcb.NativeLanguage.Name != txtLanguage.Text)
			{
				// Native language edits go straight to mVcb.NativeLanguage; there is no clone for
				// it.
				mVcb.NativeLanguage.Name = txtLanguage.Text;
				m_Modified = true;
			}
			// The selected combo text is stored as is, so choosing item 0 writes the "<Default>"
			// caption as the keyboard name.
			if (mVcb.NativeLanguage.Keyboard != (string) cmbKeyboard.Items[cmbKeyboard.SelectedIndex])
			{
				mVcb.NativeLanguage.Keyboard = (string) cmbKeyboard.Items[cmbKeyboard.SelectedIndex];
				m_Modified = true;
			}
			// Font
			if (!mVcb.NativeLanguage.Font.Equals(txtFont.Font))
			{
				// Font.Equals compares the font's properties, so choosing the same font again in
				// the dialog does not count as a change.
				mVcb.NativeLanguage.Font = this.txtFont.Font;
				m_Modified = true;
			}
			// Transcription font
			if (!mVcb.FontTranscription.Equals(txtTFont.Font))
			{
				mVcb.FontTranscription = this.txtTFont.Font;
				m_Modified = true;
			}
			//
			// Foreign languages
			//
			if (mVcb.Languages.Synchronize(mLangs))
			{
				// A true result from Synchronize is taken as "something changed" and marks the
				// model modified.
				m_Modified = true;
			}
			//
			// Articles
			//
			if (mVcb.Articles.Synchronize(mArticles))
			{
				// Merging the articles comes before clearing references, and the clearing happens
				// even if Synchronize reported no change.
				m_Modified = true;
			}
			// Translations should be synchronized too
			if (this.delArticles != null)
			{
				// Walks every translation of every card of every cloned language for each deleted
				// article. For example, 2 deleted articles and 500 translations mean 1000
				// comparisons.
				foreach(RennoTra.VocabularyData.Article arItem in this.delArticles)
				{
					foreach(RennoTra.VocabularyData.Language langItem in mLangs)
					{
						foreach(RennoTra.VocabularyData.Card cardItem in langItem.Cards)
						{
							foreach(RennoTra.VocabularyData.Translation transItem in cardItem.Translations)
							{
								// The deleted article is a clone, so it is matched with CompareTo,
								// as terms and forms below are.
								if (transItem.Article != null && transItem.Article.CompareTo(arItem) == 0)
								{
									// A translation keeps its card after its article is deleted;
									// only the article link is cleared.
									transItem.Article = null;
								}
							}
						}
					}
				}
			}

			//
			// Grammatical terms
			//
			if (mVcb.Grammar.Synchronize(mGrammar))
			{
				m_Modified = true;
			}
			// Translations should be synchronized too
			if (this.delGrammar != null)
			{
				// Same walk as for articles, clearing the grammatical-term link of each
				// translation that matches a deleted term.
				foreach(RennoTra.VocabularyData.GrammaticalTerm grItem in this.delGrammar)
				{
					foreach(RennoTra.VocabularyData.Language langItem in mLangs)
					{
						foreach(RennoTra.VocabularyData.Card cardItem in langItem.Cards)
						{
							foreach(RennoTra.VocabularyData.Translation transItem in cardItem.Translations)
							{
								if (transItem.GrammaticalTerm != null && 
									transItem.GrammaticalTerm.CompareTo(grItem) == 0)
								{
									transItem.GrammaticalTerm = null;
								}
							}
						}
					}
				}
			}
			// Grammatical forms are referenced one level deeper, from the wordforms of each
			// translation, so their clean-up needs an extra loop.
			if (mVcb.GrammarForms.Synchronize(mForms))
			{
				m_Modified = true;
			}
			// Wordforms should be synchronized too
			if (this.delForms != null)
			{
				foreach(RennoTra.VocabularyData.GrammaticalForm gwItem in this.delForms)
				{
					foreach(RennoTra.VocabularyData.Language langItem in mLangs)
					{
						foreach(RennoTra.VocabularyData.Card cardItem in langItem.Cards)
						{
							foreach(RennoTra.VocabularyData.Translation transItem in cardItem.Translations)
							{
								// Translations without wordforms are skipped, because they cannot
								// refer to a form.
								if (transItem.Wordforms != null)
								{
									foreach(RennoTra.VocabularyData.Wordform wordItem in transItem.Wordforms)
									{
										// Each wordform's form is matched against the deleted
										// clone with CompareTo, as are articles and terms.
										if (wordItem.GrammaticalForm != null && 
											wordItem.GrammaticalForm.CompareTo(gwItem) == 0)
										{
											wordItem.GrammaticalForm = null;
										}
									}
								}
							}
						}
					}
				}
			}

			//
			// Vocabulary Properties
			//
			if (mVcb.Name != txtName.Text)
			{
				// Plain string comparison: any edit to the text, including whitespace, counts as a
				// change.
				mVcb.Name = txtName.Text;
				m_Modified = true;
			}
			if (mVcb.Author != txtAuthor.Text)
			{
				mVcb.Author = txtAuthor.Text;
				m_Modified = true;
			}
			if (mVcb.Company != txtCompany.Text)
			{
				mVcb.Company = txtCompany.Text;
				m_Modified = true;
			}
			if (mVcb.Email != txtEmail.Text)
			{
				mVcb.Email = txtEmail.Text;
				m_Modified = true;
			}
			if (mVcb.Homepage != txtHomepage.Text)
			{
				mVcb.Homepage = txtHomepage.Text;
				m_Modified = true;
			}
			if (mVcb.Description != txtDescription.Text)
			{
				mVcb.Description = txtDescription.Text;
				m_Modified = true;
			}

			// mVcb.Modified is only ever set to true here, never reset, so an earlier unsaved
			// change is kept.
			if (m_Modified)
			{
				mVcb.Modified = true;
			}
		}
		#endregion // Load and Save

		/// 
		/// Clean up any resources being used.
		/// 
		protected override void Dispose( bool disposing )
		{
			// Only the designer container is disposed here; the base class handles the rest.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// 
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmProperties));
			this.tbMain = new System.Windows.Forms.TabControl();
			this.tbpLanguages = new System.Windows.Forms.TabPage();
			this.btnTFont = new System.Windows.Forms.Button();
			this.txtTFont = new System.Windows.Forms.TextBox();
			this.lblTFont = new System.Windows.Forms.Label();
			this.lsvLangs = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.gbNative = new System.Windows.Forms.GroupBox();
			this.btnFont = new System.Windows.Forms.Button();
			this.txtFont = new System.Windows.Forms.TextBox();
			this.txtLanguage = new System.Windows.Forms.TextBox();
			this.lblFont = new System.Windows.Forms.Label();
			this.cmbKeyboard = new System.Windows.Forms.ComboBox();
			this.lblKeyboard = new System.Windows.Forms.Label();
			this.lblLanguage = new System.Windows.Forms.Label();
			this.pnlLangs = new System.Windows.Forms.Panel();
			this.lblLanguages = new System.Windows.Forms.Label();
			this.tbpArticles = new System.Windows.Forms.TabPage();
			this.pnlArticles = new System.Windows.Forms.Panel();
			this.lblArticles = new System.Windows.Forms.Label();
			this.lsvArticles = new System.Windows.Forms.ListView();
			this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
			this.tbpGrammar = new System.Windows.Forms.TabPage();
			this.lsvGrammar = new System.Windows.Forms.ListView();
			this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
			this.pnlGrammar = new System.Windows.Forms.Panel();
			this.lblGrammar = new System.Windows.Forms.Label();
			this.tbpForms = new System.Windows.Forms.TabPage();
			this.lsvForms = new System.Windows.Forms.ListView();
			this.columnHeader8 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader9 = new System.Windows.Forms.ColumnHeader();
			this.pnlForms = new System.Windows.Forms.Panel();
			this.lblForms = new System.Windows.Forms.Label();
			this.tbpVocabulary = new System.Windows.Forms.TabPage();
			this.txtDescription = new System.Windows.Forms.TextBox();
			this.lblDescription = new System.Windows.Forms.Label();
			this.txtHomepage = new System.Windows.Forms.TextBox();
			this.lblHomepage = new System.Windows.Forms.Label();
			this.txtCompany = new System.Windows.Forms.TextBox();
			this.lblCompany = new System.Windows.Forms.Label();
			this.txtEmail = new System.Windows.Forms.TextBox();
			this.lblEmail = new System.Windows.Forms.Label();
			this.txtAuthor = new System.Windows.Forms.TextBox();
			this.lblAuthor = new System.Windows.Forms.Label();
			this.txtName = new System.Windows.Forms.TextBox();
			this.lblName = new System.Windows.Forms.Label();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.imgListSml = new System.Windows.Forms.ImageList(this.components);
			this.tbMain.SuspendLayout();
			this.tbpLanguages.SuspendLayout();
			this.gbNative.SuspendLayout();
			this.pnlLangs.SuspendLayout();
			this.tbpArticles.SuspendLayout();
			this.pnlArticles.SuspendLayout();
			this.tbpGrammar.SuspendLayout();
			this.pnlGrammar.SuspendLayout();
			this.tbpForms.SuspendLayout();
			this.pnlForms.SuspendLayout();
			this.tbpVocabulary.SuspendLayout();
			this.SuspendLayout();
			// 
			// tbMain
			// 
			this.tbMain.Controls.Add(this.tbpLanguages);
			this.tbMain.Controls.Add(this.tbpArticles);
			this.tbMain.Controls.Add(this.tbpGrammar);
			this.tbMain.Controls.Add(this.tbpForms);
			this.tbMain.Controls.Add(this.tbpVocabulary);
			this.tbMain.Location = new System.Drawing.Point(8, 8);
			this.tbMain.Name = "tbMain";
			this.tbMain.SelectedIndex = 0;
			this.tbMain.Size = new System.Drawing.Size(416, 360);
			this.tbMain.TabIndex = 0;
			this.tbMain.SelectedIndexChanged += new System.EventHandler(this.tbMain_SelectedIndexChanged);
			// 
			// tbpLanguages
			// 
			this.tbpLanguages.Controls.Add(this.btnTFont);
			this.tbpLanguages.Controls.Add(this.txtTFont);
			this.tbpLanguages.Controls.Add(this.lblTFont);
			this.tbpLanguages.Controls.Add(this.lsvLangs);
			this.tbpLanguages.Controls.Add(this.gbNative);
			this.tbpLanguages.Controls.Add(this.pnlLangs);
			this.tbpLanguages.Location = new System.Drawing.Point(4, 22);
			this.tbpLanguages.Name = "tbpLanguages";
			this.tbpLanguages.Size = new System.Drawing.Size(408, 334);
			this.tbpLanguages.TabIndex = 0;
			this.tbpLanguages.Text = "Languages";
			// 
			// btnTFont
			// 
			this.btnTFont.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnTFont.Location = new System.Drawing.Point(368, 144);
			this.btnTFont.Name = "btnTFont";
			this.btnTFont.Size = new System.Drawing.Size(24, 40);
			this.btnTFont.TabIndex = 3;
			this.btnTFont.Text = "...";
			this.btnTFont.Click += new System.EventHandler(this.btnTFont_Click);
			// 
			// txtTFont
			// 
			this.txtTFont.AutoSize = false;
			this.txtTFont.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.txtTFont.Location = new System.Drawing.Point(126, 144);
			this.txtTFont.Name = "txtTFont";
			this.txtTFont.ReadOnly = true;
			this.txtTFont.Size = new System.Drawing.Size(240, 40);
			this.txtTFont.TabIndex = 2;
			this.txtTFont.TabStop = false;
			this.txtTFont.Text = "";
			// 
			// lblTFont
			// 
			this.lblTFont.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.lblTFont.Location = new System.Drawing.Point(14, 144);
			this.lblTFont.Name = "lblTFont";
			this.lblTFont.Size = new System.Drawing.Size(112, 20);
			this.lblTFont.TabIndex = 1;
			this.lblTFont.Text = "Transcription Font:";
			this.lblTFont.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lsvLangs
			// 
			this.lsvLangs.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						this.columnHeader1,
																						this.columnHeader2,
																						this.columnHeader3});
			this.lsvLangs.FullRowSelect = true;
			this.lsvLangs.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.lsvLangs.HideSelection = false;
			this.lsvLangs.Location = new System.Drawing.Point(8, 218);
			this.lsvLangs.MultiSelect = false;
			this.lsvLangs.Name = "lsvLangs";
			this.lsvLangs.Size = new System.Drawing.Size(392, 110);
			this.lsvLangs.TabIndex = 5;
			this.lsvLangs.View = System.Windows.Forms.View.Details;
			this.lsvLangs.DoubleClick += new System.EventHandler(this.btnEdit_Click);
			this.lsvLangs.SelectedIndexChanged += new System.EventHandler(this.ListView_SelectedIndexChanged);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Language";
			this.columnHeader1.Width = 140;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Keyboard";
			this.columnHeader2.Width = 102;
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "Font";
			this.columnHeader3.Width = 145;
			// 
			// gbNative
			// 
			this.gbNative.Controls.Add(this.btnFont);
			this.gbNative.Controls.Add(this.txtFont);
			this.gbNative.Controls.Add(this.txtLanguage);
			this.gbNative.Controls.Add(this.lblFont);
			this.gbNative.Controls.Add(this.cmbKeyboard);
			this.gbNative.Controls.Add(this.lblKeyboard);
			this.gbNative.Controls.Add(this.lblLanguage);
			this.gbNative.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gbNative.Location = new System.Drawing.Point(8, 8);
			this.gbNative.Name = "gbNative";
			this.gbNative.Size = new System.Drawing.Size(392, 128);
			this.gbNative.TabIndex = 0;
			this.gbNative.TabStop = false;
			this.gbNative.Text = "Native language";
			// 
			// btnFont
			// 
			this.btnFont.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnFont.Location = new System.Drawing.Point(360, 80);
			this.btnFont.Name = "btnFont";
			this.btnFont.Size = new System.Drawing.Size(24, 40);
			this.btnFont.TabIndex = 6;
			this.btnFont.Text = "...";
			this.btnFont.Click += new System.EventHandler(this.btnFont_Click);
			// 
			// txtFont
			// 
			this.txtFont.AutoSize = false;
			this.txtFont.Location = new System.Drawing.Point(116, 80);
			this.txtFont.Name = "txtFont";
			this.txtFont.ReadOnly = true;
			this.txtFont.Size = new System.Drawing.Size(242, 40);
			this.txtFont.TabIndex = 5;
			this.txtFont.TabStop = false;
			this.txtFont.Text = "";
			// 
			// txtLanguage
			// 
			this.txtLanguage.Location = new System.Drawing.Point(116, 16);
			this.txtLanguage.Name = "txtLanguage";
			this.txtLanguage.Size = new System.Drawing.Size(268, 20);
			this.txtLanguage.TabIndex = 1;
			this.txtLanguage.Text = "";
			// 
			// lblFont
			// 
			this.lblFont.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.lblFont.Location = new System.Drawing.Point(4, 80);
			this.lblFont.Name = "lblFont";
			this.lblFont.Size = new System.Drawing.Size(112, 20);
			this.lblFont.TabIndex = 4;
			this.lblFont.Text = "Display Font:";
			this.lblFont.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// cmbKeyboard
			// 
			this.cmbKeyboard.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbKeyboard.Location = new System.Drawing.Point(116, 48);
			this.cmbKeyboard.Name = "cmbKeyboard";
			this.cmbKeyboard.Size = new System.Drawing.Size(268, 21);
			this.cmbKeyboard.TabIndex = 3;
			// 
			// lblKeyboard
			// 
			this.lblKeyboard.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.lblKeyboard.Location = new System.Drawing.Point(4, 48);
			this.lblKeyboard.Name = "lblKeyboard";
			this.lblKeyboard.Size = new System.Drawing.Size(112, 20);
			this.lblKeyboard.TabIndex = 2;
			this.lblKeyboard.Text = "Keyboard:";
			this.lblKeyboard.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblLanguage
			// 
			this.lblLanguage.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.lblLanguage.Location = new System.Drawing.Point(4, 16);
			this.lblLanguage.Name = "lblLanguage";
			this.lblLanguage.Size = new System.Drawing.Size(104, 20);
			this.lblLanguage.TabIndex = 0;
			this.lblLanguage.Text = "Language:";
			this.lblLanguage.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// pnlLangs
			// 
			this.pnlLangs.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pnlLangs.Controls.Add(this.lblLanguages);
			this.pnlLangs.Location = new System.Drawing.Point(8, 192);
			this.pnlLangs.Name = "pnlLangs";
			this.pnlLangs.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.pnlLangs.Size = new System.Drawing.Size(392, 26);
			this.pnlLangs.TabIndex = 4;
			// 
			// lblLanguages
			// 
			this.lblLanguages.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblLanguages.Location = new System.Drawing.Point(0, 0);
			this.lblLanguages.Name = "lblLanguages";
			this.lblLanguages.Size = new System.Drawing.Size(388, 22);
			this.lblLanguages.TabIndex = 0;
			this.lblLanguages.Text = "Foreign languages";
			this.lblLanguages.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tbpArticles
			// 
			this.tbpArticles.Controls.Add(this.pnlArticles);
			this.tbpArticles.Controls.Add(this.lsvArticles);
			this.tbpArticles.Location = new System.Drawing.Point(4, 22);
			this.tbpArticles.Name = "tbpArticles";
			this.tbpArticles.Size = new System.Drawing.Size(408, 334);
			this.tbpArticles.TabIndex = 1;
			this.tbpArticles.Text = "Articles";
			// 
			// pnlArticles
			// 
			this.pnlArticles.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pnlArticles.Controls.Add(this.lblArticles);
			this.pnlArticles.Location = new System.Drawing.Point(8, 8);
			this.pnlArticles.Name = "pnlArticles";
			this.pnlArticles.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.pnlArticles.Size = new System.Drawing.Size(392, 26);
			this.pnlArticles.TabIndex = 0;
			// 
			// lblArticles
			// 
			this.lblArticles.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblArticles.Location = new System.Drawing.Point(0, 0);
			this.lblArticles.Name = "lblArticles";
			this.lblArticles.Size = new System.Drawing.Size(388, 22);
			this.lblArticles.TabIndex = 0;
			this.lblArticles.Text = "Available articles";
			this.lblArticles.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lsvArticles
			// 
			this.lsvArticles.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						  this.columnHeader4,
																						  this.columnHeader7});
			this.lsvArticles.FullRowSelect = true;
			this.lsvArticles.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.lsvArticles.HideSelection = false;
			this.lsvArticles.Location = new System.Drawing.Point(8, 34);
			this.lsvArticles.MultiSelect = false;
			this.lsvArticles.Name = "lsvArticles";
			this.lsvArticles.Size = new System.Drawing.Size(392, 294);
			this.lsvArticles.TabIndex = 1;
			this.lsvArticles.View = System.Windows.Forms.View.Details;
			this.lsvArticles.DoubleClick += new System.EventHandler(this.btnEdit_Click);
			this.lsvArticles.SelectedIndexChanged += new System.EventHandler(this.ListView_SelectedIndexChanged);
			// 
			// columnHeader4
			// 
			this.columnHeader4.Text = "Article";
			this.columnHeader4.Width = 151;
			// 
			// columnHeader7
			// 
			this.columnHeader7.Text = "Description";
			this.columnHeader7.Width = 220;
			// 
			// tbpGrammar
			// 
			this.tbpGrammar.Controls.Add(this.lsvGrammar);
			this.tbpGrammar.Controls.Add(this.pnlGrammar);
			this.tbpGrammar.Location = new System.Drawing.Point(4, 22);
			this.tbpGrammar.Name = "tbpGrammar";
			this.tbpGrammar.Size = new System.Drawing.Size(408, 334);
			this.tbpGrammar.TabIndex = 3;
			this.tbpGrammar.Text = "Grammar";
			// 
			// lsvGrammar
			// 
			this.lsvGrammar.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						 this.columnHeader5,
																						 this.columnHeader6});
			this.lsvGrammar.FullRowSelect = true;
			this.lsvGrammar.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.lsvGrammar.HideSelection = false;
			this.lsvGrammar.Location = new System.Drawing.Point(8, 34);
			this.lsvGrammar.MultiSelect = false;
			this.lsvGrammar.Name = "lsvGrammar";
			this.lsvGrammar.Size = new System.Drawing.Size(392, 294);
			this.lsvGrammar.TabIndex = 2;
			this.lsvGrammar.View = System.Windows.Forms.View.Details;
			this.lsvGrammar.DoubleClick += new System.EventHandler(this.btnEdit_Click);
			this.lsvGrammar.SelectedIndexChanged += new System.EventHandler(this.ListView_SelectedIndexChanged);
			// 
			// columnHeader5
			// 
			this.columnHeader5.Text = "Term";
			this.columnHeader5.Width = 151;
			// 
			// columnHeader6
			// 
			this.columnHeader6.Text = "Description";
			this.columnHeader6.Width = 220;
			// 
			// pnlGrammar
			// 
			this.pnlGrammar.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pnlGrammar.Controls.Add(this.lblGrammar);
			this.pnlGrammar.Location = new System.Drawing.Point(8, 8);
			this.pnlGrammar.Name = "pnlGrammar";
			this.pnlGrammar.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.pnlGrammar.Size = new System.Drawing.Size(392, 26);
			this.pnlGrammar.TabIndex = 1;
			// 
			// lblGrammar
			// 
			this.lblGrammar.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblGrammar.Location = new System.Drawing.Point(0, 0);
			this.lblGrammar.Name = "lblGrammar";
			this.lblGrammar.Size = new System.Drawing.Size(388, 22);
			this.lblGrammar.TabIndex = 0;
			this.lblGrammar.Text = "Available grammatical terms";
			this.lblGrammar.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tbpForms
			// 
			this.tbpForms.Controls.Add(this.lsvForms);
			this.tbpForms.Controls.Add(this.pnlForms);
			this.tbpForms.Location = new System.Drawing.Point(4, 22);
			this.tbpForms.Name = "tbpForms";
			this.tbpForms.Size = new System.Drawing.Size(408, 334);
			this.tbpForms.TabIndex = 4;
			this.tbpForms.Text = "Forms";
			// 
			// lsvForms
			// 
			this.lsvForms.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																					   this.columnHeader8,
																					   this.columnHeader9});
			this.lsvForms.FullRowSelect = true;
			this.lsvForms.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.lsvForms.HideSelection = false;
			this.lsvForms.Location = new System.Drawing.Point(8, 33);
			this.lsvForms.MultiSelect = false;
			this.lsvForms.Name = "lsvForms";
			this.lsvForms.Size = new System.Drawing.Size(392, 294);
			this.lsvForms.TabIndex = 4;
			this.lsvForms.View = System.Windows.Forms.View.Details;
			this.lsvForms.DoubleClick += new System.EventHandler(this.btnEdit_Click);
			// 
			// columnHeader8
			// 
			this.columnHeader8.Text = "Form";
			this.columnHeader8.Width = 151;
			// 
			// columnHeader9
			// 
			this.columnHeader9.Text = "Description";
			this.columnHeader9.Width = 220;
			// 
			// pnlForms
			// 
			this.pnlForms.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pnlForms.Controls.Add(this.lblForms);
			this.pnlForms.Location = new System.Drawing.Point(8, 7);
			this.pnlForms.Name = "pnlForms";
			this.pnlForms.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.pnlForms.Size = new System.Drawing.Size(392, 26);
			this.pnlForms.TabIndex = 3;
			// 
			// lblForms
			// 
			this.lblForms.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblForms.Location = new System.Drawing.Point(0, 0);
			this.lblForms.Name = "lblForms";
			this.lblForms.Size = new System.Drawing.Size(388, 22);
			this.lblForms.TabIndex = 0;
			this.lblForms.Text = "Available grammatical forms";
			this.lblForms.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tbpVocabulary
			// 
			this.tbpVocabulary.Controls.Add(this.txtDescription);
			this.tbpVocabulary.Controls.Add(this.lblDescription);
			this.tbpVocabulary.Controls.Add(this.txtHomepage);
			this.tbpVocabulary.Controls.Add(this.lblHomepage);
			this.tbpVocabulary.Controls.Add(this.txtCompany);
			this.tbpVocabulary.Controls.Add(this.lblCompany);
			this.tbpVocabulary.Controls.Add(this.txtEmail);
			this.tbpVocabulary.Controls.Add(this.lblEmail);
			this.tbpVocabulary.Controls.Add(this.txtAuthor);
			this.tbpVocabulary.Controls.Add(this.lblAuthor);
			this.tbpVocabulary.Controls.Add(this.txtName);
			this.tbpVocabulary.Controls.Add(this.lblName);
			this.tbpVocabulary.Location = new System.Drawing.Point(4, 22);
			this.tbpVocabulary.Name = "tbpVocabulary";
			this.tbpVocabulary.Size = new System.Drawing.Size(408, 334);
			this.tbpVocabulary.TabIndex = 2;
			this.tbpVocabulary.Text = "Vocabulary";
			// 
			// txtDescription
			// 
			this.txtDescription.Location = new System.Drawing.Point(104, 168);
			this.txtDescription.Multiline = true;
			this.txtDescription.Name = "txtDescription";
			this.txtDescription.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtDescription.Size = new System.Drawing.Size(296, 160);
			this.txtDescription.TabIndex = 12;
			this.txtDescription.Text = "";
			// 
			// lblDescription
			// 
			this.lblDescription.Location = new System.Drawing.Point(8, 168);
			this.lblDescription.Name = "lblDescription";
			this.lblDescription.Size = new System.Drawing.Size(96, 20);
			this.lblDescription.TabIndex = 12;
			this.lblDescription.Text = "Description:";
			this.lblDescription.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// txtHomepage
			// 
			this.txtHomepage.Location = new System.Drawing.Point(104, 136);
			this.txtHomepage.Name = "txtHomepage";
			this.txtHomepage.Size = new System.Drawing.Size(296, 20);
			this.txtHomepage.TabIndex = 11;
			this.txtHomepage.Text = "";
			// 
			// lblHomepage
			// 
			this.lblHomepage.Location = new System.Drawing.Point(8, 136);
			this.lblHomepage.Name = "lblHomepage";
			this.lblHomepage.Size = new System.Drawing.Size(96, 20);
			this.lblHomepage.TabIndex = 10;
			this.lblHomepage.Text = "Home Page:";
			this.lblHomepage.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// txtCompany
			// 
			this.txtCompany.Location = new System.Drawing.Point(104, 72);
			this.txtCompany.Name = "txtCompany";
			this.txtCompany.Size = new System.Drawing.Size(296, 20);
			this.txtCompany.TabIndex = 9;
			this.txtCompany.Text = "";
			// 
			// lblCompany
			// 
			this.lblCompany.Location = new System.Drawing.Point(8, 72);
			this.lblCompany.Name = "lblCompany";
			this.lblCompany.Size = new System.Drawing.Size(96, 20);
			this.lblCompany.TabIndex = 8;
			this.lblCompany.Text = "Company:";
			this.lblCompany.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// txtEmail
			// 
			this.txtEmail.Location = new System.Drawing.Point(104, 104);
			this.txtEmail.Name = "txtEmail";
			this.txtEmail.Size = new System.Drawing.Size(296, 20);
			this.txtEmail.TabIndex = 10;
			this.txtEmail.Text = "";
			// 
			// lblEmail
			// 
			this.lblEmail.Location = new System.Drawing.Point(8, 104);
			this.lblEmail.Name = "lblEmail";
			this.lblEmail.Size = new System.Drawing.Size(96, 20);
			this.lblEmail.TabIndex = 6;
			this.lblEmail.Text = "E-Mail:";
			this.lblEmail.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// txtAuthor
			// 
			this.txtAuthor.Location = new System.Drawing.Point(104, 40);
			this.txtAuthor.Name = "txtAuthor";
			this.txtAuthor.Size = new System.Drawing.Size(296, 20);
			this.txtAuthor.TabIndex = 8;
			this.txtAuthor.Text = "";
			// 
			// lblAuthor
			// 
			this.lblAuthor.Location = new System.Drawing.Point(8, 40);
			this.lblAuthor.Name = "lblAuthor";
			this.lblAuthor.Size = new System.Drawing.Size(96, 20);
			this.lblAuthor.TabIndex = 2;
			this.lblAuthor.Text = "Author:";
			this.lblAuthor.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// txtName
			// 
			this.txtName.Location = new System.Drawing.Point(104, 8);
			this.txtName.Name = "txtName";
			this.txtName.Size = new System.Drawing.Size(296, 20);
			this.txtName.TabIndex = 7;
			this.txtName.Text = "";
			// 
			// lblName
			// 
			this.lblName.Location = new System.Drawing.Point(8, 8);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(96, 20);
			this.lblName.TabIndex = 0;
			this.lblName.Text = "Name:";
			this.lblName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// btnOk
			// 
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnOk.Location = new System.Drawing.Point(256, 376);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(80, 24);
			this.btnOk.TabIndex = 13;
			this.btnOk.Text = "&OK";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnCancel.Location = new System.Drawing.Point(344, 376);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(80, 24);
			this.btnCancel.TabIndex = 14;
			this.btnCancel.Text = "&Cancel";
			// 
			// imgListSml
			// 
			this.imgListSml.ImageSize = new System.Drawing.Size(16, 16);
			this.imgListSml.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgListSml.ImageStream")));
			this.imgListSml.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// frmProperties
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(434, 408);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.tbMain);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmProperties";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Vocabulary Properties";
			this.tbMain.ResumeLayout(false);
			this.tbpLanguages.ResumeLayout(false);
			this.gbNative.ResumeLayout(false);
			this.pnlLangs.ResumeLayout(false);
			this.tbpArticles.ResumeLayout(false);
			this.pnlArticles.ResumeLayout(false);
			this.tbpGrammar.ResumeLayout(false);
			this.pnlGrammar.ResumeLayout(false);
			this.tbpForms.ResumeLayout(false);
			this.pnlForms.ResumeLayout(false);
			this.tbpVocabulary.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Events (Button-click)
		/// <summary>
		/// Acts on the tab shown: SelectedIndex 0 to 3 are Languages, Articles, Grammar and Forms,
		/// in the order the pages were added to tbMain, not their TabIndex values. A new object
		/// goes to its edit dialog and is added to the clone only on OK.
		/// </summary>
		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			// Stays null when no case applies, for example on the Vocabulary tab, index 4, so
			// nothing is disposed then.
			FormBase dlg = null;
			// ini
			switch(this.tbMain.SelectedIndex)
			{
				// The Language object is created before the dialog so that frmLanguage fills it in
				// place.
				case 0:
					RennoTra.VocabularyData.Language lang = 
						new RennoTra.VocabularyData.Language();
					dlg = new frmLanguage(lang);
					dlg.Text = "Add new Language";
					// On Cancel the new object is dropped and neither the clone nor the list
					// changes.
					if (dlg.ShowDialog() == DialogResult.OK)
					{
						// add entries and select them
						int intIndex = mLangs.Add(lang);
						// The row is built from the values the dialog left on the object.
						string[] sLang = new string[3];
						sLang[0] = lang.Name;
						sLang[1] = lang.Keyboard;
						Font fontLang = lang.Font;
						sLang[2] = (fontLang.Name + "; " + fontLang.Style.ToString() + "; " + 
							fontLang.Size.ToString() + " " + fontLang.Unit.ToString());
						// focus and select items in language-tab
						for (int iIndex=0; iIndex<lsvLangs.SelectedItems.Count; iIndex++)
						{
							// MultiSelect is off, so this clears at most the one previous
							// selection before the new row is selected.
							lsvLangs.SelectedItems[iIndex].Focused = false;
							lsvLangs.SelectedItems[iIndex].Selected = false;
						}
						// The row goes in at the index that Add returned, which keeps list rows
						// and clone items lined up; Edit and Delete rely on that when they read
						// FocusedItem.Index.
						lsvLangs.Items.Insert(intIndex, new ListViewItem(sLang));
						lsvLangs.Items[intIndex].Focused = true;
						lsvLangs.Items[intIndex].Selected = true;
						// set buttons
						btnEdit.Enabled = true;
						// The collection now has at least one item, so edit and delete are turned
						// back on even if they were disabled on an empty list.
						btnDelete.Enabled = true;
						cMenu.DependentMenuBarItem(btnEdit).Enabled = true;
						cMenu.DependentMenuBarItem(btnDelete).Enabled = true;
					}
					break;
				case 1:
					RennoTra.VocabularyData.Article article = 
						new RennoTra.VocabularyData.Article();
					dlg = new frmArticle(article);
					dlg.Text = "Add new Article";
					if (dlg.ShowDialog() == DialogResult.OK)
					{
						// add entries and select them
						int intIndex = mArticles.Add(article);
						string[] sArticle = new string[2];
						sArticle[0] = article.Name;
						sArticle[1] = article.Description;
						// focus and select items in article-tab
						for (int iIndex=0; iIndex<lsvArticles.SelectedItems.Count; iIndex++)
						{
							lsvArticles.SelectedItems[iIndex].Focused = false;
							lsvArticles.SelectedItems[iIndex].Selected = false;
						}
						lsvArticles.Items.Insert(intIndex, new ListViewItem(sArticle));
						lsvArticles.Items[intIndex].Focused = true;
						lsvArticles.Items[intIndex].Selected = true;
						// Scrolls the inserted row into view in case it landed outside the visible
						// area.
						lsvArticles.Items[intIndex].EnsureVisible();
						// set buttons
						btnEdit.Enabled = true;
						btnDelete.Enabled = true;
						cMenu.DependentMenuBarItem(btnEdit).Enabled = true;
						cMenu.DependentMenuBarItem(btnDelete).Enabled = true;
					}
					break;
				case 2:
					RennoTra.VocabularyData.GrammaticalTerm grammar = 
						new RennoTra.VocabularyData.GrammaticalTerm();
					dlg = new frmGrammaticalTerm(grammar);
					dlg.Text = "Add new Grammatical term";
					if (dlg.ShowDialog() == DialogResult.OK)
					{
						// add entries and select them
						int intIndex = mGrammar.Add(grammar);
						string[] sGrammar = new string[2];
						sGrammar[0] = grammar.Name;
						sGrammar[1] = grammar.Description;
						// focus and select items in grammar-tab
						for (int iIndex=0; iIndex<lsvGrammar.SelectedItems.Count; iIndex++)
						{
							lsvGrammar.SelectedItems[iIndex].Focused = false;
							lsvGrammar.SelectedItems[iIndex].Selected = false;
						}
						lsvGrammar.Items.Insert(intIndex, new ListViewItem(sGrammar));
						lsvGrammar.Items[intIndex].Focused = true;
						lsvGrammar.Items[intIndex].Selected = true;
						lsvGrammar.Items[intIndex].EnsureVisible();
						// set buttons
						btnEdit.Enabled = true;
						btnDelete.Enabled = true;
						cMenu.DependentMenuBarItem(btnEdit).Enabled = true;
						cMenu.DependentMenuBarItem(btnDelete).Enabled = true;
					}
					break;
				case 3:
					RennoTra.VocabularyData.GrammaticalForm gf = 
						new RennoTra.VocabularyData.GrammaticalForm();
					dlg = new frmGrammaticalForm(gf);
					dlg.Text = "Add new Grammatical form";
					if (dlg.ShowDialog() == DialogResult.OK)
					{
						// add entries and select them
						int intIndex = mForms.Add(gf);
						string[] sForm = new string[2];
						sForm[0] = gf.Name;
						sForm[1] = gf.Description;
						// focus and select items in forms-tab
						for (int iIndex=0; iIndex<lsvForms.SelectedItems.Count; iIndex++)
						{
							lsvForms.SelectedItems[iIndex].Focused = false;
							lsvForms.SelectedItems[iIndex].Selected = false;
						}
						lsvForms.Items.Insert(intIndex, new ListViewItem(sForm));
						lsvForms.Items[intIndex].Focused = true;
						lsvForms.Items[intIndex].Selected = true;
						lsvForms.Items[intIndex].EnsureVisible();
						// set buttons
						btnEdit.Enabled = true;
						btnDelete.Enabled = true;
						cMenu.DependentMenuBarItem(btnEdit).Enabled = true;
						cMenu.DependentMenuBarItem(btnDelete).Enabled = true;
					}
					break;
			}
			// The dialog shown in whichever branch ran is released here.
			if (dlg != null) dlg.Dispose();
		}

		/// <summary>
		/// Also wired to each list's DoubleClick. It opens the focused row's object from the clone
		/// in its dialog, which edits that same instance, and on OK rewrites the row's columns from
		/// it.
		/// </summary>
		private void btnEdit_Click(object sender, System.EventArgs e)
		{
			FormBase dlg = null;
			// ini
			switch(this.tbMain.SelectedIndex)
			{
				case 0:
					// No focused row means an empty list or no row chosen yet, so nothing is
					// edited.
					if (lsvLangs.FocusedItem != null)
					{
						// Row index equals clone index, because Add and Delete change both at the
						// same position.
						int iIndex = lsvLangs.FocusedItem.Index;
						RennoTra.VocabularyData.Language lang = mLangs[iIndex];
						dlg = new frmLanguage(lang);
						dlg.Text = "Edit existing Language";
						if (dlg.ShowDialog() == DialogResult.OK)
						{
							//modify list-entry
							lsvLangs.Items[iIndex].SubItems[0].Text = lang.Name;
							lsvLangs.Items[iIndex].SubItems[1].Text = lang.Keyboard;
							Font fontLang = lang.Font;
							lsvLangs.Items[iIndex].SubItems[2].Text = (fontLang.Name + "; " + fontLang.Style.ToString() + "; " + 
								fontLang.Size.ToString() + " " + fontLang.Unit.ToString());
						}
					}
					break;
				case 1:
					if (lsvArticles.FocusedItem != null)
					{
						int iIndex = lsvArticles.FocusedItem.Index;
						RennoTra.VocabularyData.Article article = mArticles[iIndex];
						dlg = new frmArticle(article);
						dlg.Text = "Edit existing Article";
						if (dlg.ShowDialog() == DialogResult.OK)
						{
							//modify list-entry
							lsvArticles.Items[iIndex].SubItems[0].Text = article.Name;
							lsvArticles.Items[iIndex].SubItems[1].Text = article.Description;
						}
					}
					break;
				case 2:
					if (lsvGrammar.FocusedItem != null)
					{
						int iIndex = lsvGrammar.FocusedItem.Index;
						RennoTra.VocabularyData.GrammaticalTerm grammar = mGrammar[iIndex];
						dlg = new frmGrammaticalTerm(grammar);
						dlg.Text = "Edit existing Grammatical term";
						if (dlg.ShowDialog() == DialogResult.OK)
						{
							//modify list-entry
							lsvGrammar.Items[iIndex].SubItems[0].Text = grammar.Name;
							lsvGrammar.Items[iIndex].SubItems[1].Text = grammar.Description;
						}
					}
					break;
				case 3:
					if (lsvForms.FocusedItem != null)
					{
						int iIndex = lsvForms.FocusedItem.Index;
						RennoTra.VocabularyData.GrammaticalForm gf = mForms[iIndex];
						dlg = new frmGrammaticalForm(gf);
						dlg.Text = "Edit existing Grammatical form";
						if (dlg.ShowDialog() == DialogResult.OK)
						{
							//modify list-entry
							lsvForms.Items[iIndex].SubItems[0].Text = gf.Name;
							lsvForms.Items[iIndex].SubItems[1].Text = gf.Description;
						}
					}
					break;
			}
			if (dlg != null) dlg.Dispose();
		}

		/// <summary>
		/// Removes the focused item from both the clone and the list after a Yes/No prompt whose
		/// default button is No. The row at the same index is then selected, or the new last row.
		/// Articles, terms and forms are also recorded for reference clean-up in SaveProperties.
		/// </summary>
		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			// Set from the focused row in each case; it stays 0 when no case runs.
			int iIndex = 0;
			switch(this.tbMain.SelectedIndex)
			{
				case 0:
					if (lsvLangs.FocusedItem != null)
					{
						iIndex = lsvLangs.FocusedItem.Index;
						// The prompt shows the language name and its card count. Removing a
						// language drops its cards with it, and no deletion list is kept for
						// languages.
						if (MessageBox.Show(String.Format("{0} language contains {1} cards. Are you sure you want to delete this Language?", 
							mLangs[iIndex].Name, mLangs[iIndex].Cards.Count), "Confirm Action", 
							MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) 
							== DialogResult.Yes)
						{
							// delete one item and select one of others
							mLangs.RemoveAt(iIndex);
							// The clone and the list are shortened at the same index, so the rows
							// stay aligned with the clone.
							lsvLangs.Items.RemoveAt(iIndex);
							// With rows A, B, C, deleting B (index 1) selects C, which now sits at
							// index 1. Deleting C (index 2) leaves 2 rows, so the else branch
							// selects B, the new last row.
							if (iIndex < lsvLangs.Items.Count)
							{
								lsvLangs.Items[iIndex].Focused = true;
								lsvLangs.Items[iIndex].Selected = true;
							}
							else if(lsvLangs.Items.Count>0)
							{
								lsvLangs.Items[lsvLangs.Items.Count-1].Selected = true;
								lsvLangs.Items[lsvLangs.Items.Count-1].Focused = true;
							}
							// modify list-entry
							if (mLangs.Count == 0)
							{
								// set buttons
								btnEdit.Enabled = false;
								btnDelete.Enabled = false;
								cMenu.DependentMenuBarItem(btnEdit).Enabled = false;
								cMenu.DependentMenuBarItem(btnDelete).Enabled = false;
							}
						}
					}
					break;
				case 1:
					if (lsvArticles.FocusedItem != null)
					{
						iIndex = lsvArticles.FocusedItem.Index;
						if (MessageBox.Show(String.Format("Are you sure you want to delete Article?"), 
							"Confirm Action", 
							MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) 
							== DialogResult.Yes)
						{
							// delete one item and select one of others
							if (this.delArticles == null)
							{
								// The deletion list is created on the first delete, so
								// SaveProperties can skip clean-up while it is still null.
								this.delArticles = new RennoTra.VocabularyData.Articles();
							}
							// The item is recorded before RemoveAt; afterwards mArticles[iIndex]
							// would already be the next article.
							this.delArticles.Add(mArticles[iIndex]);
							mArticles.RemoveAt(iIndex);
							lsvArticles.Items.RemoveAt(iIndex);
							if (iIndex < lsvArticles.Items.Count)
							{
								lsvArticles.Items[iIndex].Focused = true;
								lsvArticles.Items[iIndex].Selected = true;
							}
							else if(lsvArticles.Items.Count>0)
							{
								lsvArticles.Items[lsvArticles.Items.Count-1].Selected = true;
								lsvArticles.Items[lsvArticles.Items.Count-1].Focused = true;
							}
							// modify list-entry
							if (mArticles.Count == 0)
							{
								// set buttons
								btnEdit.Enabled = false;
								btnDelete.Enabled = false;
								cMenu.DependentMenuBarItem(btnEdit).Enabled = false;
								cMenu.DependentMenuBarItem(btnDelete).Enabled = false;
							}
						}
					}
					break;
				case 2:
					if (lsvGrammar.FocusedItem != null)
					{
						iIndex = lsvGrammar.FocusedItem.Index;
						if (MessageBox.Show(String.Format("Are you sure you want to delete Grammatical Term?"), 
							"Confirm Action", 
							MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) 
							== DialogResult.Yes)
						{
							// delete one item and select one of others
							if (this.delGrammar == null)
							{
								// Same lazy creation as for articles, for deleted grammatical
								// terms.
								this.delGrammar = new RennoTra.VocabularyData.Grammar();
							}
							// Recorded before removal for the same reason as articles.
							this.delGrammar.Add(mGrammar[iIndex]);
							mGrammar.RemoveAt(iIndex);
							lsvGrammar.Items.RemoveAt(iIndex);
							if (iIndex < lsvGrammar.Items.Count)
							{
								lsvGrammar.Items[iIndex].Focused = true;
								lsvGrammar.Items[iIndex].Selected = true;
							}
							else if(lsvGrammar.Items.Count>0)
							{
								lsvGrammar.Items[lsvGrammar.Items.Count-1].Selected = true;
								lsvGrammar.Items[lsvGrammar.Items.Count-1].Focused = true;
							}
							// modify list-entry
							if (mGrammar.Count == 0)
							{
								// set buttons
								btnEdit.Enabled = false;
								btnDelete.Enabled = false;
								cMenu.DependentMenuBarItem(btnEdit).Enabled = false;
								cMenu.DependentMenuBarItem(btnDelete).Enabled = false;
							}
						}
					}
					break;
				case 3:
					if (lsvForms.FocusedItem != null)
					{
						iIndex = lsvForms.FocusedItem.Index;
						if (MessageBox.Show(String.Format("Are you sure you want to delete Grammatical Form?"), 
							"Confirm Action", 
							MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) 
							== DialogResult.Yes)
						{
							// delete one item and select one of others
							if (this.delForms == null)
							{
								// Same lazy creation, for deleted grammatical forms.
								this.delForms = new RennoTra.VocabularyData.GrammarForms();
							}
							// Recorded before removal; SaveProperties later clears the wordforms
							// that point at this form.
							this.delForms.Add(mForms[iIndex]);
							mForms.RemoveAt(iIndex);
							lsvForms.Items.RemoveAt(iIndex);
							if (iIndex < lsvForms.Items.Count)
							{
								lsvForms.Items[iIndex].Focused = true;
								lsvForms.Items[iIndex].Selected = true;
							}
							else if(lsvForms.Items.Count>0)
							{
								lsvForms.Items[lsvForms.Items.Count-1].Selected = true;
								lsvForms.Items[lsvForms.Items.Count-1].Focused = true;
							}
							// modify list-entry
							if (mForms.Count == 0)
							{
								// set buttons
								btnEdit.Enabled = false;
								btnDelete.Enabled = false;
								cMenu.DependentMenuBarItem(btnEdit).Enabled = false;
								cMenu.DependentMenuBarItem(btnDelete).Enabled = false;
							}
						}
					}
					break;
			}
		}
		#endregion // Events (Button-click)

		#region Changed Index of Tabs
		/// <summary>
		/// Because the three items are shared, each tab switch renames them for that tab's list and
		/// enables edit and delete only if that clone has items. Index 4, the Vocabulary tab,
		/// matches no case and leaves the items as they were.
		/// </summary>
		private void tbMain_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			switch(this.tbMain.SelectedIndex)
			{
				case 0:
					this.btnAdd.Text = "Add Language";
					this.btnEdit.Text = "Edit Language";
					this.btnDelete.Text = "Delete Language";
					// The enabled state follows the clone's count, not the row selection.
					if (mLangs.Count > 0)
					{
						this.btnEdit.Enabled = true;
						this.btnDelete.Enabled = true;
						cMenu.DependentMenuBarItem(btnEdit).Enabled = true;
						cMenu.DependentMenuBarItem(btnDelete).Enabled = true;
					}
					else
					{
						this.btnEdit.Enabled = false;
						this.btnDelete.Enabled = false;
						cMenu.DependentMenuBarItem(btnEdit).Enabled = false;
						cMenu.DependentMenuBarItem(btnDelete).Enabled = false;
					}
					this.cMenu.Items = this.cMenu.Items; // this will initiate a refresh
					break;
				case 1:
					this.btnAdd.Text = "Add Article";
					this.btnEdit.Text = "Edit Article";
					this.btnDelete.Text = "Delete Article";
					if (mArticles.Count > 0)
					{
						this.btnEdit.Enabled = true;
						this.btnDelete.Enabled = true;
						cMenu.DependentMenuBarItem(btnEdit).Enabled = true;
						cMenu.DependentMenuBarItem(btnDelete).Enabled = true;
					}
					else
					{
						this.btnEdit.Enabled = false;
						this.btnDelete.Enabled = false;
						cMenu.DependentMenuBarItem(btnEdit).Enabled = false;
						cMenu.DependentMenuBarItem(btnDelete).Enabled = false;
					}
					this.cMenu.Items = this.cMenu.Items; // this will initiate a refresh
					break;
				case 2:
					this.btnAdd.Text = "Add Grammatical term";
					this.btnEdit.Text = "Edit Grammatical term";
					this.btnDelete.Text = "Delete Grammatical term";
					if (mGrammar.Count > 0)
					{
						this.btnEdit.Enabled = true;
						this.btnDelete.Enabled = true;
						cMenu.DependentMenuBarItem(btnEdit).Enabled = true;
						cMenu.DependentMenuBarItem(btnDelete).Enabled = true;
					}
					else
					{
						this.btnEdit.Enabled = false;
						this.btnDelete.Enabled = false;
						cMenu.DependentMenuBarItem(btnEdit).Enabled = false;
						cMenu.DependentMenuBarItem(btnDelete).Enabled = false;
					}
					this.cMenu.Items = this.cMenu.Items; // this will initiate a refresh
					break;
				case 3:
					this.btnAdd.Text = "Add Grammatical form";
					this.btnEdit.Text = "Edit Grammatical form";
					this.btnDelete.Text = "Delete Grammatical form";
					if (mForms.Count > 0)
					{
						this.btnEdit.Enabled = true;
						this.btnDelete.Enabled = true;
						cMenu.DependentMenuBarItem(btnEdit).Enabled = true;
						cMenu.DependentMenuBarItem(btnDelete).Enabled = true;
					}
					else
					{
						this.btnEdit.Enabled = false;
						this.btnDelete.Enabled = false;
						cMenu.DependentMenuBarItem(btnEdit).Enabled = false;
						cMenu.DependentMenuBarItem(btnDelete).Enabled = false;
					}
					this.cMenu.Items = this.cMenu.Items; // this will initiate a refresh
					break;
			}
		}
		#endregion // Changed Index of Tabs

		#region Dialog-events
		/// <summary>
		/// The controls are filled here rather than in the constructor, after the base class has
		/// handled its own load.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);

			// load properties
			this.LoadProperties();
		}

		/// <summary>
		/// SaveProperties runs only when DialogResult is OK, set by btnOk or by accepting with it.
		/// With any other result none of the writes to mVcb in SaveProperties happen.
		/// </summary>
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			base.OnClosing (e);

			// save properties
			if (this.DialogResult == DialogResult.OK)
			{
				this.SaveProperties();
			}
		}
		#endregion // Dialog-events

		/// <summary>
		/// Opens a font dialog preset to the current native display font. On OK it shows the chosen
		/// font in txtFont and refreshes the description; mVcb is left untouched until
		/// SaveProperties compares the fonts.
		/// </summary>
		private void btnFont_Click(object sender, System.EventArgs e)
		{
			FontDialog dlgFont = new FontDialog();
			
			// Set the dialog font to the cell font being edited
			dlgFont.Font = txtFont.Font;
			if (dlgFont.ShowDialog() == DialogResult.OK)
			{
				this.txtFont.Font = dlgFont.Font;
				txtFont.Text = (txtFont.Font.Name + "; " + txtFont.Font.Style.ToString() + "; " + 
					txtFont.Font.Size.ToString() + " " + txtFont.Font.Unit.ToString());
			}
		}

		/// <summary>
		/// Shared by the languages, articles and grammar lists. When a click clears the selection
		/// but a row still has focus, that row is selected again, so edit and delete always have a
		/// visible target.
		/// </summary>
		private void ListView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// if anything is focused, reselect it
			ListView lsvSender = (ListView) sender;
			if (lsvSender.SelectedItems.Count == 0 && lsvSender.FocusedItem != null)
			{
				lsvSender.FocusedItem.Selected = true;
			}
		}

		/// <summary>
		/// Works like btnFont_Click, for the transcription font shown in txtTFont and saved to
		/// mVcb.FontTranscription.
		/// </summary>
		private void btnTFont_Click(object sender, System.EventArgs e)
		{
			FontDialog dlgFont = new FontDialog();
			
			// Set the dialog font to the cell font being edited
			dlgFont.Font = txtTFont.Font;
			if (dlgFont.ShowDialog() == DialogResult.OK)
			{
				this.txtTFont.Font = dlgFont.Font;
				txtTFont.Text = (txtTFont.Font.Name + "; " + txtTFont.Font.Style.ToString() + "; " + 
					txtTFont.Font.Size.ToString() + " " + txtTFont.Font.Unit.ToString());
			}
		}
	}
}
