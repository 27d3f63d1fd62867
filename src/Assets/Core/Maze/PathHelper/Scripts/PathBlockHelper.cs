/*
 * A MonoBehaviour with no fields or methods of its own, so attaching it adds nothing beyond what
 * MonoBehaviour provides.
 */
using UnityEngine;

public class PathBlockHelper : MonoBehaviour {
	



}
