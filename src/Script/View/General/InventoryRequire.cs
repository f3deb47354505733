/*
 * Registers itself in runtime data, switches to the box-full view as soon as it is constructed,
 * and later runs the caller's callback when Back is called.
 */
using System;

public class InventoryRequire {
	private Action _backAction;

	public InventoryRequire (Action backAction) {
		_backAction = backAction;
		Game.runtimeData.inventoryRequire = this;
		Execute();
	}

	private void Execute () {
		ViewController.SwitchView(ViewIndex.GENERAL_BOXFULL);
	}

	public void Back () {
		if (_backAction != null) {
			_backAction();
		}
	}
}
