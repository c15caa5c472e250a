using Xunit;

// The character table as the screens read it, over the data files shipped in src/Resources/text/data.
[Collection("Engine")]
public class TablesTests
{
	public TablesTests()
	{
		StandIn.Engine.Reset();
	}

	[Fact]
	public void StatusAtALevelComesFromTheTableOfTheAttackType()
	{
		// Archer (id 2) attacks: statusAttack.txt level 3; past the last level the last row holds.
		sStatusData status = A.f.GetStatus(1, 2, 3, CharacterType.Player, false);
		Assert.Equal(120, status.hp);
		Assert.Equal(20, status.atk);
		Assert.Equal(3, status.def);
		Assert.Equal(24, A.f.GetStatus(1, 2, 99, CharacterType.Player, false).atk);
		// Knight (id 1) defends: statusDefense.txt level 1.
		Assert.Equal(150, A.f.GetStatus(1, 1, 1, CharacterType.Player, false).hp);
	}

	[Fact]
	public void LevelFollowsTheCumulativeExp()
	{
		// levelUpGoldList.txt: level 2 starts at 100 exp, 3 at 250, 4 at 450, 5 (the cap) at 700.
		Assert.Equal(1, A.f.GetLevelFromExp(0));
		Assert.Equal(1, A.f.GetLevelFromExp(99));
		Assert.Equal(2, A.f.GetLevelFromExp(100));
		Assert.Equal(3, A.f.GetLevelFromExp(449));
		Assert.Equal(5, A.f.GetLevelFromExp(700));
		Assert.Equal(5, A.f.GetLevelFromExp(100000));
		Assert.Equal(5, A.f.maxLevelCap);
		// The exp gauge of level 3 runs from where level 2 ends to where level 3 ends.
		Assert.Equal(250, A.f.GetCharacterExp(2));
		Assert.Equal(450, A.f.GetCharacterExp(3));
	}

	[Fact]
	public void SellPriceGoesByGrade()
	{
		// Mage (id 3) is grade 3; TB_M_CHAR_SELL_PRICE.txt pays 500 for grade 3; unknown ids pay nothing.
		Assert.Equal(3, A.f.mu(3));
		Assert.Equal(500, A.f.GetSellPrice(3));
		Assert.Equal(0, A.f.GetSellPrice(999));
	}
}
