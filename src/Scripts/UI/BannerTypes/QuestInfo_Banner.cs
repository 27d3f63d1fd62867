/*
 * Banner telling the player what the level's quest still needs, with the message chosen by the
 * current level type. It closes the in-game window by itself two seconds after it appears.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class QuestInfo_Banner : BannerBase
{
    public Image questIcon;
    public Sprite adnSprite;
    public Sprite survivorSprite;
    public Sprite goldIcon;
    public Text messageTxt;
    
    public override void OnShow(VerticalLayoutGroup vlg)
    {
        base.OnShow(vlg);

        if (WorldGenerator.instance.currentLevel.levelType == LevelType.ADN)
        {
            messageTxt.text = LocalizationManager.GetTranslation("falta_adn");
            questIcon.sprite = adnSprite;
            // Shows the remaining count. For example, a quest of 10 with 7 collected shows "3".
            description.text = (WorldGenerator.instance.currentLevel.quest_zombie_amount - GameManager.instance.adnAmount).ToString();
        }
        else if (WorldGenerator.instance.currentLevel.levelType == LevelType.RESCUE)
        {
            messageTxt.text = LocalizationManager.GetTranslation("falta_res");
            questIcon.sprite = survivorSprite;
            // Rescue levels need one survivor, so with 0 rescued this shows "1".
            description.text = (1 - GameManager.instance.survivorAmount).ToString();
        }
        else
        {
            messageTxt.text = LocalizationManager.GetTranslation("falta_oro");
            questIcon.sprite = goldIcon;
            // Any other level type shows collected gold over total gold, for example "4/12".
            description.text = GameManager.instance.goldAmount.ToString() + "/"
                               + WorldGenerator.instance.totalGoldPickUpsAmount.ToString();
        }

        Invoke("OnContinuePlaying", 2f);
    }

    public void OnContinuePlaying()
    {
        InGameBannersController.instance.OnHideWindow();
    }
}
