/*
 * Sets the renderer's main texture from the Resources path in name, skipping empty names.
 */
using UnityEngine;

public class LoadResources : MonoBehaviour
{
	public string name;

	void Start()
	{
		ChangeTexture(name);
	}

	public void ChangeTexture(string name)
	{
		if( name == string.Empty )
			return;
		
		renderer.material.mainTexture = Resources.Load(name) as Texture;
	}
}
