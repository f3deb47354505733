// The banner of the player's level up.
public class LevelupAnimation : BannerAnimation
{
	protected override TOS.SfxId sound
	{
		get { return TOS.SfxId.LEVEL_UP; }
	}
}
