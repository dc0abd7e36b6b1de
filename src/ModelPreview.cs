using DG.Tweening;
using UnityEngine;

/// <summary>
/// Slides the preview model aside for edit mode.
/// </summary>
public class ModelPreview : MonoBehaviour
{
    public float offsetX = -2f;
    public float duration = 0.5f;
    Tween tween;

    /// <summary>
    /// One tween, kept after it completes: PlayForward slides left, PlayBackwards slides back.
    /// </summary>
    public Tween TweenLeft()
    {
        if (tween == null)
        {
            float endX = transform.localPosition.x + offsetX;
            tween = DOTween.To(() => transform.localPosition.x,
                x => transform.localPosition = new Vector3(x, transform.localPosition.y, transform.localPosition.z),
                endX, duration).SetAutoKill(false);
            tween.Pause();
        }
        return tween;
    }
}
