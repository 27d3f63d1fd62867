/*
 * Fills one text row of the history window with localized text chosen by HistoryItemType; the tip
 * row adds a randomly picked tip key.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class HistoryModeItemBehaviour : MonoBehaviour
{
    public Text text;
    public HistoryItemType type;

    public void Initialize(HistoryItemType t)
    {
        type = t;
        switch (type)
        {
            case HistoryItemType.Description:
                text.text = LocalizationManager.GetTranslation("day_description");
                break;

            case HistoryItemType.Tip:
                text.text = LocalizationManager.GetTranslation("consejo") + ": " +
                            LocalizationManager.GetTranslation("tip_" + Random.Range(1, 7));
                break;

            case HistoryItemType.NewWeapon:
                text.text = "- " + LocalizationManager.GetTranslation("nuevo_arma");
                break;

            case HistoryItemType.NewZombie:
                text.text = "- " + LocalizationManager.GetTranslation("nuevo_zombie");

                break;

            case HistoryItemType.Empty:
                text.text = string.Empty;
                break;

            default:
                // An enum value without a case throws instead of leaving old text in the row.
                throw new System.ArgumentOutOfRangeException();
        }
    }
}
