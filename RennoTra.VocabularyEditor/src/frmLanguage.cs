using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using RennoTra.Controls;
using RennoTra.VocabularyData;

namespace RennoTra.VocabularyEditor
{
  /// <summary>
  /// Edits the name, keyboard and font of a language; the language is written only on OK.
  /// </summary>
  public class frmLanguage : RennoTra.Controls.FormBase
  {
    #region Dialog Fields

    private System.Windows.Forms.Button btnCancel;
    private System.Windows.Forms.Button btnOk;
    private System.Windows.Forms.TextBox txtName;
    private System.Windows.Forms.Label lblName;
    private System.Windows.Forms.ComboBox cmbKeyboard;
    private System.Windows.Forms.Label lblKeyboard;
    private System.Windows.Forms.TextBox txtFont;
    private System.Windows.Forms.Label lblFont;
    private System.Windows.Forms.Button btnFont;

    #endregion

    private Language m_Language = null;

    private System.ComponentModel.Container components = null;

    public frmLanguage( Language language )
    {
      InitializeComponent();
      m_Language = language;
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
      this.txtName = new System.Windows.Forms.TextBox();
      this.lblName = new System.Windows.Forms.Label();
      this.cmbKeyboard = new System.Windows.Forms.ComboBox();
      this.lblKeyboard = new System.Windows.Forms.Label();
      this.txtFont = new System.Windows.Forms.TextBox();
      this.lblFont = new System.Windows.Forms.Label();
      this.btnFont = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // btnCancel
      // 
      this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btnCancel.Location = new System.Drawing.Point(264, 128);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Size = new System.Drawing.Size(80, 24);
      this.btnCancel.TabIndex = 9;
      this.btnCancel.Text = "&Cancel";
      // 
      // btnOk
      // 
      this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btnOk.Location = new System.Drawing.Point(176, 128);
      this.btnOk.Name = "btnOk";
      this.btnOk.Size = new System.Drawing.Size(80, 24);
      this.btnOk.TabIndex = 8;
      this.btnOk.Text = "&OK";
      // 
      // lblName
      // 
      this.lblName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
      this.lblName.Location = new System.Drawing.Point(8, 8);
      this.lblName.Name = "lblName";
      this.lblName.Size = new System.Drawing.Size(96, 20);
      this.lblName.TabIndex = 0;
      this.lblName.Text = "Language:";
      this.lblName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // txtName
      // 
      this.txtName.Location = new System.Drawing.Point(112, 8);
      this.txtName.Name = "txtName";
      this.txtName.Size = new System.Drawing.Size(232, 20);
      this.txtName.TabIndex = 1;
      this.txtName.Text = "";
      // 
      // lblKeyboard
      // 
      this.lblKeyboard.Location = new System.Drawing.Point(8, 40);
      this.lblKeyboard.Name = "lblKeyboard";
      this.lblKeyboard.Size = new System.Drawing.Size(96, 20);
      this.lblKeyboard.TabIndex = 2;
      this.lblKeyboard.Text = "Keyboard:";
      this.lblKeyboard.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // cmbKeyboard
      // 
      this.cmbKeyboard.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cmbKeyboard.Location = new System.Drawing.Point(112, 40);
      this.cmbKeyboard.Name = "cmbKeyboard";
      this.cmbKeyboard.Size = new System.Drawing.Size(232, 21);
      this.cmbKeyboard.TabIndex = 3;
      // 
      // lblFont
      // 
      this.lblFont.Location = new System.Drawing.Point(8, 72);
      this.lblFont.Name = "lblFont";
      this.lblFont.Size = new System.Drawing.Size(96, 20);
      this.lblFont.TabIndex = 4;
      this.lblFont.Text = "Display font:";
      this.lblFont.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // txtFont
      // 
      this.txtFont.AutoSize = false;
      this.txtFont.Location = new System.Drawing.Point(112, 72);
      this.txtFont.Name = "txtFont";
      this.txtFont.ReadOnly = true;
      this.txtFont.Size = new System.Drawing.Size(206, 40);
      this.txtFont.TabIndex = 5;
      this.txtFont.TabStop = false;
      this.txtFont.Text = "";
      // 
      // btnFont
      // 
      this.btnFont.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btnFont.Location = new System.Drawing.Point(320, 72);
      this.btnFont.Name = "btnFont";
      this.btnFont.Size = new System.Drawing.Size(24, 40);
      this.btnFont.TabIndex = 6;
      this.btnFont.Text = "...";
      this.btnFont.Click += new System.EventHandler(this.btnFont_Click);
      // 
      // frmLanguage
      // 
      this.AcceptButton = this.btnOk;
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.CancelButton = this.btnCancel;
      this.ClientSize = new System.Drawing.Size(352, 160);
      this.Controls.Add(this.btnFont);
      this.Controls.Add(this.txtFont);
      this.Controls.Add(this.lblFont);
      this.Controls.Add(this.cmbKeyboard);
      this.Controls.Add(this.lblKeyboard);
      this.Controls.Add(this.txtName);
      this.Controls.Add(this.lblName);
      this.Controls.Add(this.btnCancel);
      this.Controls.Add(this.btnOk);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "frmLanguage";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Language";
      this.ResumeLayout(false);

    }
    #endregion

