/*
 * Base for timed actions on a block. OnStartAction restarts a coroutine that fills a UI slider
 * over openTime seconds and then calls OnFinishAction. Initialize records the blocks and later
 * registers the item in WorldGenerator.actionBlocks if it still owns a non-walkable action block.
 * Finishing, removing or destroying the item takes it out of that list, and removing also clears
 * the block's reference and makes the block walkable. Subclasses extend Initialize and
 * OnFinishAction.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

//Algo con lo que el jugador hace una accion con tiempo desde un bloque de al lado (caja, puerta, recogida, trampilla...)
public class ActionBehaviourBase : MonoBehaviour
{
    public CharacterActionType actionType;
    public float openTime = 1f;

    [Header("Materiales y colores bloqueado / desbloqueado")]
    public Material lockedMaterial;
    public Material unlockedMaterial;
    public Color minColor;
    public Color maxColor;

    [HideInInspector]
    public Block block;
    [HideInInspector]
    public List<Block> blocks;

    private Slider actionSlider;

    public virtual void Initialize(Block b)
    {
        Initialize(new List<Block>() { b });
    }

    //Obstaculo de varios bloques
    public virtual void Initialize(List<Block> bs)
    {
        blocks = bs;
        // The first block is the one checked and freed, so bs must hold at least one block. A
        // zero-delay Invoke runs after Initialize returns, once subclass overrides have set
        // isWalkable.
        block = bs[0];

        //Las clases hijas deciden despues si el bloque se puede pisar
        Invoke("CheckBlockedBlock", 0f);
    }

    //Mientras bloquea su bloque esta en WorldGenerator.actionBlocks (el jugador puede buscar caminos a traves)
    public void CheckBlockedBlock()
    {
        // Adds the item only while it is its block's action item and that block blocks movement.
        // The Contains check keeps the item from being listed twice.
        if (block != null && block.type == BlockType.ACTION && ((Action_Block) block.bHelper).actionItem == this &&
            !block.isWalkable && !WorldGenerator.instance.actionBlocks.Contains(this))
        {
            WorldGenerator.instance.actionBlocks.Add(this);
        }
    }

    public virtual void OnStartAction()
    {
        // Stopping first means a second start restarts the timer rather than running two timers at
        // once.
        StopCoroutine("PerformAction");
        StartCoroutine("PerformAction");
    }

    public IEnumerator PerformAction()
    {
        if (actionSlider == null)
        {
            actionSlider = UIController.instance.CreateSliderForAction();
        }

        // Places the slider 1.5 units above the object by mapping from world to viewport with the
        // main camera, then back to world with the UI camera.
        Vector3 viewPos = Camera.main.WorldToViewportPoint(transform.position + Vector3.up * 1.5f);
        actionSlider.transform.position = UIController.instance.uiCamera.ViewportToWorldPoint(viewPos);
        // Kills any leftover tween from a restarted action before resetting the slider to 0.
        actionSlider.DOKill();
        actionSlider.value = 0;
        actionSlider.DOValue(1, openTime).SetEase(Ease.Linear);

        yield return new WaitForSeconds(openTime);

        OnFinishAction();
    }

    public virtual void OnFinishAction()
    {
        RemoveSlider();
        WorldGenerator.instance.actionBlocks.Remove(this);
    }

    public virtual void OnCancelAction()
    {
        // Cancelling removes the slider but leaves the item in actionBlocks.
        StopCoroutine("PerformAction");
        RemoveSlider();
    }

    //Deja libre el bloque
    public virtual void OnRemoveItem()
    {
        WorldGenerator.instance.actionBlocks.Remove(this);

        if (block != null && block.type == BlockType.ACTION && ((Action_Block) block.bHelper).actionItem == this)
        {
            ((Action_Block) block.bHelper).actionItem = null;
            block.isWalkable = true;
        }
    }

    private void RemoveSlider()
    {
        if (actionSlider != null)
        {
            actionSlider.DOKill();
            Destroy(actionSlider.gameObject);
            actionSlider = null;
        }
    }

    private void OnDestroy()
    {
        // The WorldGenerator instance may already be gone when this object is destroyed.
        RemoveSlider();

        if (WorldGenerator.instance != null)
        {
            WorldGenerator.instance.actionBlocks.Remove(this);
        }
    }
}
