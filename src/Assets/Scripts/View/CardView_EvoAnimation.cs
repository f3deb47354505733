/*
 * Starts an evolution animation for the current evolve target and calls back after a fixed wait.
 * Play reads the target's evolution rule from Game.runtimeData, which must be set first: the final
 * form records each ingredient's rarity and re-pivots the monster for scaling, while the normal
 * form builds an icon per ingredient. Both then prime the shared effect and play its clip.
 */
using System;
using System.Collections;
using UnityEngine;

public class CardView_EvoAnimation : MonoBehaviour {
    public EvoluteEffect2 evoluteEffect;
    public bool isFinalEvolute;
    public int[] rareByEvolutionRule;

    private Action _onComplete;
    private CardIcon[] _cardIcons;
        
    public void Play(Card card, Action onComplete) {
        this._onComplete = onComplete;
        
        if (this.isFinalEvolute) {
            this.rareByEvolutionRule = new int[Game.runtimeData.monsterEvolveTarget.evolutionRule.Count];
            for (int i = 0; i < this.rareByEvolutionRule.Length; i++) {
                Card tmpCard = new Card(Game.runtimeData.monsterEvolveTarget.evolutionRule[i]);
                this.rareByEvolutionRule[i] = (int)tmpCard.rare;
                // Sits inside the loop, so it runs once per rule entry and not at all when the
                // rule is empty; the pivot goes half the monster's rendered height above its
                // position.
                this.evoluteEffect.scaleBaseMonster_T.position = this.evoluteEffect.monster_GO.transform.position + new Vector3(0, this.evoluteEffect.monster_GO.renderer.bounds.size.y / 2, 0);
                this.evoluteEffect.monster_GO.transform.parent = this.evoluteEffect.scaleBaseMonster_T;
            }
            
        }
        else {
            this._cardIcons = new CardIcon[Game.runtimeData.monsterEvolveTarget.evolutionRule.Count];
            
            for (int i = 0; i < this._cardIcons.Length; i++) {
                this._cardIcons[i] = CardIcon.Create(new Card(Game.runtimeData.monsterEvolveTarget.evolutionRule[i], 1), null);
            }
        }

       
        this.evoluteEffect.light_R.material.color = new Color(0, 0, 0, 1);
        this.evoluteEffect.heigth = Game.runtimeData.monsterEvolveTarget.height;
        this.evoluteEffect.GetFoodData(Game.runtimeData.monsterEvolveTarget.evolutionRule.Count);
        
        if (isFinalEvolute) {
            this.evoluteEffect.SetCardRareUv2((int)card.rare, this.evoluteEffect.evoulteCard_GO);
            this.evoluteEffect.animation.Play("NewEvolutePross");
            // The callback waits a fixed 2 seconds here and 3.6666667 seconds below, not for the
            // clip's end.
            base.StartCoroutine(this._End(2));
        }
        else {
            this.evoluteEffect.Setfood_GORender(this._cardIcons);
            this.evoluteEffect.animation.Play("EvolutePross");
            base.StartCoroutine(this._End(3.6666667F));
        }
    }

    private IEnumerator _End(float time) {
        yield return new WaitForSeconds(time);
        this._onComplete.Invoke();
    }
}
