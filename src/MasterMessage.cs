using System.Collections.Generic;

/// <summary>
/// The game's texts by message id.
/// </summary>
public class MasterMessage
{
	public List<Detail> details;
	private Dictionary<string, string> texts;

	public class Detail
	{
		public string id;
		public string text;
	}

	/// <summary>
	/// The text of a message id; an unknown id is shown as itself.
	/// </summary>
	public string Find(string id)
	{
		if (id == null)
		{
			return string.Empty;
		}
		if (texts == null)
		{
			texts = new Dictionary<string, string>();
			foreach (var detail in details)
			{
				texts[detail.id] = detail.text;
			}
		}
		string text;
		return texts.TryGetValue(id, out text) ? text : id;
	}
}
