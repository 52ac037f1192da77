/// <summary>
/// Panel_Need_Heart's request button: asks Facebook friends for hearts.
/// </summary>
public delegate void RequestFbDele();
