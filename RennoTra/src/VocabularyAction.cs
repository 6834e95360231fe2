namespace RennoTra
{
	/// <summary>
	/// What frmProgress does with a vocabulary file.
	/// </summary>
	public enum VocabularyAction
	{
		Load,
		Save
	}
}
