using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
/// <summary>
/// At Start, paints the hue ring into the texture of the RawImage, or else of the Image sprite.
/// Writing pixels requires a readable texture.
/// </summary>
public class HueRing : MonoBehaviour
{

    public float RINGLEN { get { return RingLen; } }

    RectTransform hueRect;

    Texture2D _text;

    float RingLen = 0.3f;
    // Use this for initialization
    void Start()
    {

        hueRect = transform.GetComponent<RectTransform>();
        RawImage rawImage = transform.GetComponent<RawImage>();
        Image uiImage = transform.GetComponent<Image>();
        _text = (rawImage?.texture) as Texture2D;
        _text = _text ?? uiImage?.sprite?.texture;
        _text?.GetPixels();
        int index = 0;
        if (_text)
        {
            Color black = new Color(0, 0, 0, 0);
            float h;
            float s;
            float v;
            float angle = 0;
            // Red gives h = 0, s = 1 and v = 1, so each ring pixel gets the pure hue of its
            // angle/360.
            Color.RGBToHSV(Color.red,out h,out s,out v);
            List<Color> colors = new List<Color>();

            // Pixel offsets from the centre are tested against the rect's size. The painted ring
            // only matches the picker's hit test when the texture's pixel size equals the rect
            // size.
            Vector3 center = new Vector3(_text.width / 2, _text.height / 2);
            var moveToTarget = Matrix4x4.Translate(Vector3.zero - center);

            for (int j = 0; j < _text.height; ++j)
            {
                // Rows at or below the centre use |θ - 360|. For example, straight down gives 270,
                // which is hue 0.75, matching GetHueFromClickPos.
                angle = j <= _text.height / 2 ? 360 : 0;
                for (int i = 0; i < _text.width; ++i)
                {
                    Vector3 point = moveToTarget.MultiplyPoint(new Vector3(i, j));
                    if(!IsInHueRing(point))
                    {
                        // Pixels outside the ring are transparent. Colours are added bottom row
                        // first, which is the order SetPixels expects.
                        colors.Add(black);
                    }
                    else
                    {
                        float angleOffset = Mathf.Acos(Vector3.Dot(point.normalized, Vector3.right)) * 180 / Mathf.PI;
                        angleOffset = Mathf.Abs(angleOffset = angleOffset - angle);
                        Color curColor = Color.HSVToRGB((h+ angleOffset) / 360, s, v);
                        colors.Add(curColor);
                    }
                    index++;
                }
            }
            _text.SetPixels(colors.ToArray());
            _text.Apply();
        }
    }

    private bool IsInHueRing(Vector3 pointPos)
    {
        Vector3 pos = pointPos;
        Vector2 center = new Vector2(pos.x, pos.y) - hueRect.rect.center;
        Vector2 point = new Vector2(center.x * 2 / hueRect.rect.width, center.y * 2 / hueRect.rect.height);
        float angle = point.magnitude;
        return angle >= (1 - RingLen) && angle <= 1;
    }
}
