/*
 * Paints a hue ring into the texture of this object's RawImage or Image sprite at start-up. Pixels
 * inside the ring band get a hue from their angle around the texture centre, and all others become
 * clear. The band test matches ColorPicker's, so the painted ring lines up with where presses
 * count.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class HueRing : MonoBehaviour
{

    public float RINGLEN { get { return RingLen; } }

    RectTransform hueRect;

    Texture2D _texture;

    float RingLen = 0.3f;
    // Use this for initialization
    void Start()
    {

        hueRect = transform.GetComponent<RectTransform>();
        RawImage rawImage = transform.GetComponent<RawImage>();
        Image uiImage = transform.GetComponent<Image>();
        _texture = (rawImage?.texture) as Texture2D;
        _texture = _texture ?? uiImage?.sprite?.texture;
        _texture?.GetPixels();
        if (_texture)
        {
            float h;
            float s;
            float v;
            float angle = 0;
            Color.RGBToHSV(Color.red,out h,out s,out v);
            List<Color> colors = new List<Color>();

            Vector3 center = new Vector3(_texture.width / 2, _texture.height / 2);
            var moveToTarget = Matrix4x4.Translate(Vector3.zero - center);

            for (int j = 0; j < _texture.height; ++j)
            {
                // Rows in the lower half measure hue as 360 minus the angle, and the upper half
                // uses the angle itself. A pixel straight above the centre gets 90°, which is hue
                // 0.25. A pixel straight below gets 270°, which is hue 0.75.
                angle = j <= _texture.height / 2 ? 360 : 0;
                for (int i = 0; i < _texture.width; ++i)
                {
                    Vector3 point = moveToTarget.MultiplyPoint(new Vector3(i, j));
                    if(!IsInHueRing(point))
                    {
                        colors.Add(Color.clear);
                    }
                    else
                    {
                        float angleOffset = Mathf.Acos(Vector3.Dot(point.normalized, Vector3.right)) * 180 / Mathf.PI;
                        angleOffset = Mathf.Abs(angleOffset - angle);
                        // The hue starts from red's hue, 0, and saturation and brightness stay at
                        // red's full values.
                        Color curColor = Color.HSVToRGB((h+ angleOffset) / 360, s, v);
                        colors.Add(curColor);
                    }
                }
            }
            // Pixels are added row by row from j = 0, the order SetPixels expects. Apply uploads
            // them.
            _texture.SetPixels(colors.ToArray());
            _texture.Apply();
        }
    }

    private bool IsInHueRing(Vector3 pointPos)
    {
        Vector2 center = new Vector2(pointPos.x, pointPos.y) - hueRect.rect.center;
        // Pixel offsets from the texture centre are scaled by half the rect size, so the band
        // covers radii 0.7 to 1 when RingLen is 0.3.
        Vector2 point = new Vector2(center.x * 2 / hueRect.rect.width, center.y * 2 / hueRect.rect.height);
        float radius = point.magnitude;
        return radius >= (1 - RingLen) && radius <= 1;
    }
}
