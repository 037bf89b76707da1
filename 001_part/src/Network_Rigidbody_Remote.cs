/*
 * Syncs a rigidbody over Photon: the owner sends position and velocity on each serialization, and
 * other clients make their copy kinematic and move it from where it was toward the received
 * position projected ahead by velocity over the last update gap.
 */
using UnityEngine;

public class Network_Rigidbody_Remote : MonoBehaviour 
{
	private float lastSynchronizationTime = 0f;
	private float syncDelay = 0f;
	private float syncTime = 0f;
	private Vector3 syncStartPosition = Vector3.zero;
	private Vector3 syncEndPosition = Vector3.zero;
	private PhotonView _PhotonView;

    void Start()
	{
		_PhotonView = GetComponent<PhotonView>();
		// The first update's gap is counted from here, not from the start of the game.
		lastSynchronizationTime = Time.time;

		if (!_PhotonView.isMine)
		{
			// Kinematic, so physics does not fight the positions written by SyncedMovement.
			rigidbody.isKinematic = true;
		}
	}
  
	void Update () 
	{
		if (!_PhotonView.isMine)
		{
			SyncedMovement();
		}
	}
    
	void SyncedMovement()
	{
		syncTime += Time.deltaTime;
		// syncTime/syncDelay goes from 0 to 1 over one update gap; Vector3.Lerp clamps, so after
		// that the body rests at the end point until the next update.
		rigidbody.position = Vector3.Lerp(syncStartPosition, syncEndPosition, syncTime/syncDelay);
	}

	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) 
	{
		if (stream.isWriting)
		{
			Debug.Log ("isWriting===================================");
			stream.SendNext(rigidbody.position);
			stream.SendNext(rigidbody.velocity);
		}
		else
		{
			Debug.Log ("===================================");
			Vector3 syncPosition = (Vector3)stream.ReceiveNext();
			Vector3 syncVelocity = (Vector3)stream.ReceiveNext();
		
			syncTime = 0f;
			syncDelay = Time.time - lastSynchronizationTime;
			lastSynchronizationTime = Time.time;
 
			// Projects ahead by the measured gap: position (0,0,0), velocity (2,0,0) and 0.1 s
			// since the last update give an end point of (0.2,0,0).
			syncEndPosition = syncPosition + syncVelocity * syncDelay;
			syncStartPosition = rigidbody.position;
		}
	}
}
