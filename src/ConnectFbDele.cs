/// <summary>
/// Panel_Need_Heart's connect button: logs in to Facebook.
/// </summary>
public delegate void ConnectFbDele();
