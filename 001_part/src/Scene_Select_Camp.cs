/*
 * Lets the player pick one of four camps, 0 to 3, shown as a preview model and a text panel. Start
 * and each Create_Character_N button set camp_focus. They then call Create_Character with the name
 * from Get_Camp, and Set_Label_Content to highlight that camp, so camp_focus is the one piece of
 * state they all read. Start_Button saves the focus under PLAYER_CAMP, which
 * Scene_Select_Character reads in its own Start. It then asks this GameObject to change scene
 * through a Move_Scene message.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class Scene_Select_Camp : MonoBehaviour
{
	public Transform[] respawn_players;
	GameObject player_character;

	public UILabel label_content_camp;
	public UILabel label_camp;
	int camp_focus;
	public GameObject[] info_Camp;
	public UISprite[] icon_camp;

    public GameObject button_back;

	// Use this for initialization
	void Start ()
	{

		// A stored flag of 0 hides the back button, so in that case this screen offers no way
		// back.
		if(ObscuredPrefs.GetInt("START_GAME_BACK_FLAG") == 0)
        {
            button_back.SetActive(false);
        }


		camp_focus = 0;
		Create_Character(Get_Camp());
		Set_Label_Content();
	}
    
	/// <summary>
	/// Maps camp_focus to a prefab name under Players/model/; focus 2, for example, loads
	/// Players/model/Oviraptor_0. Any value outside 0 to 3 falls through to the last return.
	/// </summary>
	string Get_Camp()
	{
		

		if (camp_focus == 0)
		{
			return "Compsognathus_0";
		}
		else if (camp_focus == 1)
		{
			return "velociraptor_0";
		}
		else if (camp_focus == 2)
		{
			return "Oviraptor_0";
		}
		else if (camp_focus == 3)
		{
			return "Dilophosaurus_1";
		}
		
		
        return "barbarian_1";
	}

	/// <summary>
	/// Always returns the first respawn point; the layer mask passed in is not read.
	/// </summary>
	private Transform Get_Respawn(LayerMask _LayerMask)
	{
		return respawn_players[0];
	}

	void Create_Character(string character)
	{
		// The previous preview is destroyed at once so that only one model stands on the respawn
		// point when the camp changes.
		if (player_character)
		{
			DestroyImmediate(player_character);
		}

		player_character = Instantiate(Resources.Load("Players/model/" + character, typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;

		// The model is created at the origin, then moved and turned to match the respawn
		// transform.
		Transform respawn = Get_Respawn(player_character.gameObject.layer);

		player_character.transform.position = respawn.position;
		player_character.transform.rotation = respawn.rotation;
	}

	void Set_Label_Content()
	{
		// Every panel is hidden and every icon dimmed to half alpha first, so only the focused
		// camp ends up shown at full alpha.
		foreach (GameObject camp in info_Camp)
		{
			camp.SetActive(false);
		}

		foreach (UISprite camp in icon_camp)
		{
			camp.alpha = 0.5f;
		}

		if (camp_focus == 0)
		{
			label_camp.text = "COMPSOGNATHUS";
			label_content_camp.text = "Compsognathus, often referred to simply as Compy, is a chicken-sized coelurosaurian dinosaur from the Late Jurassic Period (around 150 million years ago). It was first discovered in Germany before the only other specimen to be found was unearthed in France. Compys typically hunt small lizards and insects, but like other opportunistic theropods, will scavenge larger animal carcasses when available.";
		}
		else if (camp_focus == 1)
		{
			label_camp.text = "VELOCIRAPTOR";
			label_content_camp.text = "Velociraptor is a genus of dromaeosaurid theropod dinosaur that lived approximately 75 to 71 million years ago during the later part of the Cretaceous Period. Two species are currently recognized, although others have been assigned in the past.";
		}
		else if (camp_focus == 2)
		{
			label_camp.text = "OVIRAPTOR";
			label_content_camp.text = "Oviraptor is a very unique dinosaur with some rather strange features. Instead of teeth it has a beak and something not seen in any other dinosaur, two teeth in the roof of its mouth. The reason it got its name is that when it was first discovered Oviraptor was sitting on a nest of eggs. It was thought it was stealing the eggs of another dinosaur. Years later, it was found that the eggs were its own and that it was trying to protect them from an approaching sandstorm.";
		}
		else if (camp_focus == 3)
		{
			label_camp.text = "DILOPHOSAURUS";
			label_content_camp.text = "Dilophosaurus was one of the largest carnivorous dinosaurs of the Early Jurassic Period. Dilophosaurus gets its name from the two thin crests of bone on the top of its head. These were probably used as a display for courtship purposes (it's unlikely that it had a frill like the movie suggests). Dilophosaurus has been found in both the U.S. and China, which, although part of the same huge landmass, were still quite a long distance from each other.";
		}

		// camp_focus indexes both arrays directly, so each needs an entry for every camp that can
		// be focused.
		info_Camp[camp_focus].SetActive(true);
		icon_camp[camp_focus].alpha = 1.0f;
	}

	/// <summary>
	/// Button handler; the other three Create_Character_N methods do the same for focus 1 to 3.
	/// </summary>
	public void Create_Character_0()
	{
        camp_focus = 0;

        Debug.Log("Create Character_0");
		Create_Character(Get_Camp());
		Set_Label_Content();
	}

	public void Create_Character_1()
    {
        camp_focus = 1;

        Debug.Log("Create Character_1");
        Create_Character(Get_Camp());
		Set_Label_Content();
	}

	public void Create_Character_2()
    {
		camp_focus = 2;

		Debug.Log("Create Character_2");
		Create_Character(Get_Camp());
		Set_Label_Content();
	}

	public void Create_Character_3()
    {
		camp_focus = 3;

		Debug.Log("Create Character_3");
		Create_Character(Get_Camp());
		Set_Label_Content();
	}

	public void Start_Button()
    {
		// Saved before the scene change so the character screen can read the chosen camp.
		ObscuredPrefs.SetInt("PLAYER_CAMP", camp_focus);

		// With DontRequireReceiver, nothing happens and no error is raised if no component on this
		// GameObject handles Move_Scene.
		gameObject.SendMessage("Move_Scene", "4Force Online Select Character", SendMessageOptions.DontRequireReceiver);
	}

	public void Back_Button()
    {
		gameObject.SendMessage("Move_Scene", "4Force Online Start Game", SendMessageOptions.DontRequireReceiver);
    }
}
