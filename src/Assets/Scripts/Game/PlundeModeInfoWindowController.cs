/*
 * Shows and hides an info window with a punch-scale on its content and a fade of its background,
 * both tweened with DOTween.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class PlundeModeInfoWindowController : MonoBehaviour
{
	public static PlundeModeInfoWindowController instance;
    public GameObject window;
    public Color activeColor;
    public bool canClose;
    public GameObject windowContent;
    public Image backgroundImage;
    private void Awake() {
        instance = this;
    }
    public void  ShowWindow (){
        AudioManager.instance.PlaySound("window");
        canClose = true;
        // Resets the content's horizontal offset to 0 and keeps its y.
        windowContent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, windowContent.GetComponent<RectTransform>().anchoredPosition.y);
        windowContent.GetComponent<RectTransform>().DOPunchScale(-Vector3.one * 0.3f,0.15f,2,0.3f);
        backgroundImage.color = Color.clear;
        backgroundImage.DOColor(activeColor, 0.4f);
        window.SetActive(true);
    }
    public void  HideWindow (){
        // canClose stops repeated hide calls while the close animation runs; ShowWindow sets it
        // true again.
        if (canClose)
        {
            canClose = false;
            windowContent.GetComponent<RectTransform>().DOPunchScale(Vector3.one * 0.2f,0.2f,2,0.3f);
            // The window is deactivated only after the 0.2s background fade completes.
            backgroundImage.DOColor(Color.clear,0.2f).OnComplete(OnFinishCloseAnimation);
            AudioManager.instance.PlaySound("close");
        }
    }
    public void  OnFinishCloseAnimation (){
        window.SetActive(false);
    }
}
