/*
 * Shows a modal dialog for editing one vocabulary card: its word, an equivalent and a
 * transcription on direct cards, and a list of translations. The constructor picks fonts from the
 * active language and vocabulary, or from add-in settings, and shrinks the layout for reverse
 * cards. OnLoad then fills the boxes and builds one list row per translation. The add, edit and
 * delete handlers change m_Card.Translations and the list rows together, keeping row index equal
 * to translation index. Selecting a row paints its phrases or word forms into the rich text box,
 * and closing with OK writes the text boxes back to the card.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;

using RennoTra.Controls;
using RennoTra.VocabularyData;
using RennoTra.AddinInterface;


namespace RennoTra.VocabularyEditor
{
	/// <summary>
	/// Form for editing of Cards.
	/// </summary>
	public class frmCard : FormBase
	{
        /// <summary>
        /// Translations change on this card as soon as each sub-dialog returns OK. Word,
        /// transcription and equivalent change only when the form closes with OK.
        /// </summary>
        private RennoTra.VocabularyData.Card m_Card;
        /// <summary>
        /// Input layout that was active when a word box got focus; txtWord_Leave restores it.
        /// </summary>
        private InputLanguage m_DefLang;

        /// <summary>
        /// Taken from AddinManager in the constructor. Every setting lookup is keyed by m_Addin.
        /// </summary>
        private Configuration m_Config;
        private IAddinCommunicate m_Inst;
        private IAddin m_Addin;

        /// <summary>
        /// Font of the active language, used for the card word on direct cards and for translation
        /// text on reverse cards.
        /// </summary>
        private Font cFont;
        /// <summary>
        /// Font of the vocabulary's native language, the counterpart of cFont.
        /// </summary>
        private Font tFont;
        /// <summary>
        /// Transcription font, shared by the transcription box, its letter toolbar and the
        /// reverse-card transcription column.
        /// </summary>
        private Font trFont;
        /// <summary>
        /// The list's own font before any enlargement, kept for the number, article and grammar
        /// cells.
        /// </summary>
        private Font lsvFont;

        /// <summary>
        /// The toolbar and the context menu hold the same three items. Enabling an item also
        /// requires enabling the menu's dependent copy.
        /// </summary>
        private CommandBar tbrTrans;
        private CommandContextMenu cMenu;
        private CommandBarItem btnAdd;
        private CommandBarItem btnEdit;
        private CommandBarItem btnDelete;

        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.TextBox txtTranscr;
        private System.Windows.Forms.Label lblTranscr;
        /// <summary>
        /// Images 0, 1 and 2 become the add, edit and delete icons.
        /// </summary>
        private System.Windows.Forms.ImageList imgListSml;
        private System.Windows.Forms.Panel pnlTrToolbar;
        private System.Windows.Forms.ToolBar tbrTr;
        private System.Windows.Forms.ToolBarButton tbtnA;
        private System.Windows.Forms.ToolBarButton tbtnC;
        private System.Windows.Forms.ToolBarButton tbtnD;
        private System.Windows.Forms.ToolBarButton tbtnE;
        private System.Windows.Forms.ToolBarButton tbtnF;
        private System.Windows.Forms.ToolBarButton tbtnG;
        private System.Windows.Forms.ToolBarButton tbtnH;
        private System.Windows.Forms.ToolBarButton tbtnJ;
        private System.Windows.Forms.ToolBarButton tbtnL;
        private System.Windows.Forms.ToolBarButton tbtnN;
        private System.Windows.Forms.ToolBarButton tbtnO;
        private System.Windows.Forms.ToolBarButton tbtnP;
        private System.Windows.Forms.ToolBarButton tbtnQ;
        private System.Windows.Forms.ToolBarButton tbtnR;
        private System.Windows.Forms.ToolBarButton tbtnS;
        private System.Windows.Forms.ToolBarButton tbtnT;
        private System.Windows.Forms.ToolBarButton tbtnW;
        private System.Windows.Forms.ToolBarButton tbtnZ;
        private System.Windows.Forms.ToolBarButton tbtnx;
        private System.Windows.Forms.Label lblKeyBoard;
        private System.Windows.Forms.TextBox txtWord;
        private System.Windows.Forms.Label lblWord;
        private System.Windows.Forms.GroupBox gbTranscr;
        private System.Windows.Forms.GroupBox gbTranses;
        private System.Windows.Forms.RichTextBox rtxtPhrases;
        private System.Windows.Forms.ListView lsvTranses;
        private System.Windows.Forms.Panel pnlTranses;
        private System.Windows.Forms.Label lblTranses;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.ColumnHeader columnHeader5;
        private System.Windows.Forms.ColumnHeader columnHeader6;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.RadioButton rbWordforms;
        private System.Windows.Forms.RadioButton rbPhrases;
        /// <summary>
        /// Images 1 pixel wide and 16 high. It is set as tbrTr's image list, and no button sets an
        /// image index.
        /// </summary>
        private ImageList imgListZero;
        private ToolBarButton tbtnq0;
        private TextBox txtEquivalent;
        private Label lblEquivalent;
        private System.ComponentModel.IContainer components;

		/// <summary>
		/// Order matters: controls are created first, then the command bar, then fonts, and last
		/// the layout changes that depend on those fonts.
		/// </summary>
		public frmCard( RennoTra.VocabularyData.Card card )
		{
			InitializeComponent();

            InitializeCommandbar();

            m_Card = card;
            // The main instance supplies the configuration, the active language and the active
            // vocabulary used throughout the form.
            m_Inst = AddinManager.MainInstance;
            m_Config = m_Inst.Config;
            m_Addin = AddinManager.AddinInstance;

            // Defaults taken from the languages and vocabulary. They stay in effect unless the
            // settings override them below.
            cFont = m_Inst.ActiveLanguage.Font;
            tFont = m_Inst.ActiveVocabulary.NativeLanguage.Font;
            trFont = m_Inst.ActiveVocabulary.FontTranscription;

            // When UseVocabularyFonts is "No", each of the three fonts is rebuilt from settings,
            // with the vocabulary font supplying every default. A failure in one block keeps that
            // one vocabulary font and leaves the other two unaffected.
            if (m_Config.GetSettingValue(m_Addin, "UseVocabularyFonts", "Yes") == "No")
            {
				try
				{
					// Size may be stored with a comma or a period. "10,5" becomes "10.5" and
					// parses as 10.5 under en-US. Style is the integer value of the FontStyle
					// flags, so 3 means Bold | Italic.
					cFont = new Font(
						m_Config.GetSettingValue(m_Addin, "CardsFontFamily", cFont.Name),
						float.Parse(m_Config.GetSettingValue(m_Addin, "CardsFontSize", cFont.Size.ToString(new CultureInfo("en-US"))).Replace(',', '.'), new CultureInfo("en-US")),
						(FontStyle)Convert.ToInt32(m_Config.GetSettingValue(m_Addin, "CardsFontStyle", ((int)cFont.Style).ToString()))
					);
				}
				catch { }

				// Same parsing as the card font. A stored style "1" gives Bold, and a missing key
				// falls back to the native language font's value.
				try
				{
					tFont = new Font(
						m_Config.GetSettingValue(m_Addin, "TranslationsFontFamily", tFont.Name),
						float.Parse(m_Config.GetSettingValue(m_Addin, "TranslationsFontSize", tFont.Size.ToString(new CultureInfo("en-US"))).Replace(',', '.'), new CultureInfo("en-US")),
						(FontStyle)Convert.ToInt32(m_Config.GetSettingValue(m_Addin, "TranslationsFontStyle", ((int)tFont.Style).ToString()))
					);
				}
				catch { }

				// Same parsing again for the transcription font, with the vocabulary's
				// transcription font as the default.
				try
				{
					trFont = new Font(
						m_Config.GetSettingValue(m_Addin, "TranscriptionsFontFamily", trFont.Name),
						float.Parse(m_Config.GetSettingValue(m_Addin, "TranscriptionsFontSize", trFont.Size.ToString(new CultureInfo("en-US"))).Replace(',', '.'), new CultureInfo("en-US")),
						(FontStyle)Convert.ToInt32(m_Config.GetSettingValue(m_Addin, "TranscriptionsFontStyle", ((int)trFont.Style).ToString()))
					);
				}
				catch { }
			}

			// The letter buttons show their text in the same font as the box they type into.
			txtTranscr.Font = trFont;
			tbrTr.Font = trFont;

			// A direct card shows its word in the active language's font. A reverse card shows it
			// in the native language's font.
			if (m_Card.IsDirect)
			{
				txtWord.Font = cFont;
                txtEquivalent.Font = cFont;
            }
			else
			{
				txtWord.Font = tFont;
                txtEquivalent.Font = tFont;
            }
            
            // Captured before the list font may be enlarged below. The number, article and grammar
            // columns keep this original font.
            lsvFont = lsvTranses.Font;

			// Reverse cards have no transcription group or equivalent. The buttons and the form
			// move up by the group's height, which is 96 at design size.
			if (!m_Card.IsDirect)
			{
                gbTranscr.Visible = false;
                
                lblEquivalent.Visible = false;
                txtEquivalent.Visible = false;

				// The translations group moves from y 160 up to y 32, where the hidden group
				// began. It also covers the row of the hidden equivalent box at y 136.
				gbTranses.Location = new Point(gbTranses.Left, gbTranscr.Top);
				// OK and Cancel move from y 440 to 344.
				btnOk.Location = new Point(btnOk.Left, btnOk.Top - gbTranscr.Height);
				btnCancel.Location = new Point(btnCancel.Left, btnCancel.Top - gbTranscr.Height);
				// Reduces the outer window height by 96, matching the button shift.
				Size = new Size(Width, Height - gbTranscr.Height);

                // Row height follows the list font. Raising it to the card font's size keeps
                // taller translation text from being clipped.
                if (cFont.Height > lsvTranses.Font.Height)
                {
                    // The new font keeps the list's family and takes cFont's size in regular
                    // style.
                    lsvTranses.Font = new Font(lsvTranses.Font.FontFamily, cFont.Size);
                }

                // Reverse cards show each translation's transcription in column 1. After this
                // insert, column 2 is Translation, and it gives up the same 60 pixels so the total
                // width is unchanged.
                lsvTranses.Columns.Insert(1, "Transcription", 60, HorizontalAlignment.Left);
                // Design widths 19, 190, 79 and 75 become 19, 60, 130, 79 and 75.
                lsvTranses.Columns[2].Width -= 60;
            }
            else
            {
				// On direct cards the translations are native-language text, so the list grows to
				// fit tFont instead.
				if (tFont.Height > lsvTranses.Font.Height)
				{
					lsvTranses.Font = new Font(lsvTranses.Font.FontFamily, tFont.Size);
				}
			}
		}

        /// <summary>
        /// Must run after InitializeComponent because it uses images 0 to 2 of imgListSml. The same
        /// items serve both the panel toolbar and the list's context menu.
        /// </summary>
        private void InitializeCommandbar()
        {
            // Each item gets a shortcut: Insert adds, Enter edits and Delete removes.
            tbrTrans = new CommandBar(CommandBarStyle.ButtonMenu);
            cMenu = new CommandContextMenu();

            btnAdd    = new CommandBarItem(imgListSml.Images[0], "Add Translation",    new EventHandler(btnAdd_Click),    Keys.Insert);
            btnEdit   = new CommandBarItem(imgListSml.Images[1], "Edit Translation",   new EventHandler(btnEdit_Click),   Keys.Enter);
            btnDelete = new CommandBarItem(imgListSml.Images[2], "Delete Translation", new EventHandler(btnDelete_Click), Keys.Delete);

            tbrTrans.Items.Add(btnAdd);
            tbrTrans.Items.Add(btnEdit);
            tbrTrans.Items.Add(btnDelete);
            // Undocked so that the location set below takes effect.
            tbrTrans.Dock = DockStyle.None;
            pnlTranses.Controls.Add(tbrTrans);
            // Keeps the filling label behind the toolbar that was just added to the same panel.
            lblTranses.SendToBack();
            // Right-aligns the toolbar. It still sits at x = 0 here, so Right equals its width.
            tbrTrans.Location = new Point(pnlTranses.ClientSize.Width - tbrTrans.Right, 0);
            
            // Adding the same item objects gives the right-click menu the same images, texts,
            // handlers and shortcuts as the toolbar.
            cMenu.Items.Add(btnAdd);
            cMenu.Items.Add(btnEdit);
            cMenu.Items.Add(btnDelete);
            cMenu.Items = cMenu.Items;
            // The menu opens on right-click anywhere in the translations list.
            lsvTranses.ContextMenu = cMenu;
        }

		#region Windows Form Designer generated code
		/// <summary>
		/// Disposing components also disposes both image lists, which were created in that
		/// container.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Builds the controls at design size. The constructor's reverse-card shift relies on
		/// gbTranscr being 96 high at y 32 and gbTranses sitting at y 160. A double-click on the
		/// list is wired to btnEdit_Click.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmCard));
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOk = new System.Windows.Forms.Button();
			this.gbTranscr = new System.Windows.Forms.GroupBox();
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
			this.imgListSml = new System.Windows.Forms.ImageList(this.components);
			this.txtWord = new System.Windows.Forms.TextBox();
			this.lblWord = new System.Windows.Forms.Label();
			this.gbTranses = new System.Windows.Forms.GroupBox();
			this.rbWordforms = new System.Windows.Forms.RadioButton();
			this.rtxtPhrases = new System.Windows.Forms.RichTextBox();
			this.lsvTranses = new System.Windows.Forms.ListView();
			this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.pnlTranses = new System.Windows.Forms.Panel();
			this.lblTranses = new System.Windows.Forms.Label();
			this.rbPhrases = new System.Windows.Forms.RadioButton();
			this.pnlTrToolbar = new System.Windows.Forms.Panel();
			this.lblKeyBoard = new System.Windows.Forms.Label();
			this.txtEquivalent = new System.Windows.Forms.TextBox();
			this.lblEquivalent = new System.Windows.Forms.Label();
			this.gbTranscr.SuspendLayout();
			this.gbTranses.SuspendLayout();
			this.pnlTranses.SuspendLayout();
			this.pnlTrToolbar.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnCancel.Location = new System.Drawing.Point(328, 440);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(80, 24);
			this.btnCancel.TabIndex = 7;
			this.btnCancel.Text = "&Cancel";
			// 
			// btnOk
			// 
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnOk.Location = new System.Drawing.Point(240, 440);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(80, 24);
			this.btnOk.TabIndex = 6;
			this.btnOk.Text = "&OK";
			// 
			// gbTranscr
			// 
			this.gbTranscr.Controls.Add(this.lblKeyBoard);
			this.gbTranscr.Controls.Add(this.pnlTrToolbar);
			this.gbTranscr.Controls.Add(this.txtTranscr);
			this.gbTranscr.Controls.Add(this.lblTranscr);
			this.gbTranscr.Location = new System.Drawing.Point(8, 32);
			this.gbTranscr.Name = "gbTranscr";
			this.gbTranscr.Size = new System.Drawing.Size(400, 96);
			this.gbTranscr.TabIndex = 2;
			this.gbTranscr.TabStop = false;
			this.gbTranscr.Text = "Transcription";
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
			this.tbrTr.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tbrTr.DropDownArrows = true;
			this.tbrTr.Font = new System.Drawing.Font("PhoneticTM", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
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
            this.lblTranscr.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.lblTranscr.Location = new System.Drawing.Point(8, 64);
			this.lblTranscr.Name = "lblTranscr";
			this.lblTranscr.Size = new System.Drawing.Size(112, 20);
			this.lblTranscr.TabIndex = 2;
			this.lblTranscr.Text = "Transcription:";
			this.lblTranscr.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// imgListSml
			// 
			this.imgListSml.ImageSize = new System.Drawing.Size(16, 16);
			this.imgListSml.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgListSml.ImageStream")));
			this.imgListSml.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// txtWord
			// 
			this.txtWord.Location = new System.Drawing.Point(129, 8);
			this.txtWord.Name = "txtWord";
			this.txtWord.Size = new System.Drawing.Size(271, 20);
			this.txtWord.TabIndex = 1;
			this.txtWord.Text = "";
			this.txtWord.Leave += new System.EventHandler(this.txtWord_Leave);
			this.txtWord.Enter += new System.EventHandler(this.txtWord_Enter);
			// 
			// lblWord
			// 
			this.lblWord.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.lblWord.Location = new System.Drawing.Point(8, 8);
			this.lblWord.Name = "lblWord";
			this.lblWord.Size = new System.Drawing.Size(112, 20);
			this.lblWord.TabIndex = 0;
			this.lblWord.Text = "Word:";
			this.lblWord.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// gbTranses
			// 
			this.gbTranses.Controls.Add(this.rbWordforms);
			this.gbTranses.Controls.Add(this.rtxtPhrases);
			this.gbTranses.Controls.Add(this.lsvTranses);
			this.gbTranses.Controls.Add(this.pnlTranses);
			this.gbTranses.Controls.Add(this.rbPhrases);
			this.gbTranses.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gbTranses.Location = new System.Drawing.Point(8, 160);
			this.gbTranses.Name = "gbTranses";
			this.gbTranses.Size = new System.Drawing.Size(400, 272);
			this.gbTranses.TabIndex = 5;
			this.gbTranses.TabStop = false;
			// 
			// rbWordforms
			// 
			this.rbWordforms.Location = new System.Drawing.Point(144, 168);
			this.rbWordforms.Name = "rbWordforms";
			this.rbWordforms.Size = new System.Drawing.Size(136, 24);
			this.rbWordforms.TabIndex = 3;
			this.rbWordforms.Text = "Show Wordforms";
			this.rbWordforms.CheckedChanged += new System.EventHandler(this.rb_CheckedChanged);
			// 
			// rtxtPhrases
			// 
			this.rtxtPhrases.AutoWordSelection = true;
			this.rtxtPhrases.BackColor = System.Drawing.SystemColors.Control;
			this.rtxtPhrases.Location = new System.Drawing.Point(8, 192);
			this.rtxtPhrases.Name = "rtxtPhrases";
			this.rtxtPhrases.ReadOnly = true;
			this.rtxtPhrases.ShowSelectionMargin = true;
			this.rtxtPhrases.Size = new System.Drawing.Size(384, 70);
			this.rtxtPhrases.TabIndex = 4;
			this.rtxtPhrases.TabStop = false;
			this.rtxtPhrases.Text = "";
			// 
			// lsvTranses
			// 
			this.lsvTranses.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader4,
            this.columnHeader5,
            this.columnHeader6,
            this.columnHeader1});
			this.lsvTranses.FullRowSelect = true;
			this.lsvTranses.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.lsvTranses.HideSelection = false;
			this.lsvTranses.Location = new System.Drawing.Point(8, 42);
			this.lsvTranses.MultiSelect = false;
			this.lsvTranses.Name = "lsvTranses";
			this.lsvTranses.Size = new System.Drawing.Size(384, 126);
			this.lsvTranses.TabIndex = 1;
			this.lsvTranses.View = System.Windows.Forms.View.Details;
			this.lsvTranses.DoubleClick += new System.EventHandler(this.btnEdit_Click);
			this.lsvTranses.SelectedIndexChanged += new System.EventHandler(this.lsvTranses_SelectedIndexChanged);
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "";
			this.columnHeader4.Width = 19;
			// 
			// columnHeader5
			// 
			this.columnHeader5.Text = "Translation";
			this.columnHeader5.Width = 190;
            // 
            // columnHeader6
            // 
            this.columnHeader6.Text = "Article";
			this.columnHeader6.Width = 79;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Grammar";
			this.columnHeader1.Width = 75;
			// 
			// pnlTranses
			// 
			this.pnlTranses.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pnlTranses.Controls.Add(this.lblTranses);
			this.pnlTranses.Location = new System.Drawing.Point(8, 16);
			this.pnlTranses.Name = "pnlTranses";
			this.pnlTranses.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.pnlTranses.Size = new System.Drawing.Size(384, 26);
			this.pnlTranses.TabIndex = 0;
			// 
			// lblTranses
			// 
			this.lblTranses.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblTranses.Location = new System.Drawing.Point(0, 0);
			this.lblTranses.Name = "lblTranses";
			this.lblTranses.Size = new System.Drawing.Size(380, 22);
			this.lblTranses.TabIndex = 0;
			this.lblTranses.Text = "Available translations";
			this.lblTranses.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// rbPhrases
			// 
			this.rbPhrases.Checked = true;
			this.rbPhrases.Location = new System.Drawing.Point(8, 168);
			this.rbPhrases.Name = "rbPhrases";
			this.rbPhrases.Size = new System.Drawing.Size(136, 24);
			this.rbPhrases.TabIndex = 2;
			this.rbPhrases.TabStop = true;
			this.rbPhrases.Text = "Show Phrases";
			this.rbPhrases.CheckedChanged += new System.EventHandler(this.rb_CheckedChanged);
            // 
            // pnlTrToolbar
            // 
            this.pnlTrToolbar.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pnlTrToolbar.Controls.Add(this.tbrTr);
			this.pnlTrToolbar.Location = new System.Drawing.Point(120, 16);
			this.pnlTrToolbar.Name = "pnlTrToolbar";
			this.pnlTrToolbar.Size = new System.Drawing.Size(272, 48);
			this.pnlTrToolbar.TabIndex = 1;
            // 
            // lblKeyBoard
            // 
            this.lblKeyBoard.Location = new System.Drawing.Point(8, 16);
			this.lblKeyBoard.Name = "lblKeyBoard";
			this.lblKeyBoard.Size = new System.Drawing.Size(112, 48);
			this.lblKeyBoard.TabIndex = 0;
			this.lblKeyBoard.Text = "Keyboard layout:";
			this.lblKeyBoard.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// txtEquivalent
			// 
			this.txtEquivalent.Location = new System.Drawing.Point(128, 136);
			this.txtEquivalent.Name = "txtEquivalent";
			this.txtEquivalent.Size = new System.Drawing.Size(272, 20);
			this.txtEquivalent.TabIndex = 4;
			this.txtEquivalent.Text = "";
			this.txtEquivalent.Leave += new System.EventHandler(this.txtWord_Leave);
			this.txtEquivalent.Enter += new System.EventHandler(this.txtWord_Enter);
			// 
			// lblEquivalent
			// 
			this.lblEquivalent.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.lblEquivalent.Location = new System.Drawing.Point(13, 136);
			this.lblEquivalent.Name = "lblEquivalent";
			this.lblEquivalent.Size = new System.Drawing.Size(112, 20);
			this.lblEquivalent.TabIndex = 3;
			this.lblEquivalent.Text = "Equivalent:";
			this.lblEquivalent.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// frmCard
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(418, 472);
			this.Controls.Add(this.txtEquivalent);
			this.Controls.Add(this.lblEquivalent);
			this.Controls.Add(this.gbTranses);
			this.Controls.Add(this.txtWord);
			this.Controls.Add(this.lblWord);
			this.Controls.Add(this.gbTranscr);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.DockPadding.All = 8;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmCard";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Card";
			this.gbTranscr.ResumeLayout(false);
			this.gbTranses.ResumeLayout(false);
			this.pnlTranses.ResumeLayout(false);
			this.pnlTrToolbar.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Commandbar Handling
		/// <summary>
		/// The new Translation starts empty and is filled by frmTranslation. If that dialog is
		/// cancelled, the object is discarded and neither the card nor the list changes.
		/// </summary>
		private void btnAdd_Click(object sender, EventArgs e)
		{
			Translation transl = new Translation();

			// The card's direction is passed on, so the sub-dialog knows whether this is a direct
			// or reverse card.
			Form frmtransl = new frmTranslation(transl, m_Card.IsDirect);
			frmtransl.Text = "Add new Translation";

			if (frmtransl.ShowDialog() == DialogResult.OK)
			{
				// List rows and m_Card.Translations must stay index-aligned. Every handler here
				// maps a row index straight to a translation.
				int n = m_Card.Translations.Add(transl);

				// The first column holds the 1-based position.
				ListViewItem lvi = new ListViewItem(Convert.ToString(n + 1));
				// Without this, every cell would use the item's font and the per-cell fonts set
				// below would be ignored.
				lvi.UseItemStyleForSubItems = false;
				lvi.SubItems[0].Font = lsvFont;

				// The subitem order must match the columns: number, [transcription,] text,
				// article, grammar. btnEdit_Click writes by these positions.
				if (!m_Card.IsDirect)
				{
					lvi.SubItems.Add(transl.Transcription).Font = trFont;
				}

				// Translation text is in the language opposite the card word: native font on
				// direct cards, card font on reverse ones.
				if (m_Card.IsDirect)
				{
					lvi.SubItems.Add(transl.Text).Font = tFont;
				}
				else
				{
					lvi.SubItems.Add(transl.Text).Font = cFont;
				}

				// A missing article still adds an empty cell, so the grammar cell stays at the
				// position btnEdit_Click writes to.
				if (transl.Article != null)
				{
					lvi.SubItems.Add(transl.Article.Name).Font = lsvFont;
				}
				else
				{
					lvi.SubItems.Add(string.Empty).Font = lsvFont;
				}
            
				if (transl.GrammaticalTerm != null)
				{
					lvi.SubItems.Add(transl.GrammaticalTerm.Name).Font = lsvFont;
				}
				else
				{
					lvi.SubItems.Add(string.Empty).Font = lsvFont;
				}

				// Leaves the new row as the only focused and selected one.
				for (int i = 0; i < lsvTranses.SelectedItems.Count; i++)
				{
					lsvTranses.SelectedItems[i].Focused = false;
					lsvTranses.SelectedItems[i].Selected = false;
				}

				// Because rows and translations are aligned, n from Translations.Add is also this
				// row's index. For example, a card with 2 translations gets n = 2 and the label
				// "3".
				lsvTranses.Items.Add(lvi);
				lsvTranses.Items[n].Focused = true;
				lsvTranses.Items[n].Selected = true;
				lsvTranses.Items[n].EnsureVisible();

				if (m_Card.Translations.Count > 0)
				{
					btnEdit.Enabled = true;
					btnDelete.Enabled = true;
					// The context menu keeps its own item for each button, so both must be
					// enabled.
					cMenu.DependentMenuBarItem(btnEdit).Enabled = true;
					cMenu.DependentMenuBarItem(btnDelete).Enabled = true;
				}
			}
			// A form shown with ShowDialog is not disposed when it closes, so it is disposed here
			// whichever button ended it.
			frmtransl.Dispose();
		}

		/// <summary>
		/// Also runs on a double-click in the list. The list is single-select, so the focused row
		/// identifies the translation.
		/// </summary>
		private void btnEdit_Click(object sender, EventArgs e)
		{
			if (lsvTranses.FocusedItem != null)
			{
				int curr = lsvTranses.FocusedItem.Index;

				// Edits a copy so that Cancel leaves the card untouched. Synchronize copies the
				// changes back only on OK.
				Translation transl = (Translation) m_Card.Translations[curr].Clone();

				Form frmtransl = new frmTranslation(transl, m_Card.IsDirect);
				frmtransl.Text = "Edit existing Translation";
			
				if (frmtransl.ShowDialog() == DialogResult.OK)
				{
					// The row cells are refreshed from the edited copy, which now matches the
					// card's translation.
					m_Card.Translations[curr].Synchronize(transl);

					// Index of the text subitem: 1 for direct cards, 2 for reverse cards, where
					// the transcription occupies 1.
					int shift = 1;
					if (!m_Card.IsDirect)
					{
						lsvTranses.Items[curr].SubItems[1].Text = transl.Transcription;
						shift = 2;
					}

					lsvTranses.Items[curr].SubItems[shift].Text = transl.Text;
                    
					if (transl.Article != null)
					{
						lsvTranses.Items[curr].SubItems[shift + 1].Text = transl.Article.Name;
					}
					else
					{
						lsvTranses.Items[curr].SubItems[shift + 1].Text = string.Empty;
					}

					if (transl.GrammaticalTerm != null)
					{
						lsvTranses.Items[curr].SubItems[shift + 2].Text = transl.GrammaticalTerm.Name;
					}
					else
					{
						lsvTranses.Items[curr].SubItems[shift + 2].Text = string.Empty;
					}

					// The selection has not changed, so the phrases pane would not repaint by
					// itself.
					lsvTranses_SelectedIndexChanged(null, null);
				}
				frmtransl.Dispose();
			}
		}

		/// <summary>
		/// Only the focused row can be deleted, and only after the user answers Yes.
		/// </summary>
		private void btnDelete_Click(object sender, EventArgs e)
		{
			if (lsvTranses.FocusedItem != null)
			{
				// Button2 makes No the default, so pressing Enter does not delete.
				DialogResult dr = MessageBox.Show("Are you sure you want to delete Translation?", "Confirm Action", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);

				if (dr == DialogResult.Yes)
				{
					int curr = lsvTranses.FocusedItem.Index;
                
					// Both removals use the same index, keeping list rows and translations
					// aligned.
					m_Card.Translations.RemoveAt(curr);
					lsvTranses.Items.RemoveAt(curr);

					// The row that slid into the deleted index is selected. If the last row was
					// removed, the new last row is selected. With no rows left, nothing triggers a
					// repaint, so the pane is cleared here.
					if (curr < lsvTranses.Items.Count)
					{
						// Selecting the row raises SelectedIndexChanged, which repaints the
						// phrases pane for it.
						lsvTranses.Items[curr].Selected = true;
						lsvTranses.Items[curr].Focused = true;
					}
					else if (lsvTranses.Items.Count > 0)
					{
						lsvTranses.Items[lsvTranses.Items.Count - 1].Focused = true;
						lsvTranses.Items[lsvTranses.Items.Count - 1].Selected = true;
					}
					else
					{
						rtxtPhrases.Clear();
					}

					if (lsvTranses.Items.Count == 0)
					{
						btnEdit.Enabled = false;
						btnDelete.Enabled = false;
						cMenu.DependentMenuBarItem(btnEdit).Enabled = false;
						cMenu.DependentMenuBarItem(btnDelete).Enabled = false;
					}
					else
					{
						// Renumbers the position column after rows shift up.
						foreach(ListViewItem lvi in lsvTranses.Items)
						{
							// With rows labelled 1, 2 and 3, deleting the second leaves two rows
							// relabelled 1 and 2.
							lvi.SubItems[0].Text = Convert.ToString(lvi.Index + 1);
						}
					}				
				}
			}
		}
		#endregion

		#region Card saving and loading
		/// <summary>
		/// Closing with OK is cancelled when SaveCard rejects the data, so the dialog stays open
		/// for correction.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			// The base handler runs first. Its listeners see the close before the card is saved.
			base.OnClosing (e);

			// Cancel or the window's close box skips saving entirely.
			if (DialogResult == DialogResult.OK)
			{
				if (!SaveCard())
				{
					// Keeping the form open leaves the entered text in place so the user can fill
					// in Word.
					e.Cancel = true;
				}
			}
		}

		/// <summary>
		/// Returns false only when Word is empty. Otherwise it writes all three boxes into the card
		/// and returns true.
		/// </summary>
		private bool SaveCard()
		{
			// Only Word is required. Transcription and equivalent may be empty.
			if (txtWord.Text.Length == 0)
			{
				MessageBox.Show("Please, enter Word for card!", "Incorrect Data", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}

			m_Card.Word = txtWord.Text;
			// On a reverse card the hidden transcription box is never filled, so this writes its
			// empty text.
			m_Card.Transcription = txtTranscr.Text;
			m_Card.Equivalent = txtEquivalent.Text;
			
			return true;
		}

		protected override void OnLoad(EventArgs e)
		{
			// The base handler raises Load before the card's data is shown.
			base.OnLoad(e);

			// Runs after the constructor has chosen the fonts and inserted the transcription
			// column, which the rows built here depend on.
			LoadCard();
		}

		/// <summary>
		/// Fills the controls from m_Card and builds the list rows in card order.
		/// </summary>
		private void LoadCard()
		{
			txtWord.Text = m_Card.Word;

			if (m_Card.IsDirect)
			{
				// Adds the language to the title, as "Card - " plus the name, only when the name
				// is non-empty.
				if (m_Inst.ActiveLanguage.Name.Length > 0)
				{
					Text += " - " + m_Inst.ActiveLanguage.Name;
				}

				// Only direct cards show a transcription. On reverse cards the box stays hidden
				// and empty.
				txtTranscr.Text = m_Card.Transcription;
			}
			else
			{
				if (m_Inst.ActiveVocabulary.NativeLanguage.Name.Length > 0)
				{
					Text += " - " + m_Inst.ActiveVocabulary.NativeLanguage.Name;
				}
			}

			txtEquivalent.Text = m_Card.Equivalent;

			// Builds each row exactly as btnAdd_Click does. A change to the column order must be
			// made in both places and in btnEdit_Click.
			for (int i = 0; i < m_Card.Translations.Count; i++)
			{
				Translation transl = m_Card.Translations[i];
				ListViewItem lvi = new ListViewItem(Convert.ToString(i + 1));
				lvi.UseItemStyleForSubItems = false;
				lvi.SubItems[0].Font = lsvFont;

				if (!m_Card.IsDirect)
				{
					lvi.SubItems.Add(transl.Transcription).Font = trFont;
				}

				if (m_Card.IsDirect)
				{
					lvi.SubItems.Add(transl.Text).Font = tFont;
				}
				else
				{
					lvi.SubItems.Add(transl.Text).Font = cFont;
				}

				if (transl.Article != null)
				{
					lvi.SubItems.Add(transl.Article.Name).Font = lsvFont;
				}
				else
				{
					lvi.SubItems.Add(string.Empty).Font = lsvFont;
				}
            
				if (transl.GrammaticalTerm != null)
				{
					lvi.SubItems.Add(transl.GrammaticalTerm.Name).Font = lsvFont;
				}
				else
				{
					lvi.SubItems.Add(string.Empty).Font = lsvFont;
				}

				lsvTranses.Items.Add(lvi);
			}

			if (m_Card.Translations.Count > 0)
			{
				btnEdit.Enabled = true;
				btnDelete.Enabled = true;
				cMenu.DependentMenuBarItem(btnEdit).Enabled = true;
				cMenu.DependentMenuBarItem(btnDelete).Enabled = true;
				// Selecting the first row fills the phrases pane on open.
				lsvTranses.Items[0].Selected = true;
				lsvTranses.Items[0].Focused = true;
			}
			else
			{
				// With no translations there is nothing to edit or delete, so both the toolbar and
				// the menu copies stay disabled.
				btnEdit.Enabled = false;
				btnDelete.Enabled = false;
				cMenu.DependentMenuBarItem(btnEdit).Enabled = false;
				cMenu.DependentMenuBarItem(btnDelete).Enabled = false;
			}
		}
		#endregion

		/// <summary>
		/// If a click clears the selection, the focused row is reselected so a translation always
		/// stays shown.
		/// </summary>
		private void lsvTranses_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (lsvTranses.SelectedItems.Count > 0)
			{
				// Row index doubles as the index into m_Card.Translations. btnEdit_Click calls
				// this with null arguments just to repaint.
				PrintTranslationInfo(m_Card.Translations[lsvTranses.SelectedItems[0].Index]);
			}
			else if (lsvTranses.FocusedItem != null)
			{
				// Reselecting raises this event again, and the first branch then paints the pane.
				lsvTranses.FocusedItem.Selected = true;
			}
		}

		/// <summary>
		/// Setting SelectionFont or SelectionColor before assigning SelectedText styles the text
		/// being appended. Each phrase prints as "1) phrase - translation", with the phrase in the
		/// card font and the translation in the native font.
		/// </summary>
		private void PrintTranslationInfo(Translation transl)
		{
			// Each call replaces the pane's content rather than appending to it.
			rtxtPhrases.Clear();
            
			if (rbPhrases.Checked)
			{
				// A translation with no phrase list leaves the pane empty.
				if (transl.Phrases == null) return;
            
				for (int j = 0; j < transl.Phrases.Count; j++)
				{
					Phrase phr = transl.Phrases[j];
                
					rtxtPhrases.SelectedText = Convert.ToString(j + 1) + ") ";
					rtxtPhrases.SelectionFont = cFont;
					rtxtPhrases.SelectedText = phr.Text;
					// The " - " separator uses the box's own font.
					rtxtPhrases.SelectionFont = rtxtPhrases.Font;
					rtxtPhrases.SelectedText = " - ";
					rtxtPhrases.SelectionFont = tFont;
					rtxtPhrases.SelectedText = phr.Translation + "\n";
				}
			}
			else if (rbWordforms.Checked)
			{
				// A translation with no word-form list leaves the pane empty.
				if (transl.Wordforms == null) return;

				string wfs = string.Empty;
            
				// Word forms are grouped by grammatical form. Two "Plural" forms a and b print as
				// "Plural: a; b". Forms with no grammatical form are joined on the first line.
				// Hashtable enumeration order is unspecified.
				Hashtable ht = new Hashtable();
				foreach (Wordform wf in transl.Wordforms)
				{
					if (wf.GrammaticalForm != null)
					{
						// Forms share a line only when their GrammaticalForm keys are equal as
						// Hashtable keys.
						if (!ht.ContainsKey(wf.GrammaticalForm))
						{
							ht.Add(wf.GrammaticalForm, wf.Text);
						}
						else
						{
							// The stored value is an object, so the concatenation yields a string.
							// Each further form appends "; " plus its text.
							ht[wf.GrammaticalForm] = ht[wf.GrammaticalForm] + "; " + wf.Text; 
						}
					}
					else
					{
						if (wfs.Length > 0)
						{
							wfs += "; ";
						}
						wfs += wf.Text;
					}
				}
            
				// Word forms belong to the card word's language: card font on direct cards, native
				// font on reverse ones.
				Font font = cFont;
				if (!m_Card.IsDirect) 
				{
					font = tFont;
				}

				// Ungrouped forms print first, on one line, and only when at least one exists.
				if (wfs.Length > 0)
				{
					rtxtPhrases.SelectionFont = font;
					rtxtPhrases.SelectedText = wfs + "\n";
				}

				foreach (DictionaryEntry entry in ht)
				{
					rtxtPhrases.SelectionFont = rtxtPhrases.Font;
					// Group names print in navy in the box font. The color is reset before the
					// forms so that they print in the normal text color.
					rtxtPhrases.SelectionColor = Color.Navy;
					rtxtPhrases.SelectedText = ((GrammaticalForm)entry.Key).Name + ": ";
					rtxtPhrases.SelectionFont = font;
					rtxtPhrases.SelectionColor = rtxtPhrases.ForeColor;
					rtxtPhrases.SelectedText = entry.Value.ToString() + "\n";
				}
			}
		}

		#region Keyboard handling
		/// <summary>
		/// Shared by the word and equivalent boxes. The current layout is saved so Leave can
		/// restore it. The switch happens only when an installed layout's culture English name
		/// equals the language's Keyboard value. With no match, the layout is unchanged.
		/// </summary>
		private void txtWord_Enter(object sender, EventArgs e)
		{
			// Saved even when auto-switching is off, so Leave always restores a layout captured at
			// the latest Enter.
			m_DefLang = InputLanguage.CurrentInputLanguage;

			// A missing setting counts as "Yes".
			if (m_Config.GetSettingValue(m_Addin, "AutoSwitchKeyboard", "Yes") == "Yes")
			{
				Language l = null;
				if (m_Card.IsDirect)
				{
					// The word boxes hold the active language on direct cards and the native
					// language on reverse ones.
					l = m_Inst.ActiveLanguage;
				}
				else
				{
					l = m_Inst.ActiveVocabulary.NativeLanguage;
				}

				if (l != null)
				{
					InputLanguage curr = null;
					foreach (InputLanguage lang in InputLanguage.InstalledInputLanguages)
					{
						// Requires an exact match with CultureInfo.EnglishName, such as "French
						// (France)". The first installed layout that matches is used.
						if (lang.Culture.EnglishName == l.Keyboard)
						{
							curr = lang;
							break;
						}
					}
               
					if (curr != null)
					{
						InputLanguage.CurrentInputLanguage = curr;
					}
				}
			}
		}

		private void txtWord_Leave(object sender, EventArgs e)
		{
			// Restores the layout saved by the matching Enter, whether or not a switch happened.
			InputLanguage.CurrentInputLanguage = m_DefLang;
		}
		#endregion

		private void tbrTr_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
		{
			// Assigning Text moves the caret, so the position is read first. Each button inserts
			// one character, so the caret goes one past it.
			int posit = txtTranscr.SelectionStart;
			// Inserts at the caret without replacing any selected text. For example, "abc" with
			// the caret at 1 and button "A" becomes "aAbc" with the caret at 2.
			txtTranscr.Text = txtTranscr.Text.Insert(txtTranscr.SelectionStart, e.Button.Text);
			txtTranscr.SelectionStart = posit + 1;
		}

		/// <summary>
		/// Both radio buttons share this handler and repaint the pane for the current row.
		/// </summary>
		private void rb_CheckedChanged(object sender, EventArgs e)
		{
			// Toggling raises CheckedChanged on both buttons, so the pane is rebuilt twice. Each
			// rebuild clears it first, so the result is the same. Nothing is drawn when no row is
			// selected.
			if (lsvTranses.SelectedItems.Count > 0)
			{
				PrintTranslationInfo(m_Card.Translations[lsvTranses.SelectedItems[0].Index]);
			}
		}
	}
}
