/*
 * Furniture whose lid is reset shut on enable. When opened, the lid rotates to -120 degrees about
 * local X over 0.35 seconds.
 */
using DG.Tweening;
using UnityEngine;

public class ChestBehaviour : FurnitureBehaviour
{
    public Transform top;

    void OnEnable()
    {
        top.transform.localEulerAngles = new Vector3(0f,0f,0f);
    }
    
    public override void OnOpenFurniture()
    {
        base.OnOpenFurniture();
        top.transform.DOLocalRotate(new Vector3(-120f, 0f, 0f), .35f);
    }
}
