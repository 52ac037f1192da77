/// <summary>
/// SearchBar's change handler; receives the current text.
/// </summary>
public delegate void OnChangeDelegate(string text);
