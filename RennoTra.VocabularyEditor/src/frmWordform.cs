/*
 * Modal dialog that edits one Wordform's text and grammatical form in place. The constructor
 * chooses the text box font, either from the language settings or from user font settings. OnLoad
 * fills the text box and form list from the active vocabulary. Closing with OK runs SaveWordform,
 * which writes the values back or keeps the dialog open when the text is empty. Focusing the text
 * box can switch the keyboard to the matching language, and leaving it restores the previous
 * layout.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using RennoTra.AddinInterface;
using RennoTra.Controls;
using RennoTra.VocabularyData;

namespace RennoTra.VocabularyEditor
{
  /// <summary>
  /// Summary description for frmWordform.
  /// </summary>
  public class frmWordform : RennoTra.Controls.FormBase
	{
    #region Dialog Fields

    private System.Windows.Forms.Button btnCancel;
    private System.Windows.Forms.Button btnOk;
    private System.Windows.Forms.TextBox txtWordform;
    private System.Windows.Forms.Label lblWordform;
    private System.Windows.Forms.Label lblLinguistic;
    private System.Windows.Forms.ComboBox cmbForms;

    #endregion

    /// <summary>
    /// The Wordform passed in is changed directly, and only by SaveWordform, so Cancel leaves it
    /// untouched.
    /// </summary>
    private Wordform m_Wordform = null;
    /// <summary>
    /// Captured in txtWordform_Enter and put back in txtWordform_Leave.
    /// </summary>
    private InputLanguage m_DefLang = null; // Default input language
    private IAddinCommunicate m_Inst = null;
    /// <summary>
    /// True selects the active language for font and keyboard; false selects the vocabulary's
    /// native language.
    /// </summary>
    private bool m_IsDirect = true;

		/// <summary>
		/// Required designer variable.
		/// </summary>
    private System.ComponentModel.Container components = null;

    public frmWordform( Wordform wordform, bool isDirect )
    {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();
      m_Wordform = wordform;
      m_Inst = AddinManager.MainInstance;
      m_IsDirect = isDirect;

      IAddin addin = AddinManager.AddinInstance;
      Configuration config = m_Inst.Config;

      Font cardsFont = m_Inst.ActiveLanguage.Font;
      Font transFont = m_Inst.ActiveVocabulary.NativeLanguage.Font;

      // Check if user uses other fonts for this language
      if( config.GetSettingValue( addin, "UseVocabularyFonts", "Yes" ) == "No" )
      {
        // Any missing or unparsable setting throws, and the empty catch keeps the language font.
        // The size is read with en-US rules after commas become dots, so "10,5" parses as 10.5.
        try
        {
          cardsFont = new Font( config.GetSettingValue( addin, "CardsFontFamily", cardsFont.Name ), 
                                float.Parse( config.GetSettingValue( addin, "CardsFontSize", cardsFont.Size.ToString(new System.Globalization.CultureInfo("en-US"))).Replace(',', '.'), new System.Globalization.CultureInfo("en-US") ), 
                                (FontStyle)Convert.ToInt32( config.GetSettingValue( addin, "CardsFontStyle", ((int)cardsFont.Style).ToString()) ) );
        }
        catch {}

        // Same fallback as the cards font, applied to the translations font settings.
        try
        {
          transFont = new Font( config.GetSettingValue( addin, "TranslationsFontFamily", transFont.Name ),
                                float.Parse(config.GetSettingValue( addin, "TranslationsFontSize", transFont.Size.ToString(new System.Globalization.CultureInfo("en-US"))).Replace(',', '.'), new System.Globalization.CultureInfo("en-US") ), 
                                (FontStyle)Convert.ToInt32( config.GetSettingValue( addin, "TranslationsFontStyle", ((int)transFont.Style).ToString()) ) );
        }
        catch {}
      }
      // The same flag picks the keyboard language in txtWordform_Enter, so font and layout match.
      if( isDirect == true )
      {
        txtWordform.Font = cardsFont;
      }
      else
      {
        txtWordform.Font = transFont;
      }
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmWordform));
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOk = new System.Windows.Forms.Button();
			this.txtWordform = new System.Windows.Forms.TextBox();
			this.lblWordform = new System.Windows.Forms.Label();
			this.lblLinguistic = new System.Windows.Forms.Label();
			this.cmbForms = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnCancel.Location = new System.Drawing.Point(264, 72);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(80, 24);
			this.btnCancel.TabIndex = 7;
			this.btnCancel.Text = "&Cancel";
			// 
			// btnOk
			// 
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnOk.Location = new System.Drawing.Point(176, 72);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(80, 24);
			this.btnOk.TabIndex = 6;
			this.btnOk.Text = "&OK";
			// 
			// txtWordform
			// 
			this.txtWordform.Location = new System.Drawing.Point(112, 8);
			this.txtWordform.Name = "txtWordform";
			this.txtWordform.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.txtWordform.Size = new System.Drawing.Size(232, 20);
			this.txtWordform.TabIndex = 1;
			this.txtWordform.Text = "";
			this.txtWordform.Leave += new System.EventHandler(this.txtWordform_Leave);
			this.txtWordform.Enter += new System.EventHandler(this.txtWordform_Enter);
			// 
			// lblWordform
			// 
			this.lblWordform.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.lblWordform.Location = new System.Drawing.Point(8, 8);
			this.lblWordform.Name = "lblWordform";
			this.lblWordform.Size = new System.Drawing.Size(96, 20);
			this.lblWordform.TabIndex = 0;
			this.lblWordform.Text = "Wordform:";
			this.lblWordform.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblLinguistic
			// 
			this.lblLinguistic.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.lblLinguistic.Location = new System.Drawing.Point(8, 40);
			this.lblLinguistic.Name = "lblLinguistic";
			this.lblLinguistic.Size = new System.Drawing.Size(96, 20);
			this.lblLinguistic.TabIndex = 2;
			this.lblLinguistic.Text = "Form:";
			this.lblLinguistic.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cmbForms
			// 
			this.cmbForms.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbForms.Items.AddRange(new object[] {
      "<none>"
    });
			this.cmbForms.Location = new System.Drawing.Point(112, 40);
			this.cmbForms.Name = "cmbForms";
			this.cmbForms.Size = new System.Drawing.Size(232, 21);
			this.cmbForms.TabIndex = 3;
			// 
			// frmWordform
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(352, 104);
			this.Controls.Add(this.cmbForms);
			this.Controls.Add(this.txtWordform);
			this.Controls.Add(this.lblLinguistic);
			this.Controls.Add(this.lblWordform);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmWordform";
			this.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Wordform";
			this.ResumeLayout(false);

		}
		#endregion

    /// <summary>
    /// Called before the form is closed.
    /// </summary>
    /// <param name="e"></param>
    protected override void OnClosing( System.ComponentModel.CancelEventArgs e ) 
    {
      base.OnClosing( e );
      // Only an OK result saves; when SaveWordform returns false, cancelling the close keeps the
      // user's input on screen.
      if( (DialogResult == DialogResult.OK) )
      {
        if( SaveWordform() == false )
        {
          e.Cancel = true;
        }
      }
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad (e);
      LoadWordform();
    }

    private void LoadWordform()
    {
      txtWordform.Text = m_Wordform.Text;

      GrammarForms forms = m_Inst.ActiveVocabulary.GrammarForms;

      foreach( GrammaticalForm gram in forms )
      {
        int i = cmbForms.Items.Add( gram.Name );
        if( m_Wordform.GrammaticalForm == gram )
        {
          cmbForms.SelectedIndex = i;
        }
      }
      if( cmbForms.SelectedIndex < 0 )
      {
        cmbForms.SelectedIndex = 0;
      }
    }

    private bool SaveWordform()
    {
      if( (txtWordform.Text.Length == 0) )
      {
        MessageBox.Show( "Please, enter Wordform text!", "Incorrect Data",
          MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1 );
        return false;
      }
      m_Wordform.Text = txtWordform.Text;
      if( cmbForms.SelectedIndex <= 0 )
      {
        m_Wordform.GrammaticalForm = null;
      }
      else
      {
        m_Wordform.GrammaticalForm = m_Inst.ActiveVocabulary.GrammarForms[cmbForms.SelectedIndex - 1];
      }
      return true;
    }

    private void txtWordform_Enter(object sender, System.EventArgs e)
    {
      Configuration config = AddinManager.MainInstance.Config;
      IAddin addin = AddinManager.AddinInstance;

      // The layout is stored whether or not switching is enabled, so Leave always restores what
      // was active on entry.
      m_DefLang = InputLanguage.CurrentInputLanguage; // Store current input language

      // If we need to autoswitch keyboard, then read an option value "AutoSwitchKeyboard"
      if( config.GetSettingValue( addin, "AutoSwitchKeyboard", "Yes" ) == "Yes" )
      {
        // Switch keyboard if autoswitch option is activated
        Language language = m_IsDirect ? AddinManager.MainInstance.ActiveLanguage : AddinManager.MainInstance.ActiveVocabulary.NativeLanguage; // get language of the text box
        if( language != null )
        {
          // The match compares each installed layout's culture English name with the language's
          // Keyboard string, and the first match wins.
          InputLanguage lang = null;
          // Iterate through all available input languages
          foreach ( InputLanguage inlang in InputLanguage.InstalledInputLanguages )
          {
            // if current language match with the keyboard layout of the box's language
            if( inlang.Culture.EnglishName == language.Keyboard )
            {
              lang = inlang; // store for later use
              break; // exit, as we found it
            }
          }
          // With no match, the current keyboard stays as it is.
          if( lang != null ) // if found
          {
            InputLanguage.CurrentInputLanguage = lang; // switch keyboard to it
          }
        }
      }
    }

    private void txtWordform_Leave(object sender, System.EventArgs e)
    {
      InputLanguage.CurrentInputLanguage = m_DefLang; // Restore previous layout
    }
  }
}
