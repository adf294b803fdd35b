using UnityEngine;

/// <summary>
/// Rolls the camera around its z axis while the right mouse button is held.
/// </summary>
public class CameraRotate : MonoBehaviour {

	Vector3 dragOrigin;
	public float turnSpeed = 1.75f;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		// drag camera from mouse input
		// dragOrigin is where and when you first start to hold the mouse down
		// rotate the camera transform based on mouse position and origin
		if (Input.GetMouseButtonDown(1)){
			dragOrigin = Input.mousePosition;
			return;
		}

		if (!Input.GetMouseButton(1)) return;

		// The offset is measured from where the press began, not the last frame, so holding still
		// away from that point keeps rotating.
		Vector3 deltaPos = Input.mousePosition-dragOrigin;
		// Degrees per frame are capped at turnSpeed, so rotation speed tops out regardless of drag
		// distance.
		float eulX = Mathf.Clamp(deltaPos.x * Time.deltaTime, -turnSpeed, turnSpeed);
		Vector3 eulerAngle = new Vector3(0f, 0f, eulX);
		this.transform.Rotate (eulerAngle);

	}
}
