/*
 * Lets the master client inspect and adjust other players over Photon RPCs. An editor-only debug
 * panel drives four actions. One broadcasts a data request. The other three find the player named
 * search_player_name and send that one client fixed stat values, a quit order or a PASS reset.
 * Each receiving client acts only on calls sent by the master client, reads or writes its own
 * ObscuredPrefs, and answers a data request by sending its values straight back to the requester.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class HackSearch : MonoBehaviour
{
    /// <summary>
    /// The buttons appear only when this is true and the game runs in the macOS editor.
    /// </summary>
    public bool check_flag;
    PhotonView _PhotonView;

    float need_point;

    public string search_player_name;
    // Use this for initialization
    void Start()
    {
        // Every RPC in this class goes through this PhotonView, so that component must sit on the
        // same object.
        _PhotonView = GetComponent<PhotonView>();
    }

    void Update()
    {
    }

    void OnGUI()
    {
        if (check_flag == false) return;
        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            if (GUI.Button(new Rect(Screen.width / 2, 10, 200, 100), "Player_Data"))
            {
                Send_Player_Data();
            }
            if (GUI.Button(new Rect(Screen.width / 2, 110, 200, 100), "Search_Player_Set_Data"))
            {
                Search_Player_Set_Data();
            }
            if (GUI.Button(new Rect(Screen.width / 2, 210, 200, 100), "Search_Player_Set_Hack"))
            {
                Search_Player_Set_Hack();
            }
            if (GUI.Button(new Rect(Screen.width / 2, 310, 200, 100), "Search_Player_Set_UnHack"))
            {
                Search_Player_Set_UnHack();
            }
        }
    }

    public void Search_Player_Set_UnHack()
    {
        // Names are compared exactly. The first match gets the RPC and the loop stops, so if no
        // name matches, nothing is sent.
        foreach (PhotonPlayer _photonPlayer in PhotonNetwork.playerList)
        {
            Debug.Log("_photonPlayer.name: " + _photonPlayer.name);
            if (_photonPlayer.name == search_player_name)
            {
                Debug.Log("Net_Player_UnHack OK==========================");
                _PhotonView.RPC("Net_Player_UnHack", _photonPlayer);
                break;
            }
        }
    }

    public void Send_Player_Data()
    {
        Debug.Log("Send_Player_Data===================");
        // Sends the caller's own PhotonPlayer along so each receiver knows whom to answer.
        // Receivers drop the request unless it comes from the master client, so it only has effect
        // when called there.
        _PhotonView.RPC("Net_Rcv_And_Send_Player_Data", PhotonTargets.Others, PhotonNetwork.player);
    }

    float LevelUP(int type, int level)
    {
        float need_point = 0;
        for (int i = 1; i < level + 1; i++)
        {
            // Same sum as HackCheck: a level of 0 or below returns 0, otherwise the points for
            // levels 1 through level are added.
            need_point += Level_NeedPoint(type, i);
        }

        return need_point;
    }

    int Level_NeedPoint(int type, int level)
    {
        int need_point = 1000 + (int)(1000 * (level + 1) * (0.48 - type * 0.1));
        return need_point;
    }

    [PunRPC]
    void Net_Rcv_And_Send_Player_Data(PhotonPlayer player, PhotonMessageInfo info)
    {
        // Only the master client may ask for a player's data or give the orders below.
        if (info.sender != PhotonNetwork.masterClient) return;
        Debug.Log("Net_Rcv_And_Send_Player_Data: " + player);
        int PAYMENT_FLAG = ObscuredPrefs.GetInt("PAYMENT_FLAG");
        // START_CHARACTER is stored one-based, and subtracting 1 gives the suffix of the
        // per-character keys. A stored 1 reads keys ending in _0.
        int START_CHARACTER = ObscuredPrefs.GetInt("START_CHARACTER") - 1;
        int PLAYER_GRADE = ObscuredPrefs.GetInt("PLAYER_GRADE_" + START_CHARACTER);
        string _USER_ID = ObscuredPrefs.GetString("USER_ID_" + START_CHARACTER);
        int level_attack = ObscuredPrefs.GetInt("STATUS_LEVEL_0_" + START_CHARACTER);
        int level_defence = ObscuredPrefs.GetInt("STATUS_LEVEL_1_" + START_CHARACTER);
        int level_move = ObscuredPrefs.GetInt("STATUS_LEVEL_2_" + START_CHARACTER);
        int level_strength = ObscuredPrefs.GetInt("STATUS_LEVEL_3_" + START_CHARACTER);
        // The honor key's suffix is itself a saved value, WOLF_BLOOD.
        int honor = ObscuredPrefs.GetInt("PLAYER_ASSIST_" + ObscuredPrefs.GetInt("WOLF_BLOOD"));
        float REPORT_HACK = ObscuredPrefs.GetFloat("REPORT_HACK");
        string PLAYER_START_TIME = ObscuredPrefs.GetString("PLAYER_START_TIME");
        // Replies only to the requesting player and includes SystemInfo.deviceUniqueIdentifier
        // with the saved values. The PAYMENT_FLAG value lands in the parameter named
        // _EFFECT_WOLF_FIRE on the receiving side.
        _PhotonView.RPC("Net_Rcv_Player_Data", player, PhotonNetwork.player, _USER_ID, PAYMENT_FLAG, PLAYER_GRADE,
        level_attack, level_defence, level_move, level_strength, honor, SystemInfo.deviceUniqueIdentifier, REPORT_HACK, PLAYER_START_TIME);
    }

    void Search_Player_Set_Data()
    {
        foreach (PhotonPlayer _photonPlayer in PhotonNetwork.playerList)
        {
            Debug.Log("_photonPlayer.name: " + _photonPlayer.name);
            if (_photonPlayer.name == search_player_name)
            {
                Debug.Log("Search_Player_Set_Data OK==========================");
                // Fixed values that Net_Player_Set_Data writes on the target client, replacing its
                // saved payment flag, grade and four status levels.
                int _EFFECT_WOLF_FIRE = 1;
                int _PLAYER_GRADE = 75;
                int Attack_Level = 480;
                int Defence_Level = 450;
                int Speed_Level = 307;
                int Strngth_Level = 806;

                _PhotonView.RPC("Net_Player_Set_Data", _photonPlayer, _EFFECT_WOLF_FIRE, _PLAYER_GRADE,
                    Attack_Level, Defence_Level, Speed_Level, Strngth_Level);
                break;
            }
        }
    }

    void Search_Player_Set_Hack()
    {
        foreach (PhotonPlayer _photonPlayer in PhotonNetwork.playerList)
        {
            Debug.Log("_photonPlayer.name: " + _photonPlayer.name);
            if (_photonPlayer.name == search_player_name)
            {
                Debug.Log("Search_Player_Set_Hack OK==========================");
                // Despite this method's name, it sends the quit order, which also saves PASS as 1
                // on the target.
                _PhotonView.RPC("Net_Player_Quit", _photonPlayer);
                break;
            }
        }
    }

    [PunRPC]
    void Net_Rcv_Player_Data(PhotonPlayer player, string _USER_ID, int _EFFECT_WOLF_FIRE, int _PLAYER_GRADE, int level_attack, int level_defence,
        int level_move, int level_strength, int honor, string deviceUniqueIdentifier, float REPORT_HACK, string PLAYER_START_TIME)
    {
        Debug.Log("_USER_ID: " + _USER_ID + " / PAYMENT: " + _EFFECT_WOLF_FIRE + " / PLAYER_GRADE: " + _PLAYER_GRADE + " / REPORT_HACK: " + REPORT_HACK + " /PLAYER_START_TIME: " + PLAYER_START_TIME);
        need_point = LevelUP(0, level_attack);
        need_point += LevelUP(1, level_defence);
        need_point += LevelUP(2, level_move);
        need_point += LevelUP(3, level_strength);
        Debug.Log("need_point: " + need_point);
    }

    [PunRPC]
    void Net_Player_Quit(PhotonMessageInfo info)
    {
        if (info.sender != PhotonNetwork.masterClient) return;
        // PASS is saved before quitting so the value carries into the next launch;
        // Net_Player_UnHack sets it back to 0.
        ObscuredPrefs.SetInt("PASS", 1);
        Application.Quit();
    }

    [PunRPC]
    void Net_Player_UnHack(PhotonMessageInfo info)
    {
        if (info.sender != PhotonNetwork.masterClient) return;
        ObscuredPrefs.SetInt("PASS", 0);
    }

    [PunRPC]
    void Net_Player_Set_Data(int _EFFECT_WOLF_FIRE, int _PLAYER_GRADE, int level_attack, int level_defence,
                int level_move, int level_strength, PhotonMessageInfo info)
    {
        if (info.sender != PhotonNetwork.masterClient) return;
        Debug.Log("Net_Player_Set_Data===========================================");
        ObscuredPrefs.SetInt("PAYMENT_FLAG", _EFFECT_WOLF_FIRE);
        // Writes to the currently selected character's keys, using the same one-based index shift
        // as Net_Rcv_And_Send_Player_Data.
        int START_CHARACTER = ObscuredPrefs.GetInt("START_CHARACTER") - 1;
        ObscuredPrefs.SetInt("PLAYER_GRADE_" + START_CHARACTER, _PLAYER_GRADE);
        ObscuredPrefs.SetInt("STATUS_LEVEL_0_" + START_CHARACTER, level_attack);
        ObscuredPrefs.SetInt("STATUS_LEVEL_1_" + START_CHARACTER, level_defence);
        ObscuredPrefs.SetInt("STATUS_LEVEL_2_" + START_CHARACTER, level_move);
        ObscuredPrefs.SetInt("STATUS_LEVEL_3_" + START_CHARACTER, level_strength);
    }
}
