/// <summary>
/// SearchBar's submit handler; receives the text entered.
/// </summary>
public delegate void SubmitDelegate(string text);
