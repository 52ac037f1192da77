using AssemblyCSharp;
using Teltetor;

public class BMCoin : BoostMonster
{
	override protected void Boost()
	{
		Audio.PlaySE(AudioClips.Find("SE_F_21"));
		BoostData.AddDetail(BoostData.Key.GenerateCoin, detail.variation, true);

		var allEnemies = EnemyManager.GetCurrentWaveAllEnemies();
		foreach (var i in allEnemies)
		{
			var enemyCoin = i.gameObject.AddComponent<FieldEnemyCoinGenerator>();
			enemyCoin.Initialize(detail.variation);
		}

		TelopManager.ShowBoost(detail.GetDescription());
	}
}
