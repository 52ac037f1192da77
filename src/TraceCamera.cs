using UnityEngine;
using System.Collections;

/// <summary>
/// Moves the field camera (this object) along x. It keeps the leader at the place it had when
/// the leader was set; at the intro (DeployEnemyStart) it pans right over the whole field so that
/// every enemy drops in as it comes into view, comes back, and sends DeployEnemyEnd.
/// </summary>
public class TraceCamera : SingletonMonoBehaviour<TraceCamera>
{
	/// <summary>Shown width when there is no FieldCamera.</summary>
	public float viewWidth = 640f;
	public float panTime = 1.5f;
	public float holdTime = 0.8f;
	public float returnTime = 1.0f;

	private FieldBase traceTarget;
	private float traceOffsetX;
	private bool panning;

	void Awake()
	{
		base.Awake();
		EventChannel.inGameEventReceiver += ReceiveInGameEvent;
	}

	void OnDestroy()
	{
		EventChannel.inGameEventReceiver -= ReceiveInGameEvent;
	}

	/// <summary>
	/// Follows the leader, keeping the leader's standing place (after it appears) where it is now.
	/// </summary>
	public static void SetTraceFieldBase(FieldBase fieldBase)
	{
		Instance.traceTarget = fieldBase;
		Instance.traceOffsetX = Instance.transform.localPosition.x - FieldSettings.FieldBaseAllyPosition.x;
	}

	/// <summary>
	/// The field x of the right edge of the view.
	/// </summary>
	public static float GetCameraPositionRight()
	{
		return Instance.transform.localPosition.x + Instance.GetViewWidth() / 2f;
	}

	private float GetViewWidth()
	{
		if (FieldCamera.Instance != null && FieldCamera.Instance.GetComponent<tk2dCamera>() != null)
		{
			return FieldCamera.GetWidth();
		}
		return viewWidth;
	}

	private void ReceiveInGameEvent(InGameEvent eventId, object data)
	{
		switch (eventId)
		{
		case InGameEvent.DeployEnemyStart:
			StartCoroutine(DeployEnemyDirection());
			break;
		}
	}

	void LateUpdate()
	{
		if (panning || traceTarget == null)
		{
			return;
		}
		// The leader walks in from off screen at the start; the camera waits for it.
		float x = Mathf.Max(traceTarget.transform.localPosition.x, FieldSettings.FieldBaseAllyPosition.x) + traceOffsetX;
		SetX(x);
	}

	private IEnumerator DeployEnemyDirection()
	{
		panning = true;
		float home = transform.localPosition.x;
		// The far end of the deploy area must come into view.
		float fieldRight = FieldSettings.FieldBaseAllyPosition.x + FieldSettings.GetFieldWidth() + FieldSettings.DeployAreaWidth;
		float far = Mathf.Max(home, fieldRight - GetViewWidth() / 2f);
		yield return StartCoroutine(Pan(home, far, panTime));
		yield return new WaitForSeconds(holdTime);
		yield return StartCoroutine(Pan(far, home, returnTime));
		panning = false;
		EventChannel.SendNotification(InGameEvent.DeployEnemyEnd);
	}

	private IEnumerator Pan(float from, float to, float time)
	{
		float elapsed = 0f;
		while (elapsed < time)
		{
			elapsed += Time.deltaTime;
			SetX(Mathf.Lerp(from, to, EaseCurve.Evaluate("easeInOutQuad", elapsed / time)));
			yield return null;
		}
		SetX(to);
	}

	private void SetX(float x)
	{
		Vector3 position = transform.localPosition;
		position.x = x;
		transform.localPosition = position;
	}
}
