/*
 * Builds and maintains one skill tree. Awake links each skill item to the items that require it,
 * and UpdateTree rebuilds the lines from each required item to its dependent and assigns item
 * icons. The table calls DeselectAllSkills and UpdateSkillItems to reset selection and refresh
 * every item after a change.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SkillUpgradeTree : MonoBehaviour
{
    public UpgradeTreeTabType upgradeTreeTabType;
    public GameObject linksParentGo;
    public GameObject linkPrefab;

    /// <summary>
    /// Filled in Awake with inactive items included, unlike UpdateTree's lookups, which find only
    /// active items.
    /// </summary>
    private List<SkillUpgradeItem> skillItems = new List<SkillUpgradeItem>();

    private readonly List<GameObject> linkGos = new List<GameObject>();

    public void UpdateTree()
    {
        // Destroy links
        linkGos.ForEach( x => DestroyImmediate( x ) );
        // The children are copied to a list first because DestroyImmediate changes the transform's
        // child list while it is being walked. The prefab itself is kept because it is the
        // template.
        foreach ( Transform t in linksParentGo.transform.Cast<Transform>().ToList() )
        {
            if ( t != linkPrefab.transform )
                DestroyImmediate( t.gameObject );
        }
        linkGos.Clear();

        // Clear skill lines
        var skillUpgradeItems = GetComponentsInChildren<SkillUpgradeItem>();
        // Lines are cleared before new ones are spawned, so each item holds only the links from
        // this rebuild.
        foreach ( var skillUpgradeItem in skillUpgradeItems )
        {
            skillUpgradeItem.skillLines.Clear();
        }

        // Spawn new links
        skillUpgradeItems = GetComponentsInChildren<SkillUpgradeItem>();
        foreach ( var skillUpgradeItem in skillUpgradeItems )
        {
            foreach ( var requiredSkillItem in skillUpgradeItem.requiredSkillUpgrades )
            {
                var linkGo = Instantiate( linkPrefab, linkPrefab.transform.parent );
                linkGo.SetActive( true );
                linkGos.Add( linkGo );

                // The link starts at the required item, and its up axis points at the dependent
                // item; its height is the local distance between them. For a required item at
                // local (0,0) and a dependent at (0,100), the link is 100 tall and points straight
                // up.
                linkGo.transform.position = requiredSkillItem.transform.position;
                linkGo.transform.rotation = Quaternion.LookRotation( Vector3.forward, ( skillUpgradeItem.transform.position - requiredSkillItem.transform.position ).normalized );
                var scale = Vector2.Distance( requiredSkillItem.transform.localPosition, skillUpgradeItem.transform.localPosition );
                var linkRt = linkGo.GetComponent<RectTransform>();
                linkRt.sizeDelta = new Vector2( linkRt.sizeDelta.x, scale );

                requiredSkillItem.AddUpgradeLineGo( linkGo );
            }

            if ( skillUpgradeItem.skillUpgradeStats != null )
            {
                if ( skillUpgradeItem.iconImage )
                    skillUpgradeItem.iconImage.sprite = skillUpgradeItem.skillUpgradeStats.icon;
            }
        }
    }

    public void DeselectAllSkills()
    {
        foreach ( var skillItem in skillItems )
        {
            skillItem.ShowSelected( false );
        }
    }

    public void UpdateSkillItems()
    {
        foreach ( var skillItem in skillItems )
        {
            skillItem.UpdateItem();
        }
    }

    private void Awake()
    {
        skillItems = GetComponentsInChildren<SkillUpgradeItem>( true ).ToList();

        foreach ( var skillItem1 in skillItems )
        {
            foreach ( var skillItem2 in skillItems )
            {
                if ( skillItem1 == skillItem2 )
                    continue;

                // Every ordered pair is checked: skillItem2 becomes a child of skillItem1 when
                // skillItem2 lists skillItem1 as required.
                if ( skillItem2.requiredSkillUpgrades.Exists( x => x == skillItem1 ) )
                {
                    skillItem1.AddChildSkillItem( skillItem2 );
                }
            }
        }
    }
}
