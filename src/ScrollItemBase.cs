/*
 * A workshop scroll-list entry wraps a UI clip that has an "Item" container and a "Label" child.
 * Clicking it either switches the level background or spawns editable copies of the spawner
 * components found under the container. Init wires the button to ClickAction and then hands the
 * entry to WorkshopScrollItemController. SpawnItem first checks three special SpawnerObjComp names
 * that load, save or publish a level instead of spawning. Otherwise Spawnchilds walks the
 * container and its descendants, building WorkshopEditItems that are cached, registered and handed
 * to drag input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.Scripts.Workshop;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Workshop.Windows;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.Npc;
using Assets.Scripts.SceneObjects;
using Assets.Scripts.Workshop.LevelManagement;

public class ScrollItemBase
{

    public enum ItemTypeE
    {
        Unidentified,
        UsableObjectItem,
        NodeItem,
        NpcSpawnerItem,
        DecorationsItem,
        BackgroundItem,
    }

    public GameObject Clip;

    private UILabel _label;
    public GameObject ItemContainer;
    public SpawnerTarget SpawnerTarget;
    public SpawnerObject SpawnerObjComp;
    public SpawnerNpc SpawnerNpcComp;
    public Assets.Scripts.Workshop.WorkshopBackgroundMono BackgroundComp;

    /// <summary>
    /// Stays DecorationsItem unless SetType changes it.
    /// </summary>
    private ItemTypeE _itemType = ItemTypeE.DecorationsItem;
    private ButtonBase _button = new ButtonBase();
    public bool Locked;
    private bool _isInit;

    public ScrollItemBase(GameObject clip)
    {
        Init (clip);
    }

    public void Init(GameObject clip)
    {
        // A null clip returns before anything is assigned, so Clip, ItemContainer and _label stay
        // null, the button is not wired and the controller is never told about this entry.
        if (clip == null) {
            return;
        }
        Clip = clip;

        UIButton uiDateButton = clip.GetComponent<UIButton>();

        ItemContainer = GOManager.GetChildByName(clip, "Item");
        _label =GOManager.GetChildByName(clip, "Label").GetComponent<UILabel>();


        _button.Init(uiDateButton, ClickAction);

        _isInit = true;
        // Runs after the button is wired and _isInit is set, so the controller receives an entry
        // whose label and container are already looked up.
        WorkshopScrollItemController.UpdateScrollItemToType(this);
    }

    public ItemTypeE GetItemType()
    {
        return _itemType;
    }

    public string GetName()
    {
        return _label.text;
    }

    public ScrollItemBase GetCopy()
    {
        // The clone goes through the constructor and Init again, so the copy finds its own "Item"
        // and "Label" children and gets its own button wiring.
        return new ScrollItemBase(UnityEngine.Object.Instantiate(Clip) as GameObject);
    }

    public void SetType(ItemTypeE type)
    {
        _itemType = type;
    }

    public void SetLabel(string text)
    {
        _label.text = text;
    }

    public void ClickAction()
    {
        // Every type except BackgroundItem spawns, including Unidentified.
        if (_itemType != ItemTypeE.BackgroundItem) {
            SpawnItem();
        }else
        {
            ChangeBackground();
        }
    }

    private void ChangeBackground()
    {
        ApploaderWorkshop.ChangeBackground(BackgroundComp.LevelTid);
    }


    public void SpawnItem()
    {
        List<WorkshopEditItem> editItems = new List<WorkshopEditItem>();

        // Each special name returns early, so these entries never spawn edit items.
        if (SpawnerObjComp != null && SpawnerObjComp.Name == "_load")
        {
            // Existing edit items, targets and objects are cleared before loading, so the loaded
            // level does not mix with what was already placed.
            WorkshopController.ClearAllEditItems();
            TargetController.DestroyAllTarget();
            UObjectsController.DestroyAllUObject();
            LevelManager.LoadWorkshopXmlObjects("test2");
            LevelManager.GeneretaWsItems();
            return;
        }

        if (SpawnerObjComp != null && SpawnerObjComp.Name == "_save")
        {
            WorkshopFileController.SavelXmlLevel("test2");
            return;
        }

        if (SpawnerObjComp != null && SpawnerObjComp.Name == "_publish")
        {
            WorkshopFileController.PublishXmlLevel("test2");
            return;
        }


        editItems.AddRange(Spawnchilds());
        

        // An empty result, for example when every spawn cycle yields nothing, leaves the click
        // with no effect.
        if (editItems.Count > 0)
        {
            WorkshopController.AddToLastSpawnedCache(this);
            WorkshopController.AddNewEditItem(editItems);
            WorkshopInputController.DragNewObject(editItems);
        }
    }
    /// <summary>
    /// The container's own components come first with no offset. Then each descendant follows in
    /// depth-first pre-order, every one with an offset.
    /// </summary>
    private List<WorkshopEditItem> Spawnchilds() 
    {
        List<WorkshopEditItem> list = new List<WorkshopEditItem>();

        ConvertClipToItem(ItemContainer, ref list);
        List<WorkshopEditItem> chList = new List<WorkshopEditItem>();

        foreach (Transform clip in ItemContainer.transform)
        {
            ConvertChilds(clip.gameObject, ref chList);
        }
        list.AddRange(chList);

        return list;
    }

    private void ConvertChilds(GameObject clip, ref List<WorkshopEditItem> list)
    {
        ConvertClipToItem(clip.gameObject,ref list, true);

        foreach (Transform ch in clip.transform)
        {
            ConvertChilds(ch.gameObject, ref list);

        }
    }


    /// <summary>
    /// Each of the three component kinds can add at most one item, and failed conversions are
    /// dropped. With setOffset, an object at localPosition (2,1,0) gets offset (-2,-1,0). That
    /// position is relative to its direct parent, not to the container.
    /// </summary>
    private void ConvertClipToItem(GameObject obj, ref List<WorkshopEditItem> list, bool setOffset = false)
    {
        SpawnerTarget target = obj.GetComponent<SpawnerTarget>();
        SpawnerObject upObj = obj.GetComponent<SpawnerObject>();
        SpawnerNpc npc = obj.GetComponent<SpawnerNpc>();


        List<WorkshopEditItem> subList = new List<WorkshopEditItem>();

        if(target != null) subList.Add(TargetSpawnerToItem(target));
        if (upObj != null) subList.Add(UObjectSpawnerToItem(upObj));
        if (npc != null) subList.Add(NpcSpawnerToItem(npc));


        subList.RemoveAll(e => e == null);
        if (setOffset) subList.ForEach(e => e.SetOffsetPos(-obj.transform.localPosition));

        list.AddRange(subList);
    }

    private WorkshopEditItem TargetSpawnerToItem(SpawnerTarget src)
    {
        // Only the first object of the spawn cycle is used.
        TargetMono cloneObj = src.ActivateSpawnCycle().FirstOrDefault();
        if (cloneObj == null || cloneObj.gameObject == null)
        {
            return null;
        }

        WorkshopEditItem newCtrl = new WorkshopEditItem(cloneObj.gameObject, this);

        // Target and NPC items are moved under NodesRoot with z set to 0; UObject items are not.
        GOManager.SetParent(WorkshopController.Instance.NodesRoot, newCtrl.Clip, false);
        GOManager.SetZ(newCtrl.Clip,0);
        return  newCtrl;
    }

    private WorkshopEditItem UObjectSpawnerToItem(SpawnerObject src)
    {
        UObjectBase cloneObj = src.ActivateSpawnCycle().FirstOrDefault();
        if (cloneObj == null || cloneObj.Clip == null)
        {
            return null;
        }
        return new WorkshopEditItem(cloneObj.Clip, this);
    }

    private WorkshopEditItem NpcSpawnerToItem(SpawnerNpc src)
    {
        // NPCs are not spawned through a cycle. A new spawner is built from a converted copy of
        // the source, and its workshop layer is shown.
        SpawnerNpc cloneObj = SpawnerController.CreateNpcSpawner( SpawnerConverterController.ConvertSpawnerNpc(src) );
        if (cloneObj == null)
        {
            return null;
        }

        WorkshopEditItem itemController = new WorkshopEditItem(cloneObj.gameObject, this);

        cloneObj.ShowWsLayer(true);

        GOManager.SetParent(WorkshopController.Instance.NodesRoot, itemController.Clip, false);
        GOManager.SetZ(itemController.Clip,0);

        return itemController;
    }

    public void SetLocked(bool state)
    {
        Locked = state;
    }

    /// <summary>
    /// The button is released before the clip is destroyed. The cleared fields mean this entry
    /// can't be used again until Init is called.
    /// </summary>
    public void Destruct()
    {
        _button.Destruct();
        _isInit = false;
        UnityEngine.Object.Destroy(Clip);
        Clip = null;
        ItemContainer = null;
        _label = null;
    }

}
