// The banner of a stage clear.
public class StageClearAnimation : BannerAnimation
{
	protected override TOS.SfxId sound
	{
		get { return TOS.SfxId.STAGE_CLEAR; }
	}
}
