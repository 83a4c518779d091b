// Stand-in for NGUI's UIGrid and UICenterOnChild: lays children out in a row; tells which child is centred
// (the one in view stays centred when enabled again or when the grid repositions; the first after a scroll reset).
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool repositionNow;

	void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	// Active children in child order, one row: x = i * cellWidth.
	public void Reposition()
	{
		int i = 0;
		foreach (Transform t in transform)
		{
			if (!t.gameObject.activeSelf) continue;
			t.localPosition = new Vector3(i++ * cellWidth, 0f, t.localPosition.z);
		}
		UICenterOnChild c = GetComponent<UICenterOnChild>();
		if (c != null) c.Recenter();
	}
}

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public OnCenterCallback onCenter;

	public GameObject centeredObject { get; internal set; }

	void OnEnable()
	{
		Recenter();
	}

	// Centres the child in view again (after a reposition), else the first active child, if there is one.
	public void Recenter()
	{
		if (centeredObject != null && centeredObject.activeSelf && centeredObject.transform.parent == transform)
		{
			CenterOn(centeredObject.transform);
			return;
		}
		foreach (Transform t in transform)
		{
			if (t.gameObject.activeSelf)
			{
				CenterOn(t);
				return;
			}
		}
	}

	public void CenterOn(Transform target)
	{
		centeredObject = target.gameObject;
		if (onCenter != null) onCenter(centeredObject);
	}
}
