/*
 * Keeps a set of alternative background children, shows one of them at a time and remembers its
 * index and BackgroundItemScript. Position, size, animation and teardown calls then act on that
 * one item. ActivateItem picks the item. Deactivate stops the item's motion, detaches the
 * container and hands it back to the pool manager.
 */
using UnityEngine;

public class BackgroundItemContainerScript : MonoBehaviour {

	public GameObject[] backgroundItems;

	private int selectedItem;
	private BackgroundItemScript selectedItemScript;

	public void ActivateItem(int _index) {
		selectedItem = _index;
		// Every item, whether shown or hidden, is put back at the container's local origin.
		for(int i = 0, j = backgroundItems.Length; i < j; i++) {
			if(i == _index) {
				selectedItemScript = backgroundItems[i].GetComponent<BackgroundItemScript>();
				backgroundItems[i].SetActive(true);
			} else {
				backgroundItems[i].SetActive(false);
			}
			backgroundItems[i].transform.localPosition = Vector3.zero;
		}
	}

	public void SetActiveItemPosition(Vector3 _position) {
		if(selectedItem >= 0) {
			backgroundItems[selectedItem].transform.localPosition = _position;
		}
	}

	public Vector3 GetActiveItemSize() {
		if(selectedItem >= 0) {
			// Size comes from the renderer's world-space bounds, so it reflects the item's scale
			// and rotation.
			return backgroundItems[selectedItem].GetComponent<Renderer>().bounds.size;
		}
		return Vector3.zero;
	}

	public void ActivateChild(int _animation, float _delay) {
		if(selectedItem >= 0 && selectedItemScript != null) {
			selectedItemScript.Activate(_animation, _delay);
		}
	}

	public void Deactivate() {
		if(selectedItem >= 0 && selectedItemScript != null) {
			selectedItemScript.Deactivate();
		}
		// The container leaves its parent before it goes back to the pool.
		transform.parent = null;
		Manager.instance.poolManager.returnBackgroundItem1(gameObject);
	}

}
