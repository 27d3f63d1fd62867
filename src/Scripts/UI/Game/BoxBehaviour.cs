/*
 * Furniture whose door is reset shut whenever the object is enabled. When opened, the door swings
 * to 120 degrees about local Y over 0.35 seconds.
 */
using DG.Tweening;
using UnityEngine;

public class BoxBehaviour : FurnitureBehaviour
{
    public Transform door;

    void OnEnable()
    {
        door.transform.localEulerAngles = new Vector3(0f,0f,0f);
    }

    public override void OnOpenFurniture()
    {
        base.OnOpenFurniture();
        door.transform.DOLocalRotate(new Vector3(0f, 120f, 0f), .35f);
    }
}
