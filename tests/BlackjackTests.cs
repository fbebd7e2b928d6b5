using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityStandIn;
using Xunit;

// J1: blackjack at the bar (the dialogue's "show blackjack table" action opens it): bet with Pot+,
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
