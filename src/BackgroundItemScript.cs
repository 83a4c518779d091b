/*
 * Drives looping vertical LeanTween motion for one background item. Activate first cancels any
 * tween already running on the object, so calls never stack. It then starts one of four ping-pong
 * loops chosen by the animation number, bounded by the game manager's background Y limits. Numbers
 * outside 0 to 3 leave the item still. Deactivate only cancels.
 */
using UnityEngine;

public class BackgroundItemScript : MonoBehaviour {

	public void Activate(int _animation, float _delay) {
		if(LeanTween.isTweening(gameObject)) {
			LeanTween.cancel(gameObject);
		}
		if(_animation == 0) {
			// Mode 0 picks a random target height between the limits and a random 1 to 2 second
			// duration, with no delay.
			LeanTween.moveLocalY(gameObject, Random.Range(Manager.instance.gameManager.getBackgroundLimitYMin(), Manager.instance.gameManager.getBackgroundLimitYMax()), Random.Range(1.0f, 2.0f))
			.setUseEstimatedTime(false)
			.setEase(LeanTweenType.easeOutBounce)
			.setRepeat(-1)
			.setLoopPingPong();
		} else if(_animation == 1) {
			// The start delay scales with the caller's value. For example, _delay 4 waits 1 second
			// here and in mode 3, and 0.6 seconds in mode 2.
			LeanTween.moveLocalY(gameObject, Manager.instance.gameManager.getBackgroundLimitYMax() - 2f, 1.25f)
			.setUseEstimatedTime(false)
			.setDelay(_delay * 0.25f)
			.setEase(LeanTweenType.easeInOutSine)
			.setRepeat(-1)
			.setLoopPingPong();
		} else if(_animation == 2) {
			LeanTween.moveLocalY(gameObject, Manager.instance.gameManager.getBackgroundLimitYMax() - 2f, 1.175f)
			.setUseEstimatedTime(false)
			.setDelay(_delay * 0.15f)
			.setEase(LeanTweenType.easeInOutSine)
			.setRepeat(-1)
			.setLoopPingPong();
		} else if(_animation == 3) {
			LeanTween.moveLocalY(gameObject, Manager.instance.gameManager.getBackgroundLimitYMin(), 1.25f)
			.setUseEstimatedTime(false)
			.setDelay(_delay * 0.25f)
			.setEase(LeanTweenType.easeInOutSine)
			.setRepeat(-1)
			.setLoopPingPong();
		}
	}

	public void Deactivate() {
		if(LeanTween.isTweening(gameObject)) {
			LeanTween.cancel(gameObject);
		}
	}

}
