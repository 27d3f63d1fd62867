/*
 * Banner offering bullets. Showing it plays only the base entry animation, and its buy handler
 * returns early when the player's currency is below 100.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyBullets_Banner : BannerBase
{
    public GameObject descriptionTxt;
    
    public override void OnShow(VerticalLayoutGroup vlg)
    {
        base.OnShow(vlg);
    }
    

    public void OnBuyBullets()
    {
        if(PlayerProperties.instance.playerData.currency < 100)
            return;
    }
}
