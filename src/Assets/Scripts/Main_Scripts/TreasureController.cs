using UnityEngine;
using System.Collections;

// The treasure an enemy drops: picked up when the wave is cleared, it flies to the coin counter and adds its money to it.
public class TreasureController : MonoBehaviour
{
	const float flyTime = 0.75f;

	public int money;

	public void PickUpItem()
	{
		gameObject.AddComponent<ThrowToPoint>().Init(transform.position, new Vector3(Labyrinth.moneyIconPos.x, Labyrinth.moneyIconPos.y, transform.position.z), flyTime, -8f);
		StartCoroutine(WaitPickUpItemAnimation());
	}

	private IEnumerator WaitPickUpItemAnimation()
	{
		yield return new WaitForSeconds(flyTime);
		EndPickUpItem();
	}

	public void EndPickUpItem()
	{
		Labyrinth.totalGotMoney += money;
		Labyrinth.instance.PickUpMoney();
		if (Labyrinth.itemArray.Count > 0 && Labyrinth.itemArray[Labyrinth.itemArray.Count - 1] == gameObject)
		{
			if (RestoreGameplay.gameState == 0)
			{
				RestoreGameplay.useNewEnemy = true;
				Labyrinth.instance.NextBattleZone();
			}
			else if (RestoreGameplay.gameState == 2)
			{
				Labyrinth.moveToNextWaveAfterRetry = true;
			}
			Labyrinth.itemArray.Clear();
		}
		Destroy(gameObject);
	}
}
