/*
 * Drives the skill upgrade screen: it opens and closes the screen either from the main menu or
 * from inside a level, shows the player's level, experience and skill points, and switches between
 * four skill trees by tab. Opening refreshes the stats and re-selects the last used tab, while
 * closing deselects skills and hides both popups. When isFromInGame is set, PlayerData events
 * refresh the stats and trees while the table's own GameObject is active, and OnDestroy undoes the
 * subscription made in Awake. Inside a level, Show also locks player control while the screen is
 * open and restores it on close.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SkillUpgradeTable : MonoBehaviour
{
    #region FIELDS

    /// <summary>
    /// Decides both whether Awake subscribes to the PlayerData events and whether OnDestroy
    /// unsubscribes, so the two stay paired.
    /// </summary>
    public bool isFromInGame;

    /// <summary>
    /// The root whose active state is the screen being shown; IsShowing and Toggle read it, and
    /// Show sets it last.
    /// </summary>
    public GameObject screenGo;
    public Button exitButton;

    public Text levelText;
    public Text experienceText;
    public Text skillPointText;

    public SkillUpgradePopup skillUpgradePopup;
    public SkillUpgradePopup skillUpgradePopupHover;

    public Button investigationTabButton;
    public Button gunsTabButton;
    public Button survivalTabButton;
    public Button trapsTabButton;

    /// <summary>
    /// Each tree is matched to its tab by upgradeTreeTabType, and OnClickedTab activates the first
    /// match, so every tab needs a tree.
    /// </summary>
    public List<SkillUpgradeTree> upgradeTrees;

    public MyAudioEventData showAudio;
    public MyAudioEventData hideAudio;
    public MyAudioEventData unlockedSkillAudio;

    /// <summary>
    /// Remembered so that reopening shows the tab picked last; before any click it holds the enum's
    /// default value.
    /// </summary>
    private UpgradeTreeTabType lastSelectedTabType;

    public delegate void OnOpenedEvent();

    /// <summary>
    /// Starts as an empty lambda so Show can invoke it without a null check; it is raised at the
    /// end of each opening.
    /// </summary>
    public OnOpenedEvent OnOpened = () => { };

    #endregion

    #region PROPERTIES

    /// <summary>
    /// Set only on opening; opening from within a level forces it to false whatever the caller
    /// passed.
    /// </summary>
    public bool canUpgradeSkills { get; private set; }

    #endregion

    #region INITIALIZERS

    public void RegisterDataCallbacks()
    {
        PlayerData.onPlayerExperienceChanged += OnPlayerExperienceChanged;
        PlayerData.onPlayerLeveledUp += OnPlayerLeveledUp;
        PlayerData.onPlayerSkillUnlocked += OnSkillUnlocked;
        PlayerData.onPlayerUnlearntSkill += OnUnlearntSkill;
    }

    #endregion

    #region CALLBACKS

    /// <summary>
    /// Mirrors Awake, which registers the same four handlers only under isFromInGame; without this
    /// the static PlayerData events would keep calling a destroyed table.
    /// </summary>
    private void OnDestroy()
    {
        if ( isFromInGame )
        {
            PlayerData.onPlayerExperienceChanged -= OnPlayerExperienceChanged;
            PlayerData.onPlayerLeveledUp -= OnPlayerLeveledUp;
            PlayerData.onPlayerSkillUnlocked -= OnSkillUnlocked;
            PlayerData.onPlayerUnlearntSkill -= OnUnlearntSkill;
        }
    }

    private void OnPlayerExperienceChanged()
    {
        RefreshPlayerStats();
    }

    private void OnPlayerLeveledUp()
    {
        RefreshPlayerStats();
    }

    /// <summary>
    /// Reads the stats fresh from the GameDataController singleton on each call and skips any text
    /// field left unassigned.
    /// </summary>
    private void RefreshPlayerStats()
    {
        // Update level text
        if ( levelText != null )
        {
            levelText.text = string.Format( "Level {0} {1}", Singleton<GameDataController>.instance.gameData.playerData.level, Singleton<GameDataController>.instance.gameData.playerData.className.ToUppercaseFirst() );
        }

        // Update experience text
        if ( experienceText != null )
        {
            // Once total experience reaches the threshold of the maximum level, the fraction is
            // replaced by a fixed label.
            if ( Singleton<GameDataController>.instance.gameData.playerData.experience >= RpgDataConfigs.so.GetExperienceNeededForLevel( RpgDataConfigs.so.maxPlayerLevel ) )
            {
                experienceText.text = "MAX LEVEL";
            }
            else
            {
                var currentExp = Singleton<GameDataController>.instance.gameData.playerData.experience;
                var expNeededForLevel = 0;

                // Above level zero both numbers are relative to the current level: if level 3's
                // threshold were 300 and level 4's were 450, experience 360 shows "60/150 XP". At
                // level zero the raw total is shown over 0.
                if ( Singleton<GameDataController>.instance.gameData.playerData.level > 0 )
                {
                    currentExp = Singleton<GameDataController>.instance.gameData.playerData.experience - RpgDataConfigs.so.GetExperienceNeededForLevel( Singleton<GameDataController>.instance.gameData.playerData.level );
                    expNeededForLevel = RpgDataConfigs.so.GetExperienceNeededForLevel( Singleton<GameDataController>.instance.gameData.playerData.level + 1 ) - RpgDataConfigs.so.GetExperienceNeededForLevel( Singleton<GameDataController>.instance.gameData.playerData.level );
                }

                experienceText.text = string.Format( "{0}/{1} XP", currentExp, expNeededForLevel );
            }
        }

        if ( skillPointText != null )
        {
            skillPointText.text = string.Format( "Skill points: {0}", Singleton<GameDataController>.instance.gameData.playerData.skillPoints );
        }
    }

    public bool IsShowing()
    {
        return screenGo.activeSelf;
    }

    /// <summary>
    /// Flips the screen's current active state, so the same call either opens or closes it.
    /// </summary>
    public void Toggle( bool canUpgradeSkills, bool isFromWithinLevel = false )
    {
        Show( !screenGo.activeSelf, canUpgradeSkills, isFromWithinLevel );
    }

    public void Show( bool state, bool canUpgradeSkills, bool isFromWithinLevel = false )
    {
        if ( state )
        {
            if ( showAudio )
                MyEventController.PlayAudioEvent( showAudio, Vector3.zero );

            this.canUpgradeSkills = canUpgradeSkills;

            // Within a level, other quick menus are closed, the player is flagged as showing a UI
            // window and quick menu UI, control is disabled, and the in-level quick menu bar is
            // shown; closing with the same flag undoes each step.
            if ( isFromWithinLevel )
            {
                this.canUpgradeSkills = false;

                Singleton<PlayerController>.instance.CloseAnyOpenQuickMenus();
                Singleton<PlayerController>.instance.ShowingUiWindow( true );
                Singleton<PlayerController>.instance.IsShowingQuickMenuUi( true );
                Singleton<PlayerController>.instance.CanControl( false, true );

                Singleton<UIController>.instance.quickMenuController.Show( true );
            }
            else
            {
                Singleton<MainMenuController>.instance.quickMenuController.CloseAnyOpenQuickMenus();
            }

            RefreshPlayerStats();

            // Re-runs tab selection, which hides every tree except the remembered one and clears
            // stale selections and popups.
            OnClickedTab( lastSelectedTabType );

            OnOpened();
        }
        else
        {
            if ( hideAudio )
                MyEventController.PlayAudioEvent( hideAudio, Vector3.zero );

            // Player control is restored only when the caller passes the same within-level flag
            // that was used to open the screen.
            if ( isFromWithinLevel )
            {
                Singleton<UIController>.instance.quickMenuController.Show( false );
                Singleton<PlayerController>.instance.ShowingUiWindow( false );
                Singleton<PlayerController>.instance.IsShowingQuickMenuUi( false );
                Singleton<PlayerController>.instance.CanControl( true, true );
            }

            foreach ( var tree in upgradeTrees )
            {
                tree.DeselectAllSkills();
            }

            // Hide popups
            skillUpgradePopup.Hide();
            skillUpgradePopupHover.Hide();
        }

        // Applied after both branches, so the popups are hidden and OnOpened has run before the
        // active state changes.
        screenGo.SetActive( state );

        // The main-menu hover togglers follow the screen state whenever the call is not from
        // within a level, on both open and close.
        if ( !isFromWithinLevel )
        {
            Singleton<MainMenuController>.instance.quickMenuController.HandleHoverTogglers( state );
        }
    }

    public void ShowSkillPopupHover( Vector3 position, SkillUpgradeItem skillUpgradeItem )
    {
        skillUpgradePopupHover.ShowHover( position, skillUpgradeItem );
    }

    public void HideSkillPopupHover()
    {
        skillUpgradePopupHover.Hide();
    }

    #endregion

    #region CALLBACKS

    /// <summary>
    /// Resetting every tree and tab marker first leaves exactly one tree and one "Selected" child
    /// active afterwards. First throws if no tree has the requested tab type.
    /// </summary>
    private void OnClickedTab( UpgradeTreeTabType tabType )
    {
        // Make sure we have all the trees right
        lastSelectedTabType = tabType;

        upgradeTrees.ForEach( x => x.gameObject.SetActive( false ) );
        // Each tab button needs a child named "Selected"; that child marks the active tab.
        upgradeTrees.ForEach( x => GetTabButtonFromTreeTabType( x.upgradeTreeTabType ).transform.FindChild( "Selected" ).gameObject.SetActive( false ) );

        foreach ( var tree in upgradeTrees )
        {
            tree.DeselectAllSkills();
        }

        // Hide popups
        skillUpgradePopup.Hide();
        skillUpgradePopupHover.Hide();

        // Show new element
        upgradeTrees.First( x => x.upgradeTreeTabType == tabType ).gameObject.SetActive( true );
        GetTabButtonFromTreeTabType( tabType ).transform.FindChild( "Selected" ).gameObject.SetActive( true );
    }

    /// <summary>
    /// Returns null for any tab type outside the four that have buttons.
    /// </summary>
    private Button GetTabButtonFromTreeTabType( UpgradeTreeTabType tabType )
    {
        if ( tabType == UpgradeTreeTabType.Investigation )
            return investigationTabButton;
        else if ( tabType == UpgradeTreeTabType.Guns )
            return gunsTabButton;
        else if ( tabType == UpgradeTreeTabType.Survival )
            return survivalTabButton;
        else if ( tabType == UpgradeTreeTabType.Traps )
            return trapsTabButton;

        return null;
    }

    private void OnSkillUnlocked()
    {
        // The this != null test uses Unity's destroyed-object comparison, so a handler still
        // attached to a static event does nothing once the table is destroyed. activeSelf checks
        // this component's own GameObject, not screenGo.
        if ( this != null && gameObject.activeSelf )
        {
            if ( unlockedSkillAudio )
                MyEventController.PlayAudioEvent( unlockedSkillAudio, Vector3.zero );

            RefreshPlayerStats();

            // Every tree refreshes its items after a skill change, not only the visible one.
            upgradeTrees.ForEach( x => x.UpdateSkillItems() );

            // Hide popups
            skillUpgradePopup.Hide();
            skillUpgradePopupHover.Hide();
        }
    }

    private void OnUnlearntSkill()
    {
        // Uses the same guard and refresh as OnSkillUnlocked, and reuses the unlock sound for
        // unlearning.
        if ( this != null && gameObject.activeSelf )
        {
            if ( unlockedSkillAudio )
                MyEventController.PlayAudioEvent( unlockedSkillAudio, Vector3.zero );

            RefreshPlayerStats();

            upgradeTrees.ForEach( x => x.UpdateSkillItems() );

            // Hide popups
            skillUpgradePopup.Hide();
            skillUpgradePopupHover.Hide();
        }
    }

    #endregion

    #region UNITY METHODS

    // Use this for initialization
    private void Awake()
    {
        // Each tab listener captures a fixed tab type, so every button always opens its own tree.
        exitButton.onClick.AddListener( OnExitClicked );

        investigationTabButton.onClick.AddListener( () => OnClickedTab( UpgradeTreeTabType.Investigation ) );
        gunsTabButton.onClick.AddListener( () => OnClickedTab( UpgradeTreeTabType.Guns ) );
        survivalTabButton.onClick.AddListener( () => OnClickedTab( UpgradeTreeTabType.Survival ) );
        trapsTabButton.onClick.AddListener( () => OnClickedTab( UpgradeTreeTabType.Traps ) );

        if ( isFromInGame )
            RegisterDataCallbacks();
    }

    private void OnExitClicked()
    {
        // On the Start scene the screen closes directly without touching player control. Elsewhere
        // it goes through the within-level path, but only when no other UI window is open or the
        // quick menu UI is showing.
        if ( SceneManager.GetActiveScene().name == SceneName.Start.ToString() )
        {
            Show( false, false );
        }
        else
        {
            if ( !Singleton<PlayerController>.instance.IsShowingUiWindow() || Singleton<PlayerController>.instance.IsShowingQuickMenuUi() )
            {
                Toggle( false, true );
            }
        }
    }

    private void Update()
    {
        // The skills key works only while in a mission. It is ignored while the pause menu is up,
        // while a summon circle is being placed, or while the player controller forbids toggling
        // menus.
        if ( Singleton<LocalSettings>.HasInstance() && MainMenuController.IsInMission() )
        {
            if ( Input.GetKeyDown( Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding( KeyBindingType.Skills ) ) )
            {
                // Make sure the Pause Menu isn't showing.
                if ( Singleton<UIController>.instance.popupController.pauseMenuController.IsShowing() )
                    return;

                if ( !Singleton<PlayerController>.instance.IsPlacingSummonCircle() )
                {
                    if ( Singleton<PlayerController>.instance.CanToggleMenus() )
                    {
                        if ( !Singleton<PlayerController>.instance.IsShowingUiWindow() || Singleton<PlayerController>.instance.IsShowingQuickMenuUi() )
                        {
                            Toggle( false, true );
                        }
                    }
                }
            }
        }
    }

    #endregion
}
