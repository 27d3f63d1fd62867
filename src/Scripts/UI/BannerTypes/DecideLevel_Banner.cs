/*
 * Banner that holds a list of other banner objects. Showing it runs only the base entry animation.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DecideLevel_Banner : BannerBase
{
    public List<GameObject> banners;

    public override void OnShow(VerticalLayoutGroup vlg)
    {
        base.OnShow(vlg);
    }


}
