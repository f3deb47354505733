/*
 * Fills the card info overlay's text fields and race icon from one Card; a null card returns early
 * and leaves the previous values shown.
 */
using UnityEngine;

public class Overlay_CardOptions_BasicInfo : MonoBehaviour {
	public TextContent title_TC;
	public TextContent hp_TC;
	public TextContent atk_TC;
	public TextContent regen_TC;
	public TextContent level_TC;
	public TextContent skillLevel_TC;
    public TextContent race_TC;
    public TextContent skillLevel_Title_TC;
    public tk2dSprite raceIcon_Sprite;

    public void Setup() {
    }

    public void SetCard(Card card) {
        if (card == null) {
            return;
        }

		title_TC.Text = card.name;
		// Numbers become text by concatenating them with an empty string.
		level_TC.Text = card.level + "";
		hp_TC.Text = card.HP + "";
		atk_TC.Text = card.attack + "";
		regen_TC.Text = card.recover + "";
        race_TC.Text = card.typeName;
        // A skill level of zero or less hides both the value and its title. Any positive level
        // shows them again, which matters because the overlay is reused between prompts.
        if (card.skillLevel <= 0) {
            skillLevel_TC.gameObject.SetActive(false);
            skillLevel_Title_TC.gameObject.SetActive(false);
        } else {
            skillLevel_TC.Text = card.skillLevel + "";
            skillLevel_TC.gameObject.SetActive(true);
            skillLevel_Title_TC.gameObject.SetActive(true);
        }

        raceIcon_Sprite.SetSprite(Common.Race2SmallSprite(card.type));
    }
}
