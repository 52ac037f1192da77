/*
 * Build makes one root object on the "UI" layer carrying a UIPanel, then creates each widget
 * through InGamePrefabs.Child, with the root or another widget as the parent argument. Each widget
 * is handed to the component that drives it: new ones added to the root (TelopManager,
 * EnemyCounter, InputBlock, SummonMonsterDirection), ones already on the inGame object
 * (CubeShuffle, InGameEnd, InGame) and the scene's InGameStartDirection. Buttons and tweens reach
 * their handlers by method name through NGUI EventDelegate. Most widgets are switched off once
 * they are wired, so they start hidden.
 */
using UnityEngine;

/// <summary>
/// The in-game scene's NGUI layer: the intro labels, the telop, the enemy counter, the input
/// blocker, the summon direction, the result and continue windows and the boost monster menu.
/// </summary>
public static class InGameUi
{
	/// <summary>
	/// Precondition: inGame must already carry CubeShuffle, InGameEnd and InGame, and the scene
	/// must hold an InGameStartDirection, because the results of GetComponent and FindObjectOfType
	/// are used without null checks.
	/// </summary>
	public static void Build(GameObject inGame, GameObject field)
	{
		GameObject root = new GameObject("UI Root");
		root.layer = LayerMask.NameToLayer("UI");
		root.AddComponent<UIPanel>();

		BuildIntro(root);

		// The telop is a sprite with a child label that starts empty; TelopManager gets both
		// references before the telop is hidden.
		GameObject telop = Widget<UISprite>(root, "Telop").gameObject;
		TelopManager telopManager = root.AddComponent<TelopManager>();
		telopManager.telop = telop;
		telopManager.label = Label(telop, "Label", "");
		telop.SetActive(false);

		// The counter starts at "0" enemies and wave "0/0", and stays hidden until something turns
		// counter back on.
		GameObject counter = Widget<UISprite>(root, "EnemyCounter").gameObject;
		EnemyCounter enemyCounter = root.AddComponent<EnemyCounter>();
		enemyCounter.root = counter;
		enemyCounter.labelEnemy = Label(counter, "Enemy", "0");
		enemyCounter.labelWave = Label(counter, "Wave", "0/0");
		counter.SetActive(false);

		InputBlock block = root.AddComponent<InputBlock>();
		block.blocker = Widget<UISprite>(root, "Blocker").gameObject;
		block.mask = Widget<UISprite>(root, "Mask").gameObject;

		// The summon direction takes its spline effect prefab from InGamePrefabs, and its label
		// and black-out start hidden.
		SummonMonsterDirection summon = root.AddComponent<SummonMonsterDirection>();
		summon.prefabEffectSpline = InGamePrefabs.EffectSplinePrefab("EffectSummonSpline");
		summon.labelCommonMonster = Label(root, "LabelCommonMonster", "Monster!").gameObject;
		summon.labelCommonMonster.SetActive(false);
		summon.blackOut = Widget<UISprite>(root, "BlackOut").gameObject;
		summon.blackOut.SetActive(false);

		// The shuffle message belongs to the root, but its reference is stored on the CubeShuffle
		// component of the inGame object.
		GameObject shuffle = Label(root, "ShuffleMessage", "Shuffle!").gameObject;
		inGame.GetComponent<CubeShuffle>().shuffleMessage = shuffle;
		shuffle.SetActive(false);

		// These come last, and both hang their windows and menu under the same root.
		BuildEndWindows(root, inGame);
		BoostMonsterUi.Build(root, inGame);
	}

	/// <summary>
	/// Returns the added component rather than the object, so callers that need the object use
	/// .gameObject.
	/// </summary>
	public static T Widget<T>(GameObject parent, string name) where T : Component
	{
		GameObject go = InGamePrefabs.Child(parent, name);
		return go.AddComponent<T>();
	}

	public static UILabel Label(GameObject parent, string name, string text)
	{
		UILabel label = Widget<UILabel>(parent, name);
		label.text = text;
		return label;
	}

