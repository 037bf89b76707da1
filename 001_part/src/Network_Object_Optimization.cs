/*
 * On any copy of a networked object owned by another client, removes the CharacterController and
 * this component, so only the owning client keeps them.
 */
using UnityEngine;

public class Network_Object_Optimization : MonoBehaviour {
    
	static PhotonView ScenePhotonView;

	void Start () 
	{
		ScenePhotonView = GetComponent<PhotonView>();
		 
		if(!ScenePhotonView.isMine)
		{
			CharacterController charController = GetComponent<CharacterController>();
			
			if(charController)
				DestroyImmediate(charController);
				
			DestroyImmediate(this);
		}
    }
}
