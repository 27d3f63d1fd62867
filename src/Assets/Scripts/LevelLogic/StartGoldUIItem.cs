/*
 * Shows a gold amount as text, so 5 displays x5.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartGoldUIItem : MonoBehaviour
{
	public Text goldAmountTxt;

	public void Initialize(int amount)
	{
		goldAmountTxt.text = "x" + amount.ToString();
	}
}
