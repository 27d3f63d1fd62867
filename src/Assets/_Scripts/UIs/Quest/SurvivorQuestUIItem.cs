/*
 * UI entry that shows the icon of the survivor type tied to the last level's quest type.
 */
using UnityEngine;
using UnityEngine.UI;

public class SurvivorQuestUIItem : MonoBehaviour
{
    public Text zombieAmountTxt;

    public Image icon;
    public void Initialize()
    {
        icon.sprite = SurvivorManager.instance.GetIconForSurvivorType();
    }
    
}
