using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class HistoryModeInfoWindowController : MonoBehaviour
{
    public static HistoryModeInfoWindowController instance;
    public GameObject window;
    public Color activeColor;
    public bool canClose;
    public GameObject windowContent;
    public Image backgroundImage;
    private FarmItemData lastData;

    private void Awake()
    {
        instance = this;
    }

    public void ShowWindow(int type)
    {
        AudioManager.instance.PlaySound("window");
        canClose = true;
        windowContent.GetComponent<RectTransform>().anchoredPosition =
            new Vector2(0, windowContent.GetComponent<RectTransform>().anchoredPosition.y);
        windowContent.GetComponent<RectTransform>().DOPunchScale(-Vector3.one * .3f, .15f, 2, 0.3f);
        backgroundImage.color = Color.clear;
        backgroundImage.DOColor(activeColor, .4f);
        window.SetActive(true);
    }

    public void HideWindow()
    {
        if (canClose)
        {
            canClose = false;
            windowContent.GetComponent<RectTransform>().DOPunchScale(Vector3.one * .2f, .2f, 2, 0.3f);
            backgroundImage.DOColor(Color.clear, .2f).OnComplete(OnFinishCloseAnimation);
            AudioManager.instance.PlaySound("close");
        }
    }

    public void OnFinishCloseAnimation()
    {
        window.SetActive(false);
    }
}
