using System;
using UnityEngine;
using Xunit;

// The treasure box ("item/DroppedBox2.prefab", DroppedBox) in a stage made as BattleTests makes one: a monster's drop,
// and a box of the stage file's own.
[Collection("Engine")]
public class BoxTests : IDisposable
{
	readonly BattleTests battle_ = new BattleTests();

	public void Dispose()
	{
		battle_.Dispose();
	}

	[Fact]
	public void AMonstersDropLandsAndTheHeroBreaksItForGold()
	{
		// A goblin that carries coins, and an orc further off that keeps the round going.
		battle_.AddStage(10196, @"[{""level"":""stage_test"",""startpoint"":-1,""endpoint"":-1,""detail"":[{""round"":[{""mobs"":[
			{""point"":""1"",""mob"":""102"",""level"":1,""keymob"":true,""coin"":1},
			{""point"":""5"",""mob"":""103"",""level"":1,""keymob"":true}]}]}]}]");
		SharedData.autoPlay = true;
		battle_.StartStage(10196);
		AI goblin = BattleTests.Mob(102);
		BattleTests.Run(30f, () => goblin.IsDead());
		Vector3 fell = goblin.GetPosition();

		// The drop flies from where the goblin fell and lands 1 unit away, then the party can find it.
		DroppedBox box = (DroppedBox)UnityEngine.Object.FindObjectOfType(typeof(DroppedBox));
		AI boxAI = box.GetComponentInChildren<AI>();
		Assert.DoesNotContain(boxAI, LevelRoundData.instance.GetMobAIList());
		BattleTests.Run(0.6f);
		Assert.Contains(boxAI, LevelRoundData.instance.GetMobAIList());
		Assert.Equal(1.0, Vector3.Distance(fell, box.transform.position), 3);

		// The hero breaks it (5 hits) and BoxDie pays 11 gold in round 1 (100 r² + 10, r = 1 / 10); then it goes.
		int coin = LevelScoreData.instance.coin;
		BattleTests.Run(10f, () => !box);
		Assert.False(box);
		Assert.Equal(coin + 11, LevelScoreData.instance.coin);
	}

	// A box of the first round with no delay (stage 10102's) is placed when the round starts, as a delayed one is.
	[Fact]
	public void AFirstRoundBoxWithoutADelayIsPlacedWhenTheRoundStarts()
	{
		battle_.StartStage(10102);
		BattleTests.Run(1f, () => null != UnityEngine.Object.FindObjectOfType(typeof(DroppedBox)));
		Assert.NotNull(UnityEngine.Object.FindObjectOfType(typeof(DroppedBox)));
	}
}
