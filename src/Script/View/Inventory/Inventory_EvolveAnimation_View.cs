using UnityEngine;
using ResourcesManager;

// Evolve: the evolution animation of Game.runtimeData.monsterEvolveTarget, then the evolved card, then back to the inventory.
public class Inventory_EvolveAnimation_View : View {

	public override void OnEnterDidFinish () {
		base.OnEnterDidFinish ();
		Card evolved = Game.runtimeData.user.inventory.GetCard (Game.runtimeData.monsterEvolveTarget.cardId);
		CardView_EvoAnimation animation = PrefabLoader.Load<CardView_EvoAnimation> (PrefabLoader.ID.EvolutionAnimation_Prefab, transform);
		animation.Play (evolved, () => {
			Destroy (animation.gameObject);
			CardViewController.CardGet (evolved, () => {
				ViewController.SwitchView (ViewIndex.INVENTORY_TAB_LIST);
			});
		});
	}
}
