/*
 * Adds up the points implied by the four saved status levels and compares the total with a
 * threshold. When the total reaches it, hack_flag is set and PASS is saved as 1. Start is empty,
 * so Check_Hack only runs when other code calls it.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class HackCheck : MonoBehaviour {

    public int Attack_Level;
    public int Defence_Level;
    public int Speed_Level;
    public int Strngth_Level;
    public float need_point;

    public float heck_point = 30000000;
    public bool hack_flag;

    void Start() {
    }

    public void Check_Hack()
    {
        int pay_flag = ObscuredPrefs.GetInt("EFFECT_WOLF_FIRE");
        Debug.Log("pay_flag: " + pay_flag);
        // A saved EFFECT_WOLF_FIRE of 2 skips the whole check and leaves every field as it was.
        if (pay_flag == 2) return;

        Attack_Level = ObscuredPrefs.GetInt("STATUS_LEVEL_0");
        Defence_Level = ObscuredPrefs.GetInt("STATUS_LEVEL_1");
        Speed_Level = ObscuredPrefs.GetInt("STATUS_LEVEL_2");
        Strngth_Level = ObscuredPrefs.GetInt("STATUS_LEVEL_3");

        Debug.Log("Attack_Level: " + Attack_Level);
        Debug.Log("Defence_Level: " + Defence_Level);
        Debug.Log("Speed_Level: " + Speed_Level); 
        Debug.Log("Strngth_Level: " + Strngth_Level);

        need_point = LevelUP(0, Attack_Level);
        need_point += LevelUP(1, Defence_Level);
        need_point += LevelUP(2, Speed_Level);
        need_point += LevelUP(3, Strngth_Level);
        Debug.Log("need_point: " + need_point);
        
        float heck_point_temp = ObscuredPrefs.GetFloat("HACK_POINT");
        Debug.Log("heck_point_temp: " + heck_point_temp);
        // A saved HACK_POINT replaces the 30000000 default only when it is above 10000000, so a
        // missing or smaller value keeps the default.
        if (heck_point_temp > 10000000) heck_point = heck_point_temp;
        Debug.Log("heck_point: " + heck_point);
        
        if (need_point >= heck_point)
        {
            Debug.Log("Start Data Init=================");
            hack_flag = true;
            ObscuredPrefs.SetInt("PASS", 1);
        }
    }

    float LevelUP(int type, int level)
    {
        float need_point = 0;
        // A level of 0 or below never enters the loop and returns 0; otherwise the points for
        // levels 1 through level are summed.
        for (int i = 1; i < level + 1; i++)
        {
            need_point += Level_NeedPoint(type, i);
        }

        return need_point;
    }

    int Level_NeedPoint(int type, int level)
    {
        // Worked example for type 0 at level 1: 1000 * 2 * 0.48 gives 960, so the result is 1960.
        // Level 2 gives 2440, so LevelUP(0, 2) is 4400. A higher type lowers the factor, so each
        // level costs less.
        int need_point = 1000 + (int)(1000 * (level + 1) * (0.48 - type * 0.1));
        return need_point;
    }
}
