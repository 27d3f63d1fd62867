/*
 * A serializable entry that pairs a store bundle id and its gold amount with its display labels.
 */
using UnityEngine.UI;

[System.Serializable]
public class GoldIAP
{
    public string bundle;
    public int amount;
    public Text nameLabel;
    public Text priceLabel;
    public Text amountLabel;
}
