/*
 * Coroutine that, after appearWaitTime, spawns a gold pickup above this container and jumps it
 * onto a free block found from the player's current block. It then settles the pickup in one of
 * three ways. If the block already holds a gold pickup, the amount is merged and the new object
 * destroyed. If the block is not an action block, it becomes one holding the new pickup. Otherwise
 * the new pickup is discarded. The gold HUD linked to this container is retargeted in the second
 * case and removed in the other two.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GoldContainer : MonoBehaviour {
    public float appearWaitTime = 0.25f;

    public IEnumerator CreateGold() {
        yield return new WaitForSeconds(appearWaitTime);

        Block b = GridUtilities.GetAvailableBlockForPickUp(CrossyController.instance.currentBlock, true, true);
        GameObject gold_pickup_instance = Instantiate(WorldGenerator.instance.gold_pickup_prefab);

        gold_pickup_instance.transform.position = transform.position + Vector3.up;
        gold_pickup_instance.transform.localScale = Vector3.zero;
        gold_pickup_instance.transform.DOScale(Vector3.one, 0.25f);
        // Waits for the jump tween to finish so the block is only changed once the pickup has
        // landed.
        yield return gold_pickup_instance.transform.DOJump(b.walkPosition + Vector3.up * 0.15f, 1, 1, 0.3f).WaitForCompletion();

        // An action block whose item has no GoldPickUpBehaviour falls through to the last branch,
        // and the new pickup is destroyed.
        if (b.type == BlockType.ACTION && ((Action_Block)b.bHelper).actionItem.GetComponent<GoldPickUpBehaviour>()) {
            GoldPickUpBehaviour gpub = ((Action_Block)b.bHelper).actionItem.GetComponent<GoldPickUpBehaviour>();
            gpub.goldAmount += 1;
            Destroy(gold_pickup_instance);
            GoldHUD gHUD = UIController.instance.gold_huds.Find((GoldHUD h) => h.referenceItem == this.gameObject);
            if (gHUD != null) {
                Destroy(gHUD.hud);
                UIController.instance.gold_huds.Remove(gHUD);
            }
        } else if (b.type != BlockType.ACTION) {
            // SetType must come first so bHelper is an Action_Block before the cast on the next
            // line.
            b.SetType(BlockType.ACTION);
            ((Action_Block)b.bHelper).actionItem = gold_pickup_instance.GetComponent<ActionBehaviourBase>();
            gold_pickup_instance.GetComponent<GoldPickUpBehaviour>().Initialize(b);
            gold_pickup_instance.transform.position = b.walkPosition + Vector3.up * 0.15f;

            GoldHUD gHUD = UIController.instance.gold_huds.Find((GoldHUD h) => h.referenceItem == this.gameObject);
            if (gHUD != null) {
                gHUD.referenceItem = gold_pickup_instance;
                gHUD.ConfigInput(b);
            }
        } else {
            GoldHUD gHUD = UIController.instance.gold_huds.Find((GoldHUD h) => h.referenceItem == this.gameObject);
            if (gHUD != null) {
                Destroy(gHUD.hud);
                UIController.instance.gold_huds.Remove(gHUD);
            }
            Destroy(gold_pickup_instance);
        }


        yield return null;
    }
}
