namespace RennoTra.VocabularyData
{
	/// <summary>
	/// Represents file's storage options
	/// </summary>
	public enum FilePlace
	{
		/// <summary>
		/// Default user profile
		/// </summary>
		Profile,
		/// <summary>
		/// Executable folder
		/// </summary>
		Application
	}
}
