/*
 * Resets both fridge doors to zero rotation whenever enabled, and on opening runs the base hook,
 * then swings the top door to -130 degrees and, 0.15 seconds later, the bottom door to -120
 * degrees around y, each over 0.35 seconds.
 */
using DG.Tweening;
using UnityEngine;

public class FridgeBehaviour : FurnitureBehaviour {

    public Transform topDoor;
    public Transform bottomDoor;

    private void OnEnable()
    {
        topDoor.transform.localEulerAngles = new Vector3(0, 0, 0);
        bottomDoor.transform.localEulerAngles = new Vector3(0, 0, 0);
    }

    public override void OnOpenFurniture()
    {
        base.OnOpenFurniture();

        topDoor.transform.DOLocalRotate(new Vector3(0, -130, 0), 0.35f);
        bottomDoor.transform.DOLocalRotate(new Vector3(0, -120, 0), 0.35f).SetDelay(0.15f);
    }

}
