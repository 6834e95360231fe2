using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using RennoTra.Controls;
using RennoTra.VocabularyData;

namespace RennoTra.VocabularyEditor
{
  /// <summary>
  /// Edits the name and the description of an article; the article is written only on OK.
  /// </summary>
  public class frmArticle : RennoTra.Controls.FormBase
  {
    #region Dialog Fields

    private System.Windows.Forms.Button btnCancel;
    private System.Windows.Forms.Button btnOk;
    private System.Windows.Forms.TextBox txtName;
    private System.Windows.Forms.Label lblName;
    private System.Windows.Forms.TextBox txtDescription;
    private System.Windows.Forms.Label lblDescription;

    #endregion

    private Article m_Article = null;
    // the kind of item, in the caption and in the message
    private string m_Kind = null;

    private System.ComponentModel.Container components = null;

    /// <summary>
    /// Save writes to m_Article, which only this constructor sets; a subclass built through the
    /// protected constructor has to override Save.
    /// </summary>
    public frmArticle( Article article ) : this( "Article", article.Name, article.Description )
    {
      m_Article = article;
    }

    /// <summary>
    /// The same dialog for another item with a name and a description (grammatical terms and forms).
    /// </summary>
    protected frmArticle( string kind, string name, string description )
    {
      InitializeComponent();
      // The kind goes into the caption and the warning; "Article" gives "Please, enter Article
      // name!".
      m_Kind = kind;
      this.Text = kind;
      txtName.Text = name;
      txtDescription.Text = description;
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
      this.txtDescription = new System.Windows.Forms.TextBox();
      this.lblDescription = new System.Windows.Forms.Label();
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
      // lblName
      // 
      this.lblName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
      this.lblName.Location = new System.Drawing.Point(8, 8);
      this.lblName.Name = "lblName";
      this.lblName.Size = new System.Drawing.Size(96, 20);
      this.lblName.TabIndex = 0;
      this.lblName.Text = "Name:";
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
      // lblDescription
      // 
      this.lblDescription.Location = new System.Drawing.Point(8, 40);
      this.lblDescription.Name = "lblDescription";
      this.lblDescription.Size = new System.Drawing.Size(96, 20);
      this.lblDescription.TabIndex = 2;
      this.lblDescription.Text = "Description:";
      this.lblDescription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // txtDescription
      // 
      this.txtDescription.Location = new System.Drawing.Point(112, 40);
      this.txtDescription.Name = "txtDescription";
      this.txtDescription.Size = new System.Drawing.Size(232, 20);
      this.txtDescription.TabIndex = 3;
      this.txtDescription.Text = "";
      // 
      // frmArticle
      // 
      this.AcceptButton = this.btnOk;
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.CancelButton = this.btnCancel;
      this.ClientSize = new System.Drawing.Size(352, 104);
      this.Controls.Add(this.txtDescription);
      this.Controls.Add(this.txtName);
      this.Controls.Add(this.lblDescription);
      this.Controls.Add(this.lblName);
      this.Controls.Add(this.btnCancel);
      this.Controls.Add(this.btnOk);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "frmArticle";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Article";
      this.ResumeLayout(false);

    }
    #endregion

    protected override void OnClosing( System.ComponentModel.CancelEventArgs e ) 
    {
      base.OnClosing( e );
      // Only OK checks and writes; Cancel or the close box closes without touching the item.
      if( (DialogResult == DialogResult.OK) )
      {
        // The dialog stays open until a name is given.
        if( SaveArticle() == false )
        {
          e.Cancel = true;
        }
      }
    }

    private bool SaveArticle()
    {
      // Only an empty name is refused; a name of spaces passes.
      if( (txtName.Text.Length == 0) )
      {
        MessageBox.Show( "Please, enter " + m_Kind + " name!", "Incorrect Data",
          MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1 );
        return false;
      }
      Save( txtName.Text, txtDescription.Text );
      return true;
    }

    /// <summary>
    /// Writes the fields into the edited item.
    /// </summary>
    protected virtual void Save( string name, string description )
    {
      m_Article.Name = name;
      m_Article.Description = description;
    }
  }
}
