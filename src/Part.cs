/*
 * Per-part component that NodeTree fills with links to the UI BeFollow objects and both InnerLine
 * objects. Selected shows or hides both inner lines, and OriColor writes its color to the mask
 * graphic. From Start until OnDestroy it listens to EventCenter.PassClick and toggles its part
 * when the click lands on a visible pixel of its mask. Changed reports whether color, rotation,
 * scale or texture differ from their defaults.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using zenmevo.follows;

public class Part : MonoBehaviour
{
    public BeFollow imageBeFollow;
    public BeFollow maskBeFollow;

    public GameObject uiInnerLine;
    public GameObject rtInnerLine;

    private bool selected = false;
    private Color oriColor = Color.white;
    public bool Selected { get =>selected; set { 
            selected = value;
            if (selected)
            {
                uiInnerLine.SetActive(true);
                rtInnerLine.SetActive(true);
            }
            else
            {
                uiInnerLine.SetActive(false);
                rtInnerLine.SetActive(false);
            }
        } }
    public Color OriColor { get => oriColor; set { 
            oriColor = value;
            maskBeFollow.GetComponent<Graphic>().color = oriColor;

        } }

    private void Start()
    {
        EventCenter.PassClick += PassClick;
    }


    /// <summary>
    /// Maps the click from the mask's local space to texture pixels, relying on the centered pivot:
    /// a rect 1024 wide over a 512-wide texture maps local x 100 to 100 / 2 + 256 = 306. Only a
    /// pixel with alpha above zero toggles this part.
    /// </summary>
    private void PassClick(PointerEventData eventData)
    {
        Vector2 localPos = Vector2.zero;
        RectTransform rect = maskBeFollow.GetComponent<RectTransform>();
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, eventData.position, eventData.pressEventCamera, out localPos);

        Texture2D tex = maskBeFollow.GetComponent<RawImage>().texture as Texture2D;

        float maskX = localPos.x / (rect.sizeDelta.x / tex.width) + tex.width / 2;
        float maskY = localPos.y / (rect.sizeDelta.y / tex.height) + tex.height / 2;

        if (tex.GetPixel((int)maskX, (int)maskY).a >0 )
        {
            EventCenter.ReverseSelect(this.transform.name.Replace("part_",""));
        }
    }


    private void OnDestroy()
    {
        EventCenter.PassClick -= PassClick;
    }

    public bool Changed()
    {
        return (oriColor != Color.white) ||
            (imageBeFollow.EulerAngle != Vector3.zero) ||
            (imageBeFollow.transform.localScale != Vector3.one) ||
            (imageBeFollow.texPath != imageBeFollow.oriTexPath);
    }


}
