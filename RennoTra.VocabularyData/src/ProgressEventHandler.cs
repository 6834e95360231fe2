namespace RennoTra.VocabularyData
{
	/// <summary>
	/// Represents the method that will handle the progress event.
	/// </summary>
	public delegate void ProgressEventHandler(ProgressEventArgs e);
}
