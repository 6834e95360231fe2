using RennoTra.VocabularyData;

namespace RennoTra.VocabularyEditor
{
  /// <summary>
  /// Edits the name and the description of a grammatical form; the form is written only on OK.
  /// </summary>
  public class frmGrammaticalForm : frmArticle
  {
    private GrammaticalForm m_GrammaticalForm = null;

    public frmGrammaticalForm( GrammaticalForm form ) : base( "Grammatical form", form.Name, form.Description )
    {
      m_GrammaticalForm = form;
    }

    protected override void Save( string name, string description )
    {
      m_GrammaticalForm.Name = name;
      m_GrammaticalForm.Description = description;
    }
  }
}
