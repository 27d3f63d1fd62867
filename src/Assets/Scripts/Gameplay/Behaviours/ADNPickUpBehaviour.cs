/*
 * A pickup on a block: it makes its block walkable and may trigger a tutorial step. Finishing the
 * action credits the pickup to GameManager and the UI, plays a sound, and removes the zombie HUD
 * that follows this object. It then frees the block and reports to CrossyController.
 */
using UnityEngine;

//ADN que suelta un zombie de la mision
public class ADNPickUpBehaviour : ActionBehaviourBase
{
    public override void Initialize(Block b)
    {
        base.Initialize(b);
        b.isWalkable = true;

        if (TutorialController.instance.tutorial_enabled)
        {
            TutorialController.instance.OnCreateADNOnTutorial(b);
        }
    }

    public override void OnFinishAction()
    {
        base.OnFinishAction();
        GameManager.instance.OnTakeADN();
        UIController.instance.OnTakeADN(transform.position, 1);
        AudioManager.instance.PlaySound("pickup");

        var zh = UIController.instance.zombies_huds.Find(h => h.referenceItem == gameObject);
        if (zh != null)
        {
            Destroy(zh.hud);
            UIController.instance.zombies_huds.Remove(zh);
        }

        if (TutorialController.instance.tutorial_enabled)
        {
            TutorialController.instance.OnTakeFirstADN();
        }

        OnRemoveItem();
        CrossyController.instance.OnFinishAction(this);
    }

    public override void OnRemoveItem()
    {
        // Destroy takes effect at the end of the frame, so the base call that follows still runs
        // and frees the block.
        Destroy(gameObject);
        base.OnRemoveItem();
    }
}
