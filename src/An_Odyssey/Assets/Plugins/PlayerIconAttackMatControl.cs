/*
 * Sweeps a material's texture offset diagonally, from (-0.2, -0.2) toward (1.8, 1.8), over half a
 * second after each Play. Init must supply the material first. Awake keeps the component and
 * renderer off, and Update hides both when the sweep ends.
 */
using UnityEngine;

public class PlayerIconAttackMatControl : MonoBehaviour
{
	Material _mat;
	float _timePassed;

	Renderer myR;
	void Awake(){
		myR = renderer;
		enabled= false;
	}

	public PlayerIconAttackMatControl Init(Material mat)
	{
		_mat = mat;
		myR.enabled = false;
		return this;
	}

	public void Play()
	{
		myR.enabled = true;
		enabled = true;
	}

	public void Stop()
	{
		myR.enabled = false;
		enabled = false;
	}

	void Update()
	{
		_timePassed += Time.deltaTime;
		if (_timePassed < 0.5f)
			_mat.mainTextureOffset = new Vector2(-0.2f + _timePassed*4f, -0.2f + _timePassed*4f);
		else
		{
			_timePassed = 0;
			enabled= false;
			myR.enabled = false;
		}
	}
}
