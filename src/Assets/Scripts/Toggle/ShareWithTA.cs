using System;
using UnityEngine;

// The "share with friends" tick box under a dialog: each tap ticks or unticks it and runs the matching action.
public class ShareWithTA : MonoBehaviour
{
	public Checkbox checkbox;

	public void Setup(Action onChecked, Action onUnchecked)
	{
		checkbox.SetStatus(false);
		checkbox.checkbox_Btn.onTap = () => {
			checkbox.SetStatus(!checkbox.GetStatus());
			if (checkbox.GetStatus())
			{
				onChecked();
			}
			else
			{
				onUnchecked();
			}
		};
	}
}
