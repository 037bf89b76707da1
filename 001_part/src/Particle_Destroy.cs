using UnityEngine;

public class Particle_Destroy : MonoBehaviour {

	private PhotonView _PhotonView;

	// Use this for initialization
	void Start () {
	
		_PhotonView = GetComponent<PhotonView>();
	}
	
	// Update is called once per frame
	void Update () {
	
		// Only the owner destroys the object, once its particles stop playing.
		if(_PhotonView.isMine == true && particleSystem.isPlaying == false)
		{
			PhotonNetwork.Destroy(gameObject);
		}
	}
}
