/*
 * Polls the three rotation fields each frame and raises EventCenter.RotateChanged whenever any
 * text changes. Text that does not parse counts as 0: "abc" gives 0.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RotatePicker : MonoBehaviour
{
    public GameObject root;

    public InputField xInput;
    public InputField yInput;
    public TMP_InputField zInput;

    float x, y, z;
    string xs, ys, zs;
    private void OnEnable()
    {
        xs = xInput.text;
        ys = yInput.text;
        zs = zInput.text;
    }

    // Update is called once per frame
    void Update()
    {
        if (xs != xInput.text || ys != yInput.text || zs != zInput.text)
        {
            xs = xInput.text;
            ys = yInput.text;
            zs = zInput.text;
            x = y = z = 0;

            float.TryParse(xs, out x);
            float.TryParse(ys, out y);
            float.TryParse(zs, out z);

            EventCenter.RotateChanged(new Vector3(x,y,z));
        }
    }

    /// <summary>
    /// Writing the fields changes their text, so the next Update raises RotateChanged with these
    /// same values.
    /// </summary>
    public void SetRotate(Vector3 eulerAngle)
    {
        root.SetActive(true);
        x = eulerAngle.x;
        xInput.text = x.ToString();
        y = eulerAngle.y;
        yInput.text = y.ToString();
        z = eulerAngle.z;
        zInput.text = z.ToString();
    }
}
