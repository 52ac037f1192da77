/*
 * UI button for one boost monster slot. Initialize pulls the slot's data from BMUserData by index
 * and fills in the count, icon, currency badge and extra badge. In-game events then switch
 * availability through SetEnable, which weighs a used flag, the remaining count, two disable flags
 * and the online state. A click opens the confirm or detail window. A confirmed use decrements the
 * count, starts the recovery timer, asks the server to record the use and spawns the monster
 * prefab.
 */
using UnityEngine;

//---------------------------------------------------------------
//---------------------------------------------------------------
public class BoostMonsterButton : MonoBehaviour 
{
	//---------------------------------------------------------------
	//---------------------------------------------------------------
	public GameObject disableFrame;
	public UILabel count;
	public GameObject badge;
	public int index;
	public UISprite sprite;
	public UISprite disableBackground;
	public UISprite currencyBadge;
	public BoostMonsterDetail detailWindow;
	BMUserData.Detail detail;
	UIButton button;
	/// <summary>
	/// Set by a use; it blocks enabling until a PrepareNextWave resets it for once-per-wave
	/// monsters or Initialize runs again.
	/// </summary>
	bool used;
	
	/// <summary>
	/// forceDisable also keeps the button off on UserInputStart, which plain disabled does not.
	/// </summary>
	bool forceDisable;
	bool disabled;
	
	//---------------------------------------------------------------
	//---------------------------------------------------------------
	void Awake() 
	{
		button = GetComponent<UIButton>();
		forceDisable = false;
		disabled = false;
	}

	//---------------------------------------------------------------
	//---------------------------------------------------------------
	void Start() 
	{
		EventChannel.inGameEventReceiver += ReceiveInGameEvent;
	}
	
	//---------------------------------------------------------------
	//---------------------------------------------------------------
	void Update() 
	{
	}
	
	//---------------------------------------------------------------
	//---------------------------------------------------------------
	void OnDestroy()
	{
		EventChannel.inGameEventReceiver -= ReceiveInGameEvent;
	}

	//---------------------------------------------------------------
	//---------------------------------------------------------------
	public void OnClickBoostMonster()
	{
		// A usable slot goes straight to confirmation. Otherwise the detail window opens only when
		// BMChecker allows use, and it receives OnRecovery so a recovered monster can refresh this
		// button. If BMChecker does not allow use, the confirm window opens in its cannot-use
		// state.
		if( CanSetEnable() == true )
		{
			BoostMonsterConfirm.Show( detail.masterData, OnCompletedConfirm );
			return;
		}
		
		if( BMChecker.CanUse( detail.masterData.id) == true )
		{
			detailWindow.Show( detail, OnRecovery, OnCompletedConfirm );
		}
		else
		{
			BoostMonsterConfirm.Show( detail.masterData, OnCompletedConfirm );
		}
	}
	
	//---------------------------------------------------------------
	//---------------------------------------------------------------
	public void Initialize()
	{
		// Must follow BMUserData.Initialize, and must run before any click or event, because those
		// dereference detail.
		button.isEnabled = false;
		
		detail = BMUserData.Get( index );
		count.text = detail.count.ToString();
		used = false;
		sprite.gameObject.SetActive( true );
		sprite.spriteName = detail.masterData.iconName;
		
		if( ( detail.masterData.currency == Currency.Jewel ) )
		{
			currencyBadge.spriteName = "badge_BM_ruby";
		}
		else
		{
			currencyBadge.spriteName = "badge_BM_coin";
		}
		
		// The extra badge appears only for counts of 2 or more.
		if( detail.count <= 1 )
		{
			badge.SetActive( false );
		}
		else
		{
			badge.SetActive( true );
		}
		
		// Both branches leave the button disabled; with no uses left the tutorial control
		// component is also removed.
		if( detail.count > 0 )
		{
			SetEnable( false );
		}
		else
		{
			var  tutorialControlComponent = GetComponent<NGUIButtonTutorialControl>();
			Destroy( tutorialControlComponent );
			SetEnable( false );
		}
	}
	
	//---------------------------------------------------------------
	//---------------------------------------------------------------
	void OnRecovery()
	{
		Initialize();
		SetEnable( true );
	}
	
