/*
 * Logs ObscuredPrefs values at startup. Awake stores a string under one key, so Start, which runs
 * after Awake, can read it back. Start also logs a second key that nothing here writes.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class ObscuredPrefs_Test : MonoBehaviour {
    void Awake()
    {
        ObscuredPrefs.SetString("PLAYER_START_TIME_JAVA", "tester java");
    }

	void Start () {
        Debug.Log("ObscuredPrefs_Test JAVA=====================================");
        Debug.Log("ObscuredPrefs_Test JAVA: " + ObscuredPrefs.GetString("PLAYER_START_TIME_JAVA"));


        Debug.Log("ObscuredPrefs_Test C#: " + ObscuredPrefs.GetString("PLAYER_START_TIME_C"));

    }
    void Update ()
    {
    }
}
