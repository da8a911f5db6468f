using UnityEngine;

public class ScrollRectSnap : MonoBehaviour {
	public Transform content;

	// Snaps the list to the item of that name and returns it, or null when there is none.
	public GameObject GoToButton(string name) {
		Transform item = content.Find(name);
		if (item == null) {
			return null;
		}
		content.localPosition = new Vector3(-item.localPosition.x, content.localPosition.y, content.localPosition.z);
		return item.gameObject;
	}
}
