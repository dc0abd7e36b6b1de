/*
 * Moves this handle to follow the pointer while it is dragged, clamps its anchored position to
 * 0..width-1 by 0..height-1, and reports that position through getPos after each drag step or when
 * setShowColor is called. rt is fetched in Start, so both paths need Start to have run first.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class ColorCircle : MonoBehaviour, IDragHandler {

    public int width = 256;
    public int height = 256;

    public delegate void RetureTextuePosition(Vector2 pos);
    public event RetureTextuePosition getPos;
    RectTransform rt;
    // Start is called before the first frame update
    void Start()
    {
        rt = GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnDrag(PointerEventData eventData)
    {
       Vector3 pos;
       if(RectTransformUtility.ScreenPointToWorldPointInRectangle(rt,eventData.position,eventData.pressEventCamera,out pos))
        {
            rt.position = pos;

        }

        // Each axis is clamped on its own, lower bound first. With width 256, an anchored x of 300
        // becomes 255 and -4 becomes 0.
        if(rt.anchoredPosition.x<=0)
        {
            rt.anchoredPosition = new Vector2(0, rt.anchoredPosition.y);
        }
        if (rt.anchoredPosition.y <=0)
        {
            rt.anchoredPosition = new Vector2(rt.anchoredPosition.x,0);
        }
       
        if (rt.anchoredPosition.x >= width -1)
        {
            rt.anchoredPosition = new Vector2(width-1, rt.anchoredPosition.y);
        }
        if (rt.anchoredPosition.y >= height - 1)
        {
            rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, height-1);
        }
        getPos(rt.anchoredPosition);
    }

    public void setShowColor()
    {
        getPos(rt.anchoredPosition);
    }
}