    protected override void OnClosing( System.ComponentModel.CancelEventArgs e ) 
    {
      base.OnClosing( e );
      if( (DialogResult == DialogResult.OK) )
      {
        // The dialog stays open until a name is given.
        if( SaveLanguage() == false )
        {
          e.Cancel = true;
        }
      }
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad (e);
      // The language is read on load and written only by SaveLanguage.
      txtName.Text = m_Language.Name;

      // "<Default>" first, then the installed layouts by their culture's English name, as the
      // native language's keyboard on the Languages tab.
      int iSelectIndex = 0;
      cmbKeyboard.Items.Add("<Default>");
      foreach( InputLanguage ilKeyboard in InputLanguage.InstalledInputLanguages )
      {
        int i = cmbKeyboard.Items.Add( ilKeyboard.Culture.EnglishName );
        if( m_Language.Keyboard == ilKeyboard.Culture.EnglishName )
        {
          iSelectIndex = i;
        }
      }
      // Index 0, "<Default>", stays selected when the stored keyboard names no installed layout.
      // If two layouts share a culture name, the last one is selected.
      cmbKeyboard.SelectedIndex = iSelectIndex;

      ShowFont( m_Language.Font );
    }

    // The font is kept in the text box, which shows it as "name; style; size unit".
    private void ShowFont( Font font )
    {
      // The chosen font lives only in txtFont.Font; the text shows in that font and is saved from
      // there.
      txtFont.Font = font;
      txtFont.Text = (font.Name + "; " + font.Style.ToString() + "; " + 
        font.Size.ToString() + " " + font.Unit.ToString());
    }

    private bool SaveLanguage()
    {
      if( (txtName.Text.Length == 0) )
      {
        MessageBox.Show( "Please, enter Language name!", "Incorrect Data",
          MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1 );
        return false;
      }
      m_Language.Name = txtName.Text;
      // The shown name is stored, so choosing "<Default>" stores that text. The phrase dialog
      // finds no layout by that name and leaves the keyboard as it is.
      m_Language.Keyboard = (string)cmbKeyboard.Items[cmbKeyboard.SelectedIndex];
      // Unchanged unless a font was picked in the dialog.
      m_Language.Font = txtFont.Font;
      return true;
    }

    private void btnFont_Click(object sender, System.EventArgs e)
    {
      FontDialog dlgFont = new FontDialog();
      dlgFont.Font = txtFont.Font;
      // Cancelling the font dialog leaves the font as it was.
      if( dlgFont.ShowDialog() == DialogResult.OK )
      {
        ShowFont( dlgFont.Font );
      }
    }
  }
}
