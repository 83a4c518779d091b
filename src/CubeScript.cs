/*
 * Moves a pooled cube between fixed local points in a looping pattern. SetPatternAndAnimate, or
 * SetPattern and SetPatternPosition followed by AnimatePattern, picks a pattern number and a
 * 1-based starting position. AnimatePattern starts a LeanTween move to that position's point. Its
 * completion callback, AnimatePatternPhaseDone, advances and wraps the position, then calls
 * AnimatePattern again, so the loop runs until the tween is cancelled. Each AnimatePattern call
 * raises OnCubeMoved. Deactivate cancels the tween, resets the transform, physics and pattern
 * state, and returns the object to the pool under its type.
 */
using UnityEngine;

public class CubeScript : MonoBehaviour
{
	private bool alive;
	/// <summary>
	/// Pool key passed to returnObject in Deactivate.
	/// </summary>
	public int type = 101;

	private int pattern;
	private int patternPosition;
	/// <summary>
	/// Replaced from the game manager on every AnimatePattern call, so 0.75 only holds until the
	/// first move.
	/// </summary>
	private float animationDuration = 0.75f;

	public GameObject wall1;
	public GameObject wall2;

	public delegate void CubeMoved(Transform _cube);
	/// <summary>
	/// Raised at the start of each leg, while the cube is still at the point it is leaving.
	/// </summary>
	public static event CubeMoved OnCubeMoved;

	public bool GetAlive(){
		return alive;
	}

	public void Activate()
	{
		alive = true;
	}
	
	public void Deactivate()
	{
		alive = false;

		// Cancelling first keeps a pending completion callback from restarting the loop on a
		// pooled cube.
		if (LeanTween.isTweening(gameObject)) LeanTween.cancel(gameObject);

		// Once the parent is cleared, localPosition is the world position, so the cube parks at
		// the world origin.
		transform.parent = null;
		transform.localPosition = Vector3.zero;

		// A cube that physics moved gets zero velocity and is made kinematic with no gravity
		// again, so it starts still when reused.
		if(!transform.GetComponent<Rigidbody>().isKinematic)
		{
			transform.GetComponent<Rigidbody>().velocity = transform.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
			transform.GetComponent<Rigidbody>().isKinematic = true;
			transform.GetComponent<Rigidbody>().useGravity = false;
		}

		// Pattern 0 matches no branch in AnimatePattern, so a later call there starts no tween and
		// only raises OnCubeMoved.
		pattern = patternPosition = 0;

		Manager.instance.poolManager.returnObject(type, gameObject);
	}

	public int ReturnType(){
		return type;
	}

	/// <summary>
	/// Valid positions are 1–6 for patterns 1–4, 1–3 for patterns 5–8 and 1–4 for patterns 9–10.
	/// </summary>
	public void SetPatternAndAnimate(int _pattern, int _position){
		pattern = _pattern;
		patternPosition = _position;
		AnimatePattern();
	}

	public void SetPattern(int _pattern){
		pattern = _pattern;
	}

	public void SetPatternPosition(int _position){
		patternPosition = _position;
	}