	/// <summary>A button whose click calls method on target.</summary>
	public static UIButton Button(GameObject parent, string name, string text, MonoBehaviour target, string method)
	{
		// With a null target the button gets no click handler; either way its text sits in a child
		// label named "Label".
		GameObject go = Widget<UISprite>(parent, name).gameObject;
		UIButton button = go.AddComponent<UIButton>();
		if (target != null)
		{
			button.onClick.Add(new EventDelegate(target, method));
		}
		Label(go, "Label", text);
		return button;
	}

	/// <summary>
	/// The stage information, Ready and Go labels. Each label's tween ends its step of the intro
	/// (InGameStartDirection's OnCompleteShowReady and OnCompleteShowGo), then hides the label and
	/// rewinds, so a continue plays it again.
	/// </summary>
	static void BuildIntro(GameObject root)
	{
		// FindObjectOfType returns the first match found, so the scene is expected to hold just
		// one InGameStartDirection.
		InGameStartDirection direction = Object.FindObjectOfType<InGameStartDirection>();
		direction.labelStageInfomation = Label(root, "LabelStageInfomation", StageLabel()).gameObject;
		direction.labelStageInfomation.SetActive(false);
		direction.labelReady = IntroLabel(root, "LabelReady", "Ready", direction, "OnCompleteShowReady");
		direction.labelGo = IntroLabel(root, "LabelGo", "Go!", direction, "OnCompleteShowGo");
	}

	static string StageLabel()
	{
		// Gives an empty string when StageData has no instance or no cached stage; otherwise
		// "Stage " followed by the number from GetStageNumber.
		StageList.Detail stage = StageData.Instance != null ? StageData.cachedStageDetail : null;
		return stage != null ? "Stage " + StageData.GetStageNumber(stage.stageId) : "";
	}

	/// <summary>
	/// Each intro label fades its alpha from 0 to 1 over 0.6 seconds. The direction's handler is
	/// added first, so it runs before the label hides itself.
	/// </summary>
	static GameObject IntroLabel(GameObject root, string name, string text, InGameStartDirection direction, string onComplete)
	{
		GameObject go = Label(root, name, text).gameObject;
		TweenAlpha tween = go.AddComponent<TweenAlpha>();
		tween.from = 0f;
		tween.to = 1f;
		tween.duration = 0.6f;
		tween.onFinished.Add(new EventDelegate(direction, onComplete));
		tween.onFinished.Add(new EventDelegate(() =>
		{
			UITweener.Begin<TweenAlpha>(go, tween.duration);
			go.SetActive(false);
		}));
		go.SetActive(false);
		return go;
	}

	/// <summary>The result window (a win) and the continue window (a loss), both hidden.</summary>
	static void BuildEndWindows(GameObject root, GameObject inGame)
	{
		InGameEnd end = inGame.GetComponent<InGameEnd>();
		InGame game = inGame.GetComponent<InGame>();

		end.resultWindow = Widget<UISprite>(root, "ResultWindow").gameObject;
		Label(end.resultWindow, "Message", "Stage Clear!");
		InGameResultWindow result = end.resultWindow.AddComponent<InGameResultWindow>();
		result.labelScore = Label(end.resultWindow, "Score", "0");
		result.labelStar = Label(end.resultWindow, "StarCount", "0");
		// Three stars, named Star1 to Star3 from index i plus one, all use the "result_star"
		// sprite and start hidden.
		result.stars = new GameObject[3];
		for (int i = 0; i < result.stars.Length; i++)
		{
			result.stars[i] = Widget<UISprite>(end.resultWindow, "Star" + (i + 1)).gameObject;
			result.stars[i].GetComponent<UISprite>().spriteName = "result_star";
			result.stars[i].SetActive(false);
		}
		// Both windows have a button that calls InGame.OnClickBackToMap, labelled "OK" here and
		// "Give up" in the continue window.
		Button(end.resultWindow, "BackToMap", "OK", game, "OnClickBackToMap");
		end.resultWindow.SetActive(false);

		end.continueWindow = Widget<UISprite>(root, "ContinueWindow").gameObject;
		Label(end.continueWindow, "Message", "Continue?");
		Button(end.continueWindow, "Continue", "Continue", game, "OnClickContinue");
		Button(end.continueWindow, "BackToMap", "Give up", game, "OnClickBackToMap");
		end.continueWindow.SetActive(false);
	}
}
