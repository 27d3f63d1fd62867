/*
 * On-screen icons tied to a world object. The two-argument constructor wires any Button on the
 * icon or its children to OnClickHUD. OnClickHUD passes the block set by ConfigInput to
 * InputManager.OnClickBlock and does nothing while no block is set. ZombieHUD overrides the click:
 * while withZombie is set and the reference object exists, it selects the zombie's current block
 * instead. The survivor, zombie and target HUDs raise the default height from 2 to 2.5.
 */
using UnityEngine;
using UnityEngine.UI;

//Icono en pantalla que sigue a algo del mundo (UIController lo mueve); tocarlo actua sobre su bloque
[System.Serializable]
public class HUDBase
{
    public GameObject hud;
    public GameObject referenceItem;
    public float height = 2f;
    public bool visible = true;
    public Block block;

    /// <summary>
    /// Leaves hud and referenceItem unset, so no click listener is attached.
    /// </summary>
    public HUDBase()
    {
    }

    public HUDBase(GameObject r, GameObject h)
    {
        referenceItem = r;
        hud = h;

        // An icon without any Button still works as a display but gets no click handler.
        Button button = hud.GetComponentInChildren<Button>();
        if (button != null)
        {
            button.onClick.AddListener(OnClickHUD);
        }
    }

    public void ConfigInput(Block b)
    {
        block = b;
    }

    public virtual void OnClickHUD()
    {
        if (block != null)
        {
            InputManager.instance.OnClickBlock(block);
        }
    }
}

[System.Serializable]
public class ZombieHUD : HUDBase
{
    public bool update = true;
    public bool withZombie = true;
    public float otherHeight = 1f;
    public GridZone zone;

    public ZombieHUD(GameObject r, GameObject h) : base(r, h)
    {
        height = 2.5f;
    }

    public void SetZone(GridZone z)
    {
        zone = z;
    }

    //Con el zombie vivo, tocarlo lo selecciona donde este
    public override void OnClickHUD()
    {
        if (withZombie && referenceItem != null)
        {
            InputManager.instance.OnClickBlock(referenceItem.GetComponent<ZombieBehaviour>().currentBlock);
            return;
        }

        base.OnClickHUD();
    }
}

[System.Serializable]
public class SurvivorHUD : HUDBase
{
    public bool withPlayer;

    public SurvivorHUD(GameObject r, GameObject h) : base(r, h)
    {
        height = 2.5f;
    }
}

[System.Serializable]
public class GoldHUD : HUDBase
{
    public GoldHUD(GameObject r, GameObject h) : base(r, h)
    {
    }
}

[System.Serializable]
public class TargetSelectedHUD : HUDBase
{
    public TargetSelectedHUD(GameObject r, GameObject h) : base(r, h)
    {
        height = 2.5f;
    }
}
