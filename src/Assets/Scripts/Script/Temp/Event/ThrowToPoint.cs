/*
 * Moves its object from a start point to an aim point over aimTime seconds, stepping velocities
 * each frame. When the time is up, it snaps to the aim point and disables itself.
 */
using UnityEngine;

public class ThrowToPoint : MonoBehaviour {

    public ThrowToPoint Init(Vector3 startPos, Vector3 aimPos, float aimTime, float gravity = 10) {
        _startPos = startPos;
        _aimPos = aimPos;
        _aimTime = aimTime;
        _gravity = gravity;
        float height = _aimPos.y - _startPos.y;
        float horizontal = _aimPos.x - _startPos.x;
        
        // The start speed solves v*T + g*T²/2 = height; e.g. height 2, T 1 and g 10 give -3, which
        // gravity raises to +7 by the end.
        _verVel = height / _aimTime - _gravity * _aimTime / 2;
        _horVel = horizontal / _aimTime;
        
        transform.position = _startPos;
        
        
        return this;
    }
    
    void Reached () {
        enabled = false;
    }

    float _countTime = 0f;
    float _aimTime;
    Vector3 _startPos;
    Vector3 _aimPos;
    float _verVel;
    float _horVel;
    float _gravity;

    void Update () {
        Vector3 pos = transform.position;
        _countTime += Time.deltaTime;
        pos.y += _verVel * Time.deltaTime / 1.05f;
        pos.x += _horVel * Time.deltaTime;
        
        _verVel += _gravity * Time.deltaTime;
        
        if (_countTime >= _aimTime) {
            Reached();
            transform.position = _aimPos;
        }
        else {
            transform.position = pos;
        }
    }

}
