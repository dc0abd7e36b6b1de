/*
 * Edits a colour held as hue, saturation and brightness, through a hue ring and a
 * saturation/brightness square. A pointer press picks the mode by where it lands, drags keep
 * editing in that mode, and release ends it. Every screen position becomes a world point, through
 * uiCamera if set or the rect utility if not, and then a point local to hueRect or svRect. Each
 * edit stores the HSV fields, moves the matching thumb and calls UpdatePickColor. That refreshes
 * the swatch, the hex text and OnColorChanged. Hue edits also repaint the square for the new hue,
 * and submitted hex text goes back in through SetColor.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
public class ColorPicker : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler {

    public Camera uiCamera;
    public GameObject root;

    public HueRing hueRing;
    public RectTransform hueRect;
    public GameObject hueThumb;

    public SVPicker svPicker;
    public RectTransform svRect;
    public GameObject svThumb;

    public TMP_InputField hex;
    public Image pickColor;

    public delegate void OnColorChangedDelegate(Color color);
    public OnColorChangedDelegate OnColorChanged;

    enum EditType
    {
        None,
        Hue,
        Sature
    }
    /// <summary>
    /// None between presses. A press outside both areas leaves it None, so the following drag
    /// changes nothing.
    /// </summary>
    EditType curType;


    private float currentHue = 0;
    private float currentSat = 0;
    private float currentBright = 1;

    float RingLen=0;
    // Use this for initialization
    void Start () {
        // RingLen is copied here, so ring tests run before Start use a band width of 0.
        RingLen = hueRing.RINGLEN;
        hex.onSubmit.AddListener(HexadecimalChanged);
    }

    private void OnDestroy()
    {
        // Removes the submit listener added in Start.
        hex.onSubmit.RemoveListener(HexadecimalChanged);
    }
    public void OnDrag(PointerEventData eventData)
    {
        
        if (curType == EditType.Hue)
        {
            
            Vector3 pos = Vector3.zero;
            if (uiCamera)
            {
                pos = uiCamera.ScreenToWorldPoint(eventData.position);
            }
            else
            {
                RectTransformUtility.ScreenPointToWorldPointInRectangle(GetComponent<RectTransform>(), eventData.position, eventData.pressEventCamera, out pos);
            }
            SetHueThumbPos(GetHueFromClickPos(pos));
        }
        else if (curType == EditType.Sature)
        {
            Vector3 pos = Vector3.zero;
            if (uiCamera)
            {
                pos = uiCamera.ScreenToWorldPoint(eventData.position);
            }
            else
            {
                RectTransformUtility.ScreenPointToWorldPointInRectangle(GetComponent<RectTransform>(), eventData.position, eventData.pressEventCamera, out pos);
            }

            float s, v;
            GetSVFromClickPos(pos, out s, out v);
            SetSatureThumbPos(s, v);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        Vector3 pos = Vector3.zero;
        if (uiCamera)
        {
            pos = uiCamera.ScreenToWorldPoint(eventData.position);
        }
        else
        {
            RectTransformUtility.ScreenPointToWorldPointInRectangle(GetComponent<RectTransform>(), eventData.position, eventData.pressEventCamera, out pos);
        }
        if(IsInHueRing(pos))
        {
            curType = EditType.Hue;
            SetHueThumbPos(GetHueFromClickPos(pos));

        }
        else if(IsInSVRect(pos))
        {
            curType = EditType.Sature;

            float s, v;
            GetSVFromClickPos(pos, out s, out v);
            SetSatureThumbPos(s, v);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        curType = EditType.None;
    }
   

    private bool IsInSVRect(Vector3 clickPos)
    {
        float halfWidth = svRect.rect.width / 2;
        float halfHeight = svRect.rect.height / 2;
        Vector3 pos = svRect.worldToLocalMatrix.MultiplyPoint(clickPos);

        // The bounds are plus or minus half the size around the local origin, so this test treats
        // the square's local origin as its centre.
        return (pos.x >= -halfWidth && pos.x <= halfWidth && pos.y >= -halfHeight && pos.y <= halfHeight);
    }

    private void GetSVFromClickPos(Vector3 clickPos,out float s,out float v)
    {
        s = 0;
        v = 0;
        Vector3 pos = svRect.worldToLocalMatrix.MultiplyPoint(clickPos);

        // Maps local coordinates to 0..1 by dividing by the size and adding 0.5. A 200 by 200
        // square with local point (50, -100) gives s 0.75 and v 0.
        Vector2 vec = new Vector2(pos.x, pos.y) / svRect.rect.size + new Vector2(0.5f, 0.5f);
        v = Mathf.Clamp(vec.y, 0.0f, 1.0f);
        s = Mathf.Clamp(vec.x, 0.0f, 1.0f);

        // These writes are the only way drag or press input updates saturation and brightness, so
        // this method must run before SetSatureThumbPos.
        currentSat = s;
        currentBright = v;
    }

    private void SetSatureThumbPos(float s, float v)
    {
        // The inverse of the mapping in GetSVFromClickPos. s 0.75 and v 0 on a 200 square give
        // local (50, -100).
        Vector2 posVal = new Vector2(s, v) * svRect.rect.size - svRect.rect.size / 2;
        svThumb.transform.localPosition = new Vector3(posVal.x, posVal.y, 0);

        UpdatePickColor();
    }

    private bool IsInHueRing(Vector3 clickPos)
    {
        Vector3 pos = hueRect.worldToLocalMatrix.MultiplyPoint(clickPos);
        Vector2 center = new Vector2(pos.x, pos.y) - hueRect.rect.center;
        // Divides each axis by half the rect size, so an elliptical rect becomes a unit circle.
        // With RingLen 0.3, only radii from 0.7 to 1 count as the ring.
        Vector2 point = new Vector2(center.x *2/ hueRect.rect.width,center.y*2/ hueRect.rect.height);
        float radius = point.magnitude;
        return radius >= (1-RingLen) && radius <= 1;
    }

    private float GetHueFromClickPos(Vector3 clickPos)
    {
        Vector3 pos = hueRect.worldToLocalMatrix.MultiplyPoint(clickPos);
        Vector2 center = new Vector2(pos.x, pos.y) - hueRect.rect.center;
        // Acos only gives 0..π, so points below the centre are mirrored to 2π minus the angle. A
        // point straight down gives π/2, then 3π/2, and so a hue of 0.75. Hue 0 points right and
        // grows counter-clockwise.
        float hue = Mathf.Acos(Vector2.Dot(center.normalized, Vector2.right));
        if (center.y < 0)
            hue = Mathf.PI * 2 - hue;
        currentHue = hue / 2 / Mathf.PI;

        return currentHue;
    }

    private void UpdatePickColor()
    {
        Color currentColor = Color.HSVToRGB(currentHue, currentSat, currentBright);
        if(pickColor!=null)
        {
            pickColor.color = currentColor;
        }
        if(hex)
        {
            hex.text = ColorToHex(currentColor);
        }
       
        OnColorChanged(currentColor);
    }

    private void SetHueThumbPos(float h)
    {
        // The thumb is placed from currentHue, which every caller sets before this call. dis puts
        // it at the middle of the band: 1 - 0.3 × 0.5 = 0.85 of the half-size.
        float angle = currentHue * Mathf.PI * 2;
        float x = Mathf.Cos(angle);
        float y = Mathf.Sin(angle);
        float dis = 1 - RingLen * 0.5f;
        Vector2 dir = new Vector2(x, y);
         dir = dis * dir.normalized;
        Vector2 pos = new Vector2(dir.x * hueRect.rect.width / 2, dir.y * hueRect.rect.height / 2);

        hueThumb.transform.localPosition = new Vector3(pos.x, pos.y, 0);

        UpdatePickColor();
        // Repaints the square with the pure hue at full saturation and brightness, so its colours
        // follow the ring.
        svPicker.OnColorChanged(Color.HSVToRGB(currentHue, 1.0f, 1.0f));
    }

    public void SetColor(Color color)
    {
        float h, s, v;
        Color.RGBToHSV(color, out h,out s,out v);
        SetColor(h,s,v);
    }

    /// <summary>
    /// Sets all three fields first, because the thumb methods read the stored values.
    /// </summary>
    private void SetColor(float h, float s, float v)
    {
        currentHue = h;
        currentSat = s;
        currentBright = v;

        SetHueThumbPos(currentHue);
        SetSatureThumbPos(currentSat, currentBright);
        UpdatePickColor();
    }

    public Color GetColor()
    {
        return Color.HSVToRGB(currentHue, currentSat, currentBright);
    }

    static string ColorToHex(Color32 color)
    {
        // Color converts to Color32 here. Each channel becomes two uppercase hex digits, with no
        // alpha and no prefix.
        string hex = color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");
        return hex;
    }
    public void HexadecimalChanged(string hex)
    {
        // White is only a starting value. SetColor runs only when parsing succeeds.
        Color c = Color.white;
        if (HexToColor(hex, ref c))
        {
            SetColor(c);
        }
    }
    static bool HexToColor(string hex, ref Color c)
    {
        hex = hex.Replace("0x", string.Empty);
        hex = hex.Replace("#", string.Empty);
        // Needs at least six characters, all hex digits, once "0x" and "#" are removed. Only the
        // first six are read, as RR GG BB, so "#FF8000" gives 255, 128, 0 with alpha 255. On
        // failure a tip is shown and c is left unchanged.
        if (hex.Length < 6 || !Regex.IsMatch(hex, "^[0-9a-fA-F]+$"))
        {
            UITips.Instance.Show("Color value not found");
            return false;
        }
        byte a = 255;
        byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
        c = new Color32(r, g, b, a);

        return true;
    }
}
