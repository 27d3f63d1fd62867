/*
 * Turns a GoldContainer into an action target. Initialize gives every child mesh a pulsing locked
 * material. When the action finishes, OnFinishAction notifies the base class and CrossyController,
 * switches the meshes to the unlocked material and opens any attached furniture. It then starts
 * the container's CreateGold coroutine and removes only this component. OnRemoveItem is empty, so
 * the GameObject stays.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(GoldContainer))]
public class GoldContainerObstacleBehaviour : ActionBehaviourBase
{
    private GoldContainer container;
    private FurnitureBehaviour furniture;
    public override void OnFinishAction()
    {
        base.OnFinishAction();
        CrossyController.instance.OnFinishAction(this);
        foreach (var m in GetComponentsInChildren<MeshRenderer>())
        {
            // DOKill stops the endless colour tween from Initialize before its material is swapped
            // out.
            m.material.DOKill();
            m.material = unlockedMaterial;
        }

        if (furniture != null)
            furniture.OnOpenFurniture();
        OnRemoveItem();
        // The coroutine is started on the container, so it belongs to that component and keeps
        // running after this behaviour is destroyed on the next line.
        container.StartCoroutine("CreateGold");
        Destroy(this);
    }

    public override void Initialize(List<Block> bs)
    {
        base.Initialize(bs);
        container = GetComponent<GoldContainer>();
        furniture = GetComponent<FurnitureBehaviour>();
        foreach (var m in GetComponentsInChildren<MeshRenderer>())
        {
            m.material = lockedMaterial;
            m.material.SetColor("_Color", minColor);
            // The material pulses from minColor to maxColor and back, 0.75s each way, forever (-1
            // loops) until DOKill stops it.
            m.material.DOColor(maxColor, "_Color", .75f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
        }
    }

    public override void OnRemoveItem()
    {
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
