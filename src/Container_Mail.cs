/*
 * Fills one mailbox row from a message and lets the player claim it. Set picks an icon sprite, an
 * optional friend picture and a localized header and body according to the message type, and keeps
 * the message. Pressing the get button on a heart row is refused while the user already holds 5 or
 * more hearts; a confirm panel is shown instead. Otherwise the message goes to the receive call,
 * and on success the counters are refreshed and the row is deleted from the mailbox panel. Set
 * must run before the button handler, because the handler reads both the stored message and the
 * heart flag.
 */
using UnityEngine;

public class Container_Mail : MonoBehaviour {
	public UILabel descLabel;
	public UISprite itemImage;
	public UITexture friendPicture;
	public UIButton button;
	
	/// <summary>
	/// Stored by Set, passed to the receive call, and exposed read-only through Message.
	/// </summary>
	private DravaLin.HMessage message;

	/// <summary>
	/// Set only ever turns this on (HEART, SHARE, COMPENSATION_HEART) and never back to false, so a
	/// row reused for a non-heart message after a heart one still gets the heart limit check.
	/// </summary>
	public bool heartType;
	
	public void Set( DravaLin.HMessage _message, FacebookFriend friend = null ){

		message = _message;
		
		string header = string.Empty;
		string body = string.Empty;
		
		// A type with no case here leaves header and body empty and the sprite unchanged, so the
		// label shows only a line break.
		switch( message.messageType ){
			
		case DravaLin.HMessageType.AREA: 
			if (friend != null)
			{
				Teltetor.WWW.ImageWWW_UI loader = new Teltetor.WWW.ImageWWW_UI();
				loader.DownloadAndSetupNGUITexture(friend, friendPicture);
			}
			itemImage.spriteName = "icon_gate";
			body = MasterData.Message.Find("Loc_Menu93");
			break;
			
		case DravaLin.HMessageType.HEART:
			heartType = true;
			if (friend != null)
			{
				Teltetor.WWW.ImageWWW_UI loader = new Teltetor.WWW.ImageWWW_UI();
				loader.DownloadAndSetupNGUITexture(friend, friendPicture);
			}
			itemImage.spriteName = "icon_heart";
			body = MasterData.Message.Find( "Loc_Menu25" );
			break;
			
		case DravaLin.HMessageType.GIVE_HEART:
			if (friend != null)
			{
				Teltetor.WWW.ImageWWW_UI loader = new Teltetor.WWW.ImageWWW_UI();
				loader.DownloadAndSetupNGUITexture(friend, friendPicture);
			}
			itemImage.spriteName = "icon_heart";
			body = MasterData.Message.Find( "Loc_Menu94" );
			break;
			
		case DravaLin.HMessageType.COMPENSATION_RUBY:
			itemImage.spriteName = "icon_ruby";
			// The header is a localized label plus the count: number 100 gives "<label> x 100".
			// The body is looked up with the message's own id instead of a fixed key.
			header = MasterData.Message.Find("Loc_Menu143") + " x " + message.number;
			body = MasterData.Message.Find(message.messageId);
			break;
			
		case DravaLin.HMessageType.COMPENSATION_COIN:
			itemImage.spriteName = "icon_coin";
			header = MasterData.Message.Find("Loc_Menu144") + " x " + message.number;
			body = MasterData.Message.Find(message.messageId);
			break;
		
		case DravaLin.HMessageType.SHARE:
			heartType = true;
			itemImage.spriteName = "icon_heart";
			header = MasterData.Message.Find("Loc_Menu145") + " x " + message.number;
			body = MasterData.Message.Find(message.messageId);
			break;
			
		case DravaLin.HMessageType.COMPENSATION_HEART:
			heartType = true;
			itemImage.spriteName = "icon_heart";
			header = MasterData.Message.Find("Loc_Menu145") + " x " + message.number;
			body = MasterData.Message.Find(message.messageId);
			break;
		}

		//ローカライズされた説明変数を用いて、UI表記を行う
		descLabel.text = header + "\n" + body;
	}

	public DravaLin.HMessage Message{
		get{ return message; }
	}
	
	public void OnGetButtonClicked(){
		
		// Disabled first so repeated taps cannot start a second receive while one is pending; each
		// path that does not delete the row turns it back on.
		button.isEnabled = false;
		
		if (heartType==true)
		{
			// With 5 hearts held the claim stops here, and nothing is sent to the receive call.
			if (DravaLin.HUserData.detail.heart >= 5){
				string title = MasterData.Message.Find("Loc_Menu226");
				string desc  = MasterData.Message.Find("Loc_Menu227");
			
	            PanelController.Instance.OpenConfirmPanel(title, desc, null);
	            button.isEnabled = true;
				return;
				
			}
			else{
				GetMessage();
			}
		}
		else{
			GetMessage();
		}
	}
	
	private void GetMessage()
	{
		// Runs when the receive call finishes. On success it refreshes the mail badge, hearts,
		// coins and rubies before removing this row. On failure it only re-enables the button so
		// the player can retry.
		System.Action< DravaLin.HResult > callback = ( DravaLin.HResult result ) =>{
			if( result.successful )
			{
				Audio.PlaySE(AudioClips.Find("SE_UI_23"));
				MailButton.instance.RefreshBadge();
				HeartManager.instance.Refresh();
				Coin.instance.RefreshCoin();
				Ruby.instance.RefreshRuby();

				Panel_MailBox.instance.DeleteMessage( this.gameObject );
			}		 
			else
			{
				button.isEnabled = true;
			}
		};
		
		DravaLin.HMessageData.Receive( callback , message );
	}
}
