/*
 * Spawns the prefab named load_object_name over Photon at this object's position and rotation. It
 * is a room-owned scene object when Create_Scene_flag is set, otherwise an object owned by the
 * calling client.
 */
using UnityEngine;

public class LoadSceneObject : MonoBehaviour
{
    public string load_object_name;
    public bool Create_Scene_flag = true;


    public void Create_SceneObject()
    {
        Debug.Log("Create_SceneObject======================================");
        if (Create_Scene_flag)
        {
            PhotonNetwork.InstantiateSceneObject(load_object_name, transform.position, transform.rotation, 0, null);
        }
        else
        {
            PhotonNetwork.Instantiate(load_object_name, transform.position, transform.rotation, 0);
        }
    }
}
