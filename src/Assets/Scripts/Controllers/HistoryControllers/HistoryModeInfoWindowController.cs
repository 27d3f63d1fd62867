/*
 * A singleton popup that describes the player's next day. ShowWindow resets and animates the
 * panel, fades in the background and fills four HistoryModeItemBehaviour rows in child order:
 * description, tip, new weapon and new zombie. The last two rows become Empty unless WeaponManager
 * or ZombiesManager reports something new for level + 1. HideWindow is guarded by canClose, so
 * repeated taps start only one close, and the window is deactivated when the background fade ends.
 */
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
        // Resets the horizontal offset to 0 and keeps the current y.
        windowContent.GetComponent<RectTransform>().anchoredPosition =
            new Vector2(0, windowContent.GetComponent<RectTransform>().anchoredPosition.y);
        windowContent.GetComponent<RectTransform>().DOPunchScale(-Vector3.one * .3f, .15f, 2, 0.3f);
        backgroundImage.color = Color.clear;
        backgroundImage.DOColor(activeColor, .4f);
        window.SetActive(true);

        //Lineas del dia: descripcion, consejo y lo nuevo que trae al completarlo
        int nextDay = PlayerProperties.instance.playerData.level + 1;
        // At least four active item components must sit under windowContent, in this order, or the
        // indexing below throws.
        HistoryModeItemBehaviour[] items = windowContent.GetComponentsInChildren<HistoryModeItemBehaviour>();
        items[0].Initialize(HistoryItemType.Description);
        items[1].Initialize(HistoryItemType.Tip);
        items[2].Initialize(WeaponManager.instance.NewWeaponForLevel(nextDay) != null ? HistoryItemType.NewWeapon : HistoryItemType.Empty);
        items[3].Initialize(ZombiesManager.instance.NewZombieForLevel(nextDay) ? HistoryItemType.NewZombie : HistoryItemType.Empty);
    }

    public void HideWindow()
    {
        if (canClose)
        {
            // Cleared at once, so a second call during the close animation does nothing.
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
