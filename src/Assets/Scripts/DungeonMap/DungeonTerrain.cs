using System.Collections.Generic;
using UnityEngine;

// The dungeon scene's terrain: a map of tiles; between waves the camera walks from one waypoint of the floor to the next.
public class DungeonTerrain : MyTerrain
{
    const float tileSize = 5.1851845f;
    const float tileHeight = 4.1383628f;

    private int _nextPointID;
    private Vector3 _fromPos;
    private Vector3 _toPos;
    private float _walkedTime;

    // The world position of a tile position (x and z in tiles, y in storeys), at the middle height of the tunnel.
    public static Vector3 GetWorldPos_MiddleY(Vector3 tilePos)
    {
        return new Vector3(tilePos.x * tileSize, tilePos.y * tileHeight + tileHeight / 2, tilePos.z * tileSize);
    }

    private static Vector3 GetWayPointPos(Int3 wayPoint)
    {
        return GetWorldPos_MiddleY(new Vector3(wayPoint.x, wayPoint.y, wayPoint.z));
    }

    public override void Create()
    {
        List<Int3> wayPoints = Game.runtimeData.gamePlayDungeonWaypointData;
        _nextPointID = 0;
        if (wayPoints.Count > 0)
        {
            LabyrinthCamera.parent.position = GetWayPointPos(wayPoints[_nextPointID++]);
        }
    }

    // Walks to the next waypoint, or straight on when the floor has no more.
    public override void MoveToNextPoint()
    {
        List<Int3> wayPoints = Game.runtimeData.gamePlayDungeonWaypointData;
        _fromPos = LabyrinthCamera.parent.position;
        if (_nextPointID < wayPoints.Count)
        {
            _toPos = GetWayPointPos(wayPoints[_nextPointID++]);
            if (_toPos != _fromPos)
            {
                LabyrinthCamera.parent.rotation = Quaternion.LookRotation(_toPos - _fromPos);
            }
        }
        else
        {
            _toPos = _fromPos + LabyrinthCamera.parent.rotation * Vector3.forward * moveSpeed * timePerMove;
        }
        _walkedTime = 0;
        UpdateControl.myEvent += _UpdateWalk;
    }

    private void _UpdateWalk()
    {
        _walkedTime += Time.deltaTime;
        LabyrinthCamera.parent.position = Vector3.Lerp(_fromPos, _toPos, _walkedTime / timePerMove);
        if (_walkedTime >= timePerMove)
        {
            UpdateControl.myEvent -= _UpdateWalk;
            Labyrinth.instance.EnterBattleZone(true);
        }
    }
}
