/*
 * Builds a monster icon under a parent by instantiating a shared prefab, shrinking it to 0.00625
 * scale and nesting a card icon at (-50, 50). The card sprite's renderer is kept in icon_R for
 * callers.
 */
using UnityEngine;

public class GameplayMonsterIcon : MonoBehaviour
{
	public Renderer icon_R;
	public static GameplayMonsterIcon Create(Transform parentTransform, int monsterId)
	{
		// An id is wrapped in a new Card so both overloads share one construction path.
		return Create(parentTransform, new Card(monsterId));
	}

	public static GameplayMonsterIcon Create(Transform parentTransform, Card card)
	{
		GameplayMonsterIcon icon = (Instantiate(Core.globalPrefab.GameplayMonsterIcon) as GameObject).GetComponent<GameplayMonsterIcon>();
		icon.transform.parent = parentTransform;
		icon.transform.localPosition = Vector3.zero;
		icon.transform.localScale = new Vector3(0.00625f, 0.00625f, 1);

		CardIcon cardIcon = CardIcon.Create(card, icon.transform);
		cardIcon.transform.localPosition = new Vector3(-50, 50, 0);
		cardIcon.transform.localScale = new Vector3(1, 1, 1);

		icon.icon_R = cardIcon.tk2dIcon_Sprite.renderer;
		return icon;
	}
}
