using UnityEngine;

/// <summary>
/// Shakes the object tagged CameraShake: on/off with Set_Shake, a short burst with Start_Shake.
/// </summary>
public class CameraShake : MonoBehaviour {

	public float amount = 0.1f;
	public float duration = 0.5f;

	[System.NonSerialized] bool shake_flag = false;
	[System.NonSerialized] bool hold_flag = false;
	[System.NonSerialized] float burst_end = 0f;
	[System.NonSerialized] Vector3 rest_position = Vector3.zero;

	public void Set_Shake(bool flag)
	{
		hold_flag = flag;

		if(flag)
		{
			Begin();
		}
		else
		{
			// Off also ends a running burst.
			burst_end = 0f;
			Stop();
		}
	}

	public void Start_Shake()
	{
		burst_end = Time.time + duration;
		Begin();
	}

	void Begin()
	{
		if(!shake_flag)
		{
			rest_position = transform.localPosition;
			shake_flag = true;
		}
	}

	void Stop()
	{
		if(shake_flag)
		{
			shake_flag = false;
			transform.localPosition = rest_position;
		}
	}

	void Update()
	{
		if(!shake_flag)
		{
			return;
		}

		if(!hold_flag && Time.time >= burst_end)
		{
			Stop();
			return;
		}

		transform.localPosition = rest_position + Random.insideUnitSphere * amount;
	}
}
