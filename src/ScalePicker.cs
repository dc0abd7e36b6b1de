/*
 * Mirrors three text fields into a scale vector: OnEnable caches their text, and Update compares
 * it every frame. On any change it parses all three fields and raises EventCenter.ScaleChanged.
 * SetScale shows the panel and writes a given scale into the fields.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ScalePicker : MonoBehaviour
{
    public GameObject root;
    public TMP_InputField xInput, yInput;
    public InputField zInput;

    float x, y, z;
    string xs, ys, zs;
    private void OnEnable()
    {
        xs = xInput.text;
        ys = yInput.text;
        zs = zInput.text;
    }

    void Update()
    {
        if (xs != xInput.text || ys != yInput.text || zs != zInput.text)
        {
            xs = xInput.text;
            ys = yInput.text;
            zs = zInput.text;
            x = y = z = 0;
            // A field that fails to parse gives 0 for that axis, because TryParse outputs 0 on
            // failure.
            float.TryParse(xs, out x);
            float.TryParse(ys, out y);
            float.TryParse(zs, out z);
            EventCenter.ScaleChanged(new Vector3(x, y, z));
        }
    }

    public void SetScale(Vector3 scale)
    {
        root.SetActive(true);
        x = scale.x;
        xInput.text = x.ToString();
        y = scale.y;
        yInput.text = y.ToString();
        z = scale.z;
        zInput.text = z.ToString();
    }
}
