/*
 * Floating tip reached through a static Instance. Each Show resets the panel to the local origin,
 * sets the text and tweens its y up to endY over duration seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UITips : MonoBehaviour
{
    static UITips instance;
    public static UITips Instance
    {
        get
        {
            return instance;
        }
    }

    private void Awake()
    {
        instance = this;
    }

    public GameObject root;
    public Text tips;
    public float endY = 100f, duration = 1f;
    public void Show(string msg)
    {
        root.SetActive(true);
        root.transform.localPosition = Vector3.zero;
        tips.text = msg;
        DOTween.To(
            () => root.transform.localPosition.y,
            y => {
                root.transform.localPosition = Vector3.up * y;
                // Hides the panel only when the tween lands exactly on endY, which happens at its
                // final step.
                if (root.transform.localPosition.y == endY)
                    root.SetActive(false);
            },
            endY, duration);
    }
}
