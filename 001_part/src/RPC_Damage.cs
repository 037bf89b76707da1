/*
 * Handles combat damage, kill rewards and grade progression for networked creatures and the local
 * player over Photon RPCs. An attacker calls Send_Damage, which runs Net_Damage on the target's
 * owner, or on the master client for scene-owned targets. The target remembers its last hunter,
 * and when it dies Last_Damage, Last_Damage_Boss or Eat_Exp_Point send experience and points to
 * the client that should be rewarded. There, Net_Last_Damage_Hunter adds them to the save slot in
 * ObscuredPrefs, gives a cut to a pet and to nearby party members, runs _LevelUp and refreshes the
 * HUD. The save slot is START_CHARACTER minus one, and Net_Last_Damage_Hunter and _LevelUp re-read
 * the player_* values from it before changing them.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
public class RPC_Damage : MonoBehaviour
{
    /// <summary>
    /// The reward this object gives when killed. It is copied from exp and point once in Start, and
    /// every reward path reads these fields rather than the public ones.
    /// </summary>
    ObscuredFloat exp_obscured;
    ObscuredFloat point_obscured;
    /// <summary>
    /// The amount sent with each Send_Damage. Set_Damage and Set_Pet_Damage both overwrite it.
    /// </summary>
    public float damage = 1;
    public float exp = 1;
    public float point = 1;
    /// <summary>
    /// The last attacker, recorded by Net_Damage. While it is null, Last_Damage and
    /// Last_Damage_Boss award nothing, and Set_Hunter_Null forces that state.
    /// </summary>
    public PhotonPlayer hunter;
    /// <summary>
    /// The PhotonView id of the attacking object, used to find the killer on death. It can differ
    /// from hunter's own character, for example when a Pet_Tirano made the hit.
    /// </summary>
    int hunter_viewID;
    public UILabel label_point;
    public UILabel ex_label_point;
    public UILabel grade_label_point;
    //플레이어 데이터 저장
    public ObscuredInt player_grade;
    public ObscuredFloat player_ex;
    /// <summary>
    /// The experience needed for the next grade, equal to GetNeedEx(player_grade + 1) after
    /// Load_Player_Data or _LevelUp.
    /// </summary>
    public ObscuredFloat player_ex_next;
    public ObscuredFloat player_point;
    UISlider Progress_Bar_Ex;
    public GameObject pet;
    // Use this for initialization
    void Start()
    {
        Set_Label();
        GameObject _Progress_Bar_Ex = GameObject.FindWithTag("Progress Bar Ex");
        if (_Progress_Bar_Ex)
        {
            Progress_Bar_Ex = _Progress_Bar_Ex.GetComponent<UISlider>();
        }

        // Only the local player's object loads the save. It then sets its own kill value from its
        // grade: grade 3 gives exp 400 and point 25.
        if (this.gameObject.tag == "Player")
        {            
            Load_Player_Data();
            _LevelUp();

            // This local player_grade shadows the field. It is read after _LevelUp has saved, so
            // any grade gained from stored experience already counts toward the kill value.
            int data_save_slot = ObscuredPrefs.GetInt("START_CHARACTER") - 1;
            int player_grade = ObscuredPrefs.GetInt("PLAYER_GRADE_" + data_save_slot);
            exp = 100 + player_grade * 100;
            point = 10 + player_grade * 5;

            Send_Rank_Data(0);

        }

        // These copies are made last, so the grade-based values replace the inspector defaults
        // before any reward is sent.
        exp_obscured = exp;
        point_obscured = point;

    }

    /// <summary>
    /// Reads point, experience and grade from the active slot and derives the next threshold.
    /// _LevelUp spends the player_ex loaded here, so this must run first.
    /// </summary>
    void Load_Player_Data()
    {
        Debug.Log("Load_Player_Data===============================");
        int data_save_slot = ObscuredPrefs.GetInt("START_CHARACTER") - 1;
        Debug.Log("data_save_slot: " + data_save_slot);
        Debug.Log("PLAYER_POINT: " + ObscuredPrefs.GetFloat("PLAYER_POINT_" + data_save_slot));
        player_point = ObscuredPrefs.GetFloat("PLAYER_POINT_" + data_save_slot);
        player_ex = ObscuredPrefs.GetFloat("PLAYER_EX_" + data_save_slot);
        player_grade = ObscuredPrefs.GetInt("PLAYER_GRADE_" + data_save_slot);
        player_ex_next = GetNeedEx(player_grade + 1);
        Update_Info();
    }

    void Send_Damage(GameObject obj)
    {

        if (obj)
        {
            // Dead bodies sit on these layers (Ragdoll_Network sets Ragdoll_No_Eat), so hits on
            // them are dropped.
            if (obj.layer == LayerMask.NameToLayer("Ragdoll") || obj.layer == LayerMask.NameToLayer("Ragdoll_No_Eat"))
            {
                return;
            }
            // obj may be a child collider, so the PhotonView is looked up on its root.
            PhotonView scene_photonview = obj.transform.root.GetComponent<PhotonView>();
            PhotonPlayer attacker= null;
            // Attackers on the Animal layer report a null hunter, so their kills give no reward.
            // The player and all other objects credit the local Photon player.
            if (this.gameObject.tag=="Player")
            {
                attacker = PhotonNetwork.player;
            }
            else
            {
                if (LayerMask.NameToLayer("Animal") == this.gameObject.layer)
                {
                    attacker = null ;
                }
                else
                {
                    attacker = PhotonNetwork.player;
                }

            }
            if (scene_photonview != null)
            {
                // Scene views belong to the room, so the hit goes to the master client; other
                // targets get it on their owner. This object must carry a PhotonView, because its
                // id becomes hunter_viewID on the target.
                if (scene_photonview.isSceneView)
                {
                    Debug.Log("PhotonNetwork.masterClient: =================================" + PhotonNetwork.masterClient);
                    scene_photonview.RPC("Net_Damage", PhotonTargets.MasterClient, attacker, this.gameObject.GetComponent<PhotonView>().viewID, damage);
                }
                else if (scene_photonview)
                {
                    scene_photonview.RPC("Net_Damage", scene_photonview.owner, attacker, this.gameObject.GetComponent<PhotonView>().viewID, damage);
                }
            }
        }

    }

    void Set_Hunter_Null()
    {
        hunter = null;
    }

    /// <summary>
    /// Runs on the victim when it dies. The reward is sent through the killer's own view to the
    /// hunter player, so it runs on that player's copy of the killer's RPC_Damage.
    /// </summary>
    void Last_Damage()
    {
        if (hunter != null)
        {
            Debug.Log("Last_Damage================================"+hunter_viewID);
            PhotonView hunter_PhotonView = PhotonView.Find(hunter_viewID);

            // The killer may have been destroyed since the hit. In that case nothing is awarded.
            if(hunter_PhotonView==null)
            {
                return;
            }
            Debug.Log("hunter_PhotonView: "+hunter_PhotonView.gameObject.tag);

            // Kills by these AI animal tags earn nothing.
            if (hunter_PhotonView.gameObject.tag == "Fantasy_AttackAnimal")
            {
                return;
            }
            if(hunter_PhotonView.gameObject.tag=="DefenseAnimal")
            {
                return;
            }
            if(hunter_PhotonView.gameObject.tag=="AttackAnimal")
            {
                return;
            }

            // The values are unwrapped into plain floats to pass as RPC arguments. The victim's
            // tag travels with them so the receiver can count player kills.
            float exp_n = exp_obscured;
            float point_n = point_obscured;
            // A pet kill goes through Net_Last_Damage_Pet, which keeps a tenth for the pet before
            // passing the rest on to the player.
            if (hunter_PhotonView.gameObject.tag == "Pet_Tirano")
            {
                hunter_PhotonView.RPC("Net_Last_Damage_Pet", hunter, exp_n, point_n, gameObject.tag);
            }
            else
            {
                hunter_PhotonView.RPC("Net_Last_Damage_Hunter", hunter, exp_n, point_n, gameObject.tag);
            }
        }
    }

    void Death_Boss()
    {
        // In a raid, the Raid_manager hands out the boss reward. Without one, Last_Damage_Boss
        // does it from this client.
        Raid_manager _Raid_manager = FindObjectOfType(typeof(Raid_manager)) as Raid_manager;
        if (_Raid_manager)
        {
            _Raid_manager.Death_Boss(hunter_viewID, exp_obscured, point_obscured);
        }
        else
        {
            Last_Damage_Boss();
        }

    }

    void Death_Kingkong()
    {
        // Unlike Death_Boss there is no fallback here: without a Raid_manager, nothing is awarded.
        Raid_manager _Raid_manager = FindObjectOfType(typeof(Raid_manager)) as Raid_manager;
        if (_Raid_manager)
        {
            _Raid_manager.Death_Kingkong(hunter_viewID, exp_obscured, point_obscured);
        }
    }

    /// <summary>
    /// Rewards every RPC_Damage object on the killer's layer and tells those on the other player
    /// layers which species won. Example: with a killer on Player_1, all Player_1 objects get the
    /// reward and a result popup, while objects on Player, Player_2 and Player_3 get "VELOCIRAPTOR
    /// is key".
    /// </summary>
    void Last_Damage_Boss()
    {
        if (hunter != null)
        {
            Debug.Log("Last_Damage================================" + hunter_viewID);
            PhotonView hunter_PhotonView = PhotonView.Find(hunter_viewID);

            if(hunter_PhotonView==null)
            {
                return;
            }

            LayerMask layerMask = (LayerMask)hunter_PhotonView.gameObject.layer;
            Debug.Log("Last_Damage_Boss hunter_PhotonView_Layer : " + layerMask);
            // This collects every RPC_Damage object in the scene, not only players.
            RPC_Damage[] scene_RPC_Damage = FindObjectsOfType(typeof(RPC_Damage)) as RPC_Damage[];
            foreach (RPC_Damage _RPC_Damage in scene_RPC_Damage)
            {
                Debug.Log("Last_Damage_Boss _RPC_Damage.gameObject.layer : " + _RPC_Damage.gameObject.layer);
                if ((int)layerMask == _RPC_Damage.gameObject.layer)
                {
                    Debug.Log("Last_Damage_Boss _RPC_Damage.gameObject.tag : " + _RPC_Damage.gameObject.tag);

                    PhotonView hunter_PhotonView_last = _RPC_Damage.gameObject.GetComponent<PhotonView>();
                    Debug.Log("=============hunter_PhotonView_last :" + hunter_PhotonView_last);
                    if (hunter_PhotonView_last)
                    {
                        Debug.Log("send =============hunter_PhotonView_last");
                        float exp_n = exp_obscured;
                        float point_n = point_obscured;
                        hunter_PhotonView_last.RPC("Net_Last_Damage_Hunter", hunter_PhotonView_last.owner, exp_n, point_n, gameObject.tag);
                        hunter_PhotonView_last.RPC("Net_Show_Hunter_Result", hunter_PhotonView_last.owner, "congraturation=======", 1);
                    }

                }
                else if (_RPC_Damage.gameObject.layer == LayerMask.NameToLayer("Player") || _RPC_Damage.gameObject.layer == LayerMask.NameToLayer("Player_1") || _RPC_Damage.gameObject.layer == LayerMask.NameToLayer("Player_2") || _RPC_Damage.gameObject.layer == LayerMask.NameToLayer("Player_3"))
                {
                    Debug.Log("Last_Damage_Boss _RPC_Damage.gameObject.tag : " + _RPC_Damage.gameObject.tag);

                    // Objects on the killer's layer were handled above, so this branch reaches
                    // only the other player layers.
                    PhotonView hunter_PhotonView_last = _RPC_Damage.gameObject.GetComponent<PhotonView>();
                    if (hunter_PhotonView_last)
                    {
                        // If the killer is on none of the four player layers, the message is just
                        // " is key".
                        string msg = string.Empty;
                        if ((int)layerMask == LayerMask.NameToLayer("Player"))
                        {
                            msg = "COMPSOGNATHUS";
                        }
                        else if ((int)layerMask == LayerMask.NameToLayer("Player_1"))
                        {
                            msg = "VELOCIRAPTOR";
                        }
                        else if ((int)layerMask == LayerMask.NameToLayer("Player_2"))
                        {
                            msg = "OVIRAPTOR";
                        }
                        else if ((int)layerMask == LayerMask.NameToLayer("Player_3"))
                        {
                            msg = "DILOPHOSAURUS";
                        }
                        msg += " is key";
                        Debug.Log("msg: " + msg);
                        // item_type 1 marks the winning side and 0 the others.
                        // Net_Show_Hunter_Result only logs it.
                        hunter_PhotonView_last.RPC("Net_Show_Hunter_Result", hunter_PhotonView_last.owner, msg, 0);
                    }
                }

            }
        }
    }

    /// <summary>
    /// Spends stored experience on grades until it runs short or grade 75 is reached, saving after
    /// each step. Example, grade 0 with 1500 exp: GetNeedEx(1)=400 leaves 1100 at grade 1;
    /// GetNeedEx(2)=1080 leaves 20 at grade 2; GetNeedEx(3)=2340 ends the loop.
    /// </summary>
    void _LevelUp()
    {
        bool level_up_flag = false;
        int data_save_slot = ObscuredPrefs.GetInt("START_CHARACTER") - 1;
        // The grade comes from the save, but player_ex is whatever the caller last loaded.
        player_grade = ObscuredPrefs.GetInt("PLAYER_GRADE_" + data_save_slot);
        player_ex_next = GetNeedEx(player_grade + 1);

        while (player_ex >= player_ex_next)
        {
            // At the cap, experience keeps accumulating above the threshold.
            if (player_grade >= 75)
            {
                break;
            }
            player_ex -= player_ex_next;
            ObscuredPrefs.SetFloat("PLAYER_EX_" + data_save_slot, player_ex);

            player_grade++;
            ObscuredPrefs.SetInt("PLAYER_GRADE_" + data_save_slot, player_grade);

            player_ex_next = GetNeedEx(player_grade + 1);
            Debug.Log("===============player_ex_next: "+player_ex_next);
            level_up_flag = true;
        }

        // These effects run once per call, however many grades were gained.
        if (level_up_flag)
        {
            gameObject.SendMessage("Set_HP_Full", SendMessageOptions.DontRequireReceiver);
            Set_Player_Grade();
           gameObject.SendMessage("Set_Body_Size", SendMessageOptions.DontRequireReceiver);
            Instantiate(Resources.Load("Notice/Popup_LevelUP"), new Vector3(0, 0, 0), Quaternion.identity);
        }

        // The grade is also written under a second key that has a leading underscore.
        ObscuredPrefs.SetInt("_PLAYER_GRADE_"+data_save_slot, player_grade);

        Update_Info();

        //처음 레벨업시 추천 메시지 출력
        if (level_up_flag && player_grade >= 7)
        {
            // REVIEW_FLAG has no slot suffix. The review popup shows only while it is 0, the first
            // time any slot levels up to grade 7 or higher.
            int val = ObscuredPrefs.GetInt("REVIEW_FLAG");
            if (val == 0)
            {
                ObscuredPrefs.SetInt("REVIEW_FLAG", 1);
                Instantiate(Resources.Load("Notice/Popup_Review", typeof(GameObject)));
            }
        }
    }

    void Set_Player_Grade()
    {
        Debug.Log("Set_Player_Grade============================");
        // Pushes the grade text to a ChatParticipant in the children, if one exists.
        ChatParticipant grade = gameObject.GetComponentInChildren<ChatParticipant> ();
        if(grade !=null)
        {
            grade.Set_hudText_Grade(Set_LevelUP_Text());
        }

    }

    /// <summary>
    /// Builds the grade badge. Each block of five grades is a tier shown as LvNN, repeated once for
    /// each grade reached within the block. Grade 8 is tier 02 ((8-1)/5+1) repeated 3 times (8%5),
    /// giving Lv02Lv02Lv02. Grade 10 has remainder 0, which is read as 5 copies. Grade 0 gives an
    /// empty string.
    /// </summary>
    public string Set_LevelUP_Text()
    {
        string msg = string.Empty;
        if(player_grade>0)
        {
            int level_mul = (player_grade-1) / 5;
            string plus_level = "Lv" + string.Format("{0:00}" ,(level_mul+1));
            int level_mok = player_grade % 5;
            if(level_mok==1)
            {
                msg = plus_level;
            }
            else
            {
                if(level_mok==0)
                {
                    level_mok=5;
                }
                for(int i=0;i<level_mok;i++)
                {
                    msg+= plus_level;
                }
                
            }
        }
		
        Debug.Log("Set_LevelUP_Text: "+msg);

        int data_save_slot = ObscuredPrefs.GetInt("START_CHARACTER") - 1;
        int player_pay = ObscuredPrefs.GetInt("PLAYER_PAY_"+data_save_slot);
        // A positive PLAYER_PAY for the slot adds the Fighter prefix.
        if(player_pay>0)
        {
            msg = "Fighter"+msg;
        }
        return msg;
    }

    /// <summary>
    /// Experience needed to reach a grade: 10*(4L³+5L²+25L+6), which is 400 for grade 1 and 1080
    /// for grade 2. Grade is capped at 75, so the largest call is level 76, giving 17,866,900,
    /// which stays within int range.
    /// </summary>
    int GetNeedEx(int level)
    {
        int exp = 10 * (4 * (level * level * level) + 5 * (level * level) + 25 * level + 6);
        return exp;
    }

    /// <summary>
    /// Labels are looked up by tag on each call. A missing tag keeps the previous reference, and
    /// labels created later are found on the next Update_Info.
    /// </summary>
    void Set_Label()
    {
        GameObject label_point_tmp = GameObject.FindWithTag("Label_Point");
        if (label_point_tmp)
        {
            label_point = label_point_tmp.GetComponent<UILabel>();
        }

        GameObject ex_label_point_tmp = GameObject.FindWithTag("Ex Label Point");
        if (ex_label_point_tmp)
        {
            ex_label_point = ex_label_point_tmp.GetComponent<UILabel>();
        }

        GameObject grade_label_point_tmp = GameObject.FindWithTag("Grade_Label_Point");
        if (grade_label_point_tmp)
        {
            grade_label_point = grade_label_point_tmp.GetComponent<UILabel>();
        }
    }

    void Update_Info()
    {
        Debug.Log("Update_Info=====================");
        Set_Label();
        if (label_point)
        {
            label_point.text = player_point.ToString();
        }

        if (ex_label_point)
        {
            // Experience is truncated for display, while the threshold is shown as stored.
            ex_label_point.text = "EX: " + (int)(float)player_ex + " / " + player_ex_next;
        }

        if (grade_label_point)
        {
            grade_label_point.text = player_grade.ToString();
        }

        if (Progress_Bar_Ex)
        {
            // The fraction of the way to the next grade: 540 of 1080 gives 0.5.
            Progress_Bar_Ex.value = (player_ex / (float)player_ex_next);
        }
    }

    void Set_Damage(float _damage)
    {
        damage = _damage;
    }

    /// <summary>
    /// The reward for eating this body is a third of its experience and a fifth of its points,
    /// truncated: exp 400 and point 25 give 133 and 5. It goes through this object's own view, to
    /// the master client for scene objects and otherwise to the owner, and the Eatting tag stops
    /// party sharing.
    /// </summary>
    void Eat_Exp_Point()
    {
        float exp_n = (int)(exp_obscured / 3.0f);
        float point_n = (int)(point_obscured / 5.0f);
        PhotonView scene_photonview = gameObject.GetComponent<PhotonView>();
        if (scene_photonview.isSceneView)
        {
            scene_photonview.RPC("Net_Last_Damage_Hunter",PhotonTargets.MasterClient, exp_n, point_n, "Eatting");
        }
        else
        {
            scene_photonview.RPC("Net_Last_Damage_Hunter", scene_photonview.owner, exp_n, point_n, "Eatting");
        }
    }

    void Show_Point(string _point)
    {
        GameObject labelGo = Instantiate(Resources.Load("Popup_Label_Point"), Vector3.zero, Quaternion.identity) as GameObject;
        labelGo.SendMessage("Set_Text", _point, SendMessageOptions.DontRequireReceiver);
        // Parents the popup under the HUD root so it is drawn with the other HUD widgets.
        NGUITools.AddChild_NoCreateObject(HUDRoot.go, labelGo);
    }

    void Set_Pet(GameObject _pet)
    {
        pet = _pet;
    }

    void Set_Pet_Damage(float _damage)
    {
        damage = _damage;
    }

    [PunRPC]
    void Net_Damage(PhotonPlayer _hunter, int _hunter_viewID, float damage)
    {
        this.hunter = _hunter;
        this.hunter_viewID = _hunter_viewID;
        this.gameObject.SendMessage("Damage", damage);
    }

    [PunRPC]
    void Net_Last_Damage_Pet(float _exp, float _point, string _tag)
    {
        float exp_pet = _exp / 10.0f;
        gameObject.SendMessage("Set_EXP", exp_pet, SendMessageOptions.DontRequireReceiver);
        _exp -= exp_pet;

        GameObject _scene_player = GameObject.FindWithTag("Player");
        if (_scene_player)
        {
            RPC_Damage player = _scene_player.GetComponent<RPC_Damage>();
            if (player)
            {
                player.Net_Last_Damage_Hunter(_exp, _point, _tag);
            }
        }
    }

    [PunRPC]
    public void Net_Last_Damage_Hunter(float _exp, float _point, string _tag)
    {
        Debug.Log("+++++++++++++++++++++++Net_Last_Damage_Hunter exp:" + _exp + " point: " + _point + " _tag: " + _tag);

        int data_save_slot = ObscuredPrefs.GetInt("START_CHARACTER") - 1;
        // Point and experience are re-read from the save before adding, so the save, not the
        // fields, holds the running total.
        player_point = ObscuredPrefs.GetFloat("PLAYER_POINT_"+data_save_slot);

        player_point += _point;
        ObscuredPrefs.SetFloat("PLAYER_POINT_"+data_save_slot, player_point);
        
        player_ex = ObscuredPrefs.GetFloat("PLAYER_EX_"+data_save_slot);
        Debug.Log("Net_Last_Damage_Hunter============== gameObject "+gameObject);
        Debug.Log("Net_Last_Damage_Hunter============== pet "+pet);
        if (pet)
        {
            // The pet takes a tenth of the experience. Points are not shared with it.
            float exp_pet = _exp / 10.0f;
            pet.SendMessage("Set_EXP", exp_pet, SendMessageOptions.DontRequireReceiver);
            _exp -= exp_pet;
        }

        player_ex += _exp;
        ObscuredPrefs.SetFloat("PLAYER_EX_"+data_save_slot, player_ex);

        // The total kill count has no slot suffix and grows on every call, including party shares
        // and eaten rewards.
        int kill_count = ObscuredPrefs.GetInt("PLAYER_TOTAL_KILL") + 1;
        ObscuredPrefs.SetInt("PLAYER_TOTAL_KILL", kill_count);

		Debug.Log("_tag: "+_tag);
        // Only a victim tagged Player adds an assist and a player kill and updates the PVP
        // ranking.
        if (_tag == "Player")
        {
            ObscuredPrefs.SetInt("PLAYER_ASSIST_"+data_save_slot, ObscuredPrefs.GetInt("PLAYER_ASSIST_"+data_save_slot) + 1);

            int user_kill = ObscuredPrefs.GetInt("PLAYER_USER_KILL") + 1;
            ObscuredPrefs.SetInt("PLAYER_USER_KILL", user_kill);
            Debug.Log("Application.loadedLevelName: "+Application.loadedLevelName);
            Send_Rank_Data(1);
        }

        // Party members share the experience left after the pet's cut.
        Set_Party_Point(_exp, _point, _tag);

        // This runs after the experience is saved, so the new total is spent on grades.
        _LevelUp();

        Show_Point(_point.ToString());

    }

    /// <summary>
    /// Reports only on the PVP map scene: 0 from Start, and 1 for each player kill.
    /// </summary>
    void Send_Rank_Data(int count)
    {
        Debug.Log("Send_Rank_Data++++++++++++++++++++ "+count);
        if (Application.loadedLevelName == "Dinos Online Map PVP")
        {
            GameObject _PVP_Ranking = GameObject.Find("PVP_Ranking");
            if (_PVP_Ranking)
            {
                _PVP_Ranking.SendMessage("Set_Update_Kill_Data", count, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>
    /// Shares 80% of a kill, truncated, with each OurWolf-tagged object within 17 units: 360 exp
    /// and 25 points become 288 and 20. The RPC goes through this object's view to each member's
    /// owner, so the share lands in that client's save.
    /// </summary>
    void Set_Party_Point(float _exp, float _point, string _tag)
    {
        // Shares arrive tagged Party, so returning here stops a share from being shared again.
        // Eaten rewards are not shared either.
        if (_tag == "Party" || _tag == "Eatting")
        {
            return;
        }
        int raid_boss_flag = ObscuredPrefs.GetInt("RAID_BOSS_FLAG");
        // There is no sharing while the raid boss flag is set.
        if (raid_boss_flag > 0)
        {
            return;
        }
        PhotonView scene_photonview = gameObject.GetComponent<PhotonView>();
        _exp = (int)(_exp * 0.8);
        _point = (int)(_point * 0.8);
        GameObject[] players = GameObject.FindGameObjectsWithTag("OurWolf");
        foreach (GameObject player in players)
        {
            Vector3 vec = gameObject.transform.position - player.gameObject.transform.position;
            float distance = vec.magnitude;
            if (17f >= distance)
            {
                PhotonView hunter_PhotonView = player.gameObject.GetComponent<PhotonView>();
                scene_photonview.RPC("Net_Last_Damage_Hunter", hunter_PhotonView.owner, _exp, _point, "Party");
            }
        }
    }

    [PunRPC]
    void Net_Show_Hunter(string text)
    {
        // Shows an information popup under the popup HUD root.
        GameObject popup = Instantiate(Resources.Load("Popup_information"), new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
        popup.SendMessage("Set_Label", text, SendMessageOptions.DontRequireReceiver);
        NGUITools.AddChild_NoCreateObject(HUDRoot_Popup.go, popup);
    }

    [PunRPC]
    void Net_Show_Hunter_Result(string _msg, int item_type)
    {
        Debug.Log("************** Net_Show_Hunter_Result :" + _msg+"item_type: "+item_type);
        // item_type is only logged; every result shows the same popup.
        GameObject popup = Instantiate(Resources.Load("Notice/Popup_Message"), Vector3.zero, Quaternion.identity) as GameObject;
        popup.SendMessage("Set_Label", _msg);
    }
}
