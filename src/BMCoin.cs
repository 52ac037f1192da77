/*
 * Coin boost: records GenerateCoin with the detail's variation in BoostData, which is the key
 * BMChecker tests before allowing another coin boost, and attaches a FieldEnemyCoinGenerator
 * initialised with that variation to every enemy in the current wave.
 */
using AssemblyCSharp;
using Teltetor;

public class BMCoin : BoostMonster
{
	override protected void Boost()
	{
		Audio.PlaySE(AudioClips.Find("SE_F_21"));
		BoostData.AddDetail(BoostData.Key.GenerateCoin, detail.variation, true);

		var allEnemies = EnemyManager.GetCurrentWaveAllEnemies();
		foreach (var enemy in allEnemies)
		{
			var enemyCoin = enemy.gameObject.AddComponent<FieldEnemyCoinGenerator>();
			enemyCoin.Initialize(detail.variation);
		}

		TelopManager.ShowBoost(detail.GetDescription());
	}
}
