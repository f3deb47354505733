/*
 * Sweeps the material's texture offset diagonally from -0.2 toward 0.8 over 0.3 s (at 0.15 s it is
 * 0.3), then destroys its own GameObject.
 */
using UnityEngine;

public class CardIconBorderShinning : MonoBehaviour {
    private Material mat;
    private float timePassed = 0;
    private float timeSpend = 0.3f;

	void Awake () {
        mat = this.renderer.material;
	}
	
	// Update is called once per frame
	void Update () {
        timePassed += Time.deltaTime;
        if (timePassed < timeSpend) {
            mat.mainTextureOffset = new Vector2(-0.2f + timePassed * (1 / timeSpend), - 0.2f + timePassed * (1 / timeSpend));
        } else {
            GameObject.DestroyObject(this.gameObject);
        }
	}
}
