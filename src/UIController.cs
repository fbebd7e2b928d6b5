/*
 * Indexes every UIPanel and UIElement under this object at Awake, so other code can reach them by
 * enum or by type name. Panels are grouped in lists by GameObject name. Elements are keyed by the
 * panel name, a name taken from the element's type, and the element's GameObject name. Lookups
 * index the dictionaries directly, so an unknown name throws KeyNotFoundException.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class UIController : Singleton<UIController>
{
    /// <summary>
    /// Re-evaluated on every get, returning whatever Camera.main finds at that moment.
    /// </summary>
    public Camera mainCamera
    {
        get { return Camera.main; }
    }

    public QuickMenuController quickMenuController;
    public SkillUpgradeTable skillUpgradeTable;
    public PopupController popupController;
    public ItemDataInfoPopup itemDataInfoPopup;
    public EventSystem eventSystemController;

    private Dictionary<string, List<UIPanel>> panels = new Dictionary<string, List<UIPanel>>();
    private Dictionary<string, UIElement> elements = new Dictionary<string, UIElement>();

    public void ShowPanel( Enum panelEnum )
    {
        panels[panelEnum.ToString()].ForEach( panel => panel.Show() );
    }

    public T ShowPanel<T>() where T : UIPanel
    {
        var name = typeof( T ).Name;
        // Drops the last seven characters of the type name, so a type named InventoryUIPanel looks
        // up "Inventory". All panels with that name are shown, but only the first is returned, and
        // the as cast yields null if it is not a T.
        name = name.Remove( name.Length - 7, 7 );
        panels[name].ForEach( panel => panel.Show() );

        return panels[name][0] as T;
    }

    public void HidePanel( Enum panelEnum )
    {
        panels[panelEnum.ToString()].ForEach( panel => panel.Hide() );
    }

    public T HidePanel<T>() where T : UIPanel
    {
        var name = typeof( T ).Name;
        name = name.Remove( name.Length - 7, 7 );
        panels[name].ForEach( panel => panel.Hide() );

        return panels[name][0] as T;
    }

    public bool IsShowingPanel( Enum panelEnum )
    {
        return panels[panelEnum.ToString()][0].gameObject.activeSelf;
    }

    public bool IsShowingPanel<T>() where T : UIPanel
    {
        var name = typeof( T ).Name;
        name = name.Remove( name.Length - 7, 7 );
        return panels[name][0].gameObject.activeSelf;
    }

    public UIPanel GetPanel( PanelEnum panelEnum )
    {
        return panels[panelEnum.ToString()][0];
    }

    public T GetPanel<T>() where T : UIPanel
    {
        var name = typeof( T ).Name;
        name = name.Remove( name.Length - 7, 7 );
        return panels[name][0] as T;
    }
	
    public T GetElement<T>( Enum elementEnum ) where T : UIElement
    {
        // Rebuilds the key that Awake made. For a top-level enum ShopButtonElementEnum and the
        // value Buy, the key is "ShopButtonBuy". For a nested enum the "+" is removed, which
        // leaves the outer type's name as a prefix.
        var name = elementEnum.GetType().ToString().Replace( "ElementEnum", string.Empty );
        name += elementEnum.ToString();
        name = name.Replace( "+", string.Empty );

        return (T)elements[name];
    }

    protected override void Awake()
    {
        base.Awake();

        foreach ( var panel in transform.GetComponentsInChildren<UIPanel>( true ) )
        {
            panel.Setup();

            if ( !panels.ContainsKey( panel.name ) )
                panels.Add( panel.name, new List<UIPanel>() );

            panels[panel.name].Add( panel );

            foreach ( var element in panel.GetComponentsInChildren<UIElement>( true ) )
            {
                element.Setup();
                // Cuts the first two and the last seven characters of the type name.
                // UIButtonElement becomes "Button", and a plain UIElement becomes empty and is
                // stored as "GameObject".
                var elementName = element.GetType().ToString().Remove( 0, 2 );
                elementName = elementName.Remove( elementName.Length - 7, 7 );

                if ( elementName.Length == 0 )
                    elementName = "GameObject";

                // Two elements with the same type and name under one panel would share a key, so
                // Awake fails instead of overwriting.
                if ( elements.ContainsKey( panel.name + elementName + element.name ) )
                    throw new UnityException( "Trying to use same name for two different entries: " + element.name + " from transform: " + panel.name );

                elements.Add( panel.name + elementName + element.name, element );
            }
        }
    }
}
