using UnityEngine;

[AddComponentMenu("Camera-Control/Smooth Follow C#")]

public class SmoothFollow : MonoBehaviour
{
	// The target we are following
	public Transform target;

	public float distance = 10.0f;
	public float height = 5.0f;
	public float heightDamping = 2.0f;
	public float rotationDamping = 3.0f;

	// Compute new positions for each frame
	void LateUpdate()
		{
			// Early out if we don't have a target
			if (!target)
				return;

			// Calculate the current rotation angles
			float wantedRotationAngle = target.eulerAngles.y;
			// height is read every frame, so Player.TurnCameraView changes reach the camera
			// through the damping.
			float wantedHeight = target.position.y + height;

			float currentRotationAngle = transform.eulerAngles.y;
			float currentHeight = transform.position.y;

			// Damp the rotation around the y-axis
			currentRotationAngle = Mathf.LerpAngle (currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);

			// Damp the height
			currentHeight = Mathf.Lerp (currentHeight, wantedHeight, heightDamping * Time.deltaTime);

			// Convert the angle into a rotation
			Quaternion currentRotation = Quaternion.Euler (0, currentRotationAngle, 0);

			// Set the position of the camera on the x-z plane to:
			// distance meters behind the target
			transform.position = target.position;
			// The offset uses the damped angle, so the camera swings behind the target gradually
			// instead of snapping.
			transform.position -= currentRotation * Vector3.forward * distance;

			// Set the height of the camera
			transform.position = new Vector3(transform.position.x,currentHeight,transform.position.z);
			
			// Always look at the target
			transform.LookAt (target);
		}
}
