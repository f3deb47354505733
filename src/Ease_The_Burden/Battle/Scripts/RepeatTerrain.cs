/*
 * Walking is driven by the shared per-frame event: MoveToNextPoint hooks _UpdateMove onto
 * UpdateControl.myEvent, and each frame slides every floor tile towards negative z. A tile that
 * has passed tilePassedZ is moved to the far end of the row. Once timePerMove has elapsed, the
 * handler unhooks itself and enters the next battle zone.
 */
using UnityEngine;

// A terrain of repeating road tiles and side towers: walking moves them towards the camera and moves the passed ones to the far end.
public abstract class RepeatTerrain : MyTerrain
{
    const float tileLength = 16.38f;
    const float tilePassedZ = -13.095499f;

    public Transform roadPrefab;
    public Transform towerPrefab;

    /// <summary>
    /// Used as a ring: _lowestFloorID is the nearest tile and the next to be moved to the far end,
    /// and _highestFloorID is the farthest tile.
    /// </summary>
    protected Transform[] floor_T;
    protected Transform[] leftTower_Ts;
    protected Transform[] rightTower_Ts;
    protected int _highestFloorID;
    protected int _lowestFloorID;
    protected int _lowestLeftTowerID;
    protected int _lowestRightTowerID;
    protected float _movedTime;
    protected float towerZDifference;

    public override void MoveToNextPoint()
    {
        // Reset so that each walk lasts timePerMove seconds, which is about moveSpeed x
        // timePerMove units (7.5 with the defaults).
        _movedTime = 0;
        UpdateControl.myEvent += _UpdateMove;
    }

    protected virtual void _UpdateMove()
    {
        _movedTime += Time.deltaTime;
        if (_movedTime > timePerMove)
        {
            // Unhook before entering the zone so the walk stops; this last frame does not move the
            // tiles.
            UpdateControl.myEvent -= _UpdateMove;
            Labyrinth.instance.EnterBattleZone(true);
            return;
        }
        for (int i = 0; i < floor_T.Length; ++i)
        {
            floor_T[i].position -= new Vector3(0, 0, moveSpeed * Time.deltaTime);
        }
        if (floor_T[_lowestFloorID].position.z < tilePassedZ)
        {
            // Example with 4 tiles, lowest 0 and highest 3: tile 0 goes to tile 3's z plus
            // tileLength, highest becomes 0 and lowest becomes 1. At most one tile is moved each
            // frame.
            floor_T[_lowestFloorID].position = floor_T[_highestFloorID].position + new Vector3(0, 0, tileLength);
            _highestFloorID = _lowestFloorID;
            _lowestFloorID = (_lowestFloorID + 1) % floor_T.Length;
        }
    }
}
