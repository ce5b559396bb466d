using System.Collections;

public static class MiniJsonExtensions
{
	public static string to_json(this IDictionary table)
	{
		return JSONUtility.encode_json(table);
	}
}
