/*
 * Static helpers that pick scene objects under a screen point by raycast, and that convert between
 * screen pixels and a fixed 640 by 960 layout space with its origin at the top left. The pick
 * functions return null, not an empty array, when nothing is hit.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Coroutine=System.Collections.IEnumerator;

public class SF{
	/// <summary>
	/// Inclusive integer range: count is max minus min plus one, so 3 to 7 gives 5.
	/// </summary>
	public class MinMax{
		public int min;
		public int max;
		public int count;
		public MinMax(int min,int max){
			this.min=min;
			this.max=max;
			this.count=this.max-this.min+1;
		}
	}
	static Func<GameObject,float> brd;
	#region PickObject
	public static GameObject PickObject(Camera camera ,Vector2 screenPos){
		var ray = camera.ScreenPointToRay(screenPos);
		RaycastHit hitInfo;
		if(Physics.Raycast(ray, out hitInfo)){
			return hitInfo.collider.gameObject;
		}
		return null;
	}

	public static GameObject PickObject(Camera camera ,Vector2 screenPos, LayerMask mask){
		var ray = camera.ScreenPointToRay(screenPos);
		RaycastHit hitInfo;
		if(Physics.Raycast(ray, out hitInfo,Mathf.Infinity,mask.value)){
			return hitInfo.collider.gameObject;
		}
		return null;
	}

	public static GameObject[] PickObjects(Camera camera, Vector2 screenPos){
		var ray = camera.ScreenPointToRay(screenPos);
		RaycastHit[] hits = Physics.RaycastAll(ray,Mathf.Infinity);
		if(hits.Length > 0){
			GameObject[] result = new GameObject[hits.Length];
			int index = 0;
			foreach(RaycastHit hit in hits){
				result[index] = hit.collider.gameObject;
				index++;
			}
			// The unmasked overload sorts hits by world z, smallest first. The masked overload
			// returns them in the order Physics gives.
			return result.OrderBy(go => go.transform.position.z).ToArray ();
		}
		return null;
	}

	public static GameObject[] PickObjects(Camera camera, Vector2 screenPos,LayerMask mask){
		Ray ray = camera.ScreenPointToRay(screenPos);
		RaycastHit[] hits = Physics.RaycastAll(ray,float.PositiveInfinity,mask.value);
		if(hits.Length > 0){
			GameObject[] result = new GameObject[hits.Length];
			int index = 0;
			foreach(RaycastHit hit in hits){
				result[index] = hit.collider.gameObject;
				index++;
			}
			return result;
		}
		return null;
	}

	public static GameObject PickObject(Vector2 screenPos){return PickObject(Camera.main,screenPos);}
	#endregion

	/* 只能使用於 960*640 的解析度 */
	public static Vector2 getRelativeVector(Vector2 vector)
	{
		// Viewport coordinates are scaled to 640 by 960, with y flipped so 0 is the top, then
		// clamped. For example, viewport (0.5, 0.25) becomes (320, 720). Returns zero when there
		// is no main camera.
		if(Camera.main == null)		return new Vector2(0f,0f);

		vector.x = Camera.main.ScreenToViewportPoint((Vector3)vector).x * 640f;
		vector.y = 960f - Camera.main.ScreenToViewportPoint((Vector3)vector).y * 960f;
		if(vector.x < 0){
			vector.x = 0;
		}
		if(vector.x > 640f){
			vector.x = 640f;
		}
		if(vector.y < 0){
            vector.y = 0;
		}
		if(vector.y > 960f){
			vector.y = 960f;
		}
		return vector;
	}
	public static Vector2 getAbsoluteVector(Vector2 vector)
	{
		// Does the reverse of getRelativeVector: flips y back, divides by 640 and 960 to get
		// viewport coordinates, then converts to screen pixels, with no clamping.
		if(Camera.main == null)		return new Vector2(0f,0f);
		Vector3 tmp = new Vector3();
		vector.y = 960f - vector.y;
		vector.y = vector.y/960f;
		vector.x = vector.x/640f;
		tmp.y = vector.y;
		tmp.x = vector.x;
		tmp = Camera.main.ViewportToScreenPoint(tmp);
		return new Vector2(tmp.x, tmp.y);
	}

	public static bool CheckInside(Rect rect,Vector2 vector){
		if(rect.Contains(vector)){
			return true;
		}
		return false;
	}
}
