/*
 * Five seconds after Start, asks a Move_Scene receiver on this GameObject to load WolfOnline_Main.
 */
using UnityEngine;
using System.Collections;

public class Main_Loading : MonoBehaviour 
{
	void Start()
	{
		StartCoroutine(Move_Main());
	}

	IEnumerator Move_Main()
	{
		yield return new WaitForSeconds(5);

		gameObject.SendMessage("Move_Scene", "WolfOnline_Main", SendMessageOptions.DontRequireReceiver);
	}

	void Update()
	{
	}
}
