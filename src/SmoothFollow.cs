using UnityEngine;

public class SmoothFollow : MonoBehaviour
{
	// The target we are following
	public Transform Target;
	// The distance in the x-z plane to the target
	public float Distance = 10.0f;
	// the height we want the camera to be above the target
	public float Height = 5.0f;
	// How fast the height and the rotation follow the target
	public float HeightDamping = 2.0f;
	/// <summary>
	/// Used as a per-second Lerp factor. At 3 and 60 fps, each frame covers 5% of the remaining
	/// angle. Lerp clamps factors above 1, so the value jumps straight to the target.
	/// </summary>
	public float RotationDamping = 3.0f;

	// Update is called once per frame
	private void Update () 
	{
		// Early out if we don't have a target
		if (!Target)
		{
			return;
		}

		// Remember the rotation around the y-axis to restore it afterwards
		float originalRotationAngle = this.transform.eulerAngles.y;

		// Calculate the current rotation angles
		float wantedRotationAngle = Target.eulerAngles.y;
		float wantedHeight = Target.position.y + Height;
		
		float currentRotationAngle = this.transform.eulerAngles.y;
		float currentHeight = this.transform.position.y;
		
		// Damp the rotation around the y-axis
		currentRotationAngle = Mathf.LerpAngle (currentRotationAngle, wantedRotationAngle, RotationDamping * Time.deltaTime);
		
		// Damp the height
		currentHeight = Mathf.Lerp (currentHeight, wantedHeight, HeightDamping * Time.deltaTime);
		
		// Convert the angle into a rotation
		Quaternion currentRotation = Quaternion.Euler (0, currentRotationAngle, 0);
		
		// Set the position of the camera on the x-z plane to:
		// distance meters behind the target
		this.transform.position = Target.position;
		// Places the camera Distance behind the target along the damped yaw. Only the height is
		// replaced next.
		this.transform.position -= currentRotation * Vector3.forward * Distance;
		
		// Set the height of the camera
		this.transform.position = new Vector3(this.transform.position.x,currentHeight,this.transform.position.z);
		
		// Always look at the target
		this.transform.LookAt (Target);

		// Don't rotate around Y axis.
		Vector3 rotation = this.transform.eulerAngles;
		// Yaw is restored to the value read at the start of the frame. LookAt therefore sets only
		// the pitch, and the damped yaw only positions the camera.
		rotation.y = originalRotationAngle;
		this.transform.eulerAngles = rotation;
	}
}
