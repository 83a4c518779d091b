// Stand-in for NGUI's UIPanel, UIScrollView and SpringPanel: a panel's alpha, scrolling back to the start, springing to a position.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;

	public GameObject cachedGameObject { get { return gameObject; } }
}

public class UIScrollView : MonoBehaviour
{
	Vector3 home;

	public UIPanel panel
	{
		get
		{
			UIPanel p = GetComponent<UIPanel>();
			return p != null ? p : transform.parent.GetComponent<UIPanel>();
		}
	}

	void Awake()
	{
		home = panel.transform.localPosition;
	}

	// Stops any spring and puts the panel back where it started, so the first item is in view.
	public void ResetPosition()
	{
		foreach (UICenterOnChild c in GetComponentsInChildren<UICenterOnChild>(true)) c.centeredObject = null;
		GameObject go = panel.cachedGameObject;
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp != null) sp.enabled = false;
		go.transform.localPosition = home;
	}
}

public class SpringPanel : MonoBehaviour
{
	public Vector3 target;
	public float strength;

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}

	void Update()
	{
		Vector3 p = Vector3.Lerp(transform.localPosition, target, strength * Time.unscaledDeltaTime);
		if (Vector3.Distance(p, target) < 0.01f)
		{
			p = target;
			enabled = false;
		}
		transform.localPosition = p;
	}
}
