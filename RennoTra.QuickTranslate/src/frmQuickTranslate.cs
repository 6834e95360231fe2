using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Resources;

namespace RennoTra.QuickTranslate
{
	public class frmQuickTranslate : Controls.FormBase, IBackManClient
	{
		/// <summary>
		/// Settings are read with GetSettingValue, passing the add-in (or nothing, for global
		/// keys), the key and a default string.
		/// </summary>
		private RennoTra.AddinInterface.Configuration m_Config;
		private RennoTra.VocabularyData.Statistics m_Stat;
		private RennoTra.AddinInterface.IAddin m_Addin;
		private RennoTra.AddinInterface.IAddinCommunicate m_Inst;
		/// <summary>
		/// cFont styles the "direct" CSS class, tFont the "inverse" class and trFont the
		/// "transcription" class in HTMLText.
		/// </summary>
		private Font cFont;
		private Font tFont;
		private Font trFont;
		/// <summary>
		/// Loaded from the "AutoCompletion" setting; only the exact value "No" turns it off.
		/// </summary>
		private bool m_AutoComplete;
		/// <summary>
		/// Text length seen at the previous key-up, so cmbSearch_KeyUp completes only when the text
		/// has grown since then.
		/// </summary>
		private int m_TxtLen; 

		/// <summary>
		/// Either a Card for an exact hit or the search string when only approximate matches exist;
		/// other values are stored as given.
		/// </summary>
		private object m_State;
		private BackMan backman;
		/// <summary>
		/// Countdown for the registration notice in btnGo_Click: the notice appears with chance 1
		/// in this value, and at zero it appears on every search.
		/// </summary>
		private int m_RegMessCount;

