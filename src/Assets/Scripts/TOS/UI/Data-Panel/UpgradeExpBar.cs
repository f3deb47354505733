using UnityEngine;

// The exp bar of the power-up preview: the card's exp now, and in the span sprite the exp the sacrifices would add.
public class UpgradeExpBar : ProgressBar
{
	// current and predicted: the fraction (0..1) of the level's exp; on a level-up the bar starts from empty.
	public void SetExp(float current, float predicted, bool levelUp)
	{
		float from = levelUp ? 0f : current;
		ChangeTo(from * 100f, false);
		float width = hp_9Sprtie.dimensions.x;
		hpSpan_9Sprtie.dimensions = new Vector2(width * Mathf.Clamp01(predicted - from), hpSpan_9Sprtie.dimensions.y);
		hpSpan_9Sprtie.transform.localPosition = new Vector3(hp_9Sprtie.transform.localPosition.x + width * from, hpSpan_9Sprtie.transform.localPosition.y, hpSpan_9Sprtie.transform.localPosition.z);
	}
}
