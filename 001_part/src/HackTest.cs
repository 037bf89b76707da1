/*
 * Runs the same level-to-points sum as HackCheck on the four levels set in the Inspector, once in
 * Start, and only logs the total. It reads and writes no saved data and never sets hack_flag or
 * uses heck_point.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class HackTest : MonoBehaviour
{
    public int Attack_Level;
    public int Defence_Level;
    public int Speed_Level;
    public int Strngth_Level;
    public float need_point;

    public float heck_point = 30000000;
    public bool hack_flag;
    // Use this for initialization
    void Start()
    {
        Check_Hack();
    }

    public void Check_Hack()
    {
        // Each stat passes its own type, so the same level yields fewer points for a higher type.
        need_point = LevelUP(0, Attack_Level);
        need_point += LevelUP(1, Defence_Level);
        need_point += LevelUP(2, Speed_Level);
        need_point += LevelUP(3, Strngth_Level);
        Debug.Log("need_point: " + need_point);
    }

    float LevelUP(int type, int level)
    {
        float need_point = 0;
        for (int i = 1; i < level + 1; i++)
        {
            need_point += Level_NeedPoint(type, i);
        }

        return need_point;
    }

    int Level_NeedPoint(int type, int level)
    {
        int need_point = 1000 + (int)(1000 * (level + 1) * (0.48 - type * 0.1));
        return need_point;
    }
}