		private RennoTra.Controls.CommandBar tbrNav;
		private RennoTra.Controls.CommandBar tbrAct;
		private RennoTra.Controls.CommandBarItem btnBack;
		private RennoTra.Controls.CommandBarItem btnForward;
		private RennoTra.Controls.CommandBarItem btnGo;
		private System.Windows.Forms.ImageList imgListSmall;
		private System.Windows.Forms.ImageList imgListMidl;
		private System.Windows.Forms.Panel pnlToolbar;
		private System.Windows.Forms.ComboBox cmbSearch;
		private AxSHDocVw.AxWebBrowser axWB;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		public frmQuickTranslate()
		{
            // Set before anything else because btnGo_Click and PrintRegistrationMessage read it.
            m_RegMessCount = 10;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            // Must follow InitializeComponent, because it uses imgListMidl, pnlToolbar and
            // cmbSearch created there.
            InitializeCommandbar();

			// Navigate the browser control to the start page.
			axWB.Navigate("about:<html><body oncontextmenu=\"return false;\"><h4>Please, enter word at the top, to start your search.</h4></body></html>");

			// m_Config and m_Stat come from the main instance, so these two assignments must come
			// first.
			m_Addin = RennoTra.AddinInterface.AddinManager.AddinInstance;
			m_Inst = RennoTra.AddinInterface.AddinManager.MainInstance;
			m_Config = m_Inst.Config;
			m_Stat = m_Inst.LogStatistics;
			m_Inst.LoadControlState(m_Addin, this);
			// HistoryLength must hold an integer string; int.Parse throws otherwise, failing the
			// constructor.
			backman = new BackMan(this, int.Parse(m_Config.GetSettingValue(m_Addin, "HistoryLength", "20")));	 
            // Case-sensitive: a value such as "no" keeps completion enabled.
            if(m_Config.GetSettingValue(m_Addin, "AutoCompletion", "Yes")=="No"){
				m_AutoComplete = false;
			}else{
                m_AutoComplete = true;
			}
		}
		/// <summary>
		/// Re-reads the completion flag too, so the setting takes effect on the next language
		/// change or page render.
		/// </summary>
		private void SetFonts(){
            if(m_Config.GetSettingValue(m_Addin, "AutoCompletion", "Yes")=="No"){
				m_AutoComplete = false;
			}else{
                m_AutoComplete = true;
			}
			// With no active language, all three page fonts fall back to the form font.
			if(m_Inst.ActiveLanguage==null){
                cFont = this.Font;
				tFont = this.Font;
				trFont = this.Font;
				return;
			}
			cFont = m_Inst.ActiveLanguage.Font;
			tFont = m_Inst.ActiveVocabulary.NativeLanguage.Font;
			trFont = m_Inst.ActiveVocabulary.FontTranscription;
			// When vocabulary fonts are turned off, each font is rebuilt from its family, size and
			// style settings, with the current font's values as defaults.
			if(m_Config.GetSettingValue(m_Addin, "UseVocabularyFonts", "Yes")=="No"){
				// The size is written and parsed with en-US rules after commas become dots, so
				// "10,5" and "10.5" both give 10.5. The style is an integer cast to FontStyle,
				// e.g. 3 gives Bold|Italic. The empty catch keeps the vocabulary font when parsing
				// or construction fails.
				try{
					cFont = new Font(m_Config.GetSettingValue(m_Addin, "CardsFontFamily", cFont.Name), 
						float.Parse(m_Config.GetSettingValue(m_Addin, "CardsFontSize", cFont.Size.ToString(new System.Globalization.CultureInfo("en-US"))).Replace(',','.'), new System.Globalization.CultureInfo("en-US")), 
						(FontStyle)Convert.ToInt32(m_Config.GetSettingValue(m_Addin, "CardsFontStyle", ((int)cFont.Style).ToString())));
				}catch{}
				try{
					tFont = new Font(m_Config.GetSettingValue(m_Addin, "TranslationsFontFamily", tFont.Name), 
                       float.Parse(m_Config.GetSettingValue(m_Addin, "TranslationsFontSize", tFont.Size.ToString(new System.Globalization.CultureInfo("en-US"))).Replace(',','.'), new System.Globalization.CultureInfo("en-US")), 
					   (FontStyle)Convert.ToInt32(m_Config.GetSettingValue(m_Addin, "TranslationsFontStyle", ((int)tFont.Style).ToString())));
				}catch{}
				try{
					trFont = new Font(m_Config.GetSettingValue(m_Addin, "TranscriptionsFontFamily", trFont.Name), 
						float.Parse(m_Config.GetSettingValue(m_Addin, "TranscriptionsFontSize", trFont.Size.ToString(new System.Globalization.CultureInfo("en-US"))).Replace(',','.'), new System.Globalization.CultureInfo("en-US")), 
						(FontStyle)Convert.ToInt32(m_Config.GetSettingValue(m_Addin, "TranscriptionsFontStyle", ((int)trFont.Style).ToString())));
				}catch{}
			}
		}
		/// <summary>
		/// Fills ObjectRef or acts on the form according to the message ID, then returns the same
		/// message; unknown IDs pass through untouched.
		/// </summary>
		public RennoTra.AddinInterface.AddinMessage PreProcessMessage(RennoTra.AddinInterface.AddinMessage aMessage)
		{
            switch(aMessage.ID)
            {
				case "GET_ICON":
					aMessage.ObjectRef = this.Icon;
					break;
				case "GET_SMALL_ICON":
					// Index 0 of each image list is the add-in's icon; imgListMidl indices 1 to 3
					// feed the command bar buttons.
					aMessage.ObjectRef = this.imgListSmall.Images[0];
					break;
				case "GET_MIDL_ICON":
					aMessage.ObjectRef = this.imgListMidl.Images[0];
					break;
				// Fonts are reloaded because they depend on the active language.
				case "LANGUAGE_CHANGED":
					if(m_Inst.ActiveLanguage != null){ 
						this.Text = "DorreMex - QuickTranslate [" + m_Inst.ActiveLanguage.Name + "]"; 
					} else { 
						this.Text = "DorreMex - QuickTranslate"; 
					}
					SetFonts();
					break;
				case "TRANSLATE_WORD":
		            // The word is trimmed and lower-cased, then takes the same path as the Go
		            // button, including the registration check.
		            this.cmbSearch.Text = aMessage.Body.Trim().ToLower();
                    this.btnGo_Click(null, null);
				    // When "AutoSelection" is "Yes", the search text is selected, so the next
				    // typing replaces it.
				    if(m_Config.GetSettingValue(m_Addin, "AutoSelection", "Yes") == "Yes")
                      this.cmbSearch.SelectAll();
                    break;
			}
			return aMessage;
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
        /// Lays out the toolbar panel by hand: the navigation bar at the left, the action bar
        /// anchored right, and the combo box stretched between them.
        /// </summary>
        private void InitializeCommandbar()
		{
			//Create Command Bar & Buttons
			this.tbrNav = new RennoTra.Controls.CommandBar(RennoTra.Controls.CommandBarStyle.Flat);
		    // Alt+Left and Alt+Right act as back and forward; both start disabled until the State
		    // setter asks BackMan.
		    this.btnBack = new RennoTra.Controls.CommandBarItem(this.imgListMidl.Images[1], "Back", new EventHandler(this.btnBack_Click), Keys.Left | Keys.Alt);
		    this.btnForward = new RennoTra.Controls.CommandBarItem(this.imgListMidl.Images[2], "Forward", new EventHandler(this.btnForward_Click), Keys.Right | Keys.Alt);
			
			//Add Events & Properties to Command Buttons
			this.btnBack.Style = RennoTra.Controls.CommandBarItemStyle.Toggle;
			this.btnBack.Enabled = false;
			this.btnForward.Style = RennoTra.Controls.CommandBarItemStyle.Toggle;
			this.btnForward.Enabled = false;
			
			//Add the Buttons to the CommandBar
			this.tbrNav.Items.Add(this.btnBack);
			this.tbrNav.Items.Add(this.btnForward);
			this.tbrNav.Items.Add(new RennoTra.Controls.CommandBarItem(RennoTra.Controls.CommandBarItemStyle.Separator));

			// With docking off, positions are computed here; the panel grows to the navigation
			// bar's height plus its bottom padding.
			this.tbrNav.Dock = DockStyle.None;

			this.tbrNav.Left = this.pnlToolbar.DockPadding.Left;
			this.pnlToolbar.Controls.Add(this.tbrNav);
			this.pnlToolbar.Height = this.tbrNav.Height + this.pnlToolbar.DockPadding.Bottom;

			this.cmbSearch.Location = new Point(this.tbrNav.Width + this.pnlToolbar.DockPadding.Left, this.cmbSearch.Top);
		
			//Create Command Bar & Buttons
			this.tbrAct = new RennoTra.Controls.CommandBar(RennoTra.Controls.CommandBarStyle.Flat);
			this.tbrAct.Dock = DockStyle.None;
			this.tbrAct.Anchor = AnchorStyles.Right | AnchorStyles.Top;

			// Enter is bound to Go here, and cmbSearch_KeyPress also handles carriage return.
			this.btnGo = new RennoTra.Controls.CommandBarItem(this.imgListMidl.Images[3], "Find Item", new EventHandler(this.btnGo_Click), Keys.Enter);
			
			//Add the Buttons to the CommandBar
			this.tbrAct.Items.Add(new RennoTra.Controls.CommandBarItem(RennoTra.Controls.CommandBarItemStyle.Separator));		
		    this.tbrAct.Items.Add(btnGo);
			this.pnlToolbar.Controls.Add(this.tbrAct);

			//Recalculate "cmbSearch" width and "tbrAct" left position
			this.cmbSearch.Width = this.pnlToolbar.Width - this.tbrNav.Width - this.tbrAct.Width - this.pnlToolbar.DockPadding.Left - this.pnlToolbar.DockPadding.Right;
			this.tbrAct.Left = this.tbrNav.Width + this.cmbSearch.Width + this.pnlToolbar.DockPadding.Left ;
	    }

		/// <summary>
		/// BackMan restores the earlier state, presumably through State.
		/// </summary>
		private void btnBack_Click(object sender, System.EventArgs e)
		{
			backman.Backward();
		}
		
		private void btnForward_Click(object sender, System.EventArgs e)
		{
			backman.Forward();
		}

		/// <summary>
		/// The check counts as passed only when the Code and SerialNo settings are both non-empty
		/// and IsRegistered returns a non-empty string. Otherwise the notice replaces the search,
		/// either always once the countdown is exhausted, or by chance. The first search (State
		/// null) and a repeat of the current text never draw the notice.
		/// </summary>
		private void btnGo_Click(object sender, System.EventArgs e)
		{
		    if(m_Inst.Config.GetSettingValue("Code", string.Empty).Length == 0 || m_Inst.Config.GetSettingValue("SerialNo", string.Empty).Length == 0 || 
				RennoTra.AddinInterface.AddinManager.IsRegistered(m_Inst.Config.GetSettingValue("SerialNo", string.Empty), m_Inst.Config.GetSettingValue("Code", string.Empty)).Length == 0){
                if(m_RegMessCount <= 0){
				   ((mshtml.IHTMLDocument2)axWB.Document).write(PrintRegistrationMessage());
				   ((mshtml.IHTMLDocument2)axWB.Document).close();
				   return;
			    }
				if(State != null){
					if((State is RennoTra.VocabularyData.Card && ((RennoTra.VocabularyData.Card)State).Word != cmbSearch.Text)
					 ||(State is string && ((string)State) != cmbSearch.Text)){
                      // Example: with the count at 10, Next(0, 10) returns 0 about once in ten
                      // searches; each notice shown lowers the count, so the next chance is 1 in
                      // 9.
                      System.Random r = new Random(DateTime.Now.Millisecond);
                      if(r.Next(0, m_RegMessCount)==0){
					    //show registration message!
					    ((mshtml.IHTMLDocument2)axWB.Document).write(PrintRegistrationMessage());
					    ((mshtml.IHTMLDocument2)axWB.Document).close();
					    m_RegMessCount--;
					    return;
				      }			   
					}
				
				}
			 }
			// Returning early above leaves State unchanged, so "Register Later" can later run the
			// interrupted search.
			State = cmbSearch.Text;
		}

		/// <summary>
		/// Cancelling the close keeps the form alive and only hides it; control state is saved on
		/// every close, so it can be shown again with its layout.
		/// </summary>
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			e.Cancel = true;
			
			m_Inst.SaveControlState(m_Addin, this);
			
			this.Hide();
			base.OnClosing(e);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmQuickTranslate));
			this.imgListSmall = new System.Windows.Forms.ImageList(this.components);
			this.imgListMidl = new System.Windows.Forms.ImageList(this.components);
			this.pnlToolbar = new System.Windows.Forms.Panel();
			this.cmbSearch = new System.Windows.Forms.ComboBox();
			this.axWB = new AxSHDocVw.AxWebBrowser();
			this.pnlToolbar.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.axWB)).BeginInit();
			this.SuspendLayout();
			// 
			// imgListSmall
			// 
			this.imgListSmall.ImageSize = new System.Drawing.Size(16, 16);
			this.imgListSmall.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgListSmall.ImageStream")));
			this.imgListSmall.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imgListMidl
			// 
			this.imgListMidl.ColorDepth = System.Windows.Forms.ColorDepth.Depth16Bit;
			this.imgListMidl.ImageSize = new System.Drawing.Size(24, 24);
			this.imgListMidl.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgListMidl.ImageStream")));
			this.imgListMidl.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// pnlToolbar
			// 
			this.pnlToolbar.Controls.Add(this.cmbSearch);
			this.pnlToolbar.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlToolbar.DockPadding.Bottom = 4;
			this.pnlToolbar.DockPadding.Left = 4;
			this.pnlToolbar.DockPadding.Right = 4;
			this.pnlToolbar.Location = new System.Drawing.Point(0, 4);
			this.pnlToolbar.Name = "pnlToolbar";
			this.pnlToolbar.Size = new System.Drawing.Size(440, 28);
			this.pnlToolbar.TabIndex = 0;
			// 
			// cmbSearch
			// 
			this.cmbSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
			this.cmbSearch.Location = new System.Drawing.Point(76, 5);
			this.cmbSearch.Name = "cmbSearch";
			this.cmbSearch.Size = new System.Drawing.Size(280, 21);
			this.cmbSearch.TabIndex = 0;
			this.cmbSearch.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cmbSearch_KeyPress);
			this.cmbSearch.KeyUp += new System.Windows.Forms.KeyEventHandler(this.cmbSearch_KeyUp);
			// 
			// axWB
			// 
			this.axWB.Dock = System.Windows.Forms.DockStyle.Fill;
			this.axWB.Enabled = true;
			this.axWB.Location = new System.Drawing.Point(0, 32);
			this.axWB.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axWB.OcxState")));
			this.axWB.Size = new System.Drawing.Size(440, 262);
			this.axWB.TabIndex = 1;
			this.axWB.BeforeNavigate2 += new AxSHDocVw.DWebBrowserEvents2_BeforeNavigate2EventHandler(this.axWB_BeforeNavigate2);
			// 
			// frmQuickTranslate
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(440, 294);
			this.Controls.Add(this.axWB);
			this.Controls.Add(this.pnlToolbar);
			this.DockPadding.Top = 4;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimumSize = new System.Drawing.Size(400, 300);
			this.Name = "frmQuickTranslate";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "DorreMex - QuickTranslate";
			this.pnlToolbar.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.axWB)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Carriage return in the combo box runs the same search as the Go button.
		/// </summary>
		private void cmbSearch_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if(e.KeyChar == '\r')
			{
				btnGo_Click(null, null);
			}
		}

		/// <summary>
		/// Wraps a body fragment in a full page whose style sheet maps CSS classes to the current
		/// fonts. SetFonts runs first, so every render reflects current settings. The title is
		/// encoded but the body is inserted as is, so callers must encode their text. The context
		/// menu is suppressed in the page.
		/// </summary>
		private string HTMLText(string title, string body)
		{
			SetFonts();
			string htmltext = "<html><head><title>" + HtmlEncode(title) + "</title>";
			htmltext +=     "<style>.info{font:" + GetHTMLFontStyle(Font) + "}";
			htmltext +=       "BODY{font:"       + GetHTMLFontStyle(Font) + "}";
			htmltext +=       ".label{font:"     + GetHTMLFontStyle(Font) + "}";
			htmltext +=       ".direct{font:"    + GetHTMLFontStyle(cFont) + "}";
			htmltext +=       ".inverse{font:"   + GetHTMLFontStyle(tFont) + "}";
			htmltext +=       ".transcription{font:" + GetHTMLFontStyle(trFont) + "}";
			htmltext +=       ".article{font:"   + GetHTMLFontStyle(new Font(Font.FontFamily.Name, Font.Size, FontStyle.Italic)) + "; color:green}";
			htmltext +=       ".grammar{font:"   + GetHTMLFontStyle(new Font(Font.FontFamily.Name, Font.Size, FontStyle.Italic)) + "; color:blue}";
			htmltext +=       ".gformname{font:"   + GetHTMLFontStyle(new Font(Font.FontFamily.Name, Font.Size, FontStyle.Regular)) + "; color:navy}";
			htmltext += "</style></head><body oncontextmenu=\"return false;\">";
			htmltext +=     body + "</body></html>";
			return htmltext;
		}
		
		/// <summary>
		/// Builds a CSS font shorthand: optional "italic ", optional "bold ", whole points and the
		/// family name. Example: a bold italic 10.5pt Arial yields "italic bold 10pt Arial", since
		/// Math.Round rounds halves to even.
		/// </summary>
		private string GetHTMLFontStyle(Font font)
		{
			string htmlstyle = string.Empty;
			if((font.Style & FontStyle.Italic) != 0){
				htmlstyle += "italic ";
			}
			if(font.Bold){
				htmlstyle += "bold ";
			}
			htmlstyle += System.Convert.ToString(Math.Round(font.SizeInPoints, 0)) + "pt " + font.FontFamily.Name;
			return htmlstyle;
		}
		
		/// <summary>
		/// Tries the combo text as an exact lookup, then with the alternate lookup flags, and
		/// renders either the found card or an info message.
		/// </summary>
		private string ShowResults()
		{
			if(m_Inst.ActiveLanguage == null){
				return HTMLText(cmbSearch.Text, PrintInfoMessage("There is no language available!"));
			}
			RennoTra.VocabularyData.Language lang = m_Inst.ActiveLanguage;
			int index = lang.Cards.GetCard(cmbSearch.Text, true);
			if (index < 0){
				index = lang.Cards.GetCard(cmbSearch.Text, false, true);
			}
			if(index < 0){
				return HTMLText(cmbSearch.Text, PrintInfoMessage("There are no cards found!"));
			}
			RennoTra.VocabularyData.Card card = lang.Cards[index];
			return ShowResults(card);
		}
		
		private string ShowResults(RennoTra.VocabularyData.Card card)
		{
			return HTMLText(card.Word, PrintCard(card));
		}

		/// <summary>
		/// Builds the registration notice page. The purchase link is chosen by exact match on the
		/// current culture name, e.g. "ru-RU" takes the first link and "en-US" the second. The
		/// "regdialog" and "showcard" addresses are handled in axWB_BeforeNavigate2.
		/// </summary>
		private string PrintRegistrationMessage()
		{
		    string regmsg = "<center><h5>You use the UNREGISTERED version of Dorremex!</b></h5></center>";
			regmsg       += "<blockquote style=\"COLOR: steelblue\"><b>Unregistered version does not save Statistics Information about learning words and manually created Portions on exit from the program.</b></blockquote>";
			regmsg       += "<b>Please, register your copy of the DorreMex and get Benefits:</b>";
			regmsg       += "<ul type=\"disc\" style=\"font:x-small\">" +
								"<li>full functionality" +
								"<li>free lifetime technical support via e-mail" +
								"<li>free future minor versions and updates" +
								"<li>discount on future major versions</ul>";
			string culture = System.Globalization.CultureInfo.CurrentCulture.Name;
			if(culture == "hy" || culture == "hy-AM" || // Armenian (Armenia)
				culture == "az" || culture == "az-AZ-Cyrl" || culture == "az-AZ-Latn" || // Azerbaijani (Azerbaijan)
				culture == "ka" || culture == "ka-GE" || // Georgian (Georgia)
				culture == "be" || culture == "be-BY" || // Belarusian (Belarus)
				culture == "kk" || culture == "kk-KZ" || // Kazakh
				culture == "ky" || culture == "ky-KZ" || // Kyrgyz (Kazakhstan)
				culture == "ru" || culture == "ru-RU" || // Russian (Russia)
				culture == "tt" || culture == "tt-RU" || // Tatar (Russia)
				culture == "uk" || culture == "uk-UA" || // Ukrainian (Ukraine)
				culture == "uz" || culture == "uz-UZ-Cyrl" || culture == "uz-UZ-Latn") // Uzbek (Uzbekistan)
			{
				regmsg +=  "<center><a style=\"font:x-small\" href=\"http://www.dorremex.example/ru/order.htm\" target=\"_blank\">Purchase</a>";
			}else{
				regmsg +=  "<center><a style=\"font:x-small\" href=\"http://www.dorremex.example/order.htm\" target=\"_blank\">Purchase</a>";
			}
			regmsg += "&nbsp;&nbsp;&nbsp;&nbsp;<a style=\"font:x-small\" href=\"http://regdialog\">Register Now</a>";
			// "Register Later" is offered only while the countdown is above zero, so afterwards
			// the notice cannot be dismissed into results.
			if(m_RegMessCount > 0)regmsg += "&nbsp;&nbsp;&nbsp;&nbsp;<a style=\"font:x-small\" href=\"http://showcard\">Register Later</a>";
			regmsg += "</center>";
			return HTMLText("Registration Message", regmsg);
		}

		private string ShowResults(RennoTra.VocabularyData.Cards cards)
		{
			string title = cmbSearch.Text;
			string htmltext = string.Empty;
			bool isDirect = cards[0].IsDirect;
			if(isDirect){
				htmltext += "<span class=\"direct\"><b>" + HtmlEncode(title) + "</b></span>";
			}else{
				htmltext += "<span class=\"inverse\"><b>" + HtmlEncode(title) + "</b></span>";
			}
			htmltext += "<dir>";
			RennoTra.VocabularyData.Cards allCards = m_Inst.ActiveLanguage.Cards;
			int index;
			foreach(RennoTra.VocabularyData.Card c in cards){
				index = allCards.GetCard(c);
                if(c.IsDirect){
					htmltext += "<li><span class=\"direct\">";
				}else{
					htmltext += "<li><span class=\"inverse\">";
				}
				if(index < 0){
					htmltext += HtmlEncode(c.Word) + "</span>";
				}else{
					htmltext += "<a href=\"http://" + index.ToString() + "\">" + HtmlEncode(c.Word) + "</a></span>";
				}
			}
			htmltext += "</dir>";
			return HTMLText(title, htmltext);
		}
		
		/// <summary>
		/// Renders one card: headword, transcription, score, navigation links, equivalent and
		/// numbered translations.
		/// </summary>
		private string PrintCard(RennoTra.VocabularyData.Card card)
		{
			string htmltext = string.Empty;
			if(card.IsDirect){
				htmltext += "<span class=\"direct\"><b>" + HtmlEncode(card.Word) + "</b></span>";
			}else{
				htmltext += "<span class=\"inverse\"><b>" + HtmlEncode(card.Word) + "</b></span>";
			}
			if(card.Transcription.Length > 0){
				htmltext += "&nbsp;[<span class=\"transcription\">" + HtmlEncode(card.Transcription) + "</span>]";
			}
			int score = m_Inst.LogStatistics.Score(m_Inst.ActiveLanguage, card);
			// int.MinValue from Score means there is no score, so the points block is left out.
			// Negative scores show red, others green.
			if(score != int.MinValue){
				htmltext += "&nbsp;&nbsp;Points:&nbsp;";
				if(score < 0){
					htmltext += "<span class=\"info\" style=\"color:red\">" + score.ToString() + "</span>";
				}else{
					htmltext += "<span class=\"info\" style=\"color:green\">" + score.ToString() + "</span>";
				}
				// A score at or above PassingPoints (default 18) adds the memorized mark.
				int passScore = int.Parse(m_Inst.Config.GetSettingValue("PassingPoints", "18"));
				if(score >= passScore){
					htmltext += "&nbsp;<span class=\"info\" style=\"color:teal\">(memorized)</span>";
				}
			}
			htmltext += PrintNavLinks(card);
			
			if(card.Equivalent.Length > 0){
				// The equivalent links through the page script's ShowCard when it exists as a card
				// in the same direction.
				int index = m_Inst.ActiveLanguage.Cards.GetCard(card.Equivalent, card.IsDirect, true);
				htmltext += "<br><br>&nbsp;&nbsp;&nbsp;&nbsp;<span class=\"gformname\"><b>=</b></span>&nbsp;";
				if(card.IsDirect){
					htmltext += "<span class=\"direct\"><b>";
				}else{
					htmltext += "<span class=\"inverse\"><b>";
				}
				if(index < 0){
					htmltext += HtmlEncode(card.Equivalent) + "</b></span><br>";
				}else{
					htmltext += "<a href=\"javascript:ShowCard(" + index.ToString() + ")\">" + HtmlEncode(card.Equivalent) + "</a></b></span><br>";
				}
			}
			// Translations without a grammatical term are numbered in one running sequence. Each
			// term gets its own hashtable entry holding the HTML and its next number as a string.
			// Example: A (none), B (noun), C (none), D (noun) give "1) A 2) C" and "noun 1) B 2)
			// D".
			Hashtable hashGForms = new Hashtable();
			string[] tFrmt = {string.Empty, "1"};
			string[] singleTrlsBody;
            foreach(RennoTra.VocabularyData.Translation transl in card.Translations){
				if(transl.GrammaticalTerm == null){
					tFrmt[0] = PrintTranslation(transl, tFrmt[0], card.IsDirect, int.Parse(tFrmt[1]));
					tFrmt[1] = Convert.ToString(int.Parse(tFrmt[1]) + 1);
				}else{
					if(!hashGForms.ContainsKey(transl.GrammaticalTerm)){
						hashGForms.Add(transl.GrammaticalTerm, new string[]{"<span class=\"grammar\">"+ HtmlEncode(transl.GrammaticalTerm.Name) + "</span>", "1"});
					}
					singleTrlsBody = (string[])hashGForms[transl.GrammaticalTerm];
					singleTrlsBody[0] = PrintTranslation(transl, singleTrlsBody[0], card.IsDirect, int.Parse(singleTrlsBody[1]));
                    singleTrlsBody[1] = Convert.ToString(int.Parse(singleTrlsBody[1]) + 1);
				}
			}
			int it = 1;
			// Term groups come first, numbered "1.", "2." in Hashtable enumeration order, which
			// need not match insertion order; ungrouped translations follow.
			foreach(DictionaryEntry de in hashGForms){
				htmltext += "<br><b>" + it.ToString() + ".</b>&nbsp;" + ((string[])de.Value)[0];
				it++;
			}
            
			if(tFrmt[0].Length > 0){
				htmltext += tFrmt[0];
			}
            return htmltext;
		}
		
		/// <summary>
		/// The show/hide link appears only when some translation has phrases or wordforms. The
		/// portion link appears only for direct cards; its label depends on whether the card is
		/// already in the portion, and the count comes from GetCards(true). With neither link, an
		/// empty string is returned and no script is emitted.
		/// </summary>
		private string PrintNavLinks(RennoTra.VocabularyData.Card card)
		{
			bool hasMoreTrls = false;
			foreach(RennoTra.VocabularyData.Translation transl in card.Translations){
				if((transl.Phrases != null && transl.Phrases.Count > 0) ||
					(transl.Wordforms != null && transl.Wordforms.Count > 0)){
					hasMoreTrls = true;
					break;
				}
			}
			string title = string.Empty;
			if(hasMoreTrls){
			   title = "<a id=\"shlnk\" class=\"label\" href=\"javascript:ShowHideInfo()\">Show Phrases & Wordforms</a>";
			}
			if(card.IsDirect){
				if(title.Length > 0){ 
					title+= "&nbsp;|&nbsp;";
				}
				if(m_Inst.ActiveLanguage.Portion.GetCard(card) < 0){
					title += "<a id=\"edtplnk\" class=\"label\" href=\"javascript:EditPortion()\">Add to Portion (" + m_Inst.ActiveLanguage.Portion.GetCards(true).Count.ToString() + ")</a>";
				}else{
					title += "<a id=\"edtplnk\" class=\"label\" href=\"javascript:EditPortion()\">Remove from Portion (" + m_Inst.ActiveLanguage.Portion.GetCards(true).Count.ToString() + ")</a>";
				}
			}
			if(title.Length == 0) return title;
			
			title = "<br>" + title;
			title += "<script language=\"javascript\" type=\"text/javascript\">";
			// ShowHideInfo uses the link text as its toggle state and switches the display of
			// every "tinfo" element. ShowCard and EditPortion navigate to pseudo-addresses that
			// axWB_BeforeNavigate2 intercepts.
			title += "function ShowHideInfo(){";
			title += "var infoStyle='inline';";
			title += "if (shlnk.innerText=='Hide Phrases & Wordforms') {infoStyle='none'; shlnk.innerText='Show Phrases & Wordforms';}";
			title += "else shlnk.innerText='Hide Phrases & Wordforms';";
			title += "var tInfo=document.getElementsByName(\"tinfo\");";
			title += "for(i=0; i<tInfo.length; i++) {tInfo[i].style.display=infoStyle;}";
			title += "}";
			title += "function ShowCard(index){location.href='http://'+index;}";
			title += "function EditPortion(){location.href='http://edtPortion';}";
			title += "</script>";
			return title;
		}

		/// <summary>
		/// Appends one numbered translation to tbody and returns the longer string. The text uses
		/// the class opposite to the card's direction, because it is in the other language. The
		/// transcription is shown only for inverse cards.
		/// </summary>
		private string PrintTranslation(RennoTra.VocabularyData.Translation transl, string tbody, bool isDirect, int index)
		{
			tbody += "<br><span style=\"width:20\">&nbsp;</span>" + index.ToString() + ")&nbsp;";
			if(transl.Article != null){
				tbody += "<span class=\"article\">" + HtmlEncode(transl.Article.Name) + "</span>&nbsp;&nbsp;";
			}
			if(isDirect){
				tbody += "<span class=\"inverse\">";
			}else{
				tbody += "<span class=\"direct\">";
			}
			tbody += HtmlEncode(transl.Text) + "</span>";
			if((!isDirect) && transl.Transcription.Length > 0 ){
				tbody += "&nbsp;[<span class=\"transcription\">" + HtmlEncode(transl.Transcription) + "</span>]";
			}
			// Phrases and wordforms go inside a span hidden by default, which ShowHideInfo
			// reveals; the same condition below closes it.
			if((transl.Phrases != null && transl.Phrases.Count > 0) ||
				(transl.Wordforms != null && transl.Wordforms.Count > 0)){
			   tbody += "<span id=\"tinfo\" style=\"display:none\">";
			}

			string phrases = string.Empty;
			if(transl.Phrases != null){
				foreach(RennoTra.VocabularyData.Phrase phrase in transl.Phrases){
					phrases += "<br><span style=\"width:40\">&nbsp;</span><span class=\"direct\" style=\"color:dimgray\">" + HtmlEncode(phrase.Text) + "</span>";
					if(phrase.Translation.Length > 0){
						phrases += "&nbsp;-&nbsp;<span class=\"inverse\" style=\"color:dimgray\">" + HtmlEncode(phrase.Translation) + "</span>";
					}
				}
				tbody += phrases;
			}
			// Wordforms with a grammatical form are joined with "; " per form and printed as
			// "Form: a; b". The rest go on one line before them. Each form found as a card links
			// through ShowCard.
			if(transl.Wordforms != null && transl.Wordforms.Count > 0){
				phrases = string.Empty;
				Hashtable hashForms = new Hashtable();
				foreach(RennoTra.VocabularyData.Wordform form in transl.Wordforms){
					int indexPhrase = m_Inst.ActiveLanguage.Cards.GetCard(form.Text, isDirect, true);
					if(form.GrammaticalForm != null){
						if(!hashForms.ContainsKey(form.GrammaticalForm)){
							hashForms.Add(form.GrammaticalForm, string.Empty);
						}
						if(hashForms[form.GrammaticalForm].ToString().Length > 0)
							hashForms[form.GrammaticalForm] += "; ";
						if(isDirect){
							hashForms[form.GrammaticalForm] += "<span class=\"direct\">";
						}else{
							hashForms[form.GrammaticalForm] += "<span class=\"inverse\">";
						}
						if(indexPhrase < 0){
							hashForms[form.GrammaticalForm] += HtmlEncode(form.Text) + "</span>";
						}else{
							hashForms[form.GrammaticalForm] += "<a href=\"javascript:ShowCard(" + indexPhrase + ")\">" + HtmlEncode(form.Text) + "</a></span>";
						}
					} else {
						if(phrases.Length>0)phrases += "; ";
						if(isDirect){
							phrases += "<span class=\"direct\">";
						}else{
							phrases += "<span class=\"inverse\">";
						}
						if(m_Inst.ActiveLanguage.Cards.GetCard(form.Text, isDirect, true) < 0){
							phrases += HtmlEncode(form.Text) + "</span>";
						}else{
							phrases += "<a href=\"javascript:ShowCard(" + indexPhrase + ")\">" + HtmlEncode(form.Text) + "</a></span>";
						}
					}
				}
				if(phrases.Length > 0)
					phrases = "<br><span style=\"width:40\">&nbsp;</span>" + phrases;
				foreach(DictionaryEntry de in hashForms){
					phrases += "<br><span style=\"width:40\">&nbsp;</span>" +
								"<span class=\"gformname\">" + HtmlEncode(((RennoTra.VocabularyData.GrammaticalForm)de.Key).Name) + ":&nbsp;</span>";
					phrases += de.Value.ToString();
				}
				tbody += phrases;
			}
			if((transl.Phrases != null && transl.Phrases.Count > 0) ||
				(transl.Wordforms != null && transl.Wordforms.Count > 0)){			
				tbody += "</span>";
			}
			return tbody;
		}

		/// <summary>
		/// The message is not encoded; callers pass fixed text.
		/// </summary>
		private string PrintInfoMessage(string Message)
		{
			return "<span class=\"info\">" + Message + "</span>";
		}

		private static string HtmlEncode(string text)
		{
			if(text == null) return string.Empty;
			// Ampersand is replaced first, so the entities added later are not encoded twice.
			// Example: a<b & "c" becomes a&lt;b &amp; &quot;c&quot;. Null gives an empty string.
			return text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;");
		}

		/// <summary>
		/// Inline completion: when the text grew, the first matching card's remaining letters are
		/// appended and selected, so further typing overwrites them. Example: typing "hou" with a
		/// card "house" gives "house" with "se" selected. Deletions only update m_TxtLen.
		/// </summary>
		private void cmbSearch_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(!this.m_AutoComplete){
				return;
			}
			if(m_TxtLen >= cmbSearch.Text.Length){
				m_TxtLen = cmbSearch.Text.Length;
         		return;
			}
			m_TxtLen = cmbSearch.Text.Length;
			if(m_TxtLen == 0){
				return;
			}
			RennoTra.VocabularyData.Language lang = m_Inst.ActiveLanguage;
			if(lang == null){
				return;
			}
			int idx = lang.Cards.GetCard(cmbSearch.Text);
			if(idx < 0){
				return;
			}
			RennoTra.VocabularyData.Card testCard = lang.Cards[idx];
			// A hit that does not start with the typed text is retried as an inverse lookup.
			if(!testCard.Word.ToLower().StartsWith(cmbSearch.Text.ToLower())){
				// Retried with the alternate lookup flags; a hit that still does not start with
				// the typed text is ignored below.
				idx = lang.Cards.GetCard(cmbSearch.Text, false, false);
			}
			if(idx < 0){
				return;
			}
			testCard = lang.Cards[idx];
			if(!testCard.Word.ToLower().StartsWith(cmbSearch.Text.ToLower())){
				return;
			}
			// The typed part keeps the user's casing; only the rest comes from the card's word.
			cmbSearch.Text = cmbSearch.Text + testCard.Word.Substring(m_TxtLen, testCard.Word.Length - m_TxtLen);
			cmbSearch.Select(m_TxtLen, cmbSearch.Text.Length);
		}

		public object State
		{
			get{return m_State;}
			// Resolution order for a string: the same string or the same card already shown
			// returns early; then exact lookup, alternate lookup, and approximate search with the
			// "EditDistance" threshold (default 0.33), first with true and then false. If nothing
			// matches, a no-cards page is written and the state is unchanged.
			set
			{
				RennoTra.VocabularyData.Cards cardsApproximate = null;
				if(value is string){
					if(m_State != null && m_State is string && m_State.ToString() == value.ToString()){
						return;
					}
                    if(m_Inst.ActiveLanguage == null){
                        ((mshtml.IHTMLDocument2)axWB.Document).write(HTMLText(value.ToString(), PrintInfoMessage("There is no language available!")));
						((mshtml.IHTMLDocument2)axWB.Document).close();
						return;
					}
					RennoTra.VocabularyData.Language lang = m_Inst.ActiveLanguage;
					int index;
					index = lang.Cards.GetCard(value.ToString(),true);
					if(m_State != null && index >= 0 && m_State is RennoTra.VocabularyData.Card && 
						((RennoTra.VocabularyData.Card)m_State).Equals(lang.Cards[index])){
						return;
					}
					if(index < 0){
						index = lang.Cards.GetCard(value.ToString(), false, true);
						if(m_State != null && index >= 0 && m_State is RennoTra.VocabularyData.Card && ((RennoTra.VocabularyData.Card)m_State).Equals(lang.Cards[index])){
							return;
						}
					}
					if(index < 0){
						cardsApproximate = lang.Cards.GetCardsApproximate(value.ToString(), true, double.Parse(m_Config.GetSettingValue(m_Addin, "EditDistance", "0.33"), new System.Globalization.CultureInfo("en-US")));
						if(cardsApproximate.Count == 0){
							cardsApproximate = lang.Cards.GetCardsApproximate(value.ToString(), false, double.Parse(m_Config.GetSettingValue(m_Addin, "EditDistance", "0.33"), new System.Globalization.CultureInfo("en-US")));
						}
					}
					if(index < 0){
						if(cardsApproximate == null || cardsApproximate.Count == 0){
							((mshtml.IHTMLDocument2)axWB.Document).write(HTMLText(value.ToString(), PrintInfoMessage("There are no cards found!")));
							((mshtml.IHTMLDocument2)axWB.Document).close();
                            return;
						}
					}

					// The view penalty is logged only when the previous state was null or a card
					// with a different word, an exact card was found and EnablePenaltyView is
					// "Yes".
					if(m_State == null || (m_State != null && m_State is RennoTra.VocabularyData.Card && index >= 0 && ((RennoTra.VocabularyData.Card)m_State).Word != lang.Cards[index].Word)){
						//Statistics:
						if(index >= 0 && m_Config.GetSettingValue(m_Addin, "EnablePenaltyView", "No") == "Yes"){
                          RennoTra.VocabularyData.Statistics stat = m_Inst.LogStatistics;
						  stat.Add(m_Inst.ActiveLanguage, lang.Cards[index]).Add(new RennoTra.VocabularyData.StatItem("Testing", true, "Penalty", int.Parse(m_Config.GetSettingValue(m_Addin, "PenaltyView", "2"))));
						}
					}
					if(index < 0){						
						m_State = value;
					}else{
						m_State = lang.Cards[index];
					}
					
				}else{
					// Non-string values, such as a card from a link or from history, are stored
					// without lookup.
					m_State = value;
				}
			
				// Runs after m_State is assigned, before the combo and history are refreshed.
				backman.SetState();
				if(m_State is RennoTra.VocabularyData.Card){
					cmbSearch.Text = ((RennoTra.VocabularyData.Card)m_State).Word;
				}else{
					cmbSearch.Text = m_State.ToString();
				}
				// The dropdown is rebuilt on every change by resetting the history cursor and
				// walking Back until it fails, adding each card's word or the stored string.
				cmbSearch.Items.Clear();
				backman.History.Reset();
				while(backman.History.Back()){
					if(backman.History.State is RennoTra.VocabularyData.Card){
						cmbSearch.Items.Add(((RennoTra.VocabularyData.Card)backman.History.State).Word);
					}else{
						cmbSearch.Items.Add(backman.History.State);
					}
				}
				
				btnBack.Enabled = backman.CanBackward();
				btnForward.Enabled = backman.CanForward();
				// A string state means approximate matches were found, so cardsApproximate is set
				// on that path.
				if(m_State is RennoTra.VocabularyData.Card){
					((mshtml.IHTMLDocument2)axWB.Document).write(ShowResults((RennoTra.VocabularyData.Card)m_State));
				}else{
					((mshtml.IHTMLDocument2)axWB.Document).write(ShowResults(cardsApproximate));
				}
				((mshtml.IHTMLDocument2)axWB.Document).close();
                if(m_Config.GetSettingValue(m_Addin, "AutoSelection", "Yes") == "Yes")
                   cmbSearch.Focus();
			}
		}

		/// <summary>
		/// Equality for BackMan: a card never equals a string, a card compares with CompareTo, and
		/// a string compares by text with state2.ToString(); anything else is unequal.
		/// </summary>
		public bool IsEqual (object state1, object state2)
		{
            if((state1 is RennoTra.VocabularyData.Card && state2 is string)||
			   (state1 is string && state2 is RennoTra.VocabularyData.Card))
			   return false;
			if(state1 is RennoTra.VocabularyData.Card && ((RennoTra.VocabularyData.Card)state1).CompareTo(state2) == 0)
			   return true;
			if(state1 is string && (string)state1 == state2.ToString())
            return true;
		    return false;
            
		}

		private void axWB_BeforeNavigate2(object sender, AxSHDocVw.DWebBrowserEvents2_BeforeNavigate2Event e)
		{
			string uri = e.uRL.ToString();
			if(uri.IndexOf("about:") < 0 && uri.IndexOf("javascript:") < 0){
				uri = uri.Replace("http://", string.Empty);
				uri = uri.Replace("/", string.Empty);
 			    switch(uri)
				{
					// Toggles the shown card in the portion, together with the cards whose words
					// equal its translation texts. Assigning State to itself stores the same card
					// and re-renders, refreshing the link label and count.
					case "edtportion":

						// Portion links are only emitted on card pages, so State holds a Card
						// here.
						RennoTra.VocabularyData.Card cardEdit = (RennoTra.VocabularyData.Card)State;
						RennoTra.VocabularyData.Cards portion = m_Inst.ActiveLanguage.Portion;
						if(portion.GetCard(cardEdit) < 0){
							portion.Add(cardEdit);
							foreach(RennoTra.VocabularyData.Translation trl in cardEdit.Translations){
								RennoTra.VocabularyData.Card testCard = new RennoTra.VocabularyData.Card(false, trl.Text);
								if(portion.GetCard(testCard) < 0){
									int index = m_Inst.ActiveLanguage.Cards.GetCard(testCard);
									if(index >= 0){
										portion.Add(m_Inst.ActiveLanguage.Cards[index]);
									}
								}
							}
						}else{
							portion.Remove(cardEdit);
							foreach(RennoTra.VocabularyData.Translation trl in cardEdit.Translations){
								int index = portion.GetCard(new RennoTra.VocabularyData.Card(false, trl.Text));
								if(index >= 0){
									portion.RemoveAt(index);
								}
							}
						}
						State = State;
						break;
					case "regdialog":
						m_Inst.RaiseMessage(new RennoTra.AddinInterface.AddinMessage("SHOW_REGISTRATION_DIALOG"));
						break;
					// Runs the search that the notice interrupted, since btnGo_Click returned
					// before assigning State.
					case "showcard":
						State = cmbSearch.Text;
						break;
					default:
						State = m_Inst.ActiveLanguage.Cards[int.Parse(uri)];
						break;
				}

				// Cancelling keeps the browser on the written document instead of loading the
				// pseudo-address.
				e.cancel = true;
			}
		}
	}
}
