using UnityEngine;

// The shaders the battle switches its materials to (found by name, so equal names give the same Shader).
public class ShaderLib
{
	public static Shader normalShader = Shader.Find("Unlit/Transparent");
	public static Shader pureCoverShader = Shader.Find("Eltator/PureCover");
	public static Shader monsterFlashShader = Shader.Find("Eltator/MonsterFlash");
	public static Shader monsterDieShader = Shader.Find("Eltator/MonsterDie");

	static ShaderLib _instance;

	public static ShaderLib instance
	{
		get
		{
			if (_instance == null) _instance = new ShaderLib();
			return _instance;
		}
	}

	public Shader tex_A_Shader = Shader.Find("Eltator/Tex_A");
	public Shader particleAdditiveShader = Shader.Find("Particles/Additive");
}
