/*
 * Plays the helicopter start and finish clips through the shared AudioManager instance.
 */
using UnityEngine;

public class HelicopterSound : MonoBehaviour {

	public void  StartSound()
	{
		AudioManager.instance.PlaySound("helicopterStart");
	}

	public void  FinishSound()
	{
		AudioManager.instance.PlaySound("helicopterFinish");
	}
}
