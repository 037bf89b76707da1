/*
 * Runs a timed hunt: while the Player stays in the trigger, the shared NewInfo progress bar fills
 * over time_delay seconds, then NewInfo.Hunt(type) runs, an effect may spawn and the component is
 * removed, along with its GameObject when destroy_flag is set. Leaving the trigger hides and
 * resets the bar. When NETWORK is 1 the component removes itself at Start.
 */
using UnityEngine;

public class ManaRegenaerationEffect : MonoBehaviour
{
	public float time_delay = 3;
	public int type;
	public bool destroy_flag = true;
	public GameObject searchObj;
	public GameObject searchObj2;

	private float time_enter = 0;
	private NewInfo info = null;
	private bool enter_flag = false;
	private Collider enter_Collider = null;

	void Start () 
	{
		if(PlayerPrefs.GetInt("NETWORK") == 1)
		{
			DestroyImmediate(this);
			return;
		}

		info = GameObject.FindGameObjectWithTag("Info").GetComponent<NewInfo>();

		// Purpose 35 adds a trigger sphere to detect the player; for any other purpose, only
		// objects with these two clone names keep the component.
		if(info.purpose_number == 35) // 콩콩 사냥
		{
			gameObject.AddComponent<SphereCollider>();
			gameObject.GetComponent<SphereCollider>().isTrigger = true;
		}
		else if(name != "ManaRegenerationEffect(Clone)" && name != "MagicMushroom(Clone)")
		{
			Destroy(this);
		}
	}
	
	void Update () 
	{
	
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Player")
		{
			enter_flag = true;
			time_enter = Time.time;
			info.progressBar.sliderValue = 0f;
			info.progressBar.gameObject.SetActive(true);
			enter_Collider = other;
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if(other.tag == "Player")
		{
			info.progressBar.sliderValue = 0f;
			info.progressBar.gameObject.SetActive(false);
			enter_flag = false;
			enter_Collider = null;
		}
	}
	
	void FixedUpdate()
	{
		if(enter_flag == true && enter_Collider)
		{
			// The bar shows the elapsed time divided by time_delay, capped at 1, so 1.5 s of a 3 s
			// delay shows 0.5.
			float elapsedTime = Time.time - time_enter;
			float elapsedPercentage = elapsedTime / time_delay;

			if(elapsedPercentage >= 1f)
			{
				elapsedPercentage = 1f;
			}
			
			info.progressBar.sliderValue = elapsedPercentage;
		
			if(Time.time - time_enter >= time_delay)
			{
				info.progressBar.gameObject.SetActive(false);
				info.Hunt(type);

				if(searchObj)
				{
					Debug.Log("info.purpose_number: " + info.purpose_number);

					// 태어나는 펫 종류에 따라 다르게
					if(info.purpose_number == 36) 
					{
						GameObject _vfx;
						_vfx = Instantiate(searchObj2, transform.position, Quaternion.identity) as GameObject;
						_vfx.tag = "Untagged";
					}
					else
					{
						Instantiate(searchObj, transform.position, Quaternion.identity);
					}
				}

				Destroy(this);

				if(destroy_flag == true)
				{
					Destroy(gameObject);
				}
			}
		}
	}
}
