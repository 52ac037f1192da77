/// <summary>
/// Panel_Need_Heart's recovery button: refills the hearts.
/// </summary>
public delegate void RecoveryDele();
