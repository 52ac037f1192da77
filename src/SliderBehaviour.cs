/*
 * Animates a progress bar from currentCount toward currentCount plus an increment out of
 * goalCount, then flashes the label and bar green for blinkTime seconds before setting them white.
 * Start shows the current value first and then adds plusCount.
 */
using UnityEngine;
using System.Collections;

public class SliderBehaviour : MonoBehaviour {

	public bool			isPercent;
	public UILabel		label;
	public UISlider		slider;
	public string		desc;
	public float		duration;
	public float		blinkTime;
	
	public int			goalCount;
	public int			currentCount;
	public int			plusCount;
	
	// Use this for initialization
	void Start () {
		Set ();
		
		Plus ( plusCount );
	}

	private void Set(){
		if( isPercent ){
			// Float casts avoid integer division: 3 of 10 gives 30%; the value is not formatted,
			// so other ratios can print several decimals.
			label.text = ( (float)currentCount/(float)goalCount * 100.0f ).ToString() + "%";
		}else{
			label.text = desc + " " + currentCount.ToString() + " / " + goalCount.ToString(); 
		}
		
		slider.value = (float)currentCount/(float)goalCount;
	}
	private void Set( string color ){
		if( isPercent ){
			label.text = "[" + color + "]" + ( (float)currentCount/(float)goalCount * 100.0f ).ToString() + "%";
		}else{
			// NGUI colour tag; the [-] closes it so only the count is tinted.
			label.text = desc + " [" + color + "]" + currentCount.ToString() + "[-]" + " / " + goalCount.ToString(); 
		}
		
		slider.value = (float)currentCount/(float)goalCount;
	}
	
	public void Plus( int count  ){
		
		// Fractions are taken before currentCount grows: 3 of 10 plus 2 tweens the bar from 0.3 to
		// 0.5 over duration, while the label keeps the old count until Complete rewrites it.
		var prev = (float)currentCount / (float)goalCount;
		var to = (float)(currentCount + count) / (float)goalCount;
		currentCount += count;
		
		
		Hashtable hash = new Hashtable();
		hash.Add ( "from" , prev );
		hash.Add ( "to" , to );
		hash.Add ( "time" , duration );
		hash.Add ( "onupdate" , "UpdateSliderValue" );
		hash.Add ( "onupdatetarget" , gameObject );
		hash.Add ( "oncomplete" , "Complete" );
		hash.Add ( "oncompletetarget" , gameObject );

		
		iTween.ValueTo( gameObject, hash );
	}
	
	private void UpdateSliderValue( float val ){
		slider.value = val;
	}
	
	private void Complete(){
		Debug.Log ( "done" );
		ChangeDescColor( "00ff00" );
		ChangeSliderColor ( Color.green );
	}
	
	private void ChangeDescColor( string colorCode ){
		Set ( colorCode );
		
		Invoke( "RestoreDescColor", blinkTime );
	}
	
	private void ChangeSliderColor( Color color ){
		slider.foregroundWidget.color = color;
		
		Invoke( "RestoreSliderColor", blinkTime );
	}
	
	private void RestoreDescColor(){
		Set ( "ffffff" );
	}
	
	private void RestoreSliderColor(){
		slider.foregroundWidget.color = Color.white;
	}
}
