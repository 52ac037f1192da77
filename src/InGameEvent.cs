/// <summary>
/// Events of the in-game flow, sent through EventChannel.inGameEventReceiver.
/// </summary>
public enum InGameEvent
{
	// No event; the default where an event id is optional.
	Nop,
	Initialize,
	AppearFieldBaseAllyStart,
	AppearFieldBaseAllyEnd,
	DeployEnemyStart,
	DeployEnemyEnd,
	// Data: true when the game goes on after a continue, false at a normal start.
	Ready,
	PrepareStart,
	Start,
	StartTutorial,
	EndTutorial,
	TurnStart,
	UserInputStart,
	UserInputEnd,
	TurnEnd,
	PrepareNextWave,
	WaveEnd,
	CrisisStart,
	CrisisEnd,
	BoostMonsterDirectionStart,
	BoostMonsterDirectionEnd,
	ShowBoostMonsterConfirmWindow,
	LastBonusStart,
	End,
	UserWin,
	UserLose,
	UserForceLose,
	Continue,
	MoveAlliesByWin,
	JumpLeader,
	StageClear,
	StageCompleteDirectionPhase1,
	StageCompleteDirectionPhase2,
	StageCompleteDirectionPhase3,
}
