using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A garment button in menu two. Its click raises EventCenter.MenuTwoItemClick, which
/// ClothesMenuTwo hands on to the clothesSelect callback.
/// </summary>
public class MenuTwoItem : MonoBehaviour
{
    public Button button;
    public Image icon;
    public Text title;
    //选中高亮
    public GameObject selected;

    string part;
    public MenuData Clothes;

    private void Awake()
    {
        button.onClick.AddListener(OnClick);
    }

    public void Init(string part, MenuData data, Action<string, string> clothesSelect)
    {
        this.part = part;
        Clothes = data;
        title.text = data != null ? data.Name : "";
        icon.sprite = data != null ? LoaderManager.Instance.LoadSprite(data.Icon) : null;
    }

    public void Select(bool b)
    {
        selected.SetActive(b);
    }

    void OnClick()
    {
        EventCenter.MenuTwoItemClick(part, Clothes.ResourcePath.Split('/')[2]);
    }
}
