/*
 * Fills the class panel during character creation. Show destroys the entries made by the previous
 * call, sets the class name and description, and passes the starting items plus the default and
 * class skills to playerItems. It then creates a skill entry only for the skills specific to the
 * class.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CharacterCreationClassWindow : MonoBehaviour
{
	public Text classText;
	public Text classDescriptionText;

	public GameObject itemPrefab;
	public GameObject skillPrefab;

	public CharacterCreationPlayerItems playerItems;

	private List<GameObject> itemGos = new List<GameObject>();
	private List<GameObject> skillGos = new List<GameObject>();

	public void Show(CharacterCreationClassStats classStats)
	{
		itemGos.ForEach(x => Destroy(x));
		itemGos.Clear();
		skillGos.ForEach(x => Destroy(x));
		skillGos.Clear();

		classText.text = classStats.className;
		classDescriptionText.text = classStats.classDescription;

		var actualStartingSkills = new List<SkillUpgradeStats>();
		// Default skills come first, then class skills; duplicates are not removed.
		actualStartingSkills.AddRange(SkillUpgradeConfigs.so.defaultStartingSkills);
		actualStartingSkills.AddRange(classStats.startingSkills);

		playerItems.Show(classStats.startingItems, actualStartingSkills);

		// Only class-specific skills get entries here; defaults appear only through playerItems.
		foreach (var skill in classStats.startingSkills)
		{
			GameObject skillGo = Instantiate<GameObject>(skillPrefab, skillPrefab.transform.parent);
			skillGo.SetActive(true);
			skillGos.Add(skillGo);
			skillGo.GetComponent<CharacterCreationItem>().Setup(skill);
			// Requires the skill prefab to have children named "Icon" and "Name".
			skillGo.transform.FindChild("Icon").GetComponent<Image>().sprite = skill.icon;
			skillGo.transform.FindChild("Name").GetComponent<Text>().text = skill.name;
		}
	}
}
