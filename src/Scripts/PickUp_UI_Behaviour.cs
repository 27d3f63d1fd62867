/*
 * Animates a pickup popup on the UI canvas. It is placed at a position, shows "+amount", punches
 * its scale, then flies to a HUD icon chosen by pickup type. When the flight ends,
 * OnFinishAnimation applies that type's effect and destroys the popup. The Vector3 overload
 * converts a scene point into canvas space first; the Vector2 overload uses the position as given.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PickUp_UI_Behaviour : MonoBehaviour {
	
	public Text amountTxt;
	public GameObject icon;

	public int amount;

	/// <summary>
	/// Stored by Initialize so OnFinishAnimation knows which effect to apply.
	/// </summary>
	PickUpType type;

	public void Initialize (Vector3 worldPos, PickUpType t, int _amount = 1)
	{
		type = t;
		amount = _amount;

		// Transform world pos to canvas pos
		var pos = UIController.instance.uiCamera.ViewportToWorldPoint (Camera.main.WorldToViewportPoint(worldPos));

		// The point goes through the main camera's viewport into the UI camera's world space, so
		// the popup appears over the object.
		transform.position = pos;
		amountTxt.text = "+" + _amount.ToString ();

		// Start Size
		transform.localScale = Vector3.one * 1;

		transform.DOPunchScale (Vector3.one * 0.5f, 0.25f, 10);

		if (type == PickUpType.Gold) {
			// The move starts after 0.5 s, once the 0.25 s punch has finished.
			transform.DOMove (UIController.instance.questIconRef.transform.position, 0.5f).SetDelay(0.5f).OnComplete (OnFinishAnimation);
		} 
		else if (type == PickUpType.Life) {
			transform.DOMove (UIController.instance.lifeIconRef.transform.position, 0.5f).SetDelay(0.5f).OnComplete (OnFinishAnimation);
		}
		else if (type == PickUpType.ADN) {
			transform.DOMove (UIController.instance.questIconRef.transform.position, 0.5f).SetDelay(0.5f).OnComplete (OnFinishAnimation);
		}
		else if (type == PickUpType.Survivor) {
			// Survivor and weapon popups replace their child Image sprite with the current
			// survivor or selected weapon icon.
			GetComponentInChildren<Image> ().sprite = SurvivorManager.instance.GetIconForSurvivorType ();
			transform.DOMove (UIController.instance.questIconRef.transform.position, 0.5f).SetDelay(0.5f).OnComplete (OnFinishAnimation);
		}
		else if (type == PickUpType.Weapon) {
			GetComponentInChildren<Image> ().sprite = CrossyController.instance.selectedWeapon.smallIcon;
			transform.DOMove (UIController.instance.weaponIcon.transform.position, 0.5f).SetDelay(0.5f).OnComplete (OnFinishAnimation);
		}
	}

	public void Initialize (Vector2 pos, PickUpType t, int _amount = 1)
	{
		type = t;
		amount = _amount;

		transform.position = pos;
		amountTxt.text = "+" + _amount.ToString ();

		// Start Size
		transform.localScale = Vector3.one * 1;

		transform.DOPunchScale (Vector3.one * 0.5f, 0.25f, 10);

		if (type == PickUpType.Gold) {
			// In the easy world, or once the game is Completed, gold flies to the currency counter
			// instead of the quest icon.
			if (GameManager.instance.worldType == WorldType.EasyGame ||
				GameManager.instance.state == GameManager.GameState.Completed) {
				transform.DOMove (UIController.instance.currencyAmountTxt.transform.position, 0.5f).SetDelay (0.5f).OnComplete (OnFinishAnimation);
			}
			else {
				transform.DOMove (UIController.instance.questIconRef.transform.position, 0.5f).SetDelay (0.5f).OnComplete (OnFinishAnimation);
			}
		} 
		else if (type == PickUpType.Life) {
			transform.DOMove (UIController.instance.lifeIconRef.transform.position, 0.5f).SetDelay(0.5f).OnComplete (OnFinishAnimation);
		}
		else if (type == PickUpType.ADN) {
			transform.DOMove (UIController.instance.questIconRef.transform.position, 0.5f).SetDelay(0.5f).OnComplete (OnFinishAnimation);
		}
		else if (type == PickUpType.Survivor) {
			GetComponentInChildren<Image> ().sprite = SurvivorManager.instance.GetIconForSurvivorType ();
			transform.DOMove (UIController.instance.questIconRef.transform.position, 0.5f).SetDelay(0.5f).OnComplete (OnFinishAnimation);
		}
		else if (type == PickUpType.Weapon) {
			GetComponentInChildren<Image> ().sprite = CrossyController.instance.selectedWeapon.smallIcon;
			transform.DOMove (UIController.instance.weaponIcon.transform.position, 0.5f).SetDelay(0.5f).OnComplete (OnFinishAnimation);
		}
	}

	public void OnFinishAnimation ()
	{
		if (type == PickUpType.Life) {
			// Restores half of totalLife, rounded. With totalLife 5 this is RoundToInt(2.5), which
			// Unity rounds to the even value 2.
			int resource = Mathf.RoundToInt (PlayerProperties.instance.totalLife * 0.5f);
			PlayerProperties.instance.OnFoundResource (ResourceType.LIFES, resource);
		}
		else if (type == PickUpType.Gold) {
			if (GameManager.instance.worldType != WorldType.EasyGame) {
				UIController.instance.UpdateQuestUI ();
			}

		}
		else if (type == PickUpType.ADN) {
			UIController.instance.UpdateQuestUI ();
		}
		else if (type == PickUpType.Survivor) {
			UIController.instance.UpdateQuestUI ();
		}

		// Every type ends here; Weapon pickups add no effect before the popup is removed.
		Destroy (gameObject);
	}

}
