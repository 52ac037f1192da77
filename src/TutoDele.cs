/// <summary>
/// The next tutorial step, run once a tutorial action is done.
/// </summary>
public delegate void TutoDele();
