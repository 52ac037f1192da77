/// <summary>
/// Events of the battle field, sent through EventChannel.fieldEventReceiver.
/// </summary>
public enum FieldEvent
{
	// Data: List&lt;FieldEventData.DeployAlly&gt;.
	Deployed,
	DeployMyMonster,
	LeaderDown,
}
