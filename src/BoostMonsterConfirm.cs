/*
 * Singleton confirmation window for using a boost monster. Start records the resting position and
 * hides the window. The static Show fills in the name, icon and currency badge, shows either the
 * OK button or a cannot-use label, blocks input and slides the window to (0, 60). The OK or close
 * click slides it back, releases input and reports true or false to the stored callback.
 */
using UnityEngine;

//---------------------------------------------------------------
//---------------------------------------------------------------
public class BoostMonsterConfirm : SingletonMonoBehaviour<BoostMonsterConfirm>
{
	//---------------------------------------------------------------
	//---------------------------------------------------------------
	public delegate void ConfirmDelegate( bool used );
	
	//---------------------------------------------------------------
	//---------------------------------------------------------------
	public UILabel boostMonsterName;
	public UISprite icon;
	public UISprite badge;
	
	MasterBoostMonster.Detail masterData;
	/// <summary>
	/// Captured in Start; Hide slides the window back to it.
	/// </summary>
	Vector3 originalPosition;
	/// <summary>
	/// Replaced by each Show, so only the latest caller receives the result.
	/// </summary>
	ConfirmDelegate onCompletedConfirm;
	public UIButton closeButton;
	
	public UIButton okButton;
	public UILabel cantUse;
	
	
	//---------------------------------------------------------------
	//---------------------------------------------------------------
	void Start()
	{
		originalPosition = transform.localPosition;
		gameObject.SetActive( false );
	}
	
	//---------------------------------------------------------------
	//---------------------------------------------------------------
	void Update() 
	{
	
	}
	
	//---------------------------------------------------------------
	//---------------------------------------------------------------
	public static void Show( MasterBoostMonster.Detail masterData, ConfirmDelegate onCompleted )
	{
		{
			// Menu buttons stay off while the window is up, and Hide switches them back on.
			BoostMonsterMenu.SetButtonActive(false);
			
			var canUse = BMChecker.CanUse(masterData.id);
			SingletonMonoBehaviour<BoostMonsterConfirm>.Instance.cantUse.gameObject.SetActive(!canUse);
			SingletonMonoBehaviour<BoostMonsterConfirm>.Instance.okButton.gameObject.SetActive(canUse);
			if( canUse == true )
			{
				// Re-arms the OK button that OnClickUseBoostMonster turned off after a use; when
				// use is not allowed the button is hidden instead.
				SingletonMonoBehaviour<BoostMonsterConfirm>.Instance.okButton.isEnabled = true;
			}
		}

		Audio.PlaySE( AudioClips.Find( "SE_UI_14" ) );
		// The object must be active before the iTween move below, because components on an
		// inactive object do not run.
		SingletonMonoBehaviour<BoostMonsterConfirm>.Instance.gameObject.SetActive( true );
		SingletonMonoBehaviour<BoostMonsterConfirm>.Instance.onCompletedConfirm = onCompleted;
		
		if( ( masterData.currency == Currency.Jewel ) )
		{
			SingletonMonoBehaviour<BoostMonsterConfirm>.Instance.badge.spriteName = "badge_BM_ruby";
		}
		else
		{
			SingletonMonoBehaviour<BoostMonsterConfirm>.Instance.badge.spriteName = "badge_BM_coin";
		}
		
		SingletonMonoBehaviour<BoostMonsterConfirm>.Instance.boostMonsterName.gameObject.SetActive( true );
		SingletonMonoBehaviour<BoostMonsterConfirm>.Instance.boostMonsterName.text = masterData.GetName();
		SingletonMonoBehaviour<BoostMonsterConfirm>.Instance.icon.spriteName = masterData.iconName;

		InputBlock.On( false );
		var position = SingletonMonoBehaviour<BoostMonsterConfirm>.Instance.transform.localPosition;
		position.x = 0;
		position.y = 60;
		iTween.MoveTo( SingletonMonoBehaviour<BoostMonsterConfirm>.Instance.gameObject, iTween.Hash(
			"position", position,
			"time", 0.2f,
			"islocal", true,
			"easetype" , iTween.EaseType.easeOutQuad ) );

		EventChannel.SendNotification( InGameEvent.ShowBoostMonsterConfirmWindow, null );
	}
	
	//---------------------------------------------------------------
	//---------------------------------------------------------------
	void Hide()
	{
		BoostMonsterMenu.SetButtonActive(true);
		Audio.PlaySE( AudioClips.Find( "SE_UI_15" ) );
		// Hide only slides the window away and leaves the object active.
		iTween.MoveTo( SingletonMonoBehaviour<BoostMonsterConfirm>.Instance.gameObject, iTween.Hash(
			"position", originalPosition,
			"time", 0.2f,
			"islocal", true,
			"easetype" , iTween.EaseType.easeOutQuad ) );
		
		InputBlock.Off();
	}
	
	//---------------------------------------------------------------
	//---------------------------------------------------------------
	public static void SetEnableCloseButton( bool enable )
	{
		SingletonMonoBehaviour<BoostMonsterConfirm>.Instance.closeButton.isEnabled = enable;
	}
	
	//---------------------------------------------------------------
	//---------------------------------------------------------------
	public void OnClickUseBoostMonster()
	{
		Hide();
		// Disabled before the callback so a second tap during the slide-out cannot trigger a
		// second use.
		okButton.isEnabled = false;

		onCompletedConfirm( true );
	}
	
	//---------------------------------------------------------------
	//---------------------------------------------------------------
	public void OnClickClose()
	{
		Hide();
		// Reports false, which the button's handler treats as a cancel and ignores.
		onCompletedConfirm( false );
	}
} // class end
