// Stand-in for NGUI's UICamera: delivers UI events to objects by SendMessage and remembers the last hit.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	// What the last touch was over: the player sets it (through Press/Release/Tap) before sending the event.
	public static RaycastHit lastHit;

	// The object that received the last OnPress(true), until its release.
	public static GameObject pressedObject;

	// Sends funcName(obj) to every script on go, as NGUI does; inactive objects get nothing.
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go == null || !go.activeInHierarchy)
			return;
		go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	// Whether a touch can land on go: active, and its collider (if it has one) enabled. A disabled
	// collider is how NGUI turns a button off.
	public static bool CanHit(GameObject go)
	{
		if (go == null || !go.activeInHierarchy)
			return false;
		Collider col = go.GetComponent<Collider>();
		return col == null || col.enabled;
	}

	// A tap on go: OnPress(true), OnPress(false), then OnClick, with lastHit over go. False (and
	// nothing sent) when go cannot be hit.
	public static bool Tap(GameObject go)
	{
		if (!Press(go))
			return false;
		Release(go);
		Notify(go, "OnClick", null);
		return true;
	}

	// A finger put down on go: OnPress(true) with lastHit over go. False (and nothing sent) when go
	// cannot be hit.
	public static bool Press(GameObject go)
	{
		if (!CanHit(go))
			return false;
		SetLastHit(go);
		pressedObject = go;
		Notify(go, "OnPress", true);
		return true;
	}

	// A move of the held finger by delta (pixels): OnDrag(delta) to the pressed object.
	public static void Drag(Vector2 delta)
	{
		Notify(pressedObject, "OnDrag", delta);
	}

	// The finger lifted over the object `over` (null: over nothing): lastHit set to it, then
	// OnPress(false) to the pressed object.
	public static void Release(GameObject over)
	{
		SetLastHit(CanHit(over) ? over : null);
		GameObject pressed = pressedObject;
		pressedObject = null;
		Notify(pressed, "OnPress", false);
	}

	// lastHit over go's collider (a hit with no collider when go cannot be hit or has none).
	public static void SetLastHit(GameObject go)
	{
		Collider col = CanHit(go) ? go.GetComponent<Collider>() : null;
		RaycastHit hit = new RaycastHit();
		hit.collider = col;
		if (col != null)
			hit.point = col.transform.position;
		lastHit = hit;
	}
}
