using RennoTra.VocabularyData;

namespace RennoTra.VocabularyEditor
{
  /// <summary>
  /// Edits the name and the description of a grammatical term; the term is written only on OK.
  /// </summary>
  public class frmGrammaticalTerm : frmArticle
  {
    private GrammaticalTerm m_GrammaticalTerm = null;

    public frmGrammaticalTerm( GrammaticalTerm term ) : base( "Grammatical term", term.Name, term.Description )
    {
      m_GrammaticalTerm = term;
    }

    protected override void Save( string name, string description )
    {
      m_GrammaticalTerm.Name = name;
      m_GrammaticalTerm.Description = description;
    }
  }
}
