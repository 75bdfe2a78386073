namespace MinibookCreator
{
	/// <summary>
	/// How CompactDatabase gets its file: a new one (an existing file is an error), a new one in
	/// place of an existing file, or an existing one.
	/// </summary>
	public enum CompactDatabaseOpenMode
	{
		CreateNew,
		CreateNewOverwrite,
		OpenExisting
	}
}
