/*
 * Furniture that, when opened, hides its intact model and shows the broken one.
 */
using DG.Tweening;
using UnityEngine;

public class BreakFurnitureBehaviour : FurnitureBehaviour
{
    public Transform notBrokenObject;
    public Transform brokenObject;

    public override void OnOpenFurniture()
    {
        base.OnOpenFurniture();
        notBrokenObject.gameObject.SetActive(false);
        brokenObject.gameObject.SetActive(true);
    }
}
