/*
 * Holds one blackjack participant's hand and funds, and totals the hand with soft-ace handling.
 */
using System.Collections.Generic;
using System.Linq;

public class BlackjackPlayer {

    public bool isPlayer;

    public List<BlackjackCard> hand;

    public int funds;

    public bool HasAce() {
        return hand.Exists(x => x.rank == BlackjackCardRank.Ace);
    }

    public int GetHandValue() {
        if (HasAce()) {
            // Aces score 1 each, and one is raised to 11 only while the total stays at 21 or less;
            // e.g. Ace+Six gives 17.
            if (hand.Sum(x => x.GetValue()) + 10 > 21) {
                return hand.Sum(x => x.GetValue());
            }
            else {
                return hand.Sum(x => x.GetValue()) + 10;
            }

        }
        else {
            return hand.Sum(x => x.GetValue());
        }
    }
}
