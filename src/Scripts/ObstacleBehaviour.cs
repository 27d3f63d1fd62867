/*
 * Tags an obstacle object with its ObstacleType for other code.
 */
using UnityEngine;

public class ObstacleBehaviour : MonoBehaviour {

	public ObstacleType type;

}
