namespace RSS
{
	public interface IRssExport
	{
		/// <summary>
		/// Writes the document to the given file, replacing it.
		/// </summary>
		void Save(string path);
	}
}
