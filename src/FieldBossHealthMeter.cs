/*
 * Shows a boss's health as a clipped bar plus a number. Initialize shows the meter, stores the
 * maximum and picks a sprite for the color, then starts the bar full, since health/healthMax is 1
 * there. UpdateMeter sets the text and clips the bar to current over max. For example, 250 of 1000
 * gives a width of 0.25. At zero or below the whole meter is hidden.
 */
using UnityEngine;

public class FieldBossHealthMeter : MonoBehaviour
{
	public tk2dClippedSprite meter;
	public tk2dTextMesh value;
	
	private int healthMax;
	private int healthValue
	{
		set
		{
			if(this.value != null)
			{
				this.value.text = value.ToString();
			}
			else
			{
				this.value.gameObject.SetActive(false);
			}
		}

		get
		{
			return System.Convert.ToInt32(value.text);
		}
	}
	
	//--------------------------------------------
	//	Monobehaviour method
	//--------------------------------------------
	// Use this for initialization
	private void Start()
	{
	}
	
	// Update is called once per frame
	private void Update()
	{
	}
	
	//--------------------------------------------
	//	Flow control
	//--------------------------------------------
	public void Initialize(int health,FieldCharacterColor color)
	{
		gameObject.SetActive(true);
		
		healthMax = health;
		
		meter.SetSprite(color.ToHelthMeterName());
		meter.ClipRect = new Rect(meter.ClipRect.x, meter.ClipRect.y, (float)health / (float)healthMax, meter.ClipRect.height);
		healthValue = health;
	}
	
	public void UpdateMeter(int currentHealth)
	{
		healthValue = currentHealth;
		if (currentHealth > 0)
		{
			meter.ClipRect = new Rect(meter.ClipRect.x, meter.ClipRect.y, (float)healthValue / (float)healthMax, meter.ClipRect.height);
		}
		else
		{
			gameObject.SetActive(false);
		}
	}
}
