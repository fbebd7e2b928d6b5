/*
 * Runs a two-seat blackjack game in the bar screen between the player and a randomly picked
 * opponent. In the betting phase the player moves gold into the pot one increment at a time. Deal
 * matches every player note with an opponent note, doubles the pot and deals four alternating
 * cards. Each dealt card flows DealCard → DealCardCo → OnCardDealt, which can end the round early
 * on a bust or five cards. The player's hit/stand buttons and the opponent's PerformEnemyTurnCo
 * take turns until CheckResultCo compares totals. PlayerLostCo or DrawCo then fly the notes off,
 * pay out gold, clear the table and return to betting.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class BarBlackjackController : MonoBehaviour
{
    /// <summary>
    /// Number of rounds between rigged opponent draws. DealCo resets the counter to 0 once it
    /// reaches 10 and then adds 1, so rounds 10, 20, 30… run with the counter at 10, which is when
    /// DealCard favours the opponent.
    /// </summary>
    readonly int KENNY_EVEN_THE_ODDS_INTERVAL = 10;
    /// <summary>
    /// Static, so it keeps its value across table visits. DealCo flips it before every round; it
    /// starts false, so the first round is player-first and later rounds alternate.
    /// </summary>
    static bool isPlayersTurnToGoFirst;
    static int kennyEvenTheOddsCount;

    public float dealCardRate;
    public float cardMoveDuration;
    public float moneyAddDuration;
    public float moneyWinAddDuration;
    public float moneyWinDelayBetweenNotes;
    public GameObject screenGo;
    public GameObject playerMoneyPrefab;
    public GameObject enemyMoneyPrefab;
    public List<BlackjackMoneySpriteContainer> moneySpriteContainers;
    public List<Sprite> moneySprites;
    public GameObject playerCardPrefab;
    public GameObject enemyCardPrefab;
    public List<GameObject> playerCardPositions;
    public List<GameObject> enemyCardPositions;
    public Image playerPortrait;
    public Image enemyPortrait;
    public Text playerHandValue;
    public Text enemyHandValue;
    public Text playerPortraitName;
    public Text enemyPortraitName;
    public Text playerFunds;
    public Text potFunds;
    public Button dealButton;
    public Button hitButton;
    public Button standButton;
    public Button leaveButton;
    public Button potPlusButton;
    public Button potMinusButton;
    public Text potMinimumBetText;
    public Text potMaximumBettingLimitText; 
    public CanvasGroup gamblingSkillActivatedCanvasGroup;

    public MyAudioEventData dealCardAudio;
    public MyAudioEventData standAudio;
    public MyAudioEventData winAudio;
    public MyAudioEventData loseAudio;
    public MyAudioEventData addMoneyNoteAudio;
    public MyAudioEventData removeMoneyNoteAudio;
    public MyAudioEventData bustAudio;
    public MyAudioEventData fiveCardCharlieAudio;
    public MyAudioEventData gamblingSkillStealAudio;

    /// <summary>
    /// Rebuilt from the sprite sheet at every deal; dealt cards are removed so no card repeats
    /// within a round.
    /// </summary>
    List<BlackjackCard> deck = new List<BlackjackCard>();
    /// <summary>
    /// Index 0 is always the player and index 1 the opponent (see CreatePlayers); most turn and
    /// result code indexes by position.
    /// </summary>
    List<BlackjackPlayer> players = new List<BlackjackPlayer>();
    /// <summary>
    /// Card and note objects spawned for the current round, kept so ClearTableGraphics can destroy
    /// them.
    /// </summary>
    List<GameObject> cardGos = new List<GameObject>();
    List<GameObject> moneyGos = new List<GameObject>();

    /// <summary>
    /// During betting this is the player's stake, already taken out of their gold; DealCo doubles
    /// it once the opponent matches.
    /// </summary>
    int potTotal;
    /// <summary>
    /// True from DealCard until its DealCardCo tween finishes; PerformEnemyTurnCo polls it so it
    /// never draws again before a card lands.
    /// </summary>
    bool isDealingCard;
    bool isPlayersTurn;
    bool hasPlayerHadTurn;
    bool hasEnemyHadTurn;
    /// <summary>
    /// Held so bust, five-card, loss and draw handling can stop the opponent from drawing further
    /// cards.
    /// </summary>
    Coroutine enemyTurnCoroutine;
    /// <summary>
    /// The flag/timer pairs below drive Update, which hides each bet message once Time.time passes
    /// its timer.
    /// </summary>
    bool showMinimumBet;
    float showMinimumBetTimer;
    bool showMaximumBettingLimitText;
    float showMaximumBettingLimitTextTimer;

    public bool IsShowing()
    {
        return screenGo.activeSelf;
    }
    /// <summary>
    /// Picks a new opponent and opens in the betting phase; potTotal is not reset here, so it
    /// relies on the previous exit having emptied the pot.
    /// </summary>
    public void Show()
    {
        Singleton<MainMenuController>.instance.quickMenuController.Show(false);
        screenGo.SetActive(true);
        UpdateTableVisuals();
        UpdatePotValue();
        ShowState(true);
    }

    /// <summary>
    /// Only clears visuals; it does not return the pot, so OnLeaveClicked refunds potTotal before
    /// calling this.
    /// </summary>
    public void Hide()
    {
        screenGo.SetActive(false);
        potMinimumBetText.gameObject.SetActive(false);
        potMaximumBettingLimitText.gameObject.SetActive(false);
        ClearTableGraphics();
    }

    /// <summary>
    /// Hit/stand are left untouched when leaving the betting phase because ShowActionButtons
    /// controls them by turn. Deal stays hidden until the pot buttons show it for a non-zero pot.
    /// </summary>
    void ShowState(bool isBettingPhase)
    {
        if(isBettingPhase)
        {
            dealButton.gameObject.SetActive(false);
            potPlusButton.gameObject.SetActive(true);
            potMinusButton.gameObject.SetActive(true);
            leaveButton.gameObject.SetActive(true);
            hitButton.gameObject.SetActive(false);
            standButton.gameObject.SetActive(false);
            playerHandValue.gameObject.SetActive(false);
            enemyHandValue.gameObject.SetActive(false);
        }
        else
        {
            dealButton.gameObject.SetActive(false);
            potPlusButton.gameObject.SetActive(false);
            potMinusButton.gameObject.SetActive(false);
            leaveButton.gameObject.SetActive(false);
            playerHandValue.gameObject.SetActive(true);
            enemyHandValue.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Each sprite named with exactly two characters becomes one card: the first character is the
    /// rank and the second the suit. Longer names are other art in the same sheet and are skipped.
    /// </summary>
    void CreateDeck()
    {
        deck.Clear();

        Sprite[] deckSprites = Resources.LoadAll<Sprite>("Textures/MainMenu/Blackjack/blackjack_cards");
        foreach (var sprite in deckSprites)
        {
            //Filter
            if(sprite.name.Length > 2)
            {
                continue;
            }

            var card = new BlackjackCard();
            // GetRankFromChar and GetSuitFromChar cast the character code straight to the enum, so
            // enum values must equal the character codes used in the sprite names.
            card.rank = GetRankFromChar(sprite.name[0]);
            card.suit = GetSuitFromChar(sprite.name[1]);
            card.sprite = sprite;
            deck.Add(card);
        }
    }

    /// <summary>
    /// Order matters: the player is added first so it lands at index 0. Funds are read from gold
    /// after the stake was deducted; the opponent gets no funds.
    /// </summary>
    void CreatePlayers()
    {
        players.Clear();

        var player = new BlackjackPlayer();
        player.isPlayer = true;
        player.hand = new List<BlackjackCard>();
        player.funds = Singleton<GameDataController>.instance.gameData.playerData.gold;
        players.Add(player);

        var enemy = new BlackjackPlayer();
        enemy.isPlayer = false;
        enemy.hand = new List<BlackjackCard>();
        players.Add(enemy);
    }

    /// <summary>
    /// Banjo is a candidate only while the Hunter hotspot NPC is in the bar; otherwise Kenny is the
    /// only choice. The chosen opponent only sets the name and portrait, and no dealing logic reads
    /// it.
    /// </summary>
    void UpdateTableVisuals()
    {
        List<NPCStats> npcs = Resources.LoadAll<NPCStats>("Config/NPC").ToList();
        npcs = npcs.Where(x => x.npcType == NPCPeople.Banjo || x.npcType == NPCPeople.Kenny).ToList();
        if(!Singleton<GameDataController>.instance.IsNpcCurrentlyInBar(BarHotspotType.Hunter))
        {
            npcs.RemoveAll(x => x.npcType == NPCPeople.Banjo);
        }

        var opponent = npcs.RandomElement();
        enemyPortraitName.text = opponent.actualName;
        enemyPortrait.sprite = opponent.GetPortraitAsSprite();

        playerPortraitName.text = Singleton<GameDataController>.instance.gameData.playerData.nickname;
        playerPortrait.sprite = Singleton<GameDataController>.instance.gameData.playerData.GetPortrait();

        UpdatePlayerFunds();
    }

    /// <summary>
    /// Shows the saved gold value, not BlackjackPlayer.funds, so it reflects every AddGoldToPlayer
    /// call immediately.
    /// </summary>
    void UpdatePlayerFunds()
    {
        playerFunds.text = string.Format("CASH ${0}", Singleton<GameDataController>.instance.gameData.playerData.gold);
    }

    void UpdatePotValue()
    {
        potFunds.text = string.Format("POT ${0}", potTotal);
    }

    void ShowActionButtons(bool state)
    {
        hitButton.gameObject.SetActive(state);
        standButton.gameObject.SetActive(state);
    }

    /// <summary>
    /// Spawns a card object under the prefab's parent, draws a card and starts its tween. The
    /// player always draws at random. The opponent draws from Nine up to Ace only when the gambling
    /// skill is unlocked and the counter is at the interval. The card slot is the hand's new count
    /// minus one, so each side needs a position for every card a hand can hold.
    /// </summary>
    void DealCard(BlackjackPlayer blackjackPlayer, bool isStartingDeal = false)
    {
        if(dealCardAudio)
        {
            MyEventController.PlayAudioEvent(dealCardAudio);
        }

        isDealingCard = true;

        var cardPositions = blackjackPlayer.isPlayer ? playerCardPositions : enemyCardPositions;
        GameObject prefab = blackjackPlayer.isPlayer ? playerCardPrefab : enemyCardPrefab;
        GameObject cardGo = Instantiate(prefab, prefab.transform.parent);
        cardGo.SetActive(true);
        cardGos.Add(cardGo);

        BlackjackCard blackjackCard = null;
        
        if (blackjackPlayer.isPlayer)
        {
            blackjackCard = deck.RandomElementAndRemove();
        }
        else
        {
            if(Singleton<GameDataController>.instance.IsSkillUnlocked(SkillUpgradeConfigs.so.gamblingSkill))
            {
                if(kennyEvenTheOddsCount >= KENNY_EVEN_THE_ODDS_INTERVAL)
                {
                    // Shuffling first makes FindIndex return a random high card rather than the
                    // first one in sprite-sheet order.
                    deck.Shuffle();
                    int deckIndex = deck.FindIndex(x =>
                        x.rank == BlackjackCardRank.Nine ||
                        x.rank == BlackjackCardRank.Ten ||
                        x.rank == BlackjackCardRank.Jack ||
                        x.rank == BlackjackCardRank.Queen ||
                        x.rank == BlackjackCardRank.King ||
                        x.rank == BlackjackCardRank.Ace);

                    blackjackCard = deck[deckIndex];
                    deck.RemoveAt(deckIndex);
                }
                else
                {
                    blackjackCard = deck.RandomElementAndRemove();
                }
            }
            else
            {
                blackjackCard = deck.RandomElementAndRemove();
            }
        }

        // Draws again at random if no card was chosen above.
        if(blackjackCard == null)
        {
            blackjackCard = deck.RandomElementAndRemove();
        }

        cardGo.GetComponent<Image>().sprite = blackjackCard.sprite;
        blackjackPlayer.hand.Add(blackjackCard);

        // Example: the third card of a hand gives hand.Count 3, so it flies to cardPositions[2].
        StartCoroutine(DealCardCo(blackjackPlayer, cardGo, cardPositions[blackjackPlayer.hand.Count - 1], isStartingDeal));
        
    }

    /// <summary>
    /// Moves and rotates the card in fixed-timestep steps. With cardMoveDuration 0.3 and
    /// fixedDeltaTime 0.02, that is about 15 steps before the final snap. Only after the card lands
    /// are isDealingCard cleared and OnCardDealt run, so hand checks always see the new card.
    /// </summary>
    IEnumerator DealCardCo(BlackjackPlayer blackjackPlayer, GameObject cardGo, GameObject cardPosition, bool isStartingDeal)
    {
        float elapsedTime = 0;

        Vector3 startPosition = cardGo.transform.position;
        Vector3 targetPosition = cardPosition.transform.position;
        Quaternion startRotation = cardGo.transform.rotation;
        Quaternion targetRotation = cardPosition.transform.rotation;

        while (elapsedTime < cardMoveDuration)
        {
            float normalizedTime = elapsedTime / cardMoveDuration;
            cardGo.transform.position = Vector3.Lerp(startPosition, targetPosition, normalizedTime);
            cardGo.transform.rotation = Quaternion.Slerp(startRotation, targetRotation, normalizedTime);

            elapsedTime += Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }

        // Ensure the object reaches exactly the target position/rotation at the end
        cardGo.transform.position = Vector3.Lerp(startPosition, targetPosition, 1);
        cardGo.transform.rotation = Quaternion.Slerp(startRotation, targetRotation, 1);

        isDealingCard = false;

        OnCardDealt(blackjackPlayer, isStartingDeal);
    }

    BlackjackCardRank GetRankFromChar(char rank)
    {
        return (BlackjackCardRank)rank;
    }

    BlackjackCardSuit GetSuitFromChar(char suit)
    {
        return (BlackjackCardSuit)suit;
    }

    /// <summary>
    /// A BlackjackMoneySpriteContainer must exist whose cashValue equals the increment, or First
    /// throws. The note lands at a random local offset within ±100 x and ±50 y with a random spin.
    /// </summary>
    void AddMoneyNoteToTable(bool isPlayerMoney, int betIncrement)
    {
        if(addMoneyNoteAudio)
        {
            MyEventController.PlayAudioEvent(addMoneyNoteAudio);
        }

        GameObject prefab = isPlayerMoney ? playerMoneyPrefab : enemyMoneyPrefab;
        GameObject moneyGo = Instantiate(prefab, prefab.transform.parent);
        BlackjackMoneySpriteContainer container = moneySpriteContainers.First(x => x.cashValue == betIncrement);
        moneyGo.GetComponent<Image>().sprite = container.moneySprites.RandomElement();

        moneyGo.SetActive(true);
        moneyGos.Add(moneyGo);

        StartCoroutine(AddMoneyNoteToTableCo(moneyGo, new Vector3(Random.Range(-100f, 100f), Random.Range(-50f, 50f), 0f), Random.Range(0f, 360f)));
        
    }

    /// <summary>
    /// Notes can be destroyed mid-flight by RemoveMoneyNoteFromTable or ClearTableGraphics, so
    /// every step checks Unity's destroyed-object null.
    /// </summary>
    IEnumerator AddMoneyNoteToTableCo(GameObject moneyGo, Vector3 position, float zRotation)
    {
        float elapsedTime = 0;

        Vector3 startPosition = moneyGo.transform.localPosition;
        Vector3 targetPosition = position;
        var startRotation = moneyGo.transform.localEulerAngles.z;
        var targetRotation = zRotation;

        while (elapsedTime < moneyAddDuration)
        {
            if(moneyGo != null)
            {
                float normalizedTime = elapsedTime / moneyAddDuration;
                moneyGo.transform.localPosition = Vector3.Lerp(startPosition, targetPosition, normalizedTime);
                moneyGo.transform.localEulerAngles = new Vector3(0, 0, Mathf.Lerp(startRotation, targetRotation, normalizedTime));
            }

            elapsedTime += Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }

        if(moneyGo != null)
        {
            // Ensure the object reaches exactly the target position/rotation at the end
            moneyGo.transform.localPosition = Vector3.Lerp(startPosition, targetPosition, 1);
            moneyGo.transform.localEulerAngles = new Vector3(0, 0, Mathf.Lerp(startRotation, targetRotation, 1));
        }
    }

    /// <summary>
    /// Removes the newest note; callers must ensure moneyGos is non-empty, which OnPotMinusClicked
    /// does by checking potTotal &gt; 0.
    /// </summary>
    void RemoveMoneyNoteFromTable()
    {
        var lastIndex = moneyGos.Count - 1;
        var lastElement = moneyGos[lastIndex];
        Destroy(lastElement);
        moneyGos.RemoveAt(lastIndex);
    }

    /// <summary>
    /// The table limit is checked before gold. Example with increment 50 and limit 200: pot 150
    /// with 50+ gold adds a note to reach 200, and the next click shows the limit message instead.
    /// The gold moves into the pot at once, so the pot is never backed by gold the player still
    /// holds.
    /// </summary>
    void OnPotPlusClicked()
    {
        var betIncrement = RpgDataConfigs.so.GetCurrentBlackjackBettingIncrement(Singleton<GameDataController>.instance.IsSkillUnlocked(SkillUpgradeConfigs.so.gamblingSkill));
        if(potTotal < RpgDataConfigs.so.GetCurrentBlackjackBettingLimit(Singleton<GameDataController>.instance.IsSkillUnlocked(SkillUpgradeConfigs.so.gamblingSkill)))
        {
            if (Singleton<GameDataController>.instance.gameData.playerData.gold >= betIncrement)
            {
                AddMoneyNoteToTable(isPlayerMoney: true, betIncrement: betIncrement);
                potTotal += betIncrement;
                Singleton<GameDataController>.instance.AddGoldToPlayer(-betIncrement);
                UpdatePlayerFunds();
                UpdatePotValue();
            }
            else
            {
                // Below the table limit but short of gold: at an empty pot the increment is shown
                // as the minimum, otherwise a plain out-of-cash message.
                showMinimumBet = true;
                showMinimumBetTimer = Time.time + 1.75f;
                if (potTotal == 0)
                {
                    potMinimumBetText.text = string.Format("${0} MINIMUM", betIncrement);
                }
                else
                {
                    potMinimumBetText.text = string.Format("NOT ENOUGH CASH TO BET MORE", betIncrement);
                }
                potMinimumBetText.gameObject.SetActive(true);
            }
        }
        else
        {
            showMaximumBettingLimitText = true;
            showMaximumBettingLimitTextTimer = Time.time + 1.75f;
            potMaximumBettingLimitText.gameObject.SetActive(true);

            // The current limit depends on progression, while this absolute maximum decides
            // whether raising reputation could still lift it.
            if (potTotal < RpgDataConfigs.so.GetBlackjackMaximumBettingLimit(Singleton<GameDataController>.instance.IsSkillUnlocked(SkillUpgradeConfigs.so.gamblingSkill)))
            {
                potMaximumBettingLimitText.text = "Need more reputation to bet higher";
            }
            else
            {
                potMaximumBettingLimitText.text = "You have reached the table limit";
            }
        }


        // Deal is offered only while at least one note is staked.
        dealButton.gameObject.SetActive(potTotal > 0);
    }

    /// <summary>
    /// Refunds one increment per click, matching one removed note, so potTotal stays equal to note
    /// count × increment.
    /// </summary>
    void OnPotMinusClicked()
    {
        var betIncrement = RpgDataConfigs.so.GetCurrentBlackjackBettingIncrement(Singleton<GameDataController>.instance.IsSkillUnlocked(SkillUpgradeConfigs.so.gamblingSkill));
        if(potTotal > 0)
        {
            MyEventController.PlayAudioEvent(removeMoneyNoteAudio);
            RemoveMoneyNoteFromTable();
            potTotal -= betIncrement;
            Singleton<GameDataController>.instance.AddGoldToPlayer(betIncrement);
            UpdatePlayerFunds();
            UpdatePotValue();
        }

        dealButton.gameObject.SetActive(potTotal > 0);
    }

    void OnDealClicked()
    {
        StartCoroutine(DealCo());
    }

    /// <summary>
    /// Rebuilds the deck and hands, then matches each player note with an opponent note 0.1 s
    /// apart. Example: three 50 notes give pot 150, then 300 after doubling.
    /// </summary>
    IEnumerator DealCo()
    {
        CreateDeck();
        CreatePlayers();
        ShowState(isBettingPhase: false);

        var betIncrement = RpgDataConfigs.so.GetCurrentBlackjackBettingIncrement(Singleton<GameDataController>.instance.IsSkillUnlocked(SkillUpgradeConfigs.so.gamblingSkill));
        // The count is captured first because AddMoneyNoteToTable appends to moneyGos; looping on
        // the live count would never end.
        var count = moneyGos.Count;
        for (int index = 0; index < count; index++)
        {
            AddMoneyNoteToTable(isPlayerMoney: false, betIncrement: betIncrement);
            yield return new WaitForSeconds(0.1f);
        }
        potTotal *= 2;
        playerHandValue.text = "0";
        enemyHandValue.text = "0";
        UpdatePotValue();

        if(kennyEvenTheOddsCount >= KENNY_EVEN_THE_ODDS_INTERVAL)
        {
            kennyEvenTheOddsCount = 0;
        }
        kennyEvenTheOddsCount++;

        hasPlayerHadTurn = false;
        hasEnemyHadTurn = false;
        // The starting side alternates every round; isPlayersTurn then tracks whose turn it
        // currently is.
        isPlayersTurnToGoFirst = !isPlayersTurnToGoFirst;
        isPlayersTurn = isPlayersTurnToGoFirst;
        ShowActionButtons(false);

        StartCoroutine(DealInitialCardsCo());
    }

    /// <summary>
    /// Five cards is the maximum hand; OnCardDealt already ends the round at five, so this only
    /// guards extra clicks.
    /// </summary>
    void OnHitClicked()
    {
        if(players[0].hand.Count >= 5)
        {
            return;
        }

        ShowActionButtons(false);
        DealCard(players[0]);
    }

    /// <summary>
    /// Marks the player done. If the opponent has already played, the hands are compared; otherwise
    /// the opponent now takes its turn.
    /// </summary>
    void OnStandClicked()
    {
        ShowActionButtons(false);

        if(standAudio)
        {
            MyEventController.PlayAudioEvent(standAudio);
        }

        hasPlayerHadTurn = true;

        isPlayersTurn = false;
        ShowActionButtons(false);
        if (hasEnemyHadTurn)
        {
            StartCoroutine(CheckResultCo());
        }
        else
        {
            enemyTurnCoroutine = StartCoroutine(PerformEnemyTurnCo());
        }
    }

    /// <summary>
    /// Leave is visible only in the betting phase, so potTotal here is just the player's own stake
    /// and is returned in full.
    /// </summary>
    public void OnLeaveClicked()
    {
        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked);

        if(potTotal > 0)
        {
            Singleton<GameDataController>.instance.AddGoldToPlayer(potTotal);
            potTotal = 0;
        }

        Singleton<MainMenuController>.instance.quickMenuController.Show(true);
        Hide();
    }

    /// <summary>
    /// After updating the text, both hands are checked in order, player first, and the first hit
    /// ends the round. A bust takes precedence over five cards: a five-card hand totalling 22
    /// loses. Buttons reappear only after a hit on the player's turn, never during the opening four
    /// cards.
    /// </summary>
    void OnCardDealt(BlackjackPlayer blackjackPlayer, bool isStartingDeal)
    {
        var handValueText = blackjackPlayer.isPlayer ? playerHandValue : enemyHandValue;
        handValueText.text = string.Format("{0}", blackjackPlayer.GetHandValue());
        

        foreach (var player in players)
        {
            if (player.GetHandValue() > 21)
            {
                StartCoroutine(PlayerBustedCo(player));
                return;
            }
            if (player.hand.Count >= 5)
            {
                StartCoroutine(PlayerWonFiveCardCharlie(player));
                return;
            }
        }

        if(!isStartingDeal && isPlayersTurn)
        {
            ShowActionButtons(true);
        }
    }

    /// <summary>
    /// The opponent's turn is stopped so it cannot draw after a bust; the one-second pause lets the
    /// bust sound play before the payout.
    /// </summary>
    IEnumerator PlayerBustedCo(BlackjackPlayer losingPlayer)
    {
        if(enemyTurnCoroutine != null)
        {
            StopCoroutine(enemyTurnCoroutine);
        }

        if(bustAudio)
        {
            MyEventController.PlayAudioEvent(bustAudio);
        }

        yield return new WaitForSeconds(1);

        StartCoroutine(PlayerLostCo(losingPlayer));
    }

    /// <summary>
    /// The five-card holder wins, so the other seat is passed to PlayerLostCo as the loser.
    /// </summary>
    IEnumerator PlayerWonFiveCardCharlie(BlackjackPlayer winningPlayer)
    {
        ShowActionButtons(false);

        if (enemyTurnCoroutine != null)
        {
            StopCoroutine(enemyTurnCoroutine);
        }

        if (fiveCardCharlieAudio)
        {
            MyEventController.PlayAudioEvent(fiveCardCharlieAudio);
        }

        yield return new WaitForSeconds(1.5f);

        StartCoroutine(PlayerLostCo(players.First(x => x != winningPlayer)));
    }

    /// <summary>
    /// Shared ending for every decided round: plays win or lose audio, flies the notes to the
    /// winner, pays out if the player won, then resets to betting. A loss needs no gold change
    /// because the stake was deducted when it was bet.
    /// </summary>
    IEnumerator PlayerLostCo(BlackjackPlayer losingPlayer)
    {
        ShowActionButtons(false);

        if (enemyTurnCoroutine != null)
        {
            StopCoroutine(enemyTurnCoroutine);
        }

        if (!losingPlayer.isPlayer)
        {
            if(winAudio)
            {
                MyEventController.PlayAudioEvent(winAudio);
            }
        }
        else
        {
            if(loseAudio)
            {
                MyEventController.PlayAudioEvent(loseAudio);
            }
        }

        // On a player win with the gambling skill, a config roll can raise the pot by a
        // multiplier. Example: pot 300 × 1.5 becomes 450, and the 150 difference is credited
        // immediately and shown in the banner.
        if(!losingPlayer.isPlayer && Singleton<GameDataController>.instance.IsSkillUnlocked(SkillUpgradeConfigs.so.gamblingSkill) && SkillUpgradeConfigs.so.ShouldWinExtraMoneyFromGambling())
        {
            var oldPotTotal = potTotal;
            potTotal = Mathf.FloorToInt(potTotal * SkillUpgradeConfigs.so.GetGamblingSkillExtraMoneyMulti());
            var stoleAmount = potTotal - oldPotTotal;

            MyEventController.PlayAudioEvent(gamblingSkillStealAudio);
            // Started on the GameDataController so the banner is not stopped along with this
            // component's coroutines.
            Singleton<GameDataController>.instance.StartCoroutine(GamblingSkillActivatedCo(stoleAmount));
            Singleton<GameDataController>.instance.AddGoldToPlayer(stoleAmount);
            UpdatePlayerFunds();
            yield return new WaitForSeconds(0.25f);
        }

        StartCoroutine(MoveNotesToPlayerCo(players.First(x => x != losingPlayer)));

        //Wait until money notes are all destroyed
        yield return new WaitUntil(() => { return !moneyGos.Exists(x => x != null); });
        yield return new WaitForSeconds(0.25f);

        if(!losingPlayer.isPlayer)
        {
            Singleton<GameDataController>.instance.AddGoldToPlayer(potTotal);
        }
        potTotal = 0;
        UpdatePlayerFunds();
        UpdatePotValue();

        ClearTableGraphics();
        ShowState(isBettingPhase: true);
    }

    /// <summary>
    /// Fades the banner in over 0.5 s, holds it for 1.5 s, then fades it out over 0.5 s; a child
    /// named "Text" must exist under the canvas group.
    /// </summary>
    IEnumerator GamblingSkillActivatedCo(int stoleAmount)
    {
        gamblingSkillActivatedCanvasGroup.transform.FindChild("Text").GetComponent<Text>().text = string.Format("Sleight of Hand Activated!\nStole ${0}", stoleAmount);

        //Fade in
        float timeElapsed = 0f;
        while (timeElapsed < 0.5f)
        {
            gamblingSkillActivatedCanvasGroup.alpha = Mathf.Lerp(0f, 1f, timeElapsed / 0.5f); // Scaled by 2 to use 0.5f as max

            yield return new WaitForFixedUpdate();
            timeElapsed += Time.fixedDeltaTime;
        }

        gamblingSkillActivatedCanvasGroup.alpha = 1f;
        yield return new WaitForSeconds(1.5f);

        //Fade out
        timeElapsed = 0f;
        while (timeElapsed < 0.5f)
        {
            gamblingSkillActivatedCanvasGroup.alpha = Mathf.Lerp(1f, 0f, timeElapsed / 0.5f); // Scaled by 2 to use 0.5f as max

            yield return new WaitForFixedUpdate();
            timeElapsed += Time.fixedDeltaTime;
        }

        gamblingSkillActivatedCanvasGroup.alpha = 0f;
    }

    /// <summary>
    /// Moving notes to the last sibling draws them above the cards while they fly. A null winner
    /// means a draw: notes alternate between the two seats starting from a random side, so six
    /// notes split three and three. Starts are staggered by moneyWinDelayBetweenNotes.
    /// </summary>
    IEnumerator MoveNotesToPlayerCo(BlackjackPlayer winningPlayer)
    {
        bool toPlayer = Random.value < 0.5f;

        //Move all notes to top
        moneyGos.ForEach(x => {
            x.transform.SetAsLastSibling();
        });

        foreach (var moneyGo in moneyGos)
        {
            if(winningPlayer == null)
            {
                StartCoroutine(AddMoneyNoteToWinningPlayerCo(toPlayer ? players[0] : players[1], moneyGo));
                toPlayer = !toPlayer;
            }
            else
            {
                StartCoroutine(AddMoneyNoteToWinningPlayerCo(winningPlayer, moneyGo));
            }

            yield return new WaitForSeconds(moneyWinDelayBetweenNotes);
        }
    }

    IEnumerator AddMoneyNoteToWinningPlayerCo(BlackjackPlayer winningPlayer, GameObject moneyGo)
    {
        if (addMoneyNoteAudio)
        {
            MyEventController.PlayAudioEvent(addMoneyNoteAudio);
        }

        float elapsedTime = 0;

        // The money prefabs sit at each side's stack, so their transforms serve as flight targets.
        GameObject targetMoneyGo = winningPlayer.isPlayer ? playerMoneyPrefab : enemyMoneyPrefab;

        Vector3 startPosition = moneyGo.transform.position;
        Vector3 targetPosition = targetMoneyGo.transform.position;
        var startEuler = moneyGo.transform.eulerAngles;
        var targetEuler = targetMoneyGo.transform.eulerAngles;

        while (elapsedTime < moneyWinAddDuration)
        {
            if(moneyGo != null)
            {
                float normalizedTime = elapsedTime / moneyWinAddDuration;
                moneyGo.transform.position = Vector3.Lerp(startPosition, targetPosition, normalizedTime);
                moneyGo.transform.eulerAngles = Vector3.Lerp(startEuler, targetEuler, normalizedTime);
            }

            elapsedTime += Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }

        if(moneyGo != null)
        {
            // Ensure the object reaches exactly the target position/rotation at the end
            moneyGo.transform.position = Vector3.Lerp(startPosition, targetPosition, 1);
            moneyGo.transform.eulerAngles = Vector3.Lerp(startEuler, targetEuler, 1);
            Destroy(moneyGo);
        }
    }

    /// <summary>
    /// Splits the notes and returns half the pot, which equals the player's stake since the pot was
    /// doubled. Example: pot 300 returns 150. The opponent's turn is stopped first in case it is
    /// still running.
    /// </summary>
    IEnumerator DrawCo()
    {
        ShowActionButtons(false);

        if(enemyTurnCoroutine != null)
        {
            StopCoroutine(enemyTurnCoroutine);
        }

        if (standAudio)
        {
            MyEventController.PlayAudioEvent(standAudio);
        }

        StartCoroutine(MoveNotesToPlayerCo(null));

        //Wait until money notes are all destroyed
        yield return new WaitUntil(() => { return !moneyGos.Exists(x => x != null); });
        yield return new WaitForSeconds(0.25f);
        Singleton<GameDataController>.instance.AddGoldToPlayer(potTotal / 2);
        potTotal = 0;
        UpdatePlayerFunds();
        UpdatePotValue();

        ClearTableGraphics();
        ShowState(isBettingPhase: true);
    }

    /// <summary>
    /// Deals A, B, A, B, starting with whoever goes first. With isPlayersTurn false the order is
    /// opponent, player, opponent, player. isStartingDeal keeps the hit/stand buttons hidden until
    /// all four cards are out.
    /// </summary>
    IEnumerator DealInitialCardsCo()
    {
        DealCard(players[isPlayersTurn ? 0 : 1], true);
        yield return new WaitForSeconds(dealCardRate);
        DealCard(players[isPlayersTurn ? 1 : 0], true);
        yield return new WaitForSeconds(dealCardRate);
        DealCard(players[isPlayersTurn ? 0 : 1], true);
        yield return new WaitForSeconds(dealCardRate);
        DealCard(players[isPlayersTurn ? 1 : 0], true);
        yield return new WaitForSeconds(1);

        if (isPlayersTurn)
        {
            ShowActionButtons(true);
        }
        else
        {
            enemyTurnCoroutine = StartCoroutine(PerformEnemyTurnCo());
        }
    }

    /// <summary>
    /// If the player has already stood and the opponent is ahead, it stands at once. Otherwise it
    /// draws while under 17 with an ace, under 16 without one, or behind the player. It stops early
    /// once ahead of a player holding more than 11. Example: opponent 14 without an ace against
    /// player 13 stops at 14; against player 10 it keeps drawing.
    /// </summary>
    IEnumerator PerformEnemyTurnCo()
    {
        ShowActionButtons(false);
        yield return new WaitForSeconds(Random.Range(0.5f, 1.25f));

        if(hasPlayerHadTurn && players[1].GetHandValue() > players[0].GetHandValue())
        {
            yield return new WaitForSeconds(Random.Range(0.5f, 1f));
        }
        else
        {
            while ((players[1].HasAce() && players[1].GetHandValue() < 17) || (!players[1].HasAce() && players[1].GetHandValue() < 16) || players[1].GetHandValue() < players[0].GetHandValue())
            {
                if(players[0].GetHandValue() > 11 && players[1].GetHandValue() > players[0].GetHandValue())
                {
                    yield return new WaitForSeconds(Random.Range(0.5f, 1f));
                    break;
                }

                DealCard(players[1]);

                // Waits for the tween so the next loop check sees the new card. A bust or fifth
                // card makes OnCardDealt stop this coroutine through enemyTurnCoroutine.
                while (isDealingCard)
                {
                    yield return null;
                }

                yield return new WaitForSeconds(Random.Range(0.5f, 1f));
            }
        }

        if (standAudio)
        {
            MyEventController.PlayAudioEvent(standAudio);
        }
        yield return new WaitForSeconds(0.25f);
        // Hands the turn back; if the player has not acted yet, they now get the buttons with the
        // opponent's total already fixed.
        isPlayersTurn = true;
        hasEnemyHadTurn = true;
        if (hasPlayerHadTurn)
        {
            StartCoroutine(CheckResultCo());
        }
        else
        {
            ShowActionButtons(true);
        }
    }

    /// <summary>
    /// Reached only after both sides have played without busting or reaching five cards, so the
    /// higher total wins and equal totals draw.
    /// </summary>
    IEnumerator CheckResultCo()
    {
        yield return new WaitForSeconds(0.25f);

        if (players[0].GetHandValue() == players[1].GetHandValue())
        {
            StartCoroutine(DrawCo());
        }
        else if (players[0].GetHandValue() > players[1].GetHandValue())
        {
            StartCoroutine(PlayerLostCo(players[1]));
        }
        else
        {
            StartCoroutine(PlayerLostCo(players[0]));
        }
    }

    /// <summary>
    /// Destroys every card and note object and resets both hand totals to "0"; note tweens still
    /// running see the destroyed objects as null.
    /// </summary>
    void ClearTableGraphics()
    {
        cardGos.ForEach(x => Destroy(x));
        cardGos.Clear();
        moneyGos.ForEach(x => Destroy(x));
        moneyGos.Clear();

        playerHandValue.text = "0";
        enemyHandValue.text = "0";
    }

    /// <summary>
    /// Polls the timers set in the bet handlers and hides each message about 1.75 s after it
    /// appeared.
    /// </summary>
    void Update()
    {
        if(showMinimumBet && showMinimumBetTimer < Time.time)
        {
            potMinimumBetText.gameObject.SetActive(false);
        }

        if (showMaximumBettingLimitText && showMaximumBettingLimitTextTimer < Time.time)
        {
            potMaximumBettingLimitText.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Button listeners are added once here, so opening the screen several times never stacks
    /// duplicate handlers.
    /// </summary>
    void Awake()
    {
        potPlusButton.onClick.AddListener(OnPotPlusClicked);
        potMinusButton.onClick.AddListener(OnPotMinusClicked);
        dealButton.onClick.AddListener(OnDealClicked);
        hitButton.onClick.AddListener(OnHitClicked);
        standButton.onClick.AddListener(OnStandClicked);
        leaveButton.onClick.AddListener(OnLeaveClicked);
    }
}
