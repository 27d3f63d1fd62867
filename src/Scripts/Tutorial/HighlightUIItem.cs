/*
 * Moves a UI element onto the tutorial highlight panel, and Restore moves it back to its earlier
 * parent; both keep the anchored position it has at that moment.
 */
using UnityEngine;

public class HighlightUIItem
{
	public GameObject	currentItem;
	public Transform	parent;
	public HighlightUIItem(GameObject obj)
	{
		currentItem	= obj;
		parent		= currentItem.transform.parent;
		// The position is read before reparenting and written after it, because SetParent keeps
		// world position and would otherwise change the anchored value.
		Vector2 pos = currentItem.GetComponent<RectTransform>().anchoredPosition;
		currentItem.transform.SetParent(TutorialController.instance.highlightPanel);
		currentItem.GetComponent<RectTransform>().anchoredPosition = pos;
	}

	public void Restore()
	{
		Vector2 pos = currentItem.GetComponent<RectTransform>().anchoredPosition;
		currentItem.transform.parent = parent;
		currentItem.GetComponent<RectTransform>().anchoredPosition = pos;
	}
}
