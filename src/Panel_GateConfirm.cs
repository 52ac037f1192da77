/*
 * Confirms a gem-paid gate opening: sends CloseOnly here, then calls
 * Panel_Gate_Require.instance.OpenUsingGem.
 */
using UnityEngine;

public class Panel_GateConfirm : MonoBehaviour {
	// 非同期でclose
	public void OkButtonClicked()
	{
		GateConfirmDelegate gateConfirmDelegate = new GateConfirmDelegate(Panel_Gate_Require.instance.OpenUsingGem);
		SendMessage("CloseOnly");

		gateConfirmDelegate();
	}

	delegate void GateConfirmDelegate();
}
