/*
 * Shows a pooled grid of MenuTwoItem entries for one clothing part and reacts to MenuTwoItemClick
 * by forwarding the selection and highlighting matches. Items are reused across Init calls, and
 * surplus ones are hidden rather than destroyed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;



/// <summary>
/// Plain record for one clothing entry; Tag picks the part, and ResourcePath is matched against
/// click names.
/// </summary>
public class MenuData
{
    public int ID;
    public string Icon;
    public string Name;
    public int Tag;
    public string ResourcePath;
}

public class ClothesMenuTwo : MonoBehaviour
{
    public GameObject root;
    public Button editBtn;
    [HideInInspector]
    public List<MenuTwoItem> itemCache = new List<MenuTwoItem>();
    public GameObject itemTemplate;
    public GridLayoutGroup layout;
    Action<string, string> clothesSelect;
    /// <summary>
    /// Kept so that OnDestroy can remove exactly the delegate that Awake added.
    /// </summary>
    Action<string, string> onItemClick;
    private void Awake()
    {
        editBtn.gameObject.SetActive(false);
        // Subscribed once per instance until it is destroyed. Every cached item whose ResourcePath
        // contains the clicked name is highlighted; it is a substring test, so a name contained in
        // another marks both.
        EventCenter.MenuTwoItemClick += onItemClick = (part, clothes) =>
        {
            if (clothesSelect != null)
            { 
                clothesSelect(part, clothes);
            }
            itemCache.ForEach(_item => _item.Select(_item.Clothes!=null && _item.Clothes.ResourcePath.Contains(clothes)));
            editBtn.gameObject.SetActive(true);
        };

        // The template itself becomes pool slot 0, so the first entry reuses it instead of a
        // clone.
        itemCache.Add(itemTemplate.GetComponent<MenuTwoItem>());
    }
    private void OnDestroy()
    {
        EventCenter.MenuTwoItemClick -= onItemClick;
    }
    public void Init(string part, List<MenuData> clothes, Action<string, string> clothesSelect)
    {
        this.clothesSelect = clothesSelect;
        layout.gameObject.SetActive(true);

        int i;
        for (i = 0; i < clothes.Count; i++)
        {
            MenuTwoItem item;
            if (i < itemCache.Count)
            {
                item = itemCache[i];
            }
            else
            {
                item = Instantiate(itemTemplate, layout.transform, false).GetComponent<MenuTwoItem>();
                itemCache.Add(item);
            }
            item.gameObject.SetActive(true);
            item.Init(part, clothes[i], clothesSelect);
        }

        // Example: with five pooled items and three clothes, slots 0 to 2 are filled, then slots 3
        // and 4 are hidden and their data cleared with an empty part and nulls.
        for (; i < itemCache.Count; i++)
        {
            itemCache[i].gameObject.SetActive(false);
            itemCache[i].Init("", null,null);
        }
    }
}
