/*
 * Holds a rotation that is written to this object's local rotation whenever it is set, plus a
 * Follow reference and two texture path strings.
 */
using UnityEngine;
using UnityEngine.UI;

public class BeFollow : MonoBehaviour
{
    public Follow follow;
    private Vector3 eulerAngle = Vector3.zero;
    public Vector3 EulerAngle
    {
        get
        {
            return eulerAngle;
        }
        set
        {
            eulerAngle = value;
            transform.localRotation = Quaternion.Euler(eulerAngle);
        }
    }

    public string oriTexPath;
    public string texPath;
}
