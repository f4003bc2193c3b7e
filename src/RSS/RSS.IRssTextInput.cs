namespace RSS
{
	public interface IRssTextInput
	{
		string	Title		{ get; set; }
		string	Description	{ get; set; }
		string	Name		{ get; set; }
		string	Link		{ get; set; }
	}
}
