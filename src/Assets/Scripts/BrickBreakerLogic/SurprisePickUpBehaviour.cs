/*
 * Runs a surprise box that sits locked on a grid block and, when its action finishes, opens and
 * hands out its reward. Initialize blocks the cell, gives every child renderer the locked material
 * with a looping rim-colour pulse, and picks the lid mesh for the box's pickup type.
 * OnFinishAction stops the pulse, swaps in the unlocked material and starts the CreateStuff
 * coroutine. CreateStuff plays the opening, then spawns a weapon pickup or grants life or coins.
 * It ends in OnRemoveItem, which destroys the box after a delay.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class SurprisePickUpBehaviour : ActionBehaviourBase {

	public MeshFilter boxTop;

	public GameObject highlight;
	public PickUpType pickUpType;
	public int amountValue;

	/// <summary>
	/// Each renderer's rim colour ping-pongs from minColor to maxColor over 0.75 seconds, with -1
	/// loops meaning it never stops on its own; OnFinishAction kills it.
	/// </summary>
	public override void Initialize(Block b)
	{
		base.Initialize(b);
		b.isWalkable = false;
		MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>();
		foreach (MeshRenderer mr in renderers)
		{
			mr.material = lockedMaterial;
			mr.material.SetColor("_RimColor", minColor);
			mr.material.DOColor(maxColor, "_RimColor", 0.75f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
		}
		if (pickUpType == PickUpType.Coins)
		{
			openTime = 1;
		} else if (pickUpType == PickUpType.Weapon)
		{
			openTime = 1;
		}
		// Uses the lid mesh of the first entry in the world generator's box list whose type
		// matches this pickup.
		boxTop.sharedMesh = WorldGenerator.instance.boxes.Find(box => box.type == pickUpType).tapa;
	}

	public override void OnFinishAction()
	{
		base.OnFinishAction();
		CrossyController.instance.OnFinishAction(this);
		MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>();
		foreach (MeshRenderer mr in renderers)
		{
			mr.material.DOKill();
			mr.material = unlockedMaterial;
		}
		// The coroutine is started by its string name, so renaming CreateStuff breaks this call.
		StartCoroutine("CreateStuff");
	}

	/// <summary>
	/// The waits set the order: the lid animation runs 0.2 seconds before the break sound, then 0.1
	/// seconds more before the reward appears.
	/// </summary>
	public IEnumerator CreateStuff()
	{
		transform.GetChild(0).GetComponent<Animation>().Play();
		yield return new WaitForSeconds(0.2f);
		AudioManager.instance.PlaySound("break_box");
		yield return new WaitForSeconds(0.1f);
		Vector3 pickupPos = transform.position;
		if (pickUpType == PickUpType.Weapon)
		{
			// In the tutorial the weapon is always the one with requireLevel 30; otherwise it is
			// drawn at random from the current level's weapon list.
			if(TutorialController.instance.tutorial_enabled)
			{
				GameObject g = null;

				WeaponData wd = WeaponManager.instance.weapons.Find(wdd => wdd.requireLevel == 30);
				g = Instantiate(WeaponManager.instance.weaponPickupPrefab, pickupPos + Vector3.up * 0.25f, WeaponManager.instance.weaponPickupPrefab.transform.rotation);

				g.GetComponent<WeaponPickUpBehaviour>().Initialize(block);
				g.GetComponent<WeaponPickUpBehaviour>().SetWeapon(wd);

				((Action_Block)block.bHelper).actionItem = g.GetComponent<ActionBehaviourBase>();

				g.GetComponent<WeaponPickUpBehaviour>().SetFloorWeapon(wd.useAmount, true);
			} 
			else
			{
				LevelEditorWeapon lew = WorldGenerator.instance.currentLevel.weapons[UnityEngine.Random.Range(0, WorldGenerator.instance.currentLevel.weapons.Count)];
				if (lew.data == null)
				{
					Debug.LogError("ERROR: No ha sido asignada un arma en el editor...");
				}
				else
				{
					GameObject g = null;
					g = Instantiate(WeaponManager.instance.weaponPickupPrefab, pickupPos + Vector3.up * 0.25f, WeaponManager.instance.weaponPickupPrefab.transform.rotation);
					g.GetComponent<WeaponPickUpBehaviour>().Initialize(block);
					g.GetComponent<WeaponPickUpBehaviour>().SetWeapon(lew.data);
					((Action_Block)block.bHelper).actionItem = g.GetComponent<ActionBehaviourBase>();
					g.GetComponent<WeaponPickUpBehaviour>().SetFloorWeapon(lew.useAmount, true);
				}
			}
		} else if (pickUpType == PickUpType.Life)
		{
			UIController.instance.OnTakeLife(pickupPos, amountValue);
		} else if (pickUpType == PickUpType.Coins)
		{
			PlayerProperties.instance.OnAddCurrency(amountValue);
		}
		OnRemoveItem();
	}

	/// <summary>
	/// For weapons the base removal is skipped, because the block now points at the new weapon
	/// pickup; the box object is still destroyed 1.5 seconds later.
	/// </summary>
	public override void OnRemoveItem()
	{
		if(pickUpType != PickUpType.Weapon)
		{
			base.OnRemoveItem();
		}
		Destroy(gameObject, 1.5f);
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
