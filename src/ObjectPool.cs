/*
 * Keeps reusable GameObjects for each ITEM type, so chips, cards and their sets are shown and
 * hidden instead of created and destroyed. Create fills a type's list once with inactive copies
 * under a named child of "@ObjectPool". NewItem hands out the first inactive entry, or clones
 * another when all are in use. RemoveItem returns one object to its pool parent and hides it,
 * while ClearItem hides every handed-out object of a type at once. Each entry's active flag, not
 * the GameObject's own state, decides whether it can be handed out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.Support;
using DG.Tweening;

public class ObjectPool
{
    /// <summary>
    /// One pooled object with its in-use flag, plus the base name and pool child name used when
    /// cloning more.
    /// </summary>
    private class Item
    {
        public bool active;
        public GameObject gameObject;
        public string name;
        public string parentPath;
    }

    private static ObjectPool instance;

    /// <summary>
    /// Created on first access; the pool is a plain class, not a component, so it is not tied to
    /// any scene object.
    /// </summary>
    public static ObjectPool Instance
    {
        get
        {

            if (instance == null)
            {
                instance = new ObjectPool();
                Debug.logger.Log("Instance == null");
            }

            return instance;
        }
    }
    private Dictionary<ITEM, List<Item>> MemoryPoolDic = new Dictionary<ITEM, List<Item>>();
    /// <summary>
    /// Yields only the objects currently handed out; an unknown type yields nothing.
    /// </summary>
    public IEnumerator GetEnumerator(ITEM prefabType)
    {
        if (!MemoryPoolDic.ContainsKey(prefabType))
            yield break;

        List<Item> ItemList;
        if (MemoryPoolDic.TryGetValue(prefabType, out ItemList))
        {
            for (int i = 0; i < ItemList.Count; i++)
            {
                Item item = ItemList[i];
                if (item.active)
                {
                    yield return item.gameObject;
                }
            }
        }
    }

    /// <summary>
    /// Runs once per type: a second call for a type already pooled does nothing, even with a
    /// different prefab or count.
    /// </summary>
    public void Create(Object original, int count, ITEM prefabType)
    {
        if (MemoryPoolDic.ContainsKey(prefabType))
            return;

        string name = string.Empty;
        string parentPath = string.Empty;
        switch (prefabType)
        {
            case ITEM.CHIP:
                name = "Chip_";
                parentPath = "CHIP";
                break;
            case ITEM.CHIP_SET:
                name = "Chip_Set_";
                parentPath = "CHIP_SET";
                break;
            case ITEM.CHIP_BUNDLE:
                name = "Chip_Bundle_";
                parentPath = "CHIP_BUNDLE";
                break;
            case ITEM.CARD:
                name = "Card_";
                parentPath = "CARD";
                break;
            case ITEM.CARD_SET:
                name = "Card_Set_";
                parentPath = "CARD_SET";
                break;
            case ITEM.DEALER_CHIP_SET:
                name = "Dealer_Chip_Set_";
                parentPath = "DEALER_CHIP_SET";
                break;
        }

        List<Item> ItemList = new List<Item>();

        // Copies are named with their index, so three chips become "Chip_0", "Chip_1" and
        // "Chip_2", and each starts hidden at its parent's origin.
        for (int i = 0; i < count; i++)
        {
            Item item = new Item();
            item.active = false;

            item.gameObject = MonoBehaviour.Instantiate(original) as GameObject;
            // The scene must contain "@ObjectPool" with a child named after the type, such as
            // "CHIP".
            item.gameObject.transform.SetParent(GameObject.Find("@ObjectPool").transform.FindChild(parentPath).transform);
            item.gameObject.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
            item.gameObject.name = name + i;
            item.gameObject.SetActive(false);
            item.name = name;
            item.parentPath = parentPath;

            ItemList.Add(item);
        }

        MemoryPoolDic.Add(prefabType, ItemList);
    }

    public GameObject NewItem(ITEM prefabType)
    {
        if (!MemoryPoolDic.ContainsKey(prefabType))
            return null;

        List<Item> ItemList;
        Item item = new Item();

        if (MemoryPoolDic.TryGetValue(prefabType, out ItemList))
        {
            // Returns the first free entry in list order, marking it in use and showing it.
            for (int i = 0; i < ItemList.Count; i++)
            {
                item = ItemList[i];
                if (!item.active)
                {
                    item.active = true;
                    item.gameObject.SetActive(true);
                    return item.gameObject;
                }
            }
        }

        // When every entry is in use, the list grows by one clone of its first object, named with
        // the current count; for example, "Chip_5" is created when five already exist.
        Item newItem = new Item();

        newItem.gameObject = GameObject.Instantiate(MemoryPoolDic[prefabType][0].gameObject);
        // The clone's parent is looked up by the pool child's name alone, such as "CHIP".
        newItem.gameObject.transform.SetParent(GameObject.Find(MemoryPoolDic[prefabType][0].parentPath).transform);
        newItem.gameObject.name = (MemoryPoolDic[prefabType][0].name) + (MemoryPoolDic[prefabType].Count);

        newItem.active = true;
        newItem.gameObject.SetActive(true);

        ItemList.Add(newItem);

        Debug.logger.Log("_____ New ITEM _____");
        return newItem.gameObject;
    }
    public void RemoveItem(GameObject gameObject, ITEM prefabType)
    {
        // Unknown types and null objects are ignored, and an object not found in the list is left
        // as it is.
        if (!MemoryPoolDic.ContainsKey(prefabType) || gameObject == null)
            return;

        string poolChild = string.Empty;
        switch (prefabType)
        {
            case ITEM.CHIP:
                poolChild = "CHIP";
                break;
            case ITEM.CHIP_SET:
                poolChild = "CHIP_SET";
                break;
            case ITEM.CHIP_BUNDLE:
                poolChild = "CHIP_BUNDLE";
                break;
            case ITEM.CARD:
                poolChild = "CARD";
                break;
            case ITEM.CARD_SET:
                poolChild = "CARD_SET";
                break;
            case ITEM.DEALER_CHIP_SET:
                poolChild = "DEALER_CHIP_SET";
                break;
        }

        List<Item> ItemList;
        if (MemoryPoolDic.TryGetValue(prefabType, out ItemList))
        {
            for (int i = 0; i < ItemList.Count; i++)
            {
                Item item = ItemList[i];
                if (item.gameObject == gameObject)
                {
                    item.active = false;
                    // The object goes back under its pool child at the origin before it is hidden,
                    // so the next NewItem gets it free of any table layout.
                    item.gameObject.transform.SetParent(GameObject.Find("@ObjectPool").transform.FindChild(poolChild).transform);
                    item.gameObject.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
                    // A chip stack's value label is hidden as well.
                    if (poolChild == "CHIP_SET")
                    {
                        item.gameObject.GetComponent<ChipSet>().ChipPointObject.SetActive(false);
                    }
                    item.gameObject.SetActive(false);
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Hides and frees every handed-out object of the type but, unlike RemoveItem, leaves them
    /// under their current parents and at their current positions.
    /// </summary>
    public void ClearItem(ITEM prefabType)
    {
        if (!MemoryPoolDic.ContainsKey(prefabType))
            return;

        List<Item> ItemList;
        if (MemoryPoolDic.TryGetValue(prefabType, out ItemList))
        {
            for (int i = 0; i < ItemList.Count; i++)
            {
                Item item = ItemList[i];
                if (item != null && item.active)
                {
                    item.active = false;
                    item.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Removes all lists so that Create can fill each type again; the pooled GameObjects are not
    /// destroyed here.
    /// </summary>
    public void Dispose()
    {
        if (MemoryPoolDic == null)
            return;
        MemoryPoolDic.Clear();
    }
}
