/*
 * Starts a coroutine that pings one fixed host, waits frame by frame until it finishes, then logs
 * the round-trip time.
 */
using System.Collections;
using UnityEngine;
 
public class PingTest : MonoBehaviour{
 
    public void Start()
    {
    	StartCoroutine(PingGoogle());
    }
 
    public IEnumerator PingGoogle()
    {
        var googPing = new Ping("203.0.113.10");
 
        while (!googPing.isDone)
            yield return null;
		Debug.Log(googPing.time);
    }

}
