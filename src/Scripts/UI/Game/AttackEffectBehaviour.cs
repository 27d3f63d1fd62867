/*
 * Plays a named Spine animation in UI space at a given height over a character and keeps it there
 * each LateUpdate. It destroys itself once the animation's duration has passed, or at once if the
 * skeleton has no animation with that name.
 */
using Spine.Unity;
using UnityEngine;

//Efecto de un golpe sobre el personaje atacado: una animacion por nombre que se borra al acabar
public class AttackEffectBehaviour : MonoBehaviour
{
    public SkeletonGraphic skeleton;

    private CharacterBehaviour target;
    private float height;

    public void Initialize(CharacterBehaviour t, string animationName, float h)
    {
        target = t;
        height = h;
        FollowTarget();

        var anim = skeleton.SkeletonData.Animations.Find(a => a.Name.Equals(animationName));
        if (anim == null)
        {
            Destroy(gameObject);
            return;
        }

        skeleton.AnimationState.SetAnimation(0, animationName, false);
        Destroy(gameObject, anim.Duration);
    }

    private void LateUpdate()
    {
        if (target != null)
        {
            FollowTarget();
        }
    }

    private void FollowTarget()
    {
        Vector3 viewPos = Camera.main.WorldToViewportPoint(target.transform.position + Vector3.up * height);
        Vector3 pos = UIController.instance.uiCamera.ViewportToWorldPoint(viewPos);
        // Keeping the effect's own z means only its on-screen position follows the target.
        pos.z = transform.position.z;
        transform.position = pos;
    }
}
