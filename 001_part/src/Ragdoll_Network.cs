/*
 * Runs the body left after a death. Every copy moves itself and its rigidbody children to the
 * Ragdoll_No_Eat layer, which Send_Damage ignores. Only the owning client counts down a respawn
 * delay and shows it, then enables the dissolve shaders. Once one dissolve is nearly finished,
 * that client destroys the body over the network and instantiates the saved player animal at a
 * spawn point for the current terrain.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
public class Ragdoll_Network : MonoBehaviour
{
    float time_destroy_start;
    public float time_destroy_max = 3.0f;
    bool destroy_flag = false;
    bool create_flag = false;
    private ExtraShaders_Dissolve[] dissolve;
    PhotonView ScenePhotonView_Ragdoll;
    UILabel label_count;
    void Start()
    {
        dissolve = this.GetComponentsInChildren<ExtraShaders_Dissolve> ();
        // Dissolve stays off until the countdown ends.
        Set_ExtraShaders_Dissolve(false);
        ScenePhotonView_Ragdoll = this.gameObject.GetComponent<PhotonView>();

        this.gameObject.layer = LayerMask.NameToLayer("Ragdoll_No_Eat");
        Rigidbody[] rigidbodys = gameObject.GetComponentsInChildren<Rigidbody>();
        foreach(Rigidbody rigidbody in rigidbodys)
        {
            rigidbody.gameObject.layer = LayerMask.NameToLayer("Ragdoll_No_Eat");
        }




        if (ScenePhotonView_Ragdoll.isMine)
        {

            // The Player tag marks the owner's copy, and Update acts only on that copy.
            this.gameObject.tag = "Player";

            label_count = GameObject.Find("Label Count").GetComponent<UILabel>();
            label_count.enabled = true;
            time_destroy_start = Time.time;
            // The delay grows by 5 seconds per death and is capped at 60: 4 deaths give 23
            // seconds, while 12 would give 63 and become 60.
            time_destroy_max = 3 + ObscuredPrefs.GetInt ("DEATH_COUNT") * 5;
            if (time_destroy_max > 60.0f)
            {
                time_destroy_max = 60.0f;
            }

        }
        else
        {
            this.gameObject.name += "_Remote";
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!ScenePhotonView_Ragdoll.isMine)
        {
            return;
        }
        // Prevents the respawn from running twice while the destroy goes through.
        if (create_flag)
        {
            return;
        }
        if (destroy_flag)
        {
            if (Get_ExtraShaders_Dissolve() && this.gameObject.tag=="Player")
            {
                create_flag = true;
                PhotonNetwork.Destroy(this.gameObject);
                Master_Join master_join = GameObject.Find("Master_Join").GetComponent<Master_Join>();
                Transform create_transform = master_join.Create_Position(ObscuredPrefs.GetInt("TERRAIN"));
                string animal_name = ObscuredPrefs.GetString("PLAYER_ANIMAL");
                PhotonNetwork.Instantiate(animal_name, create_transform.position, create_transform.rotation, 0);
                GrayscaleEffect effect = Camera.main.GetComponent<GrayscaleEffect>();
                effect.enabled = false;
            }
        }
        else
        {
            if(this.gameObject.tag=="Player")
            {
                float count = (time_destroy_start + time_destroy_max) - Time.time;
                label_count.text = "Respawn: " + (int)count;
                if (Time.time >= time_destroy_start + time_destroy_max)
                {
                    Set_ExtraShaders_Dissolve(true);
                    destroy_flag = true;
                    label_count.enabled = false;
                }
            }
         
        }
    }

    void Set_ExtraShaders_Dissolve(bool flag)
    {
        for (int i = 0; i < dissolve.Length; i++)
        {
			dissolve[i].enabled = flag;
        }
	}

    /// <summary>
    /// Becomes true once any dissolve effect passes 0.9. With no dissolve components it stays
    /// false, so the respawn never starts.
    /// </summary>
    bool Get_ExtraShaders_Dissolve()
    {
        for (int i = 0; i < dissolve.Length; i++)
        {
            if (dissolve[i].m_fTime >= 0.9)
            {
                return true;
            }
        }
        return false;
    }
}
