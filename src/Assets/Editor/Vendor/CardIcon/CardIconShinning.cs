/*
 * Sweeps the texture offset diagonally from 0.8 down toward -0.2 over 0.5 s (at 0.25 s it is 0.3),
 * then destroys its own GameObject.
 */
using UnityEngine;

public class CardIconShinning : MonoBehaviour {
    private Material mat;
    private float timePassed = 0;

	void Awake () {
        mat = this.renderer.material;
	}
	
	// Update is called once per frame
	void Update () {
        timePassed += Time.deltaTime;
        if (timePassed < 0.5f) {
            mat.mainTextureOffset = new Vector2(0.8f - timePassed * 2, 0.8f - timePassed * 2);
        } else {
            GameObject.DestroyObject(this.gameObject);
        }
	}
}
