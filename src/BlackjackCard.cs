/*
 * Holds a playing card's rank, suit and sprite and maps each rank to blackjack points. It also
 * declares two serializable data rows, one for betting limits by reputation and one for money
 * sprites keyed by cash value. An Ace scores 1 here; BlackjackPlayer.GetHandValue adds the extra
 * 10 when the hand allows it.
 */
using System.Collections.Generic;
using UnityEngine;

public class BlackjackCard {
    public BlackjackCardRank rank;
    public BlackjackCardSuit suit;
    public Sprite sprite;

    public int GetValue() {
        return RankToValue(rank);
    }

    public override string ToString() {
        return string.Format("{0} {1}", rank, suit);
    }

    int RankToValue(BlackjackCardRank rank) {
        switch (rank) {
            case BlackjackCardRank.Ace:
            case BlackjackCardRank.Two:
            case BlackjackCardRank.Three:
            case BlackjackCardRank.Four:
            case BlackjackCardRank.Five:
            case BlackjackCardRank.Six:
            case BlackjackCardRank.Seven:
            case BlackjackCardRank.Eight:
            case BlackjackCardRank.Nine:
                // These ranks are cast to char and parsed as a one-digit number, so their enum
                // values must be digit character codes; e.g. a value of '7' yields 7.
                return int.Parse((((char)rank).ToString()));
            case BlackjackCardRank.Ten:
            case BlackjackCardRank.Jack:
            case BlackjackCardRank.Queen:
            case BlackjackCardRank.King:
                return 10;
            default:
                // Any rank not listed above scores 1.
                return 1;
        }
    }
}

[System.Serializable]
public class BlackjackReputationBettingLimit {
    public int reputation;
    public int bettingIncrement;
    public int bettingLimit;
    public int bettingLimitWithSkill;
}

[System.Serializable]
public class BlackjackMoneySpriteContainer {
    public int cashValue;
    public List<Sprite> moneySprites;
}
