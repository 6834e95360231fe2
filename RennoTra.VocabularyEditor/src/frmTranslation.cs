/*
 * Edits one vocabulary Translation in a modal dialog, on either the card-language side or the
 * native (direct) side. The constructor picks the three fonts, from the active language and
 * vocabulary or from configuration, and hides transcription in direct mode. OnLoad fills the
 * controls from the Translation. The phrase and wordform handlers keep list rows and collection
 * entries at matching indices while they add, edit and delete. OnClosing writes the remaining
 * fields when the user clicks OK. The translation box also switches the keyboard layout on Enter
 * and restores it on Leave.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;

using RennoTra.VocabularyData;
using RennoTra.AddinInterface;
using RennoTra.Controls;

namespace RennoTra.VocabularyEditor
{
	/// <summary>
	/// Dialog that edits one Translation in place. Phrase and wordform edits are written into the
	/// Translation at once, while text, transcription, article and grammar are written only when OK
	/// passes SaveTranslation.
	/// </summary>
	public class frmTranslation : RennoTra.Controls.FormBase
	{
		#region Attributes
		/// <summary>
		/// The caller's object, edited in place; Cancel does not undo phrase or wordform changes
		/// already written into it.
		/// </summary>
		private Translation			m_Transl;
		/// <summary>
		/// Layout that was active when txtTranslation got focus; set by txtTranslation_Enter and
		/// put back by txtTranslation_Leave.
		/// </summary>
		private InputLanguage		m_DefLang;
		private IAddinCommunicate	m_Inst;
		private IAddin				m_Addin;
		private Configuration		m_Config;
		/// <summary>
		/// True for the native-language side: transcription is hidden, and the translation box uses
		/// the native font and keyboard.
		/// </summary>
		private bool				m_isDirect;
		/// <summary>
		/// Card-language font; used for phrase text, and for wordform text only in direct mode.
		/// </summary>
		private Font				cFont;
		/// <summary>
		/// Native-language font; used for the translation box in direct mode, phrase translations,
		/// and wordform text when not direct.
		/// </summary>
		private Font				tFont;
		/// <summary>
		/// Transcription font, shared by txtTranscr and the symbol toolbar so that buttons and text
		/// look alike.
		/// </summary>
		private Font				trFont;
		#endregion
		#region Controls defenition
		private CommandBar				tbrPhrases;
		private CommandBar				tbrWordforms;
		private CommandContextMenu		cMenuPhrases;
		private CommandContextMenu		cMenuWordforms;
		private CommandBarItem			btnAddPhrase;
		private CommandBarItem			btnEditPhrase;
		private CommandBarItem			btnDeletePhrase;
		private CommandBarItem			btnAddWordform;
		private CommandBarItem			btnEditWordform;
		private CommandBarItem			btnDeleteWordform;
		private Button					btnCancel;
		private Button					btnOk;
		private ComboBox				cmbGrammar;
		private Label					lblGrammar;
		private ComboBox				cmbArticle;
		private Label					lblArticle;
		private TextBox					txtTranslation;
		private Label					lblTranslation;
		/// <summary>
		/// Images 0, 1 and 2 serve as the add, edit and delete icons for both command bars.
		/// </summary>
		private ImageList				imgListSml;
		private GroupBox				gbTranscr;
		private Label					lblKeyBoard;
		private Panel					pnlTrToolbar;
		/// <summary>
		/// Each button's Text is inserted into txtTranscr by tbrTr_ButtonClick.
		/// </summary>
		private ToolBar					tbrTr;
		private TextBox					txtTranscr;
		private Label					lblTranscr;	
		private ToolBarButton			tbtnA;
		private ToolBarButton			tbtnC;
		private ToolBarButton			tbtnD;
		private ToolBarButton			tbtnE;
		private ToolBarButton			tbtnF;
		private ToolBarButton			tbtnG;
		private ToolBarButton			tbtnH;
		private ToolBarButton			tbtnJ;
		private ToolBarButton			tbtnL;
		private ToolBarButton			tbtnN;
		private ToolBarButton			tbtnO;
		private ToolBarButton			tbtnP;
		private ToolBarButton			tbtnQ;
		private ToolBarButton			tbtnR;
		private ToolBarButton			tbtnS;
		private ToolBarButton			tbtnT;
		private ToolBarButton			tbtnW;
		private ToolBarButton			tbtnZ;
		private ToolBarButton			tbtnq0;
		private ToolBarButton			tbtnx;
		private ImageList				imgListZero;
		private GroupBox				gbTranslation;
		private TabControl				tbc;
		private TabPage					tbpPhrases;
		private TabPage					tbpWordforms;
		/// <summary>
		/// Holds the Phrase objects themselves, drawn by lstPhrases_DrawItem; item i is always
		/// m_Transl.Phrases[i].
		/// </summary>
		private ListBox					lstPhrases;
		private Panel					pnlPhrases;
		private Label					lblPhrases;
		/// <summary>
		/// Columns are running number, wordform text and grammatical form; row i is
		/// m_Transl.Wordforms[i].
		/// </summary>
		private ListView				lsvWordforms;
		private ColumnHeader			columnHeader4;
		private ColumnHeader			columnHeader5;
		private Panel					pnlWordforms;
		private Label					lblWordforms;
		private ColumnHeader			columnHeader6;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
        #endregion
		#region Constructor
		/// <summary>
		/// transl must be non-null, since LoadTranslation reads its fields at once; isDirect
		/// selects the native-language side.
		/// </summary>
		public frmTranslation(Translation transl, bool isDirect)
		{
			m_Transl = transl;
			m_isDirect = isDirect;

			// InitializeCommandbar uses imgListSml and the panels, so it has to run after
			// InitializeComponent.
			InitializeComponent();
			InitializeCommandbar();

			// AddinManager's instances must exist before the dialog is built, because fonts and
			// configuration are read right here.
			m_Inst = AddinManager.MainInstance;
			m_Addin = AddinManager.AddinInstance;
			m_Config = m_Inst.Config;

			// These defaults come from the active language and vocabulary; the block below may
			// replace each one separately.
			cFont = m_Inst.ActiveLanguage.Font;
			tFont = m_Inst.ActiveVocabulary.NativeLanguage.Font;
			trFont = m_Inst.ActiveVocabulary.FontTranscription;

			// Only the exact value "No" replaces the vocabulary fonts. A missing setting or any
			// other value keeps them.
			if (m_Config.GetSettingValue(m_Addin, "UseVocabularyFonts", "Yes") == "No")
			{
				// Each default is the vocabulary font's own value, so a missing key gives the same
				// font back. Any failure in parsing or in creating the font leaves that font
				// unchanged.
				try
				{
					// Size is read with ',' turned into '.' under en-US, so both "10,5" and "10.5"
					// give 10.5. Style is stored as the integer value of FontStyle.
					cFont = new Font(
						m_Config.GetSettingValue(m_Addin, "CardsFontFamily", cFont.Name),
						float.Parse(m_Config.GetSettingValue(m_Addin, "CardsFontSize", cFont.Size.ToString(new CultureInfo("en-US"))).Replace(',','.'), new CultureInfo("en-US")),
						(FontStyle)Convert.ToInt32(m_Config.GetSettingValue(m_Addin, "CardsFontStyle", ((int) cFont.Style).ToString())));						
				} 
				catch {}
				
				// Same pattern with the Translations keys; each font has its own try, so one bad
				// setting cannot affect the others.
				try
				{
					tFont = new Font(
						m_Config.GetSettingValue(m_Addin, "TranslationsFontFamily", tFont.Name),
						float.Parse(m_Config.GetSettingValue(m_Addin, "TranslationsFontSize", tFont.Size.ToString(new CultureInfo("en-US"))).Replace(',','.'), new CultureInfo("en-US")),
						(FontStyle)Convert.ToInt32(m_Config.GetSettingValue(m_Addin, "TranslationsFontStyle", ((int) tFont.Style).ToString())));
				} 
				catch {}
			
				try
				{
					trFont = new Font(
						m_Config.GetSettingValue(m_Addin, "TranscriptionsFontFamily", trFont.Name),
						float.Parse(m_Config.GetSettingValue(m_Addin, "TranscriptionsFontSize", trFont.Size.ToString(new CultureInfo("en-US"))).Replace(',','.'), new CultureInfo("en-US")),
						(FontStyle)Convert.ToInt32(m_Config.GetSettingValue(m_Addin, "TranscriptionsFontStyle", ((int) trFont.Style).ToString())));
				} 
				catch {}
			}

			txtTranscr.Font = trFont;
			tbrTr.Font		= trFont;

			// In direct mode the translation is in the native language and uses tFont. Otherwise
			// it is in the card language and uses cFont.
			if (isDirect == true)
			{
				txtTranslation.Font = tFont;
			}
			else
			{
				txtTranslation.Font = cFont;
			}

			// Only the size is raised to cFont's size. The list keeps its own font family.
			if (cFont.Height > lsvWordforms.Font.Height)
			{
				lsvWordforms.Font	= new Font(lsvWordforms.Font.FontFamily, cFont.Size);
			}

			// The list is OwnerDrawFixed and DrawListItem draws with cFont, so rows must be at
			// least cFont's height.
			if (cFont.Height > lstPhrases.Font.Height)
			{
				lstPhrases.ItemHeight = cFont.Height;
			}

			// Direct mode has no transcription. Everything below gbTranscr moves up by its height.
			// With the designer sizes, tbc goes to y=120, the buttons move from 384 to 288 and the
			// form shrinks by 96.
			if (m_isDirect == true)
			{
				gbTranscr.Visible = false;

				// The +8 keeps the designer's gap: tbc originally sits 8 pixels below gbTranscr's
				// bottom (112+96+8=216).
				tbc.Location = new Point(tbc.Left, gbTranscr.Top + 8);
				btnOk.Location = new Point(btnOk.Left, btnOk.Top - gbTranscr.Height);
				btnCancel.Location = new Point(btnCancel.Left, btnCancel.Top - gbTranscr.Height);

				// Only Height changes, by gbTranscr's 96 pixels; Width stays as designed.
				Size = new Size(Width, Height - gbTranscr.Height);
			}

			cmbArticle.SelectedIndex	= 0;
			cmbGrammar.SelectedIndex	= 0;
		}
		#endregion 
		#region Destructor
		/// <summary>
		/// The components container owns both image lists, so they are released before the base
		/// form disposes its controls.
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
		#endregion
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmTranslation));
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOk = new System.Windows.Forms.Button();
			this.gbTranslation = new System.Windows.Forms.GroupBox();
			this.cmbGrammar = new System.Windows.Forms.ComboBox();
			this.lblGrammar = new System.Windows.Forms.Label();
			this.cmbArticle = new System.Windows.Forms.ComboBox();
			this.lblArticle = new System.Windows.Forms.Label();
			this.txtTranslation = new System.Windows.Forms.TextBox();
			this.lblTranslation = new System.Windows.Forms.Label();
			this.imgListSml = new System.Windows.Forms.ImageList(this.components);
			this.gbTranscr = new System.Windows.Forms.GroupBox();
			this.lblKeyBoard = new System.Windows.Forms.Label();
			this.pnlTrToolbar = new System.Windows.Forms.Panel();
			this.tbrTr = new System.Windows.Forms.ToolBar();
			this.tbtnA = new System.Windows.Forms.ToolBarButton();
			this.tbtnC = new System.Windows.Forms.ToolBarButton();
			this.tbtnD = new System.Windows.Forms.ToolBarButton();
			this.tbtnE = new System.Windows.Forms.ToolBarButton();
			this.tbtnF = new System.Windows.Forms.ToolBarButton();
			this.tbtnG = new System.Windows.Forms.ToolBarButton();
			this.tbtnH = new System.Windows.Forms.ToolBarButton();
			this.tbtnJ = new System.Windows.Forms.ToolBarButton();
			this.tbtnL = new System.Windows.Forms.ToolBarButton();
			this.tbtnN = new System.Windows.Forms.ToolBarButton();
			this.tbtnO = new System.Windows.Forms.ToolBarButton();
			this.tbtnP = new System.Windows.Forms.ToolBarButton();
			this.tbtnQ = new System.Windows.Forms.ToolBarButton();
			this.tbtnR = new System.Windows.Forms.ToolBarButton();
			this.tbtnS = new System.Windows.Forms.ToolBarButton();
			this.tbtnT = new System.Windows.Forms.ToolBarButton();
			this.tbtnW = new System.Windows.Forms.ToolBarButton();
			this.tbtnZ = new System.Windows.Forms.ToolBarButton();
			this.tbtnq0 = new System.Windows.Forms.ToolBarButton();
			this.tbtnx = new System.Windows.Forms.ToolBarButton();
			this.imgListZero = new System.Windows.Forms.ImageList(this.components);
			this.txtTranscr = new System.Windows.Forms.TextBox();
			this.lblTranscr = new System.Windows.Forms.Label();
			this.tbc = new System.Windows.Forms.TabControl();
			this.tbpPhrases = new System.Windows.Forms.TabPage();
			this.lstPhrases = new System.Windows.Forms.ListBox();
			this.pnlPhrases = new System.Windows.Forms.Panel();
			this.lblPhrases = new System.Windows.Forms.Label();
			this.tbpWordforms = new System.Windows.Forms.TabPage();
			this.lsvWordforms = new System.Windows.Forms.ListView();
			this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
			this.pnlWordforms = new System.Windows.Forms.Panel();
			this.lblWordforms = new System.Windows.Forms.Label();
			this.gbTranslation.SuspendLayout();
			this.gbTranscr.SuspendLayout();
			this.pnlTrToolbar.SuspendLayout();
			this.tbc.SuspendLayout();
			this.tbpPhrases.SuspendLayout();
			this.pnlPhrases.SuspendLayout();
			this.tbpWordforms.SuspendLayout();
			this.pnlWordforms.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnCancel.Location = new System.Drawing.Point(328, 384);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(80, 24);
			this.btnCancel.TabIndex = 4;
			this.btnCancel.Text = "&Cancel";
			// 
			// btnOk
			// 
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnOk.Location = new System.Drawing.Point(240, 384);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(80, 24);
			this.btnOk.TabIndex = 3;
			this.btnOk.Text = "&OK";
			// 
			// gbTranslation
			// 
			this.gbTranslation.Controls.AddRange(new System.Windows.Forms.Control[] {
																						this.cmbGrammar,
																						this.lblGrammar,
																						this.cmbArticle,
																						this.lblArticle,
																						this.txtTranslation,
																						this.lblTranslation});
			this.gbTranslation.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.gbTranslation.Location = new System.Drawing.Point(8, 0);
			this.gbTranslation.Name = "gbTranslation";
			this.gbTranslation.Size = new System.Drawing.Size(400, 112);
			this.gbTranslation.TabIndex = 0;
			this.gbTranslation.TabStop = false;
			// 
			// cmbGrammar
			// 
			this.cmbGrammar.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbGrammar.Items.AddRange(new object[] {
															"<none>"});
			this.cmbGrammar.Location = new System.Drawing.Point(112, 80);
			this.cmbGrammar.Name = "cmbGrammar";
			this.cmbGrammar.Size = new System.Drawing.Size(280, 21);
			this.cmbGrammar.TabIndex = 5;
			// 
			// lblGrammar
			// 
			this.lblGrammar.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.lblGrammar.Location = new System.Drawing.Point(8, 80);
			this.lblGrammar.Name = "lblGrammar";
			this.lblGrammar.Size = new System.Drawing.Size(104, 20);
			this.lblGrammar.TabIndex = 4;
			this.lblGrammar.Text = "Grammar:";
			this.lblGrammar.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cmbArticle
			// 
			this.cmbArticle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbArticle.Items.AddRange(new object[] {
															"<none>"});
			this.cmbArticle.Location = new System.Drawing.Point(112, 48);
			this.cmbArticle.Name = "cmbArticle";
			this.cmbArticle.Size = new System.Drawing.Size(280, 21);
			this.cmbArticle.TabIndex = 3;
			// 
			// lblArticle
			// 
			this.lblArticle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.lblArticle.Location = new System.Drawing.Point(8, 48);
			this.lblArticle.Name = "lblArticle";
			this.lblArticle.Size = new System.Drawing.Size(104, 20);
			this.lblArticle.TabIndex = 2;
			this.lblArticle.Text = "Article:";
			this.lblArticle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtTranslation
			// 
			this.txtTranslation.Location = new System.Drawing.Point(112, 16);
			this.txtTranslation.Name = "txtTranslation";
			this.txtTranslation.Size = new System.Drawing.Size(280, 20);
			this.txtTranslation.TabIndex = 1;
			this.txtTranslation.Text = "";
			this.txtTranslation.Leave += new System.EventHandler(this.txtTranslation_Leave);
			this.txtTranslation.Enter += new System.EventHandler(this.txtTranslation_Enter);
			// 
			// lblTranslation
			// 
			this.lblTranslation.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.lblTranslation.Location = new System.Drawing.Point(8, 16);
			this.lblTranslation.Name = "lblTranslation";
			this.lblTranslation.Size = new System.Drawing.Size(96, 20);
			this.lblTranslation.TabIndex = 0;
			this.lblTranslation.Text = "Translation:";
			this.lblTranslation.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// imgListSml
			// 
			this.imgListSml.ImageSize = new System.Drawing.Size(16, 16);
			this.imgListSml.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgListSml.ImageStream")));
			this.imgListSml.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// gbTranscr
			// 
			this.gbTranscr.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.lblKeyBoard,
																					this.pnlTrToolbar,
																					this.txtTranscr,
																					this.lblTranscr});
			this.gbTranscr.Location = new System.Drawing.Point(8, 112);
			this.gbTranscr.Name = "gbTranscr";
			this.gbTranscr.Size = new System.Drawing.Size(400, 96);
			this.gbTranscr.TabIndex = 1;
			this.gbTranscr.TabStop = false;
			this.gbTranscr.Text = "Transcription";
			// 
			// lblKeyBoard
			// 
			this.lblKeyBoard.Location = new System.Drawing.Point(8, 16);
			this.lblKeyBoard.Name = "lblKeyBoard";
			this.lblKeyBoard.Size = new System.Drawing.Size(112, 48);
			this.lblKeyBoard.TabIndex = 0;
			this.lblKeyBoard.Text = "Keyboard layout:";
			this.lblKeyBoard.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// pnlTrToolbar
			// 
			this.pnlTrToolbar.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pnlTrToolbar.Controls.AddRange(new System.Windows.Forms.Control[] {
																					   this.tbrTr});
			this.pnlTrToolbar.Location = new System.Drawing.Point(120, 16);
			this.pnlTrToolbar.Name = "pnlTrToolbar";
			this.pnlTrToolbar.Size = new System.Drawing.Size(272, 48);
			this.pnlTrToolbar.TabIndex = 1;
			// 
			// tbrTr
			// 
			this.tbrTr.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.tbrTr.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																					 this.tbtnA,
																					 this.tbtnC,
																					 this.tbtnD,
																					 this.tbtnE,
																					 this.tbtnF,
																					 this.tbtnG,
																					 this.tbtnH,
																					 this.tbtnJ,
																					 this.tbtnL,
																					 this.tbtnN,
																					 this.tbtnO,
																					 this.tbtnP,
																					 this.tbtnQ,
																					 this.tbtnR,
																					 this.tbtnS,
																					 this.tbtnT,
																					 this.tbtnW,
																					 this.tbtnZ,
																					 this.tbtnq0,
																					 this.tbtnx});
			this.tbrTr.Divider = false;
			this.tbrTr.Dock = System.Windows.Forms.DockStyle.Left;
			this.tbrTr.DropDownArrows = true;
			this.tbrTr.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.tbrTr.ImageList = this.imgListZero;
			this.tbrTr.Location = new System.Drawing.Point(0, 0);
			this.tbrTr.Name = "tbrTr";
			this.tbrTr.ShowToolTips = true;
			this.tbrTr.Size = new System.Drawing.Size(268, 48);
			this.tbrTr.TabIndex = 0;
			this.tbrTr.TextAlign = System.Windows.Forms.ToolBarTextAlign.Right;
			this.tbrTr.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.tbrTr_ButtonClick);
			// 
			// tbtnA
			// 
			this.tbtnA.Text = "A";
			this.tbtnA.ToolTipText = "A - capital letter";
			// 
			// tbtnC
			// 
			this.tbtnC.Text = "C";
			this.tbtnC.ToolTipText = "C - capital letter";
			// 
			// tbtnD
			// 
			this.tbtnD.Text = "D";
			this.tbtnD.ToolTipText = "D - capital letter";
			// 
			// tbtnE
			// 
			this.tbtnE.Text = "E";
			this.tbtnE.ToolTipText = "E - capital letter";
			// 
			// tbtnF
			// 
			this.tbtnF.Text = "F";
			this.tbtnF.ToolTipText = "F - capital letter";
			// 
			// tbtnG
			// 
			this.tbtnG.Text = "G";
			this.tbtnG.ToolTipText = "G - capital letter";
			// 
			// tbtnH
			// 
			this.tbtnH.Text = "H";
			this.tbtnH.ToolTipText = "H - capital letter";
			// 
			// tbtnJ
			// 
			this.tbtnJ.Text = "J";
			this.tbtnJ.ToolTipText = "J - capital letter";
			// 
			// tbtnL
			// 
			this.tbtnL.Text = "L";
			this.tbtnL.ToolTipText = "L - capital letter";
			// 
			// tbtnN
			// 
			this.tbtnN.Text = "N";
			this.tbtnN.ToolTipText = "N - capital letter";
			// 
			// tbtnO
			// 
			this.tbtnO.Text = "O";
			this.tbtnO.ToolTipText = "O - capital letter";
			// 
			// tbtnP
			// 
			this.tbtnP.Text = "P";
			this.tbtnP.ToolTipText = "P - capital letter";
			// 
			// tbtnQ
			// 
			this.tbtnQ.Text = "Q";
			this.tbtnQ.ToolTipText = "Q - capital letter";
			// 
			// tbtnR
			// 
			this.tbtnR.Text = "R";
			this.tbtnR.ToolTipText = "R - capital letter";
			// 
			// tbtnS
			// 
			this.tbtnS.Text = "S";
			this.tbtnS.ToolTipText = "S - capital letter";
			// 
			// tbtnT
			// 
			this.tbtnT.Text = "T";
			this.tbtnT.ToolTipText = "T - capital letter";
			// 
			// tbtnW
			// 
			this.tbtnW.Text = "W";
			this.tbtnW.ToolTipText = "W - capital letter";
			// 
			// tbtnZ
			// 
			this.tbtnZ.Text = "Z";
			this.tbtnZ.ToolTipText = "Z - capital letter";
			// 
			// tbtnq0
			// 
			this.tbtnq0.Text = "q";
			this.tbtnq0.ToolTipText = "q - small letter";
			// 
			// tbtnx
			// 
			this.tbtnx.Text = "x";
			this.tbtnx.ToolTipText = "x - small letter";
			// 
			// imgListZero
			// 
			this.imgListZero.ImageSize = new System.Drawing.Size(1, 16);
			this.imgListZero.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// txtTranscr
			// 
			this.txtTranscr.Location = new System.Drawing.Point(120, 64);
			this.txtTranscr.Name = "txtTranscr";
			this.txtTranscr.Size = new System.Drawing.Size(272, 20);
			this.txtTranscr.TabIndex = 3;
			this.txtTranscr.Text = "";
			// 
			// lblTranscr
			// 
			this.lblTranscr.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.lblTranscr.Location = new System.Drawing.Point(8, 64);
			this.lblTranscr.Name = "lblTranscr";
			this.lblTranscr.Size = new System.Drawing.Size(112, 20);
			this.lblTranscr.TabIndex = 2;
			this.lblTranscr.Text = "Transcription:";
			this.lblTranscr.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tbc
			// 
			this.tbc.Appearance = System.Windows.Forms.TabAppearance.FlatButtons;
			this.tbc.Controls.AddRange(new System.Windows.Forms.Control[] {
																			  this.tbpPhrases,
																			  this.tbpWordforms});
			this.tbc.Location = new System.Drawing.Point(8, 216);
			this.tbc.Name = "tbc";
			this.tbc.SelectedIndex = 0;
			this.tbc.Size = new System.Drawing.Size(400, 168);
			this.tbc.TabIndex = 2;
			// 
			// tbpPhrases
			// 
			this.tbpPhrases.Controls.AddRange(new System.Windows.Forms.Control[] {
																					 this.lstPhrases,
																					 this.pnlPhrases});
			this.tbpPhrases.Location = new System.Drawing.Point(4, 25);
			this.tbpPhrases.Name = "tbpPhrases";
			this.tbpPhrases.Size = new System.Drawing.Size(392, 139);
			this.tbpPhrases.TabIndex = 0;
			this.tbpPhrases.Text = "Phrases";
			// 
			// lstPhrases
			// 
			this.lstPhrases.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.lstPhrases.IntegralHeight = false;
			this.lstPhrases.Location = new System.Drawing.Point(0, 26);
			this.lstPhrases.Name = "lstPhrases";
			this.lstPhrases.Size = new System.Drawing.Size(392, 110);
			this.lstPhrases.TabIndex = 1;
			this.lstPhrases.DoubleClick += new System.EventHandler(this.btnEditPhrase_Click);
			this.lstPhrases.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.lstPhrases_DrawItem);
			// 
			// pnlPhrases
			// 
			this.pnlPhrases.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pnlPhrases.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.lblPhrases});
			this.pnlPhrases.Location = new System.Drawing.Point(0, 0);
			this.pnlPhrases.Name = "pnlPhrases";
			this.pnlPhrases.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.pnlPhrases.Size = new System.Drawing.Size(392, 26);
			this.pnlPhrases.TabIndex = 0;
			// 
			// lblPhrases
			// 
			this.lblPhrases.Dock = System.Windows.Forms.DockStyle.Left;
			this.lblPhrases.Location = new System.Drawing.Point(0, 0);
			this.lblPhrases.Name = "lblPhrases";
			this.lblPhrases.Size = new System.Drawing.Size(388, 22);
			this.lblPhrases.TabIndex = 0;
			this.lblPhrases.Text = "Available phrases";
			this.lblPhrases.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// tbpWordforms
			// 
			this.tbpWordforms.Controls.AddRange(new System.Windows.Forms.Control[] {
																						this.lsvWordforms,
																						this.pnlWordforms});
			this.tbpWordforms.Location = new System.Drawing.Point(4, 25);
			this.tbpWordforms.Name = "tbpWordforms";
			this.tbpWordforms.Size = new System.Drawing.Size(392, 139);
			this.tbpWordforms.TabIndex = 1;
			this.tbpWordforms.Text = "Wordforms";
			// 
			// lsvWordforms
			// 
			this.lsvWordforms.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						   this.columnHeader4,
																						   this.columnHeader5,
																						   this.columnHeader6});
			this.lsvWordforms.FullRowSelect = true;
			this.lsvWordforms.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.lsvWordforms.HideSelection = false;
			this.lsvWordforms.Location = new System.Drawing.Point(0, 26);
			this.lsvWordforms.MultiSelect = false;
			this.lsvWordforms.Name = "lsvWordforms";
			this.lsvWordforms.Size = new System.Drawing.Size(392, 110);
			this.lsvWordforms.TabIndex = 1;
			this.lsvWordforms.View = System.Windows.Forms.View.Details;
			this.lsvWordforms.DoubleClick += new System.EventHandler(this.btnEditWordform_Click);
			this.lsvWordforms.SelectedIndexChanged += new System.EventHandler(this.lsvWordforms_SelectedIndexChanged);
			// 
			// columnHeader4
			// 
			this.columnHeader4.Text = "";
			this.columnHeader4.Width = 19;
			// 
			// columnHeader5
			// 
			this.columnHeader5.Text = "Wordform";
			this.columnHeader5.Width = 219;
			// 
			// columnHeader6
			// 
			this.columnHeader6.Text = "Form";
			this.columnHeader6.Width = 136;
			// 
			// pnlWordforms
			// 
			this.pnlWordforms.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pnlWordforms.Controls.AddRange(new System.Windows.Forms.Control[] {
																					   this.lblWordforms});
			this.pnlWordforms.Location = new System.Drawing.Point(0, 0);
			this.pnlWordforms.Name = "pnlWordforms";
			this.pnlWordforms.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.pnlWordforms.Size = new System.Drawing.Size(392, 26);
			this.pnlWordforms.TabIndex = 0;
			// 
			// lblWordforms
			// 
			this.lblWordforms.Dock = System.Windows.Forms.DockStyle.Left;
			this.lblWordforms.Location = new System.Drawing.Point(0, 0);
			this.lblWordforms.Name = "lblWordforms";
			this.lblWordforms.Size = new System.Drawing.Size(388, 22);
			this.lblWordforms.TabIndex = 0;
			this.lblWordforms.Text = "Available wordforms";
			this.lblWordforms.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// frmTranslation
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(418, 416);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.tbc,
																		  this.gbTranscr,
																		  this.gbTranslation,
																		  this.btnCancel,
																		  this.btnOk});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmTranslation";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Translation";
			this.gbTranslation.ResumeLayout(false);
			this.gbTranscr.ResumeLayout(false);
			this.pnlTrToolbar.ResumeLayout(false);
			this.tbc.ResumeLayout(false);
			this.tbpPhrases.ResumeLayout(false);
			this.pnlPhrases.ResumeLayout(false);
			this.tbpWordforms.ResumeLayout(false);
			this.pnlWordforms.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		#region Commandbar initialization
		/// <summary>
		/// Builds the wordform set and the phrase set in the same way. Each CommandBarItem goes
		/// into a toolbar and a context menu, and the menu copy is switched separately through
		/// DependentMenuBarItem.
		/// </summary>
		private void InitializeCommandbar()
		{
			tbrWordforms			= new CommandBar(CommandBarStyle.StandardSmallColor);
			cMenuWordforms			= new CommandContextMenu();
			btnAddWordform			= new CommandBarItem(this.imgListSml.Images[0], "Add Wordform", new EventHandler(this.btnAddWordform_Click), Keys.Insert);
			btnEditWordform			= new CommandBarItem(this.imgListSml.Images[1], "Edit Wordform", new EventHandler(this.btnEditWordform_Click), Keys.Enter);
			btnDeleteWordform		= new CommandBarItem(this.imgListSml.Images[2], "Delete Wordform", new EventHandler(this.btnDeleteWordform_Click), Keys.Delete);
			tbrWordforms.Items.Add(btnAddWordform);
			tbrWordforms.Items.Add(btnEditWordform);
			tbrWordforms.Items.Add(btnDeleteWordform);
			tbrWordforms.Dock		= DockStyle.None;
			this.pnlWordforms.Controls.Add(tbrWordforms);
			// The label is docked left across the panel. Sending it back keeps the toolbar drawn
			// on top.
			this.lblWordforms.SendToBack();
			// The bar still sits at x=0 here, so Right equals its width, and this places it flush
			// with the panel's right edge.
			tbrWordforms.Location	= new Point(this.pnlWordforms.ClientSize.Width - tbrWordforms.Right, 0);
			cMenuWordforms.Items.Add(btnAddWordform);
			cMenuWordforms.Items.Add(btnEditWordform);
			cMenuWordforms.Items.Add(btnDeleteWordform);
			cMenuWordforms.Items	= cMenuWordforms.Items;
			this.lsvWordforms.ContextMenu = cMenuWordforms;

			tbrPhrases				= new CommandBar(CommandBarStyle.StandardSmallColor);
			cMenuPhrases			= new CommandContextMenu();
			btnAddPhrase			= new CommandBarItem(this.imgListSml.Images[0], "Add Phrase", new EventHandler(this.btnAddPhrase_Click), Keys.Insert);
			btnEditPhrase			= new CommandBarItem(this.imgListSml.Images[1], "Edit Phrase", new EventHandler(this.btnEditPhrase_Click), Keys.Enter);
			btnDeletePhrase			= new CommandBarItem(this.imgListSml.Images[2], "Delete Phrase", new EventHandler(this.btnDeletePhrase_Click), Keys.Delete);
			tbrPhrases.Items.Add(btnAddPhrase);
			tbrPhrases.Items.Add(btnEditPhrase);
			tbrPhrases.Items.Add(btnDeletePhrase);
			tbrPhrases.Dock			= DockStyle.None;
			this.pnlPhrases.Controls.Add(tbrPhrases);
			this.lblPhrases.SendToBack();
			tbrPhrases.Location		= new Point(this.pnlPhrases.ClientSize.Width - tbrPhrases.Right, 0);
			cMenuPhrases.Items.Add(btnAddPhrase);
			cMenuPhrases.Items.Add(btnEditPhrase);
			cMenuPhrases.Items.Add(btnDeletePhrase);
			cMenuPhrases.Items		= cMenuPhrases.Items;
			this.lstPhrases.ContextMenu = cMenuPhrases;
		}
		#endregion
		#region Overridden methods
		/// <summary>
		/// Controls are filled in OnLoad, after the constructor has set fonts and layout and after
		/// base has raised Load.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
			LoadTranslation();
		}

		/// <summary>
		/// Copies m_Transl into the controls and sets Edit and Delete to disabled, enabling them
		/// only when the matching list has at least one row.
		/// </summary>
		private void LoadTranslation()
		{
			//Transcription, Articles, Grammar, Wordforms
			txtTranslation.Text = m_Transl.Text;

			if (m_isDirect == false)
			{
				if (m_Inst.ActiveLanguage.Name.Length > 0)
				{
					// For example, with an active language named "German" the title becomes
					// "Translation - German".
					this.Text += " - " + m_Inst.ActiveLanguage.Name;
				}
				// Transcription is loaded only for the card-language side, the only side that
				// shows it.
				txtTranscr.Text = m_Transl.Transcription;
			}
			else
			{
				if (m_Inst.ActiveVocabulary.NativeLanguage.Name.Length > 0)
				{
					this.Text += " - " + m_Inst.ActiveVocabulary.NativeLanguage.Name;
				}
			}

			//Articles
			Articles	Articles	= m_Inst.ActiveVocabulary.Articles;
			foreach	(Article	Article		in	Articles)
			{
				int Index = cmbArticle.Items.Add(Article.Name);
				if (m_Transl.Article == Article) cmbArticle.SelectedIndex = Index;
			}

			//Grammar
			Grammar	Grammar	= m_Inst.ActiveVocabulary.Grammar;
			foreach	(GrammaticalTerm	GramTerm	in	Grammar)
			{
				int Index = cmbGrammar.Items.Add(GramTerm.Name);
				if (m_Transl.GrammaticalTerm == GramTerm) cmbGrammar.SelectedIndex = Index;
			}

			//Wordforms
			btnEditWordform.Enabled		= false;
			btnDeleteWordform.Enabled	= false;
			// The context menu entry is switched together with its toolbar button, so both always
			// agree.
			cMenuWordforms.DependentMenuBarItem(btnEditWordform).Enabled = false;
			cMenuWordforms.DependentMenuBarItem(btnDeleteWordform).Enabled = false;
			if (m_Transl.Wordforms != null)
			{
				foreach (Wordform Wordform in m_Transl.Wordforms)
				{
					// The first column is a running number counted from 1.
					ListViewItem lsvItem = new ListViewItem(Convert.ToString(lsvWordforms.Items.Count + 1));
					// Without this, the per-subitem Font on the next line would be ignored in
					// favour of the item's style.
					lsvItem.UseItemStyleForSubItems = false;
					lsvItem.SubItems.Add(Wordform.Text).Font = m_isDirect ? cFont : tFont;
					if (Wordform.GrammaticalForm != null)
					{
						lsvItem.SubItems.Add(Wordform.GrammaticalForm.Name);
					}
					else
					{
						lsvItem.SubItems.Add(String.Empty);
					}
					lsvWordforms.Items.Add(lsvItem);
				}
				if (lsvWordforms.Items.Count > 0)
				{
					// Both Selected and Focused are set, because Edit and Delete act on
					// FocusedItem rather than on the selection.
					lsvWordforms.Items[0].Selected	= true;
					lsvWordforms.Items[0].Focused	= true;
					btnEditWordform.Enabled			= true;
					btnDeleteWordform.Enabled		= true;
					cMenuWordforms.DependentMenuBarItem(btnEditWordform).Enabled = true;
					cMenuWordforms.DependentMenuBarItem(btnDeleteWordform).Enabled = true;
				}
			}

			//Phrases
			btnEditPhrase.Enabled	= false;
			btnDeletePhrase.Enabled	= false;
			cMenuPhrases.DependentMenuBarItem(btnEditPhrase).Enabled = false;
			cMenuPhrases.DependentMenuBarItem(btnDeletePhrase).Enabled = false;
			if (m_Transl.Phrases != null)
			{
				foreach (Phrase Phrase in m_Transl.Phrases)
				{
					lstPhrases.Items.Add(Phrase);
				}
				if (lstPhrases.Items.Count > 0)
				{
					lstPhrases.SelectedIndex			= 0;
					btnEditPhrase.Enabled				= true;
					btnDeletePhrase.Enabled				= true;
					cMenuPhrases.DependentMenuBarItem(btnEditPhrase).Enabled = true;
					cMenuPhrases.DependentMenuBarItem(btnDeletePhrase).Enabled = true;
				}
			}
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing (e);
			// Only OK validates. Setting Cancel keeps the dialog open when saving fails.
			if (this.DialogResult == DialogResult.OK)
			{
				if (SaveTranslation() == false)
				{
					e.Cancel = true;
				}
			}
		}

		/// <summary>
		/// Returns false only when the translation text is empty, and then nothing is written.
		/// Combo indices map back with -1; for example, article index 3 stores Articles[2].
		/// </summary>
		private bool SaveTranslation()
		{
			if (txtTranslation.Text.Length == 0)
			{
				MessageBox.Show("Please, enter Translation for card!",
					"Incorrect Data", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}

			m_Transl.Text			= txtTranslation.Text;
			m_Transl.Transcription	= txtTranscr.Text;

			if (cmbArticle.SelectedIndex <= 0)
			{
				m_Transl.Article = null;
			}
			else
			{
				m_Transl.Article	= m_Inst.ActiveVocabulary.Articles[cmbArticle.SelectedIndex - 1];
			}

			if (cmbGrammar.SelectedIndex <= 0)
			{
				m_Transl.GrammaticalTerm = null;
			}
			else
			{
				m_Transl.GrammaticalTerm = m_Inst.ActiveVocabulary.Grammar[cmbGrammar.SelectedIndex - 1];
			}

			return true;
		}
		#endregion
		#region Local arrangements

		/// <summary>
		/// The dialog fills a fresh Wordform. On Cancel it is discarded and the Translation is
		/// untouched; the collection is created lazily on the first add.
		/// </summary>
		private void btnAddWordform_Click(object sender, EventArgs e)
		{
			Wordform			Wordform	= new Wordform();
			frmWordform frmWordform = new frmWordform(Wordform, this.m_isDirect);
			frmWordform.Text		= "Add new Wordform";

			if (frmWordform.ShowDialog() == DialogResult.OK)
			{
				if (m_Transl.Wordforms == null) m_Transl.Wordforms = new Wordforms();
				// The index returned by Add is also used as the list view index. Rows and
				// Wordforms must stay in the same order.
				int Index = m_Transl.Wordforms.Add(Wordform);
				// The number text is Count after Add; for example, the third wordform gets "3",
				// matching LoadTranslation's 1-based numbering.
				ListViewItem	lsvItem	= new ListViewItem(m_Transl.Wordforms.Count.ToString());
				lsvItem.UseItemStyleForSubItems = false;
				lsvItem.SubItems.Add(Wordform.Text).Font = m_isDirect ? cFont : tFont;
				if (Wordform.GrammaticalForm != null)
				{
					lsvItem.SubItems.Add(Wordform.GrammaticalForm.Name);
				}
				else
				{
					lsvItem.SubItems.Add(String.Empty);
				}
				// The previous selection and focus are cleared so that only the new row ends up
				// highlighted and focused.
				for (int i=0;i<lsvWordforms.SelectedItems.Count;i++)
				{
					lsvWordforms.SelectedItems[i].Focused	= false;
					lsvWordforms.SelectedItems[i].Selected	= false;
				}
				lsvWordforms.Items.Add(lsvItem);
				lsvWordforms.Items[Index].Focused			= true;
				lsvWordforms.Items[Index].Selected			= true;
				// Scrolls the new row into view, since it is added at the bottom of the list.
				lsvWordforms.EnsureVisible(Index);

				if (m_Transl.Wordforms.Count > 0)
				{
					btnEditWordform.Enabled		= true;
					btnDeleteWordform.Enabled	= true;
					cMenuWordforms.DependentMenuBarItem(btnEditWordform).Enabled = true;
					cMenuWordforms.DependentMenuBarItem(btnDeleteWordform).Enabled = true;
				}
			}
			// Disposed on both paths, because a form shown with ShowDialog is not disposed when it
			// closes.
			frmWordform.Dispose();
		}

		/// <summary>
		/// Same flow as adding a wordform; Items.Add returns the new index, which is selected
		/// straight away.
		/// </summary>
		private void btnAddPhrase_Click(object sender, EventArgs e)
		{
			Phrase			Phrase	= new Phrase();
			frmPhrase frmPhrase = new frmPhrase(Phrase);
			frmPhrase.Text		= "Add new Phrase";
			
			if (frmPhrase.ShowDialog() == DialogResult.OK)
			{
				if (m_Transl.Phrases == null) m_Transl.Phrases = new Phrases();
				m_Transl.Phrases.Add(Phrase);
				lstPhrases.SelectedIndex = lstPhrases.Items.Add(Phrase);

				if (m_Transl.Phrases.Count > 0)
				{
					btnEditPhrase.Enabled		= true;
					btnDeletePhrase.Enabled		= true;
					cMenuPhrases.DependentMenuBarItem(btnEditPhrase).Enabled = true;
					cMenuPhrases.DependentMenuBarItem(btnDeletePhrase).Enabled = true;
				}
			}
			frmPhrase.Dispose();
		}

		/// <summary>
		/// Also wired to lstPhrases.DoubleClick, so double-clicking a row edits it.
		/// </summary>
		private void btnEditPhrase_Click(object sender, EventArgs e)
		{
			if (lstPhrases.SelectedItem != null)
			{
				int SelIndex = lstPhrases.SelectedIndex;
				// The sub-dialog edits a clone, so cancelling it leaves the stored phrase
				// untouched. Synchronize copies the result back only on OK.
				Phrase			Phrase		= (Phrase)m_Transl.Phrases[SelIndex].Clone();
				frmPhrase		frmPhrase	= new frmPhrase(Phrase);
				frmPhrase.Text				= "Edit existing Phrase";
				
				if (frmPhrase.ShowDialog() == DialogResult.OK)
				{
					// The list box holds the stored Phrase object itself, so no list item needs
					// replacing after the update.
					m_Transl.Phrases[SelIndex].Synchronize(Phrase);
				}
				frmPhrase.Dispose();
			}
		}

		/// <summary>
		/// Also wired to lsvWordforms.DoubleClick; it uses FocusedItem, which LoadTranslation, the
		/// add handler and SelectedIndexChanged keep in step with the selection.
		/// </summary>
		private void btnEditWordform_Click(object sender, EventArgs e)
		{
			if (lsvWordforms.FocusedItem != null)
			{
				int SelIndex = lsvWordforms.FocusedItem.Index;
				// Rows map one-to-one to Wordforms, so the focused row's index addresses the
				// stored wordform.
				Wordform		Wordform	= (Wordform)m_Transl.Wordforms[SelIndex].Clone();
				frmWordform		frmWordform	= new frmWordform(Wordform, m_isDirect);
				frmWordform.Text			= "Edit existing Wordform";
				
				if (frmWordform.ShowDialog() == DialogResult.OK)
				{
					m_Transl.Wordforms[SelIndex].Synchronize(Wordform);
					// SubItems[1] is the text and [2] the form; the running number in [0] stays
					// unchanged.
					lsvWordforms.Items[SelIndex].SubItems[1].Text = Wordform.Text;
					if (Wordform.GrammaticalForm != null)
					{
						lsvWordforms.Items[SelIndex].SubItems[2].Text = Wordform.GrammaticalForm.Name;
					}
					else
					{
						lsvWordforms.Items[SelIndex].SubItems[2].Text = String.Empty;
					}
				}
				frmWordform.Dispose();
			}
		}

		private void btnDeletePhrase_Click(object sender, EventArgs e)
		{
			if (lstPhrases.SelectedItem != null)
			{
				if (MessageBox.Show("Are you sure you want to delete Phrase?",
					"Confirm Action", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
				{
					int	Index	= lstPhrases.SelectedIndex;

					// The collection and the list box share indices, so both lose the item at the
					// same position.
					m_Transl.Phrases.RemoveAt(Index);
					lstPhrases.Items.RemoveAt(Index);

					// The item that moved into the freed slot is selected. If the last item was
					// deleted, the new last item is selected.
					if (Index < lstPhrases.Items.Count)
					{
						lstPhrases.SelectedIndex = Index;
					}
					else if (lstPhrases.Items.Count > 0)
					{
						lstPhrases.SelectedIndex = lstPhrases.Items.Count - 1;
					}

					if (lstPhrases.Items.Count == 0)
					{
						// The emptied collection is kept: the card's Synchronize merges only into
						// the collection it came from, so a new one would lose later additions.
						btnEditPhrase.Enabled	= false;
						btnDeletePhrase.Enabled	= false;
						cMenuPhrases.DependentMenuBarItem(btnEditPhrase).Enabled = false;
						cMenuPhrases.DependentMenuBarItem(btnDeletePhrase).Enabled = false;
					}
				}
			}
		}
		
		private void btnDeleteWordform_Click(object sender, EventArgs e)
		{
			if (lsvWordforms.FocusedItem != null)
			{
				if (MessageBox.Show("Are you sure you want to delete Wordform?",
					"Confirm Action", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
				{
					// FocusedItem is the row the edit handler also uses, so Delete removes the
					// same wordform Edit would open.
					int	Index	= lsvWordforms.FocusedItem.Index;

					m_Transl.Wordforms.RemoveAt(Index);
					lsvWordforms.Items.RemoveAt(Index);

					// For example, deleting index 1 of 4 rows focuses the former index 2, now at
					// 1; deleting index 3 leaves 3 rows and focuses index 2.
					if (Index < lsvWordforms.Items.Count)
					{
						lsvWordforms.Items[Index].Focused	= true;
						lsvWordforms.Items[Index].Selected	= true;
					}
					else if (lsvWordforms.Items.Count > 0)
					{
						lsvWordforms.Items[lsvWordforms.Items.Count - 1].Selected = true;
						lsvWordforms.Items[lsvWordforms.Items.Count - 1].Focused = true;
					}

					if (lsvWordforms.Items.Count == 0)
					{
						// The emptied collection is kept, as for phrases.
						btnEditWordform.Enabled = false;
						btnDeleteWordform.Enabled = false;
						cMenuWordforms.DependentMenuBarItem(btnEditWordform).Enabled = false;
						cMenuWordforms.DependentMenuBarItem(btnDeleteWordform).Enabled = false;
					}
					else
					{
						// Deleting shifts the rows after it, so the number column is rebuilt, e.g.
						// 1,2,3 after deleting row 2 of 1..4.
						foreach (ListViewItem lsvItem in lsvWordforms.Items)
						{
							lsvItem.SubItems[0].Text = Convert.ToString(lsvItem.Index + 1);
						}
					}
				}
			}
		}

		/// <summary>
		/// Configuration is read again on each entry, so a changed AutoSwitchKeyboard setting
		/// applies without reopening the dialog.
		/// </summary>
		private void txtTranslation_Enter(object sender, System.EventArgs e)
		{
			Configuration Config	= AddinManager.MainInstance.Config;
			IAddin	Addin	= AddinManager.AddinInstance;
			
			// The current layout is saved here so that Leave can restore it.
			m_DefLang	= InputLanguage.CurrentInputLanguage;

			// A missing setting counts as "Yes"; any value other than exactly "Yes" leaves the
			// layout alone.
			if (Config.GetSettingValue(Addin, "AutoSwitchKeyboard", "Yes") == "Yes")
			{
				Language TranslLang = null;
				
				// The same side rule as for fonts: native language in direct mode, otherwise the
				// active card language.
				if (m_isDirect)
				{
					TranslLang = AddinManager.MainInstance.ActiveVocabulary.NativeLanguage;
				}
				else
				{
					TranslLang = AddinManager.MainInstance.ActiveLanguage;
				}
				
				if (TranslLang != null)
				{
					InputLanguage	Keyboard = null;

					foreach (InputLanguage Keyb in InputLanguage.InstalledInputLanguages)
					{
						// A layout matches when its culture's English name equals the language's
						// Keyboard string. With no match the layout stays as it is.
						if (Keyb.Culture.EnglishName == TranslLang.Keyboard)
						{
							Keyboard = Keyb;
							break;
						}
					}
	
					if (Keyboard != null)
					{
						InputLanguage.CurrentInputLanguage = Keyboard;
					}
				}
			}
		}

		private void txtTranslation_Leave(object sender, System.EventArgs e)
		{
			// When Enter did not switch, this sets back the same layout and changes nothing.
			InputLanguage.CurrentInputLanguage = m_DefLang;
		}

		private void tbrTr_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
		{
			// For example, with text "abc" and the caret at 1, pressing "q" gives "aqbc" with the
			// caret at 2.
			int	pos = this.txtTranscr.SelectionStart;
			// Setting Text moves the caret, so it is put back just after the inserted symbol. Each
			// button text is one character, hence +1. Selected text is not replaced.
			this.txtTranscr.Text = this.txtTranscr.Text.Insert(this.txtTranscr.SelectionStart, e.Button.Text);
			this.txtTranscr.SelectionStart = pos + 1;
		}

		private void lstPhrases_DrawItem(object sender, DrawItemEventArgs e)
		{
			ListBox lst = sender as ListBox;

			// The selected state takes precedence over the focus state.
			if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
			{
				DrawListItem(lst, e, SystemBrushes.Highlight, SystemBrushes.HighlightText);
			}
			else if ((e.State & DrawItemState.Focus) == DrawItemState.Focus)
			{
				// A row that is focused but not selected gets the control colour as background
				// instead of the highlight.
				DrawListItem(lst, e, SystemBrushes.Control, new SolidBrush(lst.ForeColor));
			}
			else
			{
				DrawListItem(lst, e, new SolidBrush(lst.BackColor), new SolidBrush(lst.ForeColor));
			}
		}

		private void DrawListItem(ListBox lst, DrawItemEventArgs e, Brush ItemBrush, Brush ItemTextBrush)
		{
			// Index is -1 when an empty list box is drawn.
			if (e.Index < 0) return;

			float x = (float)e.Bounds.X;
			float y = (float)e.Bounds.Y;

			// Items are always Phrase objects, since only LoadTranslation and btnAddPhrase_Click
			// add to this list.
			Phrase Phrase = lst.Items[e.Index] as Phrase;

			// The whole row is filled first, so the strings are drawn over the state's background
			// colour.
			e.Graphics.FillRectangle(ItemBrush, e.Bounds);

			// The phrase is drawn in the card font, the separator in the list font and the
			// translation in the native font. x advances by each measured width.
			e.Graphics.DrawString(Phrase.Text, cFont, ItemTextBrush, x, y);
			x += e.Graphics.MeasureString(Phrase.Text, cFont).Width;
			e.Graphics.DrawString(" - ", lst.Font, ItemTextBrush, x, y);
			x += e.Graphics.MeasureString(" - ", lst.Font).Width;
			e.Graphics.DrawString(Phrase.Translation, tFont, ItemTextBrush, x, y);
		}

		private void lsvWordforms_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (lsvWordforms.FocusedItem != null)
			{
				// Clicking empty space clears the selection but keeps the focused item.
				// Reselecting it keeps the highlighted row the same item that Edit and Delete act
				// on.
				lsvWordforms.FocusedItem.Selected = true;
			}
		}
		#endregion
	}
}
