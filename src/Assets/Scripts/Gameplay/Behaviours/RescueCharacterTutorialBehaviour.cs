/*
 * Tutorial behaviour for rescuing a survivor: its block is not walkable, and when the action
 * finishes it credits the rescue, hands the object to SurvivorBehaviour, turns the block into
 * bunker floor and removes itself.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

public class RescueCharacterTutorialBehaviour : ActionBehaviourBase {

	public int amountValue;

	public override void Initialize(Block b) {
		base.Initialize (b);
        b.isWalkable = false;

        // Set after base.Initialize, so this one-second open time replaces any value the base set.
        openTime = 1.0f;
    }
		
	public override void OnFinishAction () {
		base.OnFinishAction ();
		Vector3 pos = this.transform.position;
		GameManager.instance.OnRescueSurvivor ();
		UIController.instance.OnTakeSurvivor (pos);
        CrossyController.instance.OnFinishAction(this);
        WorldGenerator.instance.zones[1].obstacle_instances.Remove(this.gameObject);
        GetComponent<SurvivorBehaviour>().Initialize(block);
        GetComponent<SurvivorBehaviour>().SetLookDirection(CharacterLookDirection.Down);
        GetComponent<SurvivorBehaviour> ().BeRescued ();
		// Runs last, because it destroys this component.
		OnRemoveItem ();
	}

	public override void OnRemoveItem () {
        block.SetType(BlockType.BUNKER_FLOOR);
        ((Bunker_Floor_Block)block.bHelper).SetZone((BunkerZone)GridUtilities.GetBunkerForBlock(block));
        // Destroys only this component, leaving the GameObject and its SurvivorBehaviour in place.
        Destroy (this);
	}

	public override void OnStartAction () {
		base.OnStartAction ();
	}

	public override void OnCancelAction () {
		base.OnCancelAction ();
	}
}
