/*
 * Sends or requests hearts through FacebookManager with a localized message when logged in to
 * Facebook; otherwise it opens the Facebook connect panel and shows a message there instead. Awake
 * stores the latest instance in the static field.
 */
using UnityEngine;
using System.Collections.Generic;


public class FBMethod : MonoBehaviour {
	public static FBMethod	instance;
	public List<Material>	matList;

	void Awake(){
		instance = this;
	}
	

	
	public void SendHeart(){
		if( FacebookManager.IsLoggedIn ){
			// AddEmpty here is paired with RemoveEmpty in the callback, so each completed send
			// undoes this one add whatever the result.
			BackKeyManager.AddEmpty();
			
			System.Action< bool > step = ( result ) => {
				// Only the send path re-enables the top menu buttons; the request callback leaves
				// them as they are.
				TopMenuButtonManager.instance.EnableButtons();
				BackKeyManager.RemoveEmpty();
				return;
			};
			
			var message = MasterData.Message.Find ( "Loc_Menu40" );
			
			FacebookManager.SendHeart( message, step );
		}else{
			
			SingletonMonoBehaviour<PanelController>.Instance.panelConnectFB.SetActive( true );
			SingletonMonoBehaviour<PanelController>.Instance.panelConnectFB.GetComponent<PanelProperty>().Open();
			
			var message = MasterData.Message.Find ( "Loc_Menu40" );
			SingletonMonoBehaviour<PanelController>.Instance.panelConnectFB.GetComponent<Panel_ConnectFB>().Set ( message );
		}
	}
	
	public void RequestHeart(){
		if( FacebookManager.IsLoggedIn ){
			BackKeyManager.AddEmpty();
			
			
			System.Action< bool > step = ( result ) => {
				BackKeyManager.RemoveEmpty();
				return;
			};
			
			var message = MasterData.Message.Find ( "Loc_Menu114" );
			
			FacebookManager.RequestHeart( message, step );
		}else{
			
			SingletonMonoBehaviour<PanelController>.Instance.panelConnectFB.SetActive( true );
			SingletonMonoBehaviour<PanelController>.Instance.panelConnectFB.GetComponent<PanelProperty>().Open();
			
			// The connect panel is given a different message key from the one the logged-in
			// request sends.
			var message = MasterData.Message.Find ( "Loc_Menu70" );
			SingletonMonoBehaviour<PanelController>.Instance.panelConnectFB.GetComponent<Panel_ConnectFB>().Set ( message );
		}
	}
}
