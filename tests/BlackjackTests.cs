using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityStandIn;
using Xunit;

// Blackjack at the bar (the dialogue's "show blackjack table" action opens it): bet with Pot+,
// Deal, Hit or Stand, and the pot goes to the winner; the betting limits and the hand values.
public class BlackjackTests : PlayTest
{
	static BarBlackjackController Table { get { return Singleton<BarController>.instance.blackjackController; } }

	void OpenTable()
	{
		StartGame();
		NewGame();
		DriveTo(x => x.barLocationGo);
		// The gambler's dialogue opens the table.
		new DialogueShowBlackjackTable().ExecuteAction(Singleton<BarController>.instance, null);
		Engine.Run(0.2f);
		Assert.True(Table.IsShowing());
	}

	static int Bet { get { return RpgDataConfigs.so.GetCurrentBlackjackBettingIncrement(false); } }

	[Fact]
	public void AHandPaysThePotToTheWinner()
	{
		OpenTable();
		Random.InitState(7);
		int gold = Player.gold;

		Click(Table.potPlusButton);
		Assert.Equal(gold - Bet, Player.gold);
		Assert.Equal("POT $" + Bet, Table.potFunds.text);
		Click(Table.dealButton);

		// Hit once, then stand; the hands' values show as the cards land.
		int player = 0, enemy = 0;
		bool hit = false;
		for (int frame = 0; frame < 3000 && !Table.potPlusButton.gameObject.activeSelf; frame++)
		{
			Engine.Step();
			int value;
			if (int.TryParse(Table.playerHandValue.text, out value) && value > 0) player = value;
			if (int.TryParse(Table.enemyHandValue.text, out value) && value > 0) enemy = value;
			if (Table.hitButton.gameObject.activeInHierarchy)
			{
				Click(hit ? Table.standButton : Table.hitButton);
				hit = true;
			}
		}
		Assert.True(Table.potPlusButton.gameObject.activeSelf, "the round did not end");

		bool won = player <= 21 && (enemy > 21 || player > enemy);
		bool draw = player <= 21 && player == enemy;
		Assert.Equal(gold - Bet + (won ? 2 * Bet : draw ? Bet : 0), Player.gold);
		Assert.Equal("POT $0", Table.potFunds.text);
		Assert.Equal("CASH $" + Player.gold, Table.playerFunds.text);
	}

	// The gambling skill's extra money (its roll made sure to succeed) comes with a won round only: a hand hit
	// until it busts (this seed's deal busts before a fifth card) loses just the bet.
	[Fact]
	public void ALostRoundPaysNoGamblingBonus()
	{
		OpenTable();
		var roll = SkillUpgradeConfigs.so.gamblingSkill.buffs[0];
		float chance = roll.value;
		roll.value = 1f;
		try
		{
			Data.UnlockSkill(SkillUpgradeConfigs.so.gamblingSkill);
			Random.InitState(7);
			int gold = Player.gold, player = 0;
			Click(Table.potPlusButton);
			Click(Table.dealButton);
			for (int frame = 0; frame < 3000 && !Table.potPlusButton.gameObject.activeSelf; frame++)
			{
				Engine.Step();
				int value;
				if (int.TryParse(Table.playerHandValue.text, out value) && value > 0) player = value;
				if (Table.hitButton.gameObject.activeInHierarchy)
					Click(Table.hitButton);
			}
			Assert.True(player > 21, "the hand did not bust");
			Assert.Equal(gold - Bet, Player.gold);
		}
		finally { roll.value = chance; }
	}

	// The pot grows by one increment a click up to the limit of the player's reputation.
	[Fact]
	public void ThePotStopsAtTheReputationsBettingLimit()
	{
		OpenTable();
		int limit = RpgDataConfigs.so.GetCurrentBlackjackBettingLimit(false);
		Assert.True(limit < RpgDataConfigs.so.GetBlackjackMaximumBettingLimit(false));

		for (int i = 0; i <= limit / Bet; i++)
			Click(Table.potPlusButton);

		Assert.Equal("POT $" + limit, Table.potFunds.text);
		Assert.Equal("Need more reputation to bet higher", Table.potMaximumBettingLimitText.text);
	}

	[Fact]
	public void WithLessThanOneIncrementNothingCanBeBet()
	{
		OpenTable();
		Data.AddGoldToPlayer(Bet - 1 - Player.gold);

		Click(Table.potPlusButton);

		Assert.Equal("POT $0", Table.potFunds.text);
		Assert.Equal("$" + Bet + " MINIMUM", Table.potMinimumBetText.text);
		Assert.False(Table.dealButton.gameObject.activeSelf);
		Assert.Equal(Bet - 1, Player.gold);
	}

	[Fact]
	public void LeavingBeforeTheDealRefundsThePot()
	{
		OpenTable();
		int gold = Player.gold;
		Click(Table.potPlusButton);
		Click(Table.potPlusButton);

		Click(Table.leaveButton);

		Assert.Equal(gold, Player.gold);
		Assert.False(Table.IsShowing());
	}

	// Aces count 1, or 11 while that keeps the hand at 21 or under; pictures count 10.
	[Theory]
	[InlineData("16", 17)]
	[InlineData("169", 16)]
	[InlineData("KQ", 20)]
	public void AHandIsValuedByBlackjackRules(string ranks, int value)
	{
		var hand = new BlackjackPlayer { hand = new List<BlackjackCard>() };
		foreach (char rank in ranks)
			hand.hand.Add(new BlackjackCard { rank = (BlackjackCardRank)rank });

		Assert.Equal(value, hand.GetHandValue());
	}
}
