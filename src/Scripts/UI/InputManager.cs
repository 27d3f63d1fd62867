/*
 * Turns a tap on a block into an order for the player. Taps are ignored unless the game is playing
 * and the player stands on a block and is neither dead nor finished. In the tutorial, tapping a
 * pickup is reported first, and taps are dropped while the tutorial forbids interaction. A tap
 * made while moving between blocks is queued as the next target. Otherwise an enemy on the block
 * is attacked, a block with an action is used, and any other block is walked to.
 */
using UnityEngine;

//Que significa tocar un bloque
public class InputManager : MonoBehaviour
{
    public static InputManager instance;

    private void Awake()
    {
        instance = this;
    }

    public void OnClickBlock(Block b)
    {
        CrossyController player = CrossyController.instance;

        if (GameManager.instance.state != GameManager.GameState.Playing || player == null || player.currentBlock == null ||
            player.mState == CharacterState.Dead || player.mState == CharacterState.Finished)
        {
            return;
        }

        // The action is looked up before the tutorial checks, so the tutorial hears about box,
        // weapon and ADN taps even when canInteract then drops the tap.
        ActionBehaviourBase action = GetAction(b);

        if (TutorialController.instance.tutorial_enabled)
        {
            if (action is SurprisePickUpBehaviour)
            {
                TutorialController.instance.OnClickTakeBox();
            }
            else if (action is WeaponPickUpBehaviour)
            {
                TutorialController.instance.OnClickTakeWeapon();
            }
            else if (action is ADNPickUpBehaviour)
            {
                TutorialController.instance.OnClickTakeADN();
            }
        }

        if (!TutorialController.instance.canInteract)
        {
            return;
        }

        //Saltando entre dos bloques: se atiende al llegar (CrossyController.ProcessNextBlock)
        Vector3 pos = player.transform.position;
        Vector3 blockPos = player.currentBlock.walkPosition;
        // The player counts as between blocks when a path exists and its x or z is more than 0.01
        // away from its current block's walk position.
        if (player.walkBehaviour.path != null && (Mathf.Abs(pos.x - blockPos.x) > 0.01f || Mathf.Abs(pos.z - blockPos.z) > 0.01f))
        {
            player.SetNextTarget(b);
            return;
        }

        CharacterBehaviour character = b.bHelper.character;

        // The enemy check comes first, so an enemy standing on an action block is attacked rather
        // than the action being used.
        if (character != null && character.characterType == CharacterType.Enemy)
        {
            player.OnZombieSelected(character, false);
        }
        else if (action != null)
        {
            player.OnActionBlockSelected(b);
        }
        else
        {
            player.OnSelectBlockTarget(b);
        }
    }

    //La accion de un bloque de accion, una puerta cerrada o un obstaculo con accion
    private ActionBehaviourBase GetAction(Block b)
    {
        if (b.type == BlockType.ACTION)
        {
            return ((Action_Block) b.bHelper).actionItem;
        }

        if (b.type == BlockType.BUNKER_DOOR)
        {
            DoorBehaviour door = ((Bunker_Door_Block) b.bHelper).door;
            // An open door gives null, so tapping it walks the player to that block instead.
            return door != null && !door.isOpened ? door : null;
        }

        if (b.type == BlockType.BUNKER_FLOOR)
        {
            GameObject obstacle = ((Bunker_Floor_Block) b.bHelper).currentObstacle;
            return obstacle != null ? obstacle.GetComponent<ActionBehaviourBase>() : null;
        }

        return null;
    }
}
