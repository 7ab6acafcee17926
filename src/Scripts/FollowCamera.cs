/*
 * Moves this object by a fixed fraction of the followed camera's movement each frame.
 */
using UnityEngine;

public class FollowCamera : MonoBehaviour
{
	public GameObject cameraToFollow;
	public float ratioSpeed;
	
	private Vector3 oldPosition;


	void Start()
	{
		oldPosition = cameraToFollow.transform.position;
	}
	
	void Update()
	{
		// Only the camera's change since the previous frame is used, so with ratioSpeed 0.5 a
		// camera step of 2 units moves this object 1 unit.
		transform.position += (cameraToFollow.transform.position - oldPosition) * ratioSpeed;
		oldPosition = cameraToFollow.transform.position;
	}
}
