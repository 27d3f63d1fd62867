/*
 * Furniture whose two doors reset to closed whenever it is enabled and swing open 120 degrees in
 * opposite directions over 0.35 s when it is opened.
 */
using UnityEngine;
using DG.Tweening;

public class WardrobeBehaviour : FurnitureBehaviour
{
	public Transform leftDoor;
	public Transform rightDoor;

	void OnEnable()
	{
		leftDoor.transform.localEulerAngles = new Vector3(0,0,0);
		rightDoor.transform.localEulerAngles = new Vector3(0,0,0);
	}

	public override void OnOpenFurniture()
	{
		base.OnOpenFurniture();
		leftDoor.transform.DOLocalRotate(new Vector3(0,120,0), 0.35f);
		rightDoor.transform.DOLocalRotate(new Vector3(0,-120,0), 0.35f);
	}
}
