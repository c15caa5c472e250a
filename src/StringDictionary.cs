/// <summary>
/// The display text of a data table's strings. The shop list holds its names and descriptions as
/// display text, so a key is its own text.
/// </summary>
public class StringDictionary
{
	public StringDictionary(string tableName)
	{
	}

	public string Get(string key)
	{
		return key;
	}
}
