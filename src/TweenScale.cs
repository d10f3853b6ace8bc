/*
 * Resets scale to 1 on Awake and, if playOnAwake is set, starts an endless tween between 1 and
 * endValue.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;

//让图标放大缩小的动画，循环执行
public class TweenScale : MonoBehaviour {
	public bool playOnAwake = true;
	public float endValue = 0.8f;
	public float duration = 1.0f;
	public LoopType loopType = LoopType.Yoyo;
	public Ease ease = Ease.Linear;
	void Awake () {
		transform.localScale = new Vector3(1.0f,1.0f,1.0f);
		if (playOnAwake) {
			play();
		}
	}
	public void play(){
		// A loop count of -1 repeats forever; with Yoyo and the defaults the scale pulses 1 → 0.8
		// → 1.
		transform.DOScale(endValue, duration).SetLoops(-1, loopType).SetEase(ease);
	}
}
