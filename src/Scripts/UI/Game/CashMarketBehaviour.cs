/*
 * Furniture whose drawer is reset to its closed local position on enable. When opened, the drawer
 * slides along local Z from 0.38 to 0.65 over 0.25 seconds.
 */
using DG.Tweening;
using UnityEngine;

public class CashMarketBehaviour : FurnitureBehaviour
{
    public Transform open;

    void OnEnable()
    {
        open.transform.localPosition = new Vector3(-0.5f, 0.345f, 0.38f);
    }

    public override void OnOpenFurniture()
    {
        base.OnOpenFurniture();
        open.transform.DOLocalMove(new Vector3(-0.5f, 0.345f, 0.65f), .25f);
    }
}
