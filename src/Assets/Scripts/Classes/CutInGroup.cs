using UnityEngine;
using System.Collections;

// One band of the fusion cut-in: a dark strip between two slightly tilted electric lines, holding a monster's picture; it slides in from the side and out the other way.
public class CutInGroup : MonoBehaviour
{
	const float bandCount = 5;	// the fusion cut-in shows five monsters
	const float lineWidth = 0.04f;
	const float slideTime = 0.4f;

	Transform leftBoarder_T, rightBoarder_T;
	int index;
	float startX, targetX, speed, delay;
	bool closing;

	// topAngle and bottomAngle: the directions of the band's top and bottom lines, in degrees (0 or 180 is level).
	public void Init(int monsterId, Vector3 monsterPos, Vector3 monsterScale, int index, float topAngle, float bottomAngle)
	{
		float halfW = GUILibObject.width / 2, halfH = GUILibObject.height / bandCount / 2;
		float topSlope = Mathf.Tan(topAngle * Mathf.Deg2Rad), bottomSlope = Mathf.Tan(bottomAngle * Mathf.Deg2Rad);
		Vector3 topLeft = new Vector3(-halfW, halfH - halfW * topSlope, 0), topRight = new Vector3(halfW, halfH + halfW * topSlope, 0);
		Vector3 bottomLeft = new Vector3(-halfW, -halfH - halfW * bottomSlope, 0), bottomRight = new Vector3(halfW, -halfH + halfW * bottomSlope, 0);
		Vector3 line = new Vector3(0, lineWidth, 0), side = new Vector3(lineWidth, 0, 0), front = new Vector3(0, 0, -0.2f);

		AddQuad(bottomLeft, topLeft, topRight, bottomRight, MixMonstersAnimation.instance.bg_Mat);
		AddQuad(topLeft - line + front, topLeft + line + front, topRight + line + front, topRight - line + front, MixMonstersAnimation.instance.line_Mat);
		AddQuad(bottomLeft - line + front, bottomLeft + line + front, bottomRight + line + front, bottomRight - line + front, MixMonstersAnimation.instance.line_Mat);
		leftBoarder_T = AddQuad(bottomLeft - side + front, topLeft - side + front, topLeft + side + front, bottomLeft + side + front, MixMonstersAnimation.instance.line_Mat);
		rightBoarder_T = AddQuad(bottomRight - side + front, topRight - side + front, topRight + side + front, bottomRight + side + front, MixMonstersAnimation.instance.line_Mat);
		leftBoarder_T.renderer.enabled = rightBoarder_T.renderer.enabled = false;

		float w = 0, h = 0;
		Transform monster_T = Labyrinth.DrawGUIEnemy(monsterId, ref w, ref h);
		monster_T.parent = transform;
		monster_T.localPosition = monsterPos + front / 2;
		monster_T.localScale = monsterScale;

		startX = transform.localPosition.x;
		targetX = 0;
		speed = Mathf.Abs(startX) / slideTime;
		this.index = index;
		delay = index * 0.1f;
		closing = false;
	}

	Transform AddQuad(Vector3 a, Vector3 b, Vector3 c, Vector3 d, Material mat)
	{
		Transform t = CreateRect.Create(new Vector3[] { a, b, c, d }, null, mat).transform;
		t.parent = transform;
		t.localPosition = Vector3.zero;
		return t;
	}

	void Update()
	{
		delay -= Time.deltaTime;
		if (delay > 0)
			return;
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.MoveTowards(p.x, targetX, speed * Time.deltaTime), p.y, p.z);
		if (closing && transform.localPosition.x == targetX)
			Destroy(gameObject);
	}

	public void RenderLeftRightBoarder_T()
	{
		leftBoarder_T.renderer.enabled = rightBoarder_T.renderer.enabled = true;
	}

	// Slides the band out on the side opposite to where it came from, then removes it.
	public IEnumerator CloseCutIn()
	{
		yield return new WaitForSeconds(index * 0.05f);
		targetX = -startX;
		closing = true;
	}
}
