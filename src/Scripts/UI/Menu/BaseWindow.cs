/*
 * Menu section window. Showing it highlights its menu button and label, tweens the camera to its
 * position, calls OnShowWindowFinished when that tween completes, and may start the section's
 * tutorial. Hiding it reverses the highlight.
 */
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class BaseWindow : MonoBehaviour
{
    public Sprite cabecera;
    public Sprite background;
    public Sprite arrowSprite;
    public UIState windowType;
    public GameObject window;
    public GameObject graphics;
    
    public Image menuIcon;

    public Color activeColor;
    public Color inactiveColor;

    public Image menuOptionBackground;

    public Text sectionNameLabel;

    public GameObject notificationImage;
    public GameObject menuButton;
    
    public virtual void OnShowWindow()
    {
        // Kills earlier tweens first so rapid show and hide calls do not run competing color, move
        // or scale tweens.
        menuOptionBackground.DOKill();
        menuOptionBackground.DOColor(activeColor, .3f);
        menuIcon.transform.DOKill();
        menuIcon.transform.DOLocalMoveY(35f, .15f);
        menuIcon.transform.DOScale(.7f, .15f);
        
        sectionNameLabel.gameObject.SetActive(true);

        CameraBehaviour.instance.MoveToWindow(this).OnComplete(OnShowWindowFinished);
        
        // Market and laboratory start their tutorial when the matching flag is set; gifts with its
        // flag set does nothing here.
        if (windowType == UIState.MARKET && TutorialController.instance.tutorialPlayerData.tutorial_herreria_enabled)
        {
            TutorialController.instance.OnStartMenuTutorial(windowType);
        }else if (windowType == UIState.GIFTS && TutorialController.instance.tutorialPlayerData.tutorial_granja_enabled)
        {
            
        }else if (windowType == UIState.LABORATORY && TutorialController.instance.tutorialPlayerData.tutorial_laboratorio_enabled)
        {
            TutorialController.instance.OnStartMenuTutorial(windowType);
        }
        
        
    }

    public virtual void OnShowWindowFinished()
    {
        
    }
    
    /// <summary>
    /// Reverses OnShowWindow's highlight, with a slower 0.4 second fade to the inactive color.
    /// </summary>
    public virtual void OnHideWindow()
    {
        menuOptionBackground.DOKill();
        menuOptionBackground.DOColor(inactiveColor, .4f);
        sectionNameLabel.gameObject.SetActive(false);
        menuIcon.transform.DOKill();
        menuIcon.transform.DOLocalMoveY(0f, .15f);
        menuIcon.transform.DOScale(1f, .15f);
    }

    public virtual void OnHideWindowFinished()
    {
        
    }
}
