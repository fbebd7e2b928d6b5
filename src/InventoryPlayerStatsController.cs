using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Where the players stats are displayed, for example their name and role
/// </summary>
public class InventoryPlayerStatsController : MonoBehaviour
{

    /// <summary>
    /// The player's name goes here
    /// </summary>
    public Text nameText;


    /// <summary>
    /// The player's rank goes here
    /// </summary>
    public Text rankText;


    /// <summary>
    /// The player's cash goes here
    /// </summary>
    public Text cashText;


    /// <summary>
    /// The game object that holds all the above UI elements
    /// </summary>
    public GameObject statsGo;

}
