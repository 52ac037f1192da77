/*
 * Boost monster that plays a sound effect, spawns a BMAreaBombBall 250 units right of and above
 * itself under the same parent, and shows a one-shot telop with its description; CanUse always
 * allows it.
 */
using AssemblyCSharp;
using Teltetor;

public class BMAreaBomb : BoostMonster
{
	override protected void Boost()
	{
		var bombBallPos = transform.localPosition;
		bombBallPos.x += 250;
		bombBallPos.y += 250;

		Audio.PlaySE(AudioClips.Find("SE_F_22"));

		var prefab = UnityEngine.Resources.Load("BoostMonster/BMAreaBombBall") as UnityEngine.GameObject;
		Utils.InstantiateEx<BMAreaBombBall>(prefab, bombBallPos, transform.parent);

		TelopManager.ShowBoostOneShot(detail.GetDescription());
	}

	public static bool CanUse()
	{
		return true;
	}
}
