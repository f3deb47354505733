/*
 * A view that, after base setup, configures whichever menu and back buttons are present.
 */
using UnityEngine;
using System;

public class Message_View : View
{
	public Message_View(): base()
	{

	}

    public override void Setup(View.ViewData data = null)
    {
        base.Setup(data);

        // Each button is optional, so null ones are skipped; left and right differ only in the
        // second SetUp flag.
        if (menuBtn_L != null)
        {
            menuBtn_L.SetUp("Left", true, true);
        }
        if (menuBtn_R != null)
        {
            menuBtn_R.SetUp("Right", false, true);
        }

        if (backBtn != null)
        {
            backBtn.Setup();
        }
    }

    private void ShowMessages(Action action, int index = 0)
    {
    }

    public override bool ShouldEnterScene()
    {
        return base.ShouldEnterScene();
    }
}
