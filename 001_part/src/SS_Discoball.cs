/*
 * On start, spawns LightsCount shadows from the prefab and ties each to this transform as its
 * light source. Each gets a random hue at 0.8 alpha, is parented here and is placed at a random
 * point on a sphere.
 */
using UnityEngine;

public class SS_Discoball : MonoBehaviour
{
    public GameObject ShadowPrefab;
    public int LightsCount = 200;
    public float BallSize = 4;


    void Start()
    {
        if( !ShadowPrefab )
            return;

        for( var i = 0; i < LightsCount; i++ )
        {
            var shadow = ( ( GameObject ) Instantiate( ShadowPrefab ) ).GetComponent<SwiftShadow>();
            shadow.LightSourceObject = transform;
            Color col = new SS_ColorHSV( UnityEngine.Random.Range( 0, 360f ), 0.8f, 1 ).ToColor();
            col.a = 0.8f;
            shadow.Color32 = col;
            shadow.gameObject.transform.parent = transform;
            // Dividing by lossyScale magnitude turns BallSize into local units; e.g. scale (1,1,1)
            // has magnitude about 1.73, so BallSize 4 gives a local radius of about 2.31.
            shadow.gameObject.transform.localPosition = UnityEngine.Random.onUnitSphere.normalized * BallSize / transform.lossyScale.magnitude;
        }
    }
}
