/*
 * Builds a card's monster picture as two generated quads, the textured body and a shadow, under
 * this object, and can flash the body with a fading overlay copy. Setup discards quads from an
 * earlier call, loads the texture, creates the body before the shadow, and then hides the object.
 * If no texture loads, Setup returns after the cleanup and leaves the active state unchanged.
 */
using UnityEngine;

public class CardView_CardMonster : iMonoBehaviour {
    GameObject texture_GO;
    GameObject shadow_GO;

    public Shader overlayShader;

    public void Setup(Card card) {
        if (this.shadow_GO != null) {
            GameObject.Destroy(this.shadow_GO);
        }

        if (this.texture_GO != null) {
            GameObject.Destroy(this.texture_GO);
        }

        Texture2D texture = ResourcesManager.TextureLoader.Load(card);

        if (texture == null) {
            return;
        }
                
        this._SetupTexture(card, texture);
        this._SetupShadow(card);

        gameObject.SetActive(false);
    }

    private void _SetupShadow(Card card) {
        // shadowType is used as a 1-based index into the MaterialLib tables, so it must be at
        // least 1 and within their length.
        this.shadow_GO = CreateRect.Create(
            MaterialLib.shadowWidth[card.shadowType - 1] * 640 / 2, 
            MaterialLib.shadowHeight[card.shadowType - 1] * 960 / 2, 
            MaterialLib.gamePlayMat, 
            MaterialLib.shadowUV[card.shadowType - 1].x, 
            64
        );

        this.shadow_GO.AddComponent<DestroyMeshOnDisable>();
        this.shadow_GO.transform.position = new Vector3(
            this.transform.position.x + card.shadowOffsetX, 
            this.transform.position.y, 
            this.transform.position.z + 1
        );
        // World position is set before parenting, so the shadow keeps it: x shifted by
        // shadowOffsetX and z increased by 1.
        this.shadow_GO.transform.parent = this.transform;        
    }

    private void _SetupTexture(Card card, Texture2D tex) {
        // Card size units become mesh units at 42.5 each, so a card of width 4 gives a 170-wide
        // quad.
        float scale = 42.5F;

        this.texture_GO = CreateRect.Create(
            card.width * scale, 
            card.height * scale, 
            tex, 
            EnemyData.GetUV(tex, card.width, card.height), 
            64
        );

        this.texture_GO.AddComponent<DestroyMeshOnDisable>();
        this.texture_GO.transform.parent = this.transform;
        this.texture_GO.transform.localScale = Vector3.one;
        this.texture_GO.transform.localPosition = Vector3.zero;

        // Uses CreateRect.tmpMesh straight after the Create call that built the body, moving the
        // pivot up by height times scale plus shadowOffsetY; for example, height 4 and offset 10
        // give 180.
        ModifyMesh.ChangePivotPoint(
            CreateRect.tmpMesh, 
            new Vector3(0, (float)card.height * scale + (float)card.shadowOffsetY, 0)
        ); 
    }

    public void FadeOutOverlay() {
        if (this.texture_GO == null) {
            return;
        }

        // The clone sits at z minus 1 with the overlay shader, and its alpha tweens from 1 to 0
        // over 0.3 seconds before it is destroyed; the tween itself runs on the body object.
        GameObject tempTexture_GO = Instantiate(this.texture_GO) as GameObject;
        tempTexture_GO.transform.parent = this.texture_GO.transform.parent;
        tempTexture_GO.transform.position = new Vector3(
            this.texture_GO.transform.position.x,
            this.texture_GO.transform.position.y,
            this.texture_GO.transform.position.z - 1
        );
        tempTexture_GO.transform.localScale = this.texture_GO.transform.localScale;
        tempTexture_GO.renderer.material.shader = this.overlayShader;
        
        iTween.ValueTo(this.texture_GO, iTween.Hash(
            "from", 1F, 
            "to", 0F, 
            "time", 0.3F, 
            "onupdate", (System.Action<System.Object>)((newVal) => {
                tempTexture_GO.renderer.material.color = new Color(1F, 1F, 1F, (float)newVal);
            }), 
            "oncomplete", (System.Action<System.Object>)((newVal) => {
                Destroy(tempTexture_GO);
            })
        ));
    }
}
