/// <summary>
/// Scales passed to PanelController.ChangeScale when a pop-up opens or closes.
/// </summary>
public static class POPUP_STATE
{
	public const int CLOSE = 0;
	public const int OPEN = 1;
}
