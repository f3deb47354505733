/*
 * A view that adds nothing of its own, passing setup and scene-entry checks on to View.
 */
using UnityEngine;


public class Announcement_View : View
{

	public Announcement_View(): base()
	{
        
	}

    public override void Setup(View.ViewData data=null)
    {
        base.Setup(data);
    }

    public override bool ShouldEnterScene()
    {
        return base.ShouldEnterScene();
    }
}
