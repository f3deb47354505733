/*
 * Fakes perspective on a four-vertex card mesh as it turns around y, by stretching one pair of
 * vertices and squashing the other each frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class CardView_CardObjectRotation : iMonoBehaviour {
    public MeshFilter cardMesh;

    private List<Vector3> meshVectors;

    public void Start() {
        this.meshVectors = this.cardMesh.mesh.vertices.ToList();
    }

    public void Update() {
        List<Vector3> newVectors = new List<Vector3>();

        float offset = Mathf.Sin(transform.eulerAngles.y * Mathf.Deg2Rad);
           
        // Scales from the cached originals, so nothing accumulates; at 90 degrees sin is 1, giving
        // factors 0.9 and 1.1, and at 0 or 180 both are 1.
        newVectors.Add(this._SetVectorY(this.meshVectors[0], 1 - offset * 0.1F));
        newVectors.Add(this._SetVectorY(this.meshVectors[1], 1 + offset * 0.1F));
        newVectors.Add(this._SetVectorY(this.meshVectors[2], 1 - offset * 0.1F));
        newVectors.Add(this._SetVectorY(this.meshVectors[3], 1 + offset * 0.1F));

        this.cardMesh.mesh.vertices = newVectors.ToArray();
    }

    private Vector3 _SetVectorY(Vector3 inVector, float offset) {
        return new Vector3(inVector.x, inVector.y * offset, inVector.z);
    }
}
