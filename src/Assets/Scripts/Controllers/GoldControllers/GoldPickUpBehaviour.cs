/*
 * A gold pickup tile. When its action finishes, it credits goldAmount to the GameManager and the
 * UI and plays a sound. It then removes any floating HUD in UIController.gold_huds that points at
 * this object, destroys the GameObject through OnRemoveItem and reports back to CrossyController.
 * Initialize fixes the value at 1, makes the block walkable and starts the pulsing locked-material
 * tween.
 */
using DG.Tweening;
using UnityEngine;

public class GoldPickUpBehaviour : ActionBehaviourBase
{
    public int goldAmount;
    public override void OnFinishAction()
    {
        base.OnFinishAction();
        var pos = transform.position;
        GameManager.instance.OnTakeGold(goldAmount);
        UIController.instance.OnTakeGold(pos, goldAmount);
        AudioManager.instance.PlaySound("pickup");
        foreach (var m in GetComponentsInChildren<MeshRenderer>())
        {
            m.material.DOKill();
            m.material = unlockedMaterial;
        }

        // Find returns null when no HUD references this GameObject, and then the HUD cleanup is
        // skipped.
        var gh = UIController.instance.gold_huds.Find(h => h.referenceItem == gameObject);
        if (gh != null)
        {
            Destroy(gh.hud);
            UIController.instance.gold_huds.Remove(gh);
        }

        OnRemoveItem();
        // Destroy is deferred to the end of the frame, so this component is still valid when it is
        // passed here.
        CrossyController.instance.OnFinishAction(this);
    }

    public override void Initialize(Block b)
    {
        base.Initialize(b);
        // This overwrites any value set in the inspector, so every pickup is worth 1 gold.
        goldAmount = 1;
        b.isWalkable = true;

        foreach (var m in GetComponentsInChildren<MeshRenderer>())
        {
            m.material = lockedMaterial;
            m.material.SetColor("_Color", minColor);
            m.material.DOColor(maxColor, "_Color", .75f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
        }
    }

    public override void OnRemoveItem()
    {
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
