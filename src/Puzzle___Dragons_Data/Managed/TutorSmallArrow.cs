/*
 * Moves a transform around a closed patrol path. init copies the points with a fixed offset and
 * enables the component. Update then steps toward the current point each frame, moves on to the
 * next point once it has passed the current one, and jumps back to the first point after the last.
 */
using UnityEngine;
public class TutorSmallArrow : MonoBehaviour 
{	
	Transform myT;
	float speed;
	float[] patrolXs;
	float[] patrolYs;
	int patrolCounter;
	float counter;
	float tmpDistance, tmpDistance1, tmpDistance2;
	int previousPatrolCounter;
	float distanceThisFrame;
	
    public void Awake() {
        // Stays disabled until init supplies the path, because Update indexes arrays that are null
        // before then.
        enabled = false;
    }

    public void init(Vector3[] patrolArray, float speed) {
        this.speed = speed;
        myT = transform;
        // Shifts every point, the start included, by +0.1 in x and -0.2 in y. The path needs at
        // least two points because patrolCounter starts at 1.
        myT.position = new Vector3(patrolArray[0].x + 0.1f, patrolArray[0].y - 0.2f, patrolArray[0].z);
        patrolCounter = 1;
        patrolXs = new float[patrolArray.Length];
        patrolYs = new float[patrolArray.Length];
        for(int i = 0; i < patrolArray.Length; i++) {
            patrolXs[i] = patrolArray[i].x + 0.1f;
            patrolYs[i] = patrolArray[i].y - 0.2f;
        }
        enabled = true; 
    }
	
	void Update() {
        
        // Straight-line distance to the current target, measured before this frame's move.
        tmpDistance = Mathf.Sqrt((myT.position.x - patrolXs[patrolCounter]) * (myT.position.x - patrolXs[patrolCounter]) 
                              + (myT.position.y - patrolYs[patrolCounter])   * (myT.position.y - patrolYs[patrolCounter]));
        // For example, speed 2 at 0.016 seconds per frame moves 0.032 units.
        distanceThisFrame = speed * Time.deltaTime;
        // Moves along one axis per frame. y moves only while x exactly equals the target's x,
        // which holds after a snap onto a point in the same column.
        if (myT.position.x > patrolXs[patrolCounter]) {
            myT.Translate(Vector3.left * distanceThisFrame);
        } else if (myT.position.x < patrolXs[patrolCounter]) {
            myT.Translate(Vector3.right * distanceThisFrame);
        } else if (myT.position.y > patrolYs[patrolCounter]) {
            myT.Translate(Vector3.down * distanceThisFrame);
        } else if (myT.position.y < patrolYs[patrolCounter]) {
            myT.Translate(Vector3.up * distanceThisFrame);
        }
        
        // Within 0.08 of the target, checks whether the transform has gone past it: if its
        // distance from the previous point is more than the segment length, it snaps ahead. For
        // example, a 0.5 segment with the transform 0.53 from the previous point has overshot by
        // 0.03.
        if (tmpDistance < 0.08f) {
            previousPatrolCounter = (patrolCounter - 1 < 0)? patrolXs.Length - 1: patrolCounter - 1;
            tmpDistance1 = Mathf.Sqrt((patrolXs[patrolCounter] - patrolXs[previousPatrolCounter]) * (patrolXs[patrolCounter] - patrolXs[previousPatrolCounter]) 
                                   + (patrolYs[patrolCounter] - patrolYs[previousPatrolCounter])   * (patrolYs[patrolCounter] - patrolYs[previousPatrolCounter]));
            tmpDistance2 = Mathf.Sqrt((myT.position.x - patrolXs[previousPatrolCounter]) * (myT.position.x - patrolXs[previousPatrolCounter]) 
                                   + (myT.position.y - patrolYs[previousPatrolCounter])   * (myT.position.y - patrolYs[previousPatrolCounter]));
            if (tmpDistance2 > tmpDistance1) {
                // After the last point it jumps to the first point and heads for the second;
                // otherwise it snaps onto the point it reached and heads for the next one.
                if (patrolCounter + 1 >= patrolXs.Length) {
                   myT.position = new Vector3(patrolXs[0], patrolYs[0], myT.position.z);
                   patrolCounter = 1;
                } else {
                    myT.position = new Vector3(patrolXs[patrolCounter], patrolYs[patrolCounter], myT.position.z);
                    patrolCounter ++;
                }
                myT.Translate(Vector3.forward * tmpDistance);
            }
        }
	}
}
