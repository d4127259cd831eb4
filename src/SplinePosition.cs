/*
 * Holds a world position together with a lerp value along a spline. The setter overwrites both, so
 * one instance can be reused.
 */
using UnityEngine;

public class SplinePosition {
	public Vector3 position;
	public float lerpValue;

	public SplinePosition(Vector3 newPos, float newLerpVal) {
		position = newPos;
		lerpValue = newLerpVal;
	}
	public SplinePosition() {

	}

	public void SetSplinePosition(Vector3 newPos, float newLerpVal) {
		position = newPos;
		lerpValue = newLerpVal;
	}
}
