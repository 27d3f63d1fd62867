/*
 * Places a floating label a quarter unit above a weapon pickup, showing that pickup's remaining
 * use count once.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

public class WeaponPickUpUIText : MonoBehaviour
{
    public TextMeshPro useAmountTxt;
    public void SetWeapon(WeaponPickUpBehaviour w)
    {
        transform.position = w.transform.position + Vector3.up * 0.25f;
        useAmountTxt.GetComponentInChildren<TextMeshPro>().text = w.floorWeapon.useAmount.ToString();
    }
}
