using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SVPicker : MonoBehaviour
{
    List<Color> colors = new List<Color>(); 
    // Use this for initialization

    Texture2D _texture;
    /// <summary>
    /// Runs in Awake so the texture is ready before ColorPicker first repaints it.
    /// </summary>
    void Awake ()
    {
        RawImage rawImage = transform.GetComponent<RawImage>();
        Image uiImage = transform.GetComponent<Image>();
        _texture = (rawImage?.texture) as Texture2D;
        _texture = _texture ?? uiImage?.sprite.texture; 
    }

    public void OnColorChanged(Color c)
    {
        // SetPixels needs exactly as many colours as the texture has pixels.
        _texture.SetPixels(CalcArrayColor(c));
        _texture.Apply();
    }

    /// <summary>
    /// Builds one colour per texture pixel. Column j goes from white to endColor, and row i scales
    /// that from black up to full. For example, width 256 gives steps of 1/255.
    /// </summary>
    private Color[] CalcArrayColor(Color endColor)
    {
        float width = _texture.width, height = _texture.height;
        List<Color> colors = new List<Color>();
        List<Color> whiteToColors = new List<Color>();
        Color whiteToColor = (endColor - Color.white) / (width-1);
        Color curColorValue = (Color.white - Color.black) / (width - 1);
        for (int i = 0; i < width; i++)
        {
            whiteToColors.Add(Color.white + whiteToColor * i);
        }

        for (int i = 0; i < height; i++)
        {
            for (int j = 0; j < width; j++)
            {
                curColorValue = (whiteToColors[j] - Color.black) / (height - 1);
                var curColor = Color.black + curColorValue * i;
                // Subtracting black from white also cancels alpha, so it is forced back to opaque.
                curColor.a = 1;
                colors.Add(curColor);
            }
        }
        return colors.ToArray();
    }
}
