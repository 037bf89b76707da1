/*
 * On start, finds the CameraShake-tagged object and sends it Set_Shake(true); Update does nothing.
 */
using UnityEngine;
using System;
using Random = System.Random;

public class cameraShake_test : MonoBehaviour
{
    GameObject cameraShake;
    void Start()
    {
        cameraShake = GameObject.FindWithTag("CameraShake");
        cameraShake.SendMessage("Set_Shake", true, SendMessageOptions.DontRequireReceiver);
    }

    // Update is called once per frame
    void Update()
    {
    }
}
