/*
 * Draws NodeCanvas dialogue trees: it listens to the static DialogueTree events while enabled,
 * shows and hides the window, and types each subtitle out or plays its audio. It also builds one
 * button per choice, with an optional fading timeout. A subtitle is shown by a coroutine that only
 * calls info.Continue when it is done, so the tree waits on it. Choices end in Finalize, which
 * calls info.SelectOption. Outside missions, starting a dialogue hides the quick menu, and
 * finishing restores it and saves the game.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using NodeCanvas.DialogueTrees;

public class DialogueController : Singleton<DialogueController>
{
  /// <summary>
  /// Pauses in seconds for the typed text. With the defaults, "Hi, you." has 8 characters: 8 × 0.05
  /// = 0.4, plus 0.1 for the comma and 0.5 for the period, gives 1.0 s. Then 1.2 s more passes
  /// before continuing if waitForInput is off.
  /// </summary>
  [System.Serializable]
  public class SubtitleDelays
  {
    public float characterDelay = 0.05f;
    public float sentenceDelay = 0.5f;
    public float commaDelay = 0.1f;
    public float finalDelay = 1.2f;
  }

  /// <summary>
  /// Static, so one flag is shared across scenes and instances; it is set and read through the two
  /// overloads of IsShowingQuestRewards.
  /// </summary>
  static bool isShowingQuestRewards;

  public GameObject windowGo;

  [Header("Input Options")]
  public bool skipOnInput;
  public bool waitForInput;

  [Header("Subtitles")]
  public RectTransform subtitlesGroup;
  public Text actorSpeech;
  public Text actorName;
  public Text actorGameName;
  public Image actorPortrait;
  public RectTransform waitInputIndicator;
  public MyAudioEventData typingAudio;

  [Header("Player Graphics")]
  public RectTransform playerGraphics;
  public Text playerActorName;
  public Image playerActorPortrait;

  [Header("Multiple Choice")]
  public RectTransform optionsGroup;
  public Button optionButton;
  public SubtitleDelays subtitleDelays = new SubtitleDelays();

  /// <summary>
  /// Maps each spawned choice button to its option value; null when no choice buttons are alive.
  /// </summary>
  Dictionary<Button, int> cachedButtons;
  Vector2 originalSubsPosition;
  /// <summary>
  /// Cleared by Finalize so that a running CountDown stops and does not pick a timeout choice after
  /// the player clicked.
  /// </summary>
  bool isWaitingChoice;
  GameObject phoneCallGo;

  /// <summary>
  /// DialogueTree events are static, so OnDisable must remove these handlers or they would keep
  /// calling this disabled instance.
  /// </summary>
  void OnEnable()
  {
    DialogueTree.OnDialogueStarted += OnDialogueStarted;
    DialogueTree.OnDialoguePaused += OnDialoguePaused;
    DialogueTree.OnDialogueFinished += OnDialogueFinished;
    DialogueTree.OnSubtitlesRequest += OnSubtitlesRequest;
    DialogueTree.OnMultipleChoiceRequest += OnMultipleChoiceRequest;
  }

  void OnDisable()
  {
    DialogueTree.OnDialogueStarted -= OnDialogueStarted;
    DialogueTree.OnDialoguePaused -= OnDialoguePaused;
    DialogueTree.OnDialogueFinished -= OnDialogueFinished;
    DialogueTree.OnSubtitlesRequest -= OnSubtitlesRequest;
    DialogueTree.OnMultipleChoiceRequest -= OnMultipleChoiceRequest;
  }

  void Awake()
  {
    phoneCallGo = transform.FindChild("Window/SubtitlesGroup/PhoneCallGo").gameObject;
  }

  void Start()
  {
    windowGo.SetActive(false);
    subtitlesGroup.gameObject.SetActive(false);
    playerGraphics.gameObject.SetActive(false);
    optionsGroup.gameObject.SetActive(false);
    optionButton.gameObject.SetActive(false);
    waitInputIndicator.gameObject.SetActive(false);
    originalSubsPosition = subtitlesGroup.transform.position;
  }

  public static void IsShowingQuestRewards(bool state)
  {
    isShowingQuestRewards = state;
  }

  public static bool IsShowingQuestRewards()
  {
    return isShowingQuestRewards;
  }

  public void ShowDialogueWindow(bool state)
  {
    windowGo.SetActive(state);
  }

  public bool IsShowingDialogue()
  {
    return windowGo.activeSelf;
  }

  public bool HasBeenKnockedOutByBartender()
  {
    return Singleton<GameDataController>.instance.HasBeenKnockedOutByBartender();
  }

  public void ShowPhoneCallGo(bool state)
  {
    phoneCallGo.SetActive(state);
    actorGameName.gameObject.SetActive(!state);
  }

  void OnDialogueStarted(DialogueTree dlg)
  {
    if (!MainMenuController.IsInMission())
    {
      Singleton<MainMenuController>.instance.quickMenuController.Show(false);
    }

    string playerName = Singleton<GameDataController>.instance.gameData.playerData.nickname.ToUppercaseFirst();
    // The true argument includes inactive controllers, so every dialogue tree under this object
    // gets the nickname in its "playerName" variable.
    foreach (var blackboard in transform.GetComponentsInChildren<DialogueTreeController>(true))
    {
      blackboard.blackboard.SetValue("playerName", playerName);
    }

    windowGo.SetActive(true);

    playerActorName.text = playerName;
    playerActorPortrait.sprite = Singleton<GameDataController>.instance.gameData.playerData.GetPortrait();
  }

  void OnDialoguePaused(DialogueTree dlg)
  {
    subtitlesGroup.gameObject.SetActive(false);
    playerGraphics.gameObject.SetActive(false);
    optionsGroup.gameObject.SetActive(false);
  }

  void OnDialogueFinished(DialogueTree dlg)
  {
    if (!MainMenuController.IsInMission())
    {
      Singleton<MainMenuController>.instance.quickMenuController.Show(true);
    }

    windowGo.SetActive(false);

    subtitlesGroup.gameObject.SetActive(false);
    playerGraphics.gameObject.SetActive(false);
    optionsGroup.gameObject.SetActive(false);

    if (cachedButtons != null)
    {
      foreach (Button btn in cachedButtons.Keys)
      {
        if (btn != null)
        {
          Destroy(btn.gameObject);
        }
      }
      cachedButtons = null;
    }

    // Saves only outside missions, matching the quick-menu handling in OnDialogueStarted.
    if (!MainMenuController.IsInMission())
    {
      Singleton<GameDataController>.instance.SaveGame();
    }
  }

  void OnSubtitlesRequest(SubtitlesRequestInfo info)
  {
    StartCoroutine(Internal_OnSubtitlesRequestInfo(info));
  }

  IEnumerator Internal_OnSubtitlesRequestInfo(SubtitlesRequestInfo info)
  {
    IStatement statement = info.statement;
    string text = statement.text;
    AudioClip audio = statement.audio;

    // AddQuestReward reads statement.text itself, so it must come first; AddQuestObjective then
    // works on that result.
    text = AddQuestReward(statement);
    text = AddQuestObjective(statement, text);

    if (Singleton<LocalSettings>.instance.localSettingsData.useMatureLanguageFilter)
    {
      text = text.FilterMatureLanguage();
    }

    IDialogueActor actor = info.actor;
    subtitlesGroup.gameObject.SetActive(true);
    playerGraphics.gameObject.SetActive(true);

    actorSpeech.text = string.Empty;
    actorName.text = actor.name;
    // The actor must be a DialogueInitializeNPCStats, or this cast throws InvalidCastException.
    actorGameName.text = ((DialogueInitializeNPCStats)actor).GetGameName();
    actorSpeech.color = actor.dialogueColor;
    actorPortrait.gameObject.SetActive(actor.portraitSprite != null);
    actorPortrait.sprite = actor.portraitSprite;


    if (audio != null)
    {
      AudioSource actorSource = actor.transform == null ? null : actor.transform.GetComponent<AudioSource>();
      // Falls back to the AudioSource this controller adds to itself when the actor has no
      // transform or no AudioSource.
      AudioSource playSource = actorSource == null ? localSource : actorSource;
      playSource.clip = audio;
      playSource.Play();
      actorSpeech.text = text;

      float timer = 0f;
      while (timer < audio.length)
      {
        if (skipOnInput)
        {
          if (Input.GetKeyDown(KeyCode.Space) || Input.GetMouseButtonDown(0))
          {
            playSource.Stop();
            // Waits one frame after the skip press, so the same press is not read again by the
            // waitForInput loop below.
            yield return null;
            break;
          }
        }

        timer += Time.deltaTime;
        yield return null;
      }
    }


    if (audio == null)
    {
      string tempText = string.Empty;

      bool inputDown = false;
      if (skipOnInput)
      {
        // Runs alongside the typing loop and sets inputDown on the first Space or click; the loop
        // checks it once per character.
        StartCoroutine(CheckInput(() =>
        {
          inputDown = true;
        }));
      }


      for (int i = 0; i < text.Length; ++i)
      {
        if (skipOnInput)
        {
          if (inputDown)
          {
            actorSpeech.text = text;
            yield return null;
            break;
          }
        }

        // If something else hid the subtitles, such as a pause or finish, typing stops and this
        // coroutine ends without calling info.Continue.
        if (subtitlesGroup.gameObject.activeSelf == false)
        {
          yield break;
        }

        char c = text[i];
        tempText += c;

        // Each character waits for its delays and sound before tempText is shown, so punctuation
        // pauses land after the mark appears in the buffer.
        yield return StartCoroutine(DelayPrint(subtitleDelays.characterDelay));

        PlayTypeSound();

        if (c == '.' || c == '!' || c == '?')
        {
          yield return StartCoroutine(DelayPrint(subtitleDelays.sentenceDelay));
          PlayTypeSound();
        }

        if (c == ',')
        {
          yield return StartCoroutine(DelayPrint(subtitleDelays.commaDelay));
          PlayTypeSound();
        }

        actorSpeech.text = tempText;
      }


      if (waitForInput == false)
      {
        yield return StartCoroutine(DelayPrint(subtitleDelays.finalDelay));
      }
    }

    if (waitForInput)
    {
      waitInputIndicator.gameObject.SetActive(true);

      while (!Input.GetKeyDown(KeyCode.Space) && Input.GetMouseButtonDown(0) == false)
      {
        yield return null;
      }

      waitInputIndicator.gameObject.SetActive(false);
    }

    // One more frame passes before hiding and continuing, so the confirming input is not seen by
    // the next node.
    yield return null;

    subtitlesGroup.gameObject.SetActive(false);
    playerGraphics.gameObject.SetActive(false);
    info.Continue();
  }

  /// <summary>
  /// Replaces "[questreward]" with a summary of the quest's reward, taken from the raw statement
  /// text. For example, gold 1500, experience 200 and items Sword then Shield give "[reward:
  /// $1,500, 200xp, Sword, Shield]". For tutorial3bQuest the gold shown is ten times the stored
  /// value. Parts that are zero or empty are left out, and the text is returned unchanged when
  /// there are no quest stats.
  /// </summary>
  string AddQuestReward(IStatement statement)
  {
    string frontText = "[reward: ";
    QuestStats questStats = statement.questRewardStats;
    if (questStats != null)
    {
      bool addedGold = false;
      bool addedExperience = false;
      if (questStats.questReward.gold > 0)
      {
        addedGold = true;
        if (questStats.id == QuestConfigs.so.tutorial3bQuest.id)
        {
          frontText += string.Format("${0:n0}", questStats.questReward.gold * 10);
        }
        else
        {
          frontText += string.Format("${0:n0}", questStats.questReward.gold);
        }
      }

      if (questStats.questReward.experience > 0)
      {
        addedExperience = true;
        // The comma separator is added only if gold came before it; the item part below checks
        // both gold and experience.
        frontText += string.Format("{0}{1:n0}xp", addedGold ? ", " : string.Empty, questStats.questReward.experience);
      }

      if (questStats.questReward.items != null && questStats.questReward.items.Count > 0)
      {
        frontText += string.Format("{0}{1:n0}", addedGold || addedExperience ? ", " : string.Empty, questStats.questReward.items[0].myName);
        for (int i = 1; i < questStats.questReward.items.Count; ++i)
        {
          frontText += string.Format(", {0:n0}", questStats.questReward.items[i].myName);
        }
      }

      frontText += "]";
      return statement.text.Replace("[questreward]", frontText);
    }
    return statement.text;
  }

  /// <summary>
  /// Replaces "[questobjective]" in the given text with the quest's objective, leaving the text
  /// unchanged when there are no quest stats.
  /// </summary>
  string AddQuestObjective(IStatement statement, string text)
  {
    string frontText = "[quest objective: ";
    QuestStats questStats = statement.questRewardStats;
    if (questStats != null)
    {
      frontText += questStats.questObjective;
      frontText += "]";
      return text.Replace("[questobjective]", frontText);
    }
    return text;
  }

  void PlayTypeSound()
  {
    if (typingAudio != null)
    {
      MyEventController.PlayAudioEvent(typingAudio);
    }
  }

  IEnumerator CheckInput(System.Action Do)
  {
    while (!Input.GetKeyDown(KeyCode.Space) && Input.GetMouseButtonDown(0) == false)
    {
      yield return null;
    }
    Do();
  }

  /// <summary>
  /// Counts scaled frame time, so these pauses stretch or stop with Time.timeScale.
  /// </summary>
  IEnumerator DelayPrint(float time)
  {
    float timer = 0f;
    while (timer < time)
    {
      timer += Time.deltaTime;
      yield return null;
    }
  }

  /// <summary>
  /// Creates the fallback AudioSource on first use and reuses it after that.
  /// </summary>
  AudioSource localSource
  {
    get
    {
      return _localSource != null ? _localSource : _localSource = gameObject.AddComponent<AudioSource>();
    }
  }

  AudioSource _localSource;

  void OnMultipleChoiceRequest(MultipleChoiceRequestInfo info)
  {
    optionsGroup.gameObject.SetActive(true);

    cachedButtons = new Dictionary<Button, int>();

    foreach (var pair in info.options)
    {
      Button btn = Instantiate<Button>(optionButton);
      btn.gameObject.SetActive(true);
      // Passing false keeps the template's local layout values under the options group rather than
      // its world position.
      btn.transform.SetParent(optionsGroup.transform, false);

      string colorText = pair.Key.text;
      if (Singleton<LocalSettings>.instance.localSettingsData.useMatureLanguageFilter)
      {
        colorText = colorText.FilterMatureLanguage();
      }
      btn.GetComponentInChildren<Text>().text = colorText;

      cachedButtons.Add(btn, pair.Value);
      btn.onClick.AddListener(() => Finalize(info, cachedButtons[btn]));
    }

    if (info.showLastStatement)
    {
      subtitlesGroup.gameObject.SetActive(true);
      playerGraphics.gameObject.SetActive(true);
    }

    // A positive availableTime makes the choice timed; otherwise it waits for a click.
    if (info.availableTime > 0)
    {
      StartCoroutine(CountDown(info));
    }
  }

  IEnumerator CountDown(MultipleChoiceRequestInfo info)
  {
    isWaitingChoice = true;
    float timer = 0f;

    while (timer < info.availableTime)
    {
      if (!isWaitingChoice)
      {
        yield break;
      }

      timer += Time.deltaTime;
      // Fades the options from fully visible to invisible over the time limit; with availableTime
      // 4, at 2 s the alpha is 0.5.
      SetMassAlpha(optionsGroup, Mathf.Lerp(1f, 0f, timer / info.availableTime));
      yield return null;
    }

    if (isWaitingChoice)
    {
      // On timeout the last option value in the dictionary's enumeration order is chosen.
      Finalize(info, info.options.Values.Last());
    }
  }

  void Finalize(MultipleChoiceRequestInfo info, int index)
  {
    isWaitingChoice = false;
    // Alpha is reset first so a later choice does not start from CountDown's faded value.
    SetMassAlpha(optionsGroup, 1f);
    optionsGroup.gameObject.SetActive(false);

    if (info.showLastStatement)
    {
      subtitlesGroup.gameObject.SetActive(false);
      playerGraphics.gameObject.SetActive(false);
    }

    // Buttons are destroyed but cachedButtons keeps its entries, which is why OnDialogueFinished
    // checks each key for null before destroying it.
    foreach (Button button in cachedButtons.Keys)
    {
      Destroy(button.gameObject);
    }

    info.SelectOption(index);
  }

  void SetMassAlpha(RectTransform root, float alpha)
  {
    // GetComponentsInChildren also returns the root's own CanvasRenderer, so the group itself
    // fades too.
    foreach (CanvasRenderer cr in root.GetComponentsInChildren<CanvasRenderer>())
    {
      cr.SetAlpha(alpha);
    }
  }
}
