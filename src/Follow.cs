/*
 * Each frame copies chosen properties from a BeFollow target onto this object, so the two stay
 * visually in step. followType is a bit set: each checked flag copies one group, and Default sets
 * all of them. Nothing happens while beFollow is null.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace zenmevo.follows { }


[Flags]
public enum FollowType
{
    Trans=1,
    Rect=2,
    Raw=4,
    Image=8,
    Shadow=16,
    Color=32,
    Default = Trans | Rect | Raw | Image | Shadow | Color,
}
public class Follow : MonoBehaviour
{
    public FollowType followType;

    public BeFollow beFollow;

    private void Update()
    {
        //时刻IU保持相同
        if (beFollow == null)
        {
            return;
        }
        // Trans copies local transform values, which line up on screen only relative to each
        // object's own parent.
        if ((followType & FollowType.Trans) == FollowType.Trans)
        {
            transform.localPosition = beFollow.transform.localPosition;
            transform.localRotation = beFollow.transform.localRotation;
            transform.localScale = beFollow.transform.localScale;
        }
        // Rect copies the layout fields plus world rotation and local scale; both objects need a
        // RectTransform.
        if ((followType & FollowType.Rect) == FollowType.Rect)
        {
            RectTransform from = beFollow.GetComponent<RectTransform>();
            RectTransform to = GetComponent<RectTransform>();
            to.anchoredPosition3D = from.anchoredPosition3D;
            to.anchorMin = from.anchorMin;
            to.anchorMax = from.anchorMax;
            to.pivot = from.pivot;
            to.rotation = from.rotation;
            to.localScale = from.localScale;
            to.sizeDelta = from.sizeDelta;
        }
        if ((followType & FollowType.Raw) == FollowType.Raw)
        {
            RawImage toRaw = GetComponent<RawImage>();
            RawImage fromRaw = beFollow.GetComponent<RawImage>();
            // Raw and Image assign only when the reference differs, which avoids a redundant set
            // each frame.
            if (fromRaw.texture != toRaw.texture)
            {
                toRaw.texture = fromRaw.texture;
            }
        }
        if ((followType & FollowType.Image) == FollowType.Image)
        {
            Image toImage = GetComponent<Image>();
            Image fromImage = beFollow.GetComponent<Image>();
            if(fromImage.sprite != toImage.sprite)
            {
                toImage.sprite = fromImage.sprite;
            }
        }
        if ((followType & FollowType.Color) == FollowType.Color)
        {
            // Color works with any Graphic, such as Image, RawImage or Text, on both objects.
            Graphic to = GetComponent<Graphic>();
            Graphic from = beFollow.GetComponent<Graphic>();
            to.color = from.color;
        }
    }
}
