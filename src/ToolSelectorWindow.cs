/*
 * Builds the tool selector window from a prefab and holds four category panels plus a search panel
 * that all change one shared scroll grid. Init loads every tool prefab from five resource folders
 * and creates an instance of each as a grid child. It then opens the Furniture panel. Items are
 * never recreated when the view changes. Panels reparent them between the grid and a hidden cache
 * container through ResetItems and AddItemToScrollGrid, then call ApplyItems to re-lay out the
 * grid. _currentActiveItems records what a panel added, and ApplyFilter works only on that set.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Workshop;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Workshop.LevelManagement;
using Assets.Scripts.Workshop.Windows.ToolsSelectorPanels;
using Assets.Scripts.Workshop.Windows;
using Assets.Scripts.Core.GameObjectManager;

public class ToolSelectorWindow : WindowBase 
{

    private ButtonBase _constructionButton;
    private ButtonBase _peopleButton;
    private ButtonBase _furnitureButton;
    private ButtonBase _trapsButton;
    private ConstructionPanel _constructionPanel;
    private PeoplePanel _peoplePanel;
    private FurniturePanel _furniturePanel;
    private TrapsPanel _trapsPanel;
    private SearchFilterPanel _searchFilterPanel;

    enum CurrentPanelsE
    {
        No,
        ConstructionPanel,
        PeoplePanel,
        FurniturePanel,
        TrapsPanel
    }
    /// <summary>
    /// Starts at No so the first ChangePanel in Init always shows a panel.
    /// </summary>
    private CurrentPanelsE _currentPanel = CurrentPanelsE.No;

    private UIPanel _scrollPanel;
    private UIGrid _scrollGrid;
    private UIScrollView _scrollViewComp;
    /// <summary>
    /// Items not currently shown are parented here instead of being destroyed.
    /// </summary>
    GameObject _cacheContainer;
    /// <summary>
    /// Every item created at load, in load order; ResetItems moves all of them to the cache.
    /// </summary>
    private List<ScrollItemBase> _allItemsList = new List<ScrollItemBase>();
    /// <summary>
    /// Items a panel added through AddItemToScrollGrid; ApplyFilter only touches these.
    /// </summary>
    private List<ScrollItemBase> _currentActiveItems = new List<ScrollItemBase>();


    public WindowBase Init(WindowsController.WindowTidE windowtid)
    {
        UIPanel model = NGUITools.AddChild(
            WorkshopController.Instance.UiRoot.gameObject, Resources.Load<GameObject>("Workshop/ToolSelectorWindow")).GetComponent<UIPanel>();

        // Runs before the lookups below, which search under DragContent.
        base.Init(model,windowtid);

        _constructionButton = AddButton(GOManager.GetChildByName(DragContent.gameObject, "ConstructionButton").GetComponent<UIButton>(), ConstructionButtonClick);
        _peopleButton = AddButton(GOManager.GetChildByName(DragContent.gameObject, "PeopleButton").GetComponent<UIButton>(), PeopleButtonClick);
        _furnitureButton = AddButton(GOManager.GetChildByName(DragContent.gameObject, "FurnitureButton").GetComponent<UIButton>(), FurnitureButtonClick);
        _trapsButton = AddButton(GOManager.GetChildByName(DragContent.gameObject, "TrapsButton").GetComponent<UIButton>(), TrapsButtonClick);
        _constructionPanel = new ConstructionPanel(GOManager.GetChildByName(DragContent.gameObject, "ConstructionGroup"), this);
        _peoplePanel = new PeoplePanel(GOManager.GetChildByName(DragContent.gameObject, "PeopleGroup"), this);
        _furniturePanel = new FurniturePanel(GOManager.GetChildByName(DragContent.gameObject, "FurnitureGroup"), this);
        _trapsPanel = new TrapsPanel(GOManager.GetChildByName(DragContent.gameObject, "TrapsGroup"), this);
        // The search panel is looked up by the child name "SearhInput" exactly as spelled.
        _searchFilterPanel = new SearchFilterPanel(GOManager.GetChildByName(DragContent.gameObject, "SearhInput"), this);


        _cacheContainer = GOManager.GetChildByName(DragContent.gameObject, "CacheContainer");

        GameObject _scrollContainer = GOManager.GetChildByName(DragContent.gameObject, "Horizontal");
        _scrollPanel = GOManager.GetChildByName(_scrollContainer, "Scroll View").GetComponent<UIPanel>();
        // The grid and scroll view components sit on the same object as the scroll UIPanel.
        _scrollGrid = _scrollPanel.gameObject.GetComponent<UIGrid>();
        _scrollViewComp = _scrollPanel.GetComponent<UIScrollView>();

        // Needs _scrollGrid set above, because every loaded item is created as a grid child.
        LoadObjectsToMemory();
        ShowInWindow();
        // Offsets the window by half of a 1280 by 720 frame, that is (-640, -360).
        SetPosition(new Vector3(-1280.0f / 2.0f, -720.0f / 2.0f, -355f));

        // Called after loading, so the Furniture panel's reset moves the freshly created items
        // into the cache.
        ChangePanel(CurrentPanelsE.FurniturePanel);

        return this;
    }

    public List<ScrollItemBase> GetAllItemsList()
    {
        return _allItemsList;
    }

    private void LoadObjectsToMemory()
    {
        string path = string.Empty;
        // The index picks one of five folders in a fixed order, which sets the order of
        // _allItemsList and of the grid.
        for (int i = 0; i < 5; i++)
        {
            if (i == 0)
            {
                path = "Workshop/Tools/Decorations";
            }
            else if (i == 1)
            {
                path = "Workshop/Tools/Characters";
            }
            else if (i == 2)
            {
                path = "Workshop/Tools/Nodes";
            }
            else if (i == 3)
            {
                path = "Workshop/Tools/UsableObjects";
            }
            else if (i == 4)
            {
                path = "Workshop/Tools/Backgrounds";
            }


            GameObject[] gameObjs = Resources.LoadAll<GameObject>(path);
            for (int j = 0; j < gameObjs.Count(); j++)
            {
                // Each prefab is instantiated under the grid and wrapped once; these instances are
                // reused for the window's lifetime.
                _allItemsList.Add(new ScrollItemBase(NGUITools.AddChild(_scrollGrid.gameObject, gameObjs[j])));
            }
        }
    }

    private void ChangePanel(CurrentPanelsE panel)
    {
        // Clicking the open category again keeps the current panel and its tab.
        if (_currentPanel == panel)
        {
            return;
        }

        _currentPanel = panel;

        // All four panels are hidden first, so at most one is shown afterwards; No leaves all
        // hidden.
        _constructionPanel.HidePanel();
        _peoplePanel.HidePanel();
        _furniturePanel.HidePanel();
        _trapsPanel.HidePanel();

        if (panel == CurrentPanelsE.ConstructionPanel)
        {
            _constructionPanel.ShowPanel();
        }
        else if (panel == CurrentPanelsE.PeoplePanel)
        {
            _peoplePanel.ShowPanel();
        }
        else if (panel == CurrentPanelsE.FurniturePanel)
        {
            _furniturePanel.ShowPanel();
        }
        else if (panel == CurrentPanelsE.TrapsPanel)
        {
            _trapsPanel.ShowPanel();
        }
    }

    public void ApplyFilter(string str)
    {
        // The match is a case-insensitive prefix test on each active item's name. For example,
        // "ba" keeps "Bar" and hides "Chair". An empty string keeps every active item, since every
        // name starts with "".
        foreach (ScrollItemBase item in _currentActiveItems)
        {
            if (!item.GetName().ToLower().StartsWith(str.ToLower()))
            {
                GOManager.SetParent(_cacheContainer, item.Clip, false);
            }
            else
            {
                GOManager.SetParent(_scrollGrid.gameObject, item.Clip, false);
            }

        }
        // Re-lays out the grid because items were moved in or out.
        ApplyItems();
    }

    public void ResetItems()
    {
        _allItemsList.ForEach(e =>
        {
            GOManager.SetParent(_cacheContainer, e.Clip, false);
        });

        _currentActiveItems.Clear();
    }

    /// <summary>
    /// The grid is positioned first so the scroll view then measures the new bounds, updates its
    /// scrollbars, and returns to its start.
    /// </summary>
    public void ApplyItems()
    {
        _scrollGrid.Reposition();
        _scrollViewComp.UpdatePosition();
        _scrollViewComp.UpdateScrollbars();
        _scrollViewComp.ResetPosition();
    }

    /// <summary>
    /// Makes the item visible and records it so later filtering can hide or restore it.
    /// </summary>
    public void AddItemToScrollGrid(ScrollItemBase obj)
    {
        GOManager.SetParent(_scrollGrid.gameObject, obj.Clip, false);
        _currentActiveItems.Add(obj);
    }

    private void ConstructionButtonClick()
    {
        ChangePanel(CurrentPanelsE.ConstructionPanel);
    }

    private void PeopleButtonClick()
    {
        ChangePanel(CurrentPanelsE.PeoplePanel);

    }

    private void FurnitureButtonClick()
    {
        ChangePanel(CurrentPanelsE.FurniturePanel);
    }

    private void TrapsButtonClick()
    {
        ChangePanel(CurrentPanelsE.TrapsPanel);
    }


    /// <summary>
    /// Drops the item lists and component references before the base teardown runs.
    /// </summary>
    public override void Destruct()
    {
        _allItemsList.Clear();
        _currentActiveItems.Clear();
        _scrollGrid = null;
        _scrollPanel = null;
        _cacheContainer = null;
        base.Destruct();
    }

}
