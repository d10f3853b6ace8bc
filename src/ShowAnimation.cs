/*
 * Slides a panel in to the local position v or out to the left, destroying it after the slide-out,
 * and computes off-screen offsets per screen edge. Both directions wait 0.3 seconds, then move for
 * tweenTime seconds.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;

public class ShowAnimation : MonoBehaviour {
    public Vector3 v = Vector3.zero;
    float tweenTime = 1.0f;
    float designWidth = 720;
	public void Show(bool visible) {
        if (visible)
        {
            Sequence s = DOTween.Sequence();
            s.Append(gameObject.transform.DOLocalMove(v, tweenTime));
            s.PrependInterval(0.3f);
        }
        else
        {
            Sequence s = DOTween.Sequence();
            s.AppendInterval(0.3f);
            s.Append(gameObject.transform.DOLocalMove(new Vector3(-designWidth, 0, 0), tweenTime));
            // Unity will not start a coroutine on an inactive object, so an inactive panel is
            // moved but not destroyed.
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine("hidePanel");
            }
        }
	}
    IEnumerator hidePanel()
    {
        yield return new WaitForSeconds(0.3f + tweenTime);
        GameObject.Destroy(gameObject);
    }
	/// <summary>
	/// A zero widgetSize gives a full-screen offset; otherwise half of screen plus widget, e.g.
	/// width 1080 and size 200 give x = -640 for Left.
	/// </summary>
	public static Vector3 TweenOutScreenEdge (ScreenEdge edge, float widgetSize) {
		switch (edge)
		{
		case ScreenEdge.Left:
			return widgetSize == 0 ? new Vector3(-Screen.width, 0, 0) : new Vector3(-(Screen.width + widgetSize) * 0.5f, 0, 0);
		case ScreenEdge.Right:
			return widgetSize == 0 ? new Vector3(Screen.width, 0, 0) : new Vector3((Screen.width + widgetSize) * 0.5f, 0, 0);
		case ScreenEdge.Top:
			return widgetSize == 0 ? new Vector3(0, Screen.height, 0) : new Vector3(0, (Screen.height + widgetSize) * 0.5f, 0);
		case ScreenEdge.Bottom:
                return widgetSize == 0 ? new Vector3(0, -780, 0) : new Vector3(0, -(Screen.height + widgetSize) * 0.5f, 0);
		default:
			return Vector3.zero;
		}
	}
}