	//---------------------------------------------------------------
	//---------------------------------------------------------------
	void OnCompletedConfirm( bool used )
	{
		if( used == false )
		{
			return;
		}
		
		// The server call is not awaited: the count and recovery timer change locally at once, and
		// the result is only logged.
		DravaLin.HMonsterData.UseMonster( OnCompletedUseMonster, InGame.GetStageId(), detail.masterData.id );
		
		detail.count--;
		count.text = detail.count.ToString();
		this.used = true;
		
		// Recovery time in seconds, e.g. 30 minutes becomes 1800; any value other than -1 makes
		// SetEnable draw a recovery fill.
		detail.userData.remainingTime = detail.masterData.recoveryMinutes * 60;
		SetEnable( false );
		disableFrame.SetActive( true );
		var prefab = InGame.prefabBoostMonsters[ detail.masterData.id ];
		// The spawned BoostMonster runs its own entry, boost and exit, and sends the direction
		// events this button reacts to.
		Teltetor.Utils.InstantiateGameObject( prefab, new Vector2( -700, 300 ), SingletonMonoBehaviour< Field >.Instance.transform );
		KPI.UseBoostMonster( detail.masterData.id );
	}
	
	//---------------------------------------------------------------
	//---------------------------------------------------------------
	void OnCompletedUseMonster( DravaLin.HResult result )
	{
		Debug.Log( "sucessfull=" + result.successful );
	}
	
	//---------------------------------------------------------------
	//---------------------------------------------------------------
	public void ReceiveInGameEvent( InGameEvent eventId, object eventData )
	{
		switch( eventId )
		{
		case InGameEvent.Start:
			SetEnable( true );
			break;
		
		case InGameEvent.End:
			SetEnable( false );
			break;
		
		case InGameEvent.UserInputStart:
			SetEnable( true, eventId );
			break;

		case InGameEvent.UserInputEnd:
			SetEnable( false, eventId );
			break;
		
		case InGameEvent.PrepareNextWave:
			// Only once-per-wave monsters with uses left re-arm here.
			if( detail.count > 0 && detail.masterData.effectType == MasterBoostMonster.EffectType.OnceInWave)
			{
				used = false;
				SetEnable( true );
			}
			break;

		case InGameEvent.BoostMonsterDirectionStart:
			SetEnable( false, eventId );
			break;

		case InGameEvent.BoostMonsterDirectionEnd:
			SetEnable( true, eventId );
			break;
		}
	}
	
	//---------------------------------------------------------------
	//---------------------------------------------------------------
	public void SetDisable( bool disable )
	{
		disabled = disable;
		SetEnable( !disable );
	}
	
	//---------------------------------------------------------------
	//---------------------------------------------------------------
	public void SetForceDisable( bool disable )
	{
		forceDisable = disable;
		disabled = disable;
		SetEnable( !disable );
	}
	
	//---------------------------------------------------------------
	//---------------------------------------------------------------
	public bool CanSetEnable()
	{
		// Every condition must hold; e.g. a slot with count 1 turns false right after use, since
		// used becomes true and count drops to 0.
		if( 
			used == false && 
			detail.count > 0 && 
			disabled == false && 
			forceDisable == false && 
			DravaLin.HUtil.Onlined == true
		)
		{
			return true;
		}
		
		return false;
	}
	
	//---------------------------------------------------------------
	//---------------------------------------------------------------
	public void SetEnable( bool enable, InGameEvent eventId = InGameEvent.Nop )
	{
		// When the slot is not usable, the event decides: UserInputStart and
		// BoostMonsterDirectionEnd can still enable the button so a click opens a window, while
		// calls without an event only hide the frame and leave isEnabled as it was.
		if( enable == true && CanSetEnable() == true )
		{
			button.isEnabled = true;
			disableFrame.SetActive( false );

			disableBackground.gameObject.SetActive( false );
		}
		else
		{
			switch( eventId )
			{
			case InGameEvent.UserInputEnd:
				button.isEnabled = false;
				disableFrame.SetActive( true );
				break;
			case InGameEvent.UserInputStart:
				if( forceDisable == false )
				{
					button.isEnabled = true;
					disableFrame.SetActive( false );
				}
				else
				{
					button.isEnabled = false;
					disableFrame.SetActive( true );
				}
				break;
			case InGameEvent.BoostMonsterDirectionStart:
				button.isEnabled = false;
				disableFrame.SetActive( true );
				break;
			case InGameEvent.BoostMonsterDirectionEnd:
				button.isEnabled = true;
				disableFrame.SetActive( false );
				break;
			default:
				disableFrame.SetActive( false );
				break;
			}
			
			// The overlay shows whenever the slot is not usable; it is fully filled for locked or
			// ready slots and shows the recovery rate otherwise.
			disableBackground.gameObject.SetActive( true );
			
			if( detail.locked )
			{
				disableBackground.fillAmount = 1.0f;
				return;
			}
			
			// A monster with no user record has no recharge to show either.
			if( detail.userData == null || detail.userData.remainingTime == -1 )
			{
				disableBackground.fillAmount = 1.0f;
				return;
			}
			
			disableBackground.fillAmount = detail.userData.GetRemainingRate();
		}
	}
} // class end
