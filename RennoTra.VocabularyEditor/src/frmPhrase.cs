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
  /// Edits the text and the translation of a phrase; the phrase is written only on OK.
  /// </summary>
  public class frmPhrase : RennoTra.Controls.FormBase
  {
    #region Dialog Fields

    private System.Windows.Forms.Button btnCancel;
    private System.Windows.Forms.Button btnOk;
    private System.Windows.Forms.TextBox txtPhrase;
    private System.Windows.Forms.Label lblPhrase;
    private System.Windows.Forms.TextBox txtTranslation;
    private System.Windows.Forms.Label lblTranslation;

    #endregion

    private Phrase m_Phrase = null;
    private InputLanguage m_DefLang = null; // Default input language
    private IAddinCommunicate m_Inst = null;

    private System.ComponentModel.Container components = null;

    public frmPhrase( Phrase phrase )
    {
      InitializeComponent();
      m_Phrase = phrase;
      m_Inst = AddinManager.MainInstance;

      IAddin addin = AddinManager.AddinInstance;
      // Settings are read for the current add-in, so each add-in keeps its own card and
      // translation fonts.
      Configuration config = m_Inst.Config;

      Font cardsFont = m_Inst.ActiveLanguage.Font;
      Font transFont = m_Inst.ActiveVocabulary.NativeLanguage.Font;

      // Check if user uses other fonts for this language
      if( config.GetSettingValue( addin, "UseVocabularyFonts", "Yes" ) == "No" )
      {
        // Any setting that fails to parse or build a font leaves the language's own font for that
        // field.
        try
        {
          // The size is read in en-US form after commas become dots, so "10,5" gives 10.5. The
          // style is the int of the FontStyle flags, so 3 is Bold | Italic.
          cardsFont = new Font( config.GetSettingValue( addin, "CardsFontFamily", cardsFont.Name ), 
                                float.Parse( config.GetSettingValue( addin, "CardsFontSize", cardsFont.Size.ToString(new System.Globalization.CultureInfo("en-US"))).Replace(',', '.'), new System.Globalization.CultureInfo("en-US") ), 
                                (FontStyle)Convert.ToInt32( config.GetSettingValue( addin, "CardsFontStyle", ((int)cardsFont.Style).ToString()) ) );
        }
        catch {}

        try
        {
          transFont = new Font( config.GetSettingValue( addin, "TranslationsFontFamily", transFont.Name ),
                                float.Parse(config.GetSettingValue( addin, "TranslationsFontSize", transFont.Size.ToString(new System.Globalization.CultureInfo("en-US"))).Replace(',', '.'), new System.Globalization.CultureInfo("en-US") ), 
                                (FontStyle)Convert.ToInt32( config.GetSettingValue( addin, "TranslationsFontStyle", ((int)transFont.Style).ToString()) ) );
        }
        catch {}
      }
      // As the phrases list draws them: the phrase in the cards font, its translation in the
      // translations font.
      txtPhrase.Font = cardsFont;
      txtTranslation.Font = transFont;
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
    private void InitializeComponent() {
      this.btnCancel = new System.Windows.Forms.Button();
      this.btnOk = new System.Windows.Forms.Button();
      this.txtPhrase = new System.Windows.Forms.TextBox();
      this.lblPhrase = new System.Windows.Forms.Label();
      this.txtTranslation = new System.Windows.Forms.TextBox();
      this.lblTranslation = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // btnCancel
      // 
      this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btnCancel.Location = new System.Drawing.Point(264, 72);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Size = new System.Drawing.Size(80, 24);
      this.btnCancel.TabIndex = 5;
      this.btnCancel.Text = "&Cancel";
      // 
      // btnOk
      // 
      this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btnOk.Location = new System.Drawing.Point(176, 72);
      this.btnOk.Name = "btnOk";
      this.btnOk.Size = new System.Drawing.Size(80, 24);
      this.btnOk.TabIndex = 4;
      this.btnOk.Text = "&OK";
      // 
      // lblPhrase
      // 
      this.lblPhrase.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
      this.lblPhrase.Location = new System.Drawing.Point(8, 8);
      this.lblPhrase.Name = "lblPhrase";
      this.lblPhrase.Size = new System.Drawing.Size(96, 20);
      this.lblPhrase.TabIndex = 0;
      this.lblPhrase.Text = "Phrase:";
      this.lblPhrase.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // txtPhrase
      // 
      this.txtPhrase.Location = new System.Drawing.Point(112, 8);
      this.txtPhrase.Name = "txtPhrase";
      this.txtPhrase.Size = new System.Drawing.Size(232, 20);
      this.txtPhrase.TabIndex = 1;
      this.txtPhrase.Text = "";
      this.txtPhrase.Leave += new System.EventHandler(this.txt_Leave);
      this.txtPhrase.Enter += new System.EventHandler(this.txtPhrase_Enter);
      // 
      // lblTranslation
      // 
      this.lblTranslation.Location = new System.Drawing.Point(8, 40);
      this.lblTranslation.Name = "lblTranslation";
      this.lblTranslation.Size = new System.Drawing.Size(96, 20);
      this.lblTranslation.TabIndex = 2;
      this.lblTranslation.Text = "Translation:";
      this.lblTranslation.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // txtTranslation
      // 
      this.txtTranslation.Location = new System.Drawing.Point(112, 40);
      this.txtTranslation.Name = "txtTranslation";
      this.txtTranslation.Size = new System.Drawing.Size(232, 20);
      this.txtTranslation.TabIndex = 3;
      this.txtTranslation.Text = "";
      this.txtTranslation.Leave += new System.EventHandler(this.txt_Leave);
      this.txtTranslation.Enter += new System.EventHandler(this.txtTranslation_Enter);
      // 
      // frmPhrase
      // 
      this.AcceptButton = this.btnOk;
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.CancelButton = this.btnCancel;
      this.ClientSize = new System.Drawing.Size(352, 104);
      this.Controls.Add(this.txtTranslation);
      this.Controls.Add(this.txtPhrase);
      this.Controls.Add(this.lblTranslation);
      this.Controls.Add(this.lblPhrase);
      this.Controls.Add(this.btnCancel);
      this.Controls.Add(this.btnOk);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "frmPhrase";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Phrase";
      this.ResumeLayout(false);

    }
    #endregion

    protected override void OnClosing( System.ComponentModel.CancelEventArgs e ) 
    {
      base.OnClosing( e );
      if( (DialogResult == DialogResult.OK) )
      {
        // The dialog stays open until the phrase text is given.
        if( SavePhrase() == false )
        {
          e.Cancel = true;
        }
      }
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad (e);
      // The translation may be left empty; only the phrase text is required.
      txtPhrase.Text = m_Phrase.Text;
      txtTranslation.Text = m_Phrase.Translation;
    }

    private bool SavePhrase()
    {
      if( (txtPhrase.Text.Length == 0) )
      {
        MessageBox.Show( "Please, enter Phrase text!", "Incorrect Data",
          MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1 );
        return false;
      }
      m_Phrase.Text = txtPhrase.Text;
      m_Phrase.Translation = txtTranslation.Text;
      return true;
    }

    private void txtPhrase_Enter(object sender, System.EventArgs e)
    {
      // The phrase is typed in the active language and the translation in the vocabulary's native
      // language.
      SwitchKeyboard( m_Inst.ActiveLanguage );
    }

    private void txtTranslation_Enter(object sender, System.EventArgs e)
    {
      SwitchKeyboard( m_Inst.ActiveVocabulary.NativeLanguage );
    }

    // Stores the current layout for Leave and switches to the field's language keyboard.
    private void SwitchKeyboard( Language language )
    {
      // The current layout is stored on every Enter, even when no switch follows, so Leave always
      // restores what was active.
      m_DefLang = InputLanguage.CurrentInputLanguage;

      // The switch happens only when AutoSwitchKeyboard is "Yes", which is also its default. The
      // keyboard is matched by the culture's English name, as the language dialog stores it, and
      // the first match is used.
      if( m_Inst.Config.GetSettingValue( AddinManager.AddinInstance, "AutoSwitchKeyboard", "Yes" ) == "Yes" && language != null )
      {
        foreach ( InputLanguage inlang in InputLanguage.InstalledInputLanguages )
        {
          if( inlang.Culture.EnglishName == language.Keyboard )
          {
            InputLanguage.CurrentInputLanguage = inlang;
            break;
          }
        }
      }
    }

    private void txt_Leave(object sender, System.EventArgs e)
    {
      InputLanguage.CurrentInputLanguage = m_DefLang; // Restore previous layout
    }
  }
}
