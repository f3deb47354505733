using UnityEngine;

// The scenery of a battle: the terrain prefab of the stage's scene holds one; Labyrinth builds it once and walks it to the next wave.
public abstract class MyTerrain : MonoBehaviour
{
    public static MyTerrain instance;
    public static Transform myT;
    public static float moveSpeed = 5f;
    public static float timePerMove = 1.5f;

    protected virtual void Awake()
    {
        instance = this;
        myT = transform;
    }

    public abstract void Create();

    // Walks to the next battle zone and calls Labyrinth.instance.EnterBattleZone when there.
    public abstract void MoveToNextPoint();
}
