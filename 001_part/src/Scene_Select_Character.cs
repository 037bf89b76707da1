/*
 * Shows preview models of the characters in the camp chosen on the previous screen, and saves the
 * chosen one to a save slot. Start reads PLAYER_CAMP into camp_focus. That value fixes the label
 * text, the visible info panel, the name prefix from Get_Character and the upper bound from
 * Get_Character_Count. The Prev, Next and Random buttons move character_focus and rebuild the
 * preview from prefix plus index. While a popup object exists every button handler returns at
 * once, so the ID prompt opened by Create_Button blocks the screen until that object is gone.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class Scene_Select_Character : MonoBehaviour
{
    public Transform[] respawn_players;
    GameObject player_character;

    int camp_focus;
    int character_focus;
    int character_focus_max;
    public GameObject[] info_Camp;

    public UILabel label_content_camp;
    public UILabel label_camp;

    GameObject popup;
    // Use this for initialization
    void Start()
    {
        camp_focus = ObscuredPrefs.GetInt("PLAYER_CAMP");
        Set_Label_Content();

        foreach (GameObject camp in info_Camp)
        {
            camp.SetActive(false);
        }

        info_Camp[camp_focus].SetActive(true);

        // character_focus_max is the highest index, not a count: camp 0 gives 7, so indices 0 to 7
        // are cycled.
        character_focus_max = Get_Character_Count();
        // character_focus starts at 0, so camp 1, for example, first shows velociraptor_0.
        Create_Character(Get_Character() + character_focus);
    }

    int Get_Character_Count()
    {
        if (camp_focus == 0)
        {
            return 7;
        }
        else if (camp_focus == 1)
        {
            return 5;
        }
        else if (camp_focus == 2)
        {
			return 5;
		}
		else if (camp_focus == 3)
		{
			return 5;
		}
		return 2;
    }

    string Get_Character()
    {
        if (camp_focus == 0)
        {
			return "Compsognathus_";
        }
        else if (camp_focus == 1)
        {
			return "velociraptor_";
		}
		else if (camp_focus == 2)
		{
			return "Oviraptor_";
		}
		else if (camp_focus == 3)
		{
			return "Dilophosaurus_";
		}
		return "Compsognathus_0";
    }

	/// <summary>
	/// Returns the first respawn point whatever mask is passed.
	/// </summary>
	private Transform Get_Respawn(LayerMask _LayerMask)
	{
		return respawn_players[0];
	}

	void Create_Character(string character)
	{
		// Destroying the old model immediately keeps a single preview on the respawn point.
		if (player_character)
		{
			DestroyImmediate(player_character);
		}

        player_character = Instantiate(Resources.Load("Players/model/" + character, typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;

		Debug.Log("player_character :" + player_character);
		Transform respawn = Get_Respawn(player_character.gameObject.layer);

		player_character.transform.position = respawn.position;
		player_character.transform.rotation = respawn.rotation;
	}

	public void Create_Character_Random()
	{
		if(popup)
        {
			return;
        }

		// The int overload of Random.Range excludes its upper bound, so adding 1 makes
		// character_focus_max itself reachable.
		character_focus = Random.Range(0, character_focus_max + 1);

		Create_Character(Get_Character() + character_focus);
    }

	public void Create_Character_Prev()
	{
		if (popup)
		{
			return;
		}

		// Stepping back from 0 wraps to character_focus_max; Create_Character_Next wraps the other
		// way, from the maximum back to 0.
		character_focus--;
		if (character_focus < 0)
		{
			character_focus = character_focus_max;
		}

		Create_Character(Get_Character() + character_focus);
	}

	public void Create_Character_Next()
	{
		if (popup)
		{
			return;
		}

        character_focus++;
		if(character_focus > character_focus_max)
        {
            character_focus = 0;
        }

		Debug.Log("character_focus: " + character_focus);
		Create_Character(Get_Character() + character_focus);
	}

	public void Play_Button()
    {
		if (popup)
		{
			return;
		}

		// The message goes to the preview model; a model without a handler ignores it.
		if (player_character)
			player_character.SendMessage("Play_Attack_Animation", SendMessageOptions.DontRequireReceiver);
	}

    public void Create_Button()
    {
		if (popup)
		{
			return;
		}

		// The stored slot index selects which USER_ID_ and DATA_ keys are read and written.
		int data_save_slot = ObscuredPrefs.GetInt("CREATE_PLAYER_SAVE_POSITION");

        Debug.Log("USER_ID: " + ObscuredPrefs.GetString("USER_ID_" + data_save_slot));
        string ID = ObscuredPrefs.GetString("USER_ID_" + data_save_slot);

        // Without a stored user ID nothing is saved; the ID popup opens instead, and since popup
        // is now set, it also blocks the other buttons.
        if (string.IsNullOrEmpty(ID))
        {
            popup = Instantiate(Resources.Load("Notice/Popup_Input_ID"), Vector3.zero, Quaternion.identity) as GameObject;
            return;
        }

        // The camp is read again from prefs rather than taken from camp_focus; both come from
        // PLAYER_CAMP.
        var camp = ObscuredPrefs.GetInt("PLAYER_CAMP");

        ObscuredPrefs.SetInt("DATA_SAVE_" + data_save_slot, 1);
        ObscuredPrefs.SetInt("DATA_CAMP_" + data_save_slot, camp);
        ObscuredPrefs.SetInt("DATA_CHARACTER_" + data_save_slot, character_focus);

		// Stored as slot plus one, so slot 0 is saved as 1.
		ObscuredPrefs.SetInt("START_CHARACTER", data_save_slot + 1);

		// Each camp leads to its own scene; for a camp outside 0 to 3 the data is still saved but
		// no scene change is requested.
		if (camp == 0)
        {
            gameObject.SendMessage("Move_Scene", "4Force Online Barbarian's Wood", SendMessageOptions.DontRequireReceiver);
        }
        else if (camp == 1)
        {
            gameObject.SendMessage("Move_Scene", "4Force Online Dwarf's Town", SendMessageOptions.DontRequireReceiver);
        }
        else if (camp == 2)
        {
            gameObject.SendMessage("Move_Scene", "4Force Online knights's field", SendMessageOptions.DontRequireReceiver);
        }
        else if (camp == 3)
        {
            gameObject.SendMessage("Move_Scene", "4Force Online Troll's Stone", SendMessageOptions.DontRequireReceiver);
        }
    }

    public void Back_Button()
    {
		if (popup)
		{
			return;
		}

		gameObject.SendMessage("Move_Scene", "4Force Online Select Camp", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Unlike the camp screen's version, this only sets the two labels; Start shows the matching
    /// info panel itself.
    /// </summary>
    void Set_Label_Content()
    {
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
    }
}
