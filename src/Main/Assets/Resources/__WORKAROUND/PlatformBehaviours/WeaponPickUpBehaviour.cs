/*
 * Turns a weapon lying on a board block into an interactive pickup and handles what happens when
 * the player finishes the action on it. Initialize makes the block walkable and starts endless
 * pulse and spin tweens. SetWeapon and then SetFloorWeapon give the pickup its weapon and use
 * count. When the action finishes, the stat difference is shown as floating text. The pickup is
 * then consumed as a new weapon or a refill, or swapped with the held weapon. A swap drops the
 * held weapon as a fresh pickup on the same block via CreateNewFloorWeapon.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using DG.Tweening;
using System;
using TMPro;

public class WeaponPickUpBehaviour : ActionBehaviourBase
{
    public FloorWeapon floorWeapon;
    public WeaponData weapon;
    public WeaponPickUpUIText uiText;
    public MeshFilter mesh;

    /// <summary>
    /// Three cases. If the player holds the minimum weapon, the floor weapon is filled and
    /// selected. If it has the same ID as the held weapon, only the refill happens. Otherwise the
    /// two weapons are swapped. The stat popup is shown before the case is chosen, comparing the
    /// held weapon with the floor one.
    /// </summary>
    public override void OnFinishAction()
    {
        base.OnFinishAction();
        FloorWeapon tempWeapon = floorWeapon;
        OnChangeWeapon(CrossyController.instance.selectedWeapon, WeaponManager.instance.GetWeaponById(floorWeapon.weaponID));
        if (CrossyController.instance.selectedWeapon == CrossyController.instance.minWeapon)
        {
            PlayerProperties.instance.OnFillWeapon(tempWeapon);
            CrossyController.instance.OnSelectWeapon(tempWeapon, false);
            OnRemoveItem();
        }
        else if (tempWeapon.weaponID == CrossyController.instance.selectedWeapon.weaponID)
        {
            //RECARGA
            PlayerProperties.instance.OnFillWeapon(tempWeapon);
            OnRemoveItem();
        }
        else
        {
            //REPLACE
            OnReplaceItem();
        }
        // Destroy in OnRemoveItem is deferred to the end of the frame, so floorWeapon and
        // transform are still readable here.
        UIController.instance.OnTakeWeapon(transform.position, floorWeapon.useAmount);
        CrossyController.instance.OnFinishAction(this);
    }

    /// <summary>
    /// Must run before SetFloorWeapon, which reads weapon.weaponID.
    /// </summary>
    public void SetWeapon(WeaponData weaponData)
    {
        weapon = weaponData;
        mesh.sharedMesh = weaponData.weaponMesh;
    }

    /// <summary>
    /// Shows two rising labels with the stat change from lastdata to newData. For example, force 8
    /// to 12 gives "AT +4" in white, and armor 5 to 3 gives "DEF -2" in damageColor. A zero
    /// difference prints "0" in white.
    /// </summary>
    public void OnChangeWeapon(WeaponData lastdata, WeaponData newData)
    {
        int diff_force = newData.force - lastdata.force;
        int diff_armor = newData.armor - lastdata.armor;


        GameObject go = Instantiate(UIController.instance.weaponChangeTxt_prefab, UIController.instance.mainPanel);
        // The attack label starts 2.5 units above the pickup and the defense label 1.75, so they
        // stack without overlapping. World points are projected through the main camera, then back
        // through the UI camera.
        Vector3 textPos = transform.position + new Vector3(0f, 2.5f, 0f);
        Vector3 pos = Camera.main.WorldToScreenPoint(textPos);
        go.GetComponent<Text>().text = "AT " + (diff_force > 0 ? "+" + diff_force : diff_force.ToString());
        go.GetComponent<Text>().color = diff_force < 0 ? UIController.instance.damageColor : Color.white;
        NicerOutline o = go.AddComponent<NicerOutline>();
        o.effectColor = Color.black;
        o.effectDistance = new Vector2(2f, 2f);
        go.transform.localScale = Vector3.zero;
        // Timeline: grow in over 0.25s, rise one world unit over 1s after a 0.15s delay, and
        // shrink over 0.15s starting at 1.15s. Destruction at 1.3s matches the end of the shrink.
        go.transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.InCubic);
        go.transform.position = UIController.instance.uiCamera.ScreenToWorldPoint(pos);
        go.transform.DOMove(UIController.instance.uiCamera.ScreenToWorldPoint(Camera.main.WorldToScreenPoint(textPos + Vector3.up*1f)), 1.0f).SetDelay(0.15f).SetEase(Ease.OutCubic);
        go.transform.DOScale(Vector3.zero, 0.15f).SetDelay(1.15f);
        Destroy(go.gameObject, 1.3f);

        go = Instantiate(UIController.instance.weaponChangeTxt_prefab, UIController.instance.mainPanel);
        textPos = transform.position  + new Vector3(0f, 1.75f, 0f);
        pos = Camera.main.WorldToScreenPoint(textPos);
        go.GetComponent<Text>().text = "DEF " + (diff_armor > 0 ? "+" + diff_armor : diff_armor.ToString());
        go.GetComponent<Text>().color = diff_armor < 0 ? UIController.instance.damageColor : Color.white;
        o = go.AddComponent<NicerOutline>();
        o.effectColor = Color.black;
        o.effectDistance = new Vector2(2f, 2f);
        go.transform.localScale = Vector3.zero;
        go.transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.InCubic);
        go.transform.position = UIController.instance.uiCamera.ScreenToWorldPoint(pos);
        go.transform.DOMove(UIController.instance.uiCamera.ScreenToWorldPoint(Camera.main.WorldToScreenPoint(textPos + Vector3.up * 1f)), 1.0f).SetDelay(0.15f).SetEase(Ease.OutCubic);
        go.transform.DOScale(Vector3.zero, 0.15f).SetDelay(1.15f);
        Destroy(go.gameObject, 1.3f);
    }

    /// <summary>
    /// Drops the currently held weapon as a new pickup on this block. It must start before
    /// OnSelectWeapon changes selectedWeapon, because everything up to the first yield reads the
    /// old selection.
    /// </summary>
    public IEnumerator CreateNewFloorWeapon()
    {
        GameObject actionItem = Instantiate(WeaponManager.instance.weaponPickupPrefab);
        actionItem.GetComponent<WeaponPickUpBehaviour>().SetWeapon(CrossyController.instance.selectedWeapon);
        actionItem.GetComponent<ActionBehaviourBase>().Initialize(block);
        PlayerWeapon pWeapon = PlayerProperties.instance.GetPlayerWeaponData(CrossyController.instance.selectedWeapon.weaponID);
        // The block becomes an action block whose actionItem is the new pickup, replacing this one
        // being destroyed.
        block.SetType(BlockType.ACTION);
        ((Action_Block)block.bHelper).actionItem = actionItem.GetComponent<ActionBehaviourBase>();
        actionItem.transform.position = CrossyController.instance.mTrans.position + Vector3.up * 0.25f;
        actionItem.transform.localScale = Vector3.zero;
        actionItem.transform.DOScale(Vector3.one, 0.25f);
        ((WeaponPickUpBehaviour)actionItem.GetComponent<ActionBehaviourBase>()).SetFloorWeapon(pWeapon.useAmount, false);
        ((WeaponPickUpBehaviour)actionItem.GetComponent<ActionBehaviourBase>()).Invoke("CreateText", 0.5f);
        yield return actionItem.transform.DOJump(block.walkPosition + Vector3.up * 0.15f, 2.5f, 1, 0.5f).WaitForCompletion();
    }

    /// <summary>
    /// Marks the block walkable. Each child renderer gets its own instance of lockedMaterial
    /// pulsing between minColor and maxColor forever. The item also spins once around the world Y
    /// axis every 3s.
    /// </summary>
    public override void Initialize(Block b)
    {
        base.Initialize(b);
        b.isWalkable = true;
        foreach (MeshRenderer m in GetComponentsInChildren<MeshRenderer>())
        {
            m.material = lockedMaterial;
            m.material.SetColor("_Color", minColor);
            m.material.DOColor(maxColor, "_Color", 0.75f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
        }
        transform.DORotate(new Vector3(0, 360, 0), 3f, RotateMode.WorldAxisAdd).SetLoops(-1).SetEase(Ease.Linear);
    }

    public void SetFloorWeapon(int useAmount, bool createText = true)
    {
        // Takes the ID from weapon, so SetWeapon must have been called first.
        floorWeapon = new FloorWeapon(weapon.weaponID, useAmount);
        if (createText)
        {
            CreateText();
        }
    }

    public void CreateText()
    {
        GameObject go = UIController.instance.CreateUseAmountUI();
        uiText = go.GetComponent<WeaponPickUpUIText>();
        uiText.SetWeapon(this);
    }

    public void OnReplaceItem()
    {
        // Stops a label still pending from the 0.5s Invoke in CreateNewFloorWeapon, if this pickup
        // was itself dropped moments ago.
        CancelInvoke("CreateText");
        OnRemoveItem();
        StartCoroutine("CreateNewFloorWeapon", floorWeapon);
        PlayerProperties.instance.OnFillWeapon(floorWeapon);
        CrossyController.instance.OnSelectWeapon(floorWeapon, true);
    }

    /// <summary>
    /// The floating label lives outside this object, so it is destroyed explicitly before the
    /// pickup itself.
    /// </summary>
    public override void OnRemoveItem()
    {
        if (uiText != null)
        {
            Destroy(uiText.gameObject);
        }
        Destroy(gameObject);
        base.OnRemoveItem();
    }


    public override void OnStartAction()
    {
        base.OnStartAction();
        
    }

    public override void OnCancelAction()
    {
        base.OnCancelAction();
    }
}

/// <summary>
/// Serializable pair of a weapon ID and its remaining uses, carried between pickups and the player.
/// </summary>
[System.Serializable]
public class FloorWeapon
{
    public int weaponID;
    public int useAmount;

    public FloorWeapon(int id, int uses)
    {
        this.weaponID = id;
        this.useAmount = uses;
    }
}
