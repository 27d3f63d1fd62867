/*
 * Builds one UI item under the layout at Start for each zombie in ZombiesManager's list, and shows
 * a badge counting the player's zombies marked new. Showing and hiding the window toggle its
 * window object after the base class has handled the call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LaboratoryManager : BaseWindow
{
    public static LaboratoryManager instance;

    public GameObject zombie_ui_prefab;
    public Transform layout;
    public List<ZombieUIItem> items;

    public Text notificationAmountTxt;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        Initialize();
    }

    public void Initialize()
    {
        items = new List<ZombieUIItem>();
        foreach (ZombieData z in ZombiesManager.instance.zombies)
        {
            ZombieUIItem item = Instantiate(zombie_ui_prefab, layout).GetComponent<ZombieUIItem>();
            item.Initialize(z);
            items.Add(item);
        }

        UpdateNotificationAmount();
    }

    public override void OnShowWindow()
    {
        base.OnShowWindow();
        window.SetActive(true);
    }

    public override void OnHideWindow()
    {
        base.OnHideWindow();
        window.SetActive(false);
    }

    public void UpdateNotificationAmount()
    {
        // The count comes from the player's saved zombies, not the UI items, and the badge is
        // hidden when it is zero.
        int amount = PlayerProperties.instance.playerData.zombies.FindAll(z => z.isNew).Count;
        notificationImage.SetActive(amount > 0);
        notificationAmountTxt.text = amount.ToString();
    }
}
