using UnityEngine;

// On the "lost" effect of a failed battle: the effect goes when the player continues the battle.
public class Remove_GameOver : MonoBehaviour
{
	public void RemoveGO()
	{
		Destroy(gameObject);
	}
}
