using UnityEngine;

public class WeaponBehaviour : MonoBehaviour
{
	public CharacterBehaviour target;
	public CharacterBehaviour owner;

	public WeaponData weapon;

	public virtual void Initialize(CharacterBehaviour t, CharacterBehaviour o)
	{
		target = t;
		owner = o;
		// The weapon is copied from the owner's selection at initialization time.
		weapon = o.selectedWeapon;
	}

	public virtual void OnFinish()
	{
		// An Enemy target means a player attacked. Otherwise the owner is cast to ZombieBehaviour.
		if(target.characterType == CharacterType.Enemy)
		{
			//AVISAR PORQUE ZOMBIE HA ACABADO SU ANIMACION DE ATAQUE
			CrossyController.instance.OnFinishAttackZombie(this, target);
		}
		else
		{
			//AVISAR PORQUE ES PLAYER QUIEN HA ACABADO SU ANIMACION DE ATAQUE
			((ZombieBehaviour)owner).OnFinishAttackPlayer(this, target);
		}
	}
}
