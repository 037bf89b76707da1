/*
 * Hides or shows all child mesh renderers based on distance to the main camera. It checks once per
 * show_time rather than every frame and changes the renderers only when visibility flips.
 */
using UnityEngine;

public class Player_Texture : MonoBehaviour {

	private Camera gameCamera;
	float show_time = 1f;
	float check_time = 0f;
	public float show_distance = 60f;
	SkinnedMeshRenderer[] _SkinnedMeshRenderers;
	MeshRenderer[] _MeshRenderers;
	bool mIsVisible;

	// Use this for initialization
	void Start () {
		// The component disables itself at start, so Update runs only after something re-enables
		// it; until then every renderer stays visible.
		enabled = false;
		gameCamera = Camera.main;

		_SkinnedMeshRenderers = GetComponentsInChildren<SkinnedMeshRenderer>();
		_MeshRenderers = GetComponentsInChildren<MeshRenderer>();

		SetVisible(true);
	}
	
	// Update is called once per frame
	void Update () {

		check_time += Time.deltaTime;
		if(check_time >= show_time){
			check_time = 0f;
			float distanceToCharacter = Vector3.Distance(gameCamera.transform.position, transform.position);
			
			bool isVisible = false;
			// At exactly 60 units with show_distance 60, the object hides, because the test is
			// strictly less-than.
			if(distanceToCharacter < show_distance)
			{
				isVisible = true;
			}
			
			if (mIsVisible != isVisible)
			{
				SetVisible(isVisible);
			}
		}
	}

	private void SetVisible (bool val)
	{
		mIsVisible = val;
		
		foreach (var r in _SkinnedMeshRenderers) {
			r.enabled = mIsVisible;
		}
		
		foreach (var r in _MeshRenderers) {
			r.enabled = mIsVisible;
		}
	}
}
