/*
 * Fades the Image colour to red over two seconds, then plays the same tween backwards to restore
 * it.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TweenSample : MonoBehaviour
{
    private Image image;
    private void Awake()
    {
        image = GetComponent<Image>();
    }

    TweenerCore<Color, Color, ColorOptions> t;

	private void Start()
	{
        // SetAutoKill(false) keeps the tween alive after it finishes, so PlayBackwards can still
        // run it in reverse.
        t = DOTween.To(()=>image.color,c=>image.color = c, Color.red, 2).SetAutoKill(false);
        StartCoroutine(RecoverT());
	}

    IEnumerator RecoverT()
    {
        yield return new WaitForSeconds(2);
        t.PlayBackwards();
        yield return null;
    }
	private void Update()
    {
        
    }
}