	/// <summary>
	/// Targets keep the current local y and change only x and z. The points (±2.07, ±1.2) and (0,
	/// ±2.4) all lie about 2.4 from the local origin (√(2.07²+1.2²) ≈ 2.39), 60° apart. A position
	/// outside the pattern's range starts no tween, so no completion fires and the loop ends.
	/// </summary>
	public void AnimatePattern()
	{
		animationDuration = Manager.instance.gameManager.GetCubeAnimationDuration();

		// big triangle
		if(pattern == 1 || pattern == 3)
		{
			if(patternPosition == 1) LeanTween.moveLocal(gameObject, new Vector3(2.07f,transform.localPosition.y,1.2f), animationDuration).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
			else if(patternPosition == 2) LeanTween.moveLocal(gameObject, new Vector3(2.07f,transform.localPosition.y,-1.2f), animationDuration).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
			else if(patternPosition == 3) LeanTween.moveLocal(gameObject, new Vector3(0,transform.localPosition.y,-2.4f), animationDuration).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
			else if(patternPosition == 4) LeanTween.moveLocal(gameObject, new Vector3(-2.07f,transform.localPosition.y,-1.2f), animationDuration).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
			else if(patternPosition == 5) LeanTween.moveLocal(gameObject, new Vector3(-2.07f,transform.localPosition.y,1.2f), animationDuration).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
			else if(patternPosition == 6) LeanTween.moveLocal(gameObject, new Vector3(0,transform.localPosition.y,2.4f), animationDuration).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);	
		}
		// big triangle
		else if(pattern == 2 || pattern == 4)
		{
			if(patternPosition == 1) LeanTween.moveLocal(gameObject, new Vector3(-2.07f,transform.localPosition.y,1.2f), animationDuration).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
			else if(patternPosition == 2) LeanTween.moveLocal(gameObject, new Vector3(-2.07f,transform.localPosition.y,-1.2f), animationDuration).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
			else if(patternPosition == 3) LeanTween.moveLocal(gameObject, new Vector3(0,transform.localPosition.y,-2.4f), animationDuration).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
			else if(patternPosition == 4) LeanTween.moveLocal(gameObject, new Vector3(2.07f,transform.localPosition.y,-1.2f), animationDuration).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
			else if(patternPosition == 5) LeanTween.moveLocal(gameObject, new Vector3(2.07f,transform.localPosition.y,1.2f), animationDuration).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
			else if(patternPosition == 6) LeanTween.moveLocal(gameObject, new Vector3(0,transform.localPosition.y,2.4f), animationDuration).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
		}
		// single cube middle
		else if(pattern == 5)
		{
			if(patternPosition == 1) LeanTween.moveLocal(gameObject, new Vector3(2.07f,transform.localPosition.y,-1.2f), animationDuration + 0.5f).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
			else if(patternPosition == 2) LeanTween.moveLocal(gameObject, new Vector3(-2.07f,transform.localPosition.y,-1.2f), animationDuration + 0.5f).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
			else if(patternPosition == 3) LeanTween.moveLocal(gameObject, new Vector3(0,transform.localPosition.y,2.4f), animationDuration + 0.5f).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
		}
		// single cube middle
		else if(pattern == 6)
		{
			if(patternPosition == 1) LeanTween.moveLocal(gameObject, new Vector3(-2.07f,transform.localPosition.y,-1.2f), animationDuration + 0.5f).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
			else if(patternPosition == 2) LeanTween.moveLocal(gameObject, new Vector3(2.07f,transform.localPosition.y,-1.2f), animationDuration + 0.5f).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
			else if(patternPosition == 3) LeanTween.moveLocal(gameObject, new Vector3(0,transform.localPosition.y,2.4f), animationDuration + 0.5f).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
		}
		// single cube middle
		else if(pattern == 7)
		{			
			if(patternPosition == 1) LeanTween.moveLocal(gameObject, new Vector3(-2.07f,transform.localPosition.y,1.2f), animationDuration + 0.5f).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
			else if(patternPosition == 2) LeanTween.moveLocal(gameObject, new Vector3(2.07f,transform.localPosition.y,1.2f), animationDuration + 0.5f).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
			else if(patternPosition == 3) LeanTween.moveLocal(gameObject, new Vector3(0,transform.localPosition.y,-2.4f), animationDuration + 0.5f).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
		}
		// single cube middle
		else if(pattern == 8)
		{
			if(patternPosition == 1) LeanTween.moveLocal(gameObject, new Vector3(2.07f,transform.localPosition.y,1.2f), animationDuration + 0.5f).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
			else if(patternPosition == 2) LeanTween.moveLocal(gameObject, new Vector3(-2.07f,transform.localPosition.y,1.2f), animationDuration + 0.5f).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
			else if(patternPosition == 3) LeanTween.moveLocal(gameObject, new Vector3(0,transform.localPosition.y,-2.4f), animationDuration + 0.5f).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);	
		}
		// single cube diagonal
		else if(pattern == 9)
		{
			if(patternPosition == 1) LeanTween.moveLocal(gameObject, new Vector3(2.07f,transform.localPosition.y,-1.2f), animationDuration + 0.5f).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
			else if(patternPosition == 2) LeanTween.moveLocal(gameObject, new Vector3(-2.07f,transform.localPosition.y,-1.2f), animationDuration + 0.5f).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
			else if(patternPosition == 3) LeanTween.moveLocal(gameObject, new Vector3(-2.07f,transform.localPosition.y,1.2f), animationDuration + 0.5f).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
			else if(patternPosition == 4) LeanTween.moveLocal(gameObject, new Vector3(2.07f,transform.localPosition.y,1.2f), animationDuration + 0.5f).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
		}
		// single cube diagonal
		else if(pattern == 10)
		{
			if(patternPosition == 1) LeanTween.moveLocal(gameObject, new Vector3(-2.07f,transform.localPosition.y,1.2f), animationDuration + 0.5f).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
			else if(patternPosition == 2) LeanTween.moveLocal(gameObject, new Vector3(-2.07f,transform.localPosition.y,-1.2f), animationDuration + 0.5f).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
			else if(patternPosition == 3) LeanTween.moveLocal(gameObject, new Vector3(2.07f,transform.localPosition.y,-1.2f), animationDuration + 0.5f).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
			else if(patternPosition == 4) LeanTween.moveLocal(gameObject, new Vector3(2.07f,transform.localPosition.y,1.2f), animationDuration + 0.5f).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
		}
		
		// Raised even when no branch matched and no tween started.
		if(OnCubeMoved != null) OnCubeMoved(transform);	
	}

	/// <summary>
	/// Wraps at each pattern's length; for example, pattern 9 at position 4 becomes 5, which is
	/// over 4, so it resets to 1 before the next leg starts.
	/// </summary>
	private void AnimatePatternPhaseDone()
	{
		patternPosition++;

		if(pattern == 1 || pattern == 2 || pattern == 3 || pattern == 4)
		{
			if (patternPosition > 6) patternPosition = 1;	
		}
		if (pattern == 6 || pattern == 5 || pattern == 8 || pattern == 7)
		{
			if (patternPosition > 3) patternPosition = 1;
		}
		if(pattern == 9 || pattern == 10)
		{
			if (patternPosition > 4) patternPosition = 1;
		}

		AnimatePattern();
	}
}
