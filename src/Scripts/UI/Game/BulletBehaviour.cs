/*
 * Projectile that starts a flight toward the target's position at the moment Initialize runs. When
 * the movement tween completes, OnFinish runs the base handling and then destroys the bullet.
 */
using DG.Tweening;
using UnityEngine;

public class BulletBehaviour : WeaponBehaviour
{
    public MovementType type;
    
    public float speed = 2f;
    public float height = 1.75f;
    
    public override void Initialize(CharacterBehaviour t, CharacterBehaviour o)
    {
        base.Initialize(t, o);
        
        DropBullet();
    }

    public void DropBullet()
    {
        var distance = Vector3.Distance(transform.position, target.mTrans.position);
        // Duration grows with distance so the speed stays constant. For example, 6 units at speed
        // 2 gives a 3 second flight.
        var t = distance / speed;

        if (type == MovementType.Smooth)
        {
            transform.DORotate(new Vector3(720f, 0f, 0f), t);
            // A smooth flight is a single arc of the given height toward the target, with a
            // rotation tween running alongside it.
            transform.DOJump(target.mTrans.position, height, 1, t).OnComplete(OnFinish).SetEase(Ease.Linear);   
            
        }else if (type == MovementType.Linear)
        {
            // Faces toward fixedPosition, the target's XZ position at height 0.5.
            transform.forward = target.fixedPosition - transform.position;
            
            transform.DOMove(target.mTrans.position, t)
                .OnComplete(OnFinish).SetEase(Ease.Linear);
            
        }else if (type == MovementType.Linear_And_Rotation)
        {
            transform.forward = target.fixedPosition - transform.position;
            
            transform.DOMove(target.mTrans.position, t)
                .OnComplete(OnFinish).SetEase(Ease.Linear);
            transform.DORotate(new Vector3(0f, 3600f, 0f), t);   
        }
    }

    public override void OnFinish()
    {
        base.OnFinish();
        Destroy(gameObject);
    }
    
    
}
