/*
 * Shows the selected character's profile and stat upgrade panel, reading every value from
 * ObscuredPrefs keys suffixed with the slot index (START_CHARACTER minus one). Start fills the
 * read-only labels and caches the point and level labels that Set_LevelUP_Point rewrites. Unless a
 * popup tagged Popup_Notice is open, each stat button calls SetLevelup with a stat index from 0 to
 * 3. SetLevelup spends points at the price Level_NeedPoint computes, raises the stored level,
 * refreshes the labels and tells the player object to reapply its stats; without enough points it
 * opens a purchase prompt instead. Button_Close makes the player reload its data and restores the
 * HUD before destroying the popup.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class Popup_Info : MonoBehaviour {

	/// <summary>
	/// Point labels: the first shows the spendable points, the other four show the price of the
	/// next level of each stat. Set_LevelUP_Point rewrites all of them.
	/// </summary>
	UILabel label_User_Point = null;
	UILabel label_Attack_Point = null;
	UILabel label_Defence_Point = null;
	UILabel label_Speed_Point = null;
	UILabel label_Strngth_Point = null;

	/// <summary>
	/// Level labels show the stored stat level plus one, so a stored 0 displays as Lv.1.
	/// </summary>
	UILabel label_Attack_Level = null;
	UILabel label_Defence_Level = null;
	UILabel label_Speed_Level = null;
	UILabel label_Strngth_Level = null;

	// Use this for initialization
	void Start () {
		// This value is only logged, along with the point values of slots 0 to 3; the same lookup
		// is repeated for data_slot below.
		int data_save_slot = ObscuredPrefs.GetInt("START_CHARACTER") - 1;
		Debug.Log("data_save_slot: " + data_save_slot);
		Debug.Log("PLAYER_POINT_0: " + ObscuredPrefs.GetFloat("PLAYER_POINT_" + 0));
		Debug.Log("PLAYER_POINT_1: " + ObscuredPrefs.GetFloat("PLAYER_POINT_" + 1));
		Debug.Log("PLAYER_POINT_2: " + ObscuredPrefs.GetFloat("PLAYER_POINT_" + 2));
		Debug.Log("PLAYER_POINT_3: " + ObscuredPrefs.GetFloat("PLAYER_POINT_" + 3));

		int data_slot = ObscuredPrefs.GetInt("START_CHARACTER") - 1;
		UILabel label_user_id = transform.Find("Label User ID").GetComponent<UILabel>();
		string userid = ObscuredPrefs.GetString( "USER_ID_"+data_slot);
		label_user_id.text = userid;

		UILabel label_user_grade = transform.Find("Label User Grade").GetComponent<UILabel>();
		label_user_grade.text = Set_LevelUP_Grade(ObscuredPrefs.GetInt("PLAYER_GRADE_" + data_slot));
		
		UILabel label_user_kill = transform.Find("Sprite Kill/Label User Kill").GetComponent<UILabel>();
		// Kill and death totals are read from keys without the slot suffix, unlike the assist
		// count and the other values, so all slots share them.
		label_user_kill.text = ObscuredPrefs.GetInt("PLAYER_TOTAL_KILL").ToString();

		UILabel label_user_death = transform.Find("Sprite Death/Label User Death").GetComponent<UILabel>();
		label_user_death.text = ObscuredPrefs.GetInt("PLAYER_DEATH").ToString();
		
		UILabel label_user_assist = transform.Find("Sprite Honor/Label User Assist").GetComponent<UILabel>();
		label_user_assist.text = ObscuredPrefs.GetInt("PLAYER_ASSIST_" + data_slot).ToString();

		label_User_Point = transform.Find("Sprite Point/Label User Point").GetComponent<UILabel>();
		label_User_Point.text = ObscuredPrefs.GetFloat("PLAYER_POINT_" + data_slot).ToString();

		label_Attack_Point = transform.Find("Sprite Attack/Label Attack Level Point").GetComponent<UILabel>();
		label_Defence_Point = transform.Find("Sprite Defence/Label Defence Level Point").GetComponent<UILabel>();
		label_Speed_Point = transform.Find("Sprite Speed/Label Speed Level Point").GetComponent<UILabel>();
		label_Strngth_Point = transform.Find("Sprite Strength/Label Strength Level Point").GetComponent<UILabel>();

		label_Attack_Level = transform.Find("Sprite Attack/Label Attack Level").GetComponent<UILabel>();
		label_Defence_Level = transform.Find("Sprite Defence/Label Defence Level").GetComponent<UILabel>();
		label_Speed_Level = transform.Find("Sprite Speed/Label Speed Level").GetComponent<UILabel>();
		label_Strngth_Level = transform.Find("Sprite Strength/Label Strength Level").GetComponent<UILabel>();

		UILabel label_user_pet_level = transform.Find("Sprite Pet Grade/Label Pet Grade").GetComponent<UILabel>();
		int pet_grade = ObscuredPrefs.GetInt("PET_GRADE_" + data_slot);
		// The stored pet grade starts at 0, so it is displayed plus one.
		label_user_pet_level.text = (pet_grade + 1).ToString();

		UILabel label_user_pet_attack = transform.Find("Sprite Pet Strength/Label Pet Stregnth").GetComponent<UILabel>();
		// Pet attack grows by 10% of the base 3 for each grade: grade 2 gives 3 + 3 * 0.2 = 3.6.
		float pet_attack = 3f +( 3f * ( pet_grade * 0.1f ));
		label_user_pet_attack.text = pet_attack.ToString();

		// This must run after the label lookups above, because it writes to the cached label
		// fields.
		Set_LevelUP_Point();
	}

	public void Button_Attack()
	{
		Debug.Log("Button_Attack==============");
		// Upgrades are ignored while any object tagged Popup_Notice exists, so a new purchase
		// cannot start while such a popup is on screen.
		if( Check_Notice() )
			return;
		SetLevelup(0);
	}

	public void Button_Defence()
	{
		if( Check_Notice() )
			return;
		SetLevelup(1);
	}

	public void Button_Speed()
	{
		if( Check_Notice() )
			return;
		SetLevelup(2);
	}

	public void Button_Strength()
	{
		if( Check_Notice() )
			return;
		SetLevelup(3);
	}

	bool Check_Notice()
	{
		GameObject go_notice = GameObject.FindWithTag("Popup_Notice");
		if( go_notice == null )
			return false;

		return true;
	}

	bool Check_Information()
	{
		GameObject go_notice = GameObject.FindWithTag("Popup_Infomation");
		if( go_notice == null )
			return false;
		
		return true;
	}

	void SetLevelup(int type)
	{
		// The price comes from the stat's level as stored before this purchase.
		ObscuredInt need_point = Level_NeedPoint(type);
		int data_slot = ObscuredPrefs.GetInt("START_CHARACTER") - 1;
		ObscuredFloat my_point = ObscuredPrefs.GetFloat("PLAYER_POINT_" + data_slot);
		Debug.Log("=====================point: " + my_point);
		// Float points are compared against the integer price. On success, the price is subtracted
		// and the level key for this stat and slot is incremented.
		if( my_point >= need_point )
		{
			ObscuredPrefs.SetFloat("PLAYER_POINT_" + data_slot , my_point - need_point);
			ObscuredPrefs.SetInt("STATUS_LEVEL_" + type + "_" + data_slot, ObscuredPrefs.GetInt("STATUS_LEVEL_" + type + "_" + data_slot) + 1);
			// Refreshing here shows the price for the new level. The player object, if present,
			// then receives SetStatus so it can reapply the stats.
			Set_LevelUP_Point();
			GameObject go_player = GameObject.FindWithTag("Player");
			if(go_player)
			{
				go_player.SendMessage("SetStatus", SendMessageOptions.DontRequireReceiver);
			}
			// The level-up notice is spawned at the world origin, and then this object's
			// AudioSource plays.
			Object.Instantiate(Resources.Load("Notice/Popup_Skill_LevelUP") , new Vector3( 0f , 0f , 0f) , Quaternion.identity);
			audio.Play();
		}
		else
		{
			string text =string.Empty;
			
			// Not enough points: the prompt text is chosen by system language. Thai shares the
			// Chinese text, and any other language falls back to English.
			if (Application.systemLanguage == SystemLanguage.Korean)
			{
				text = "포인트가 부족합니다. 포인트 구매화면으로 이동하시겠습니까?";
			}
			else if (Application.systemLanguage == SystemLanguage.English)
			{
				text = "You do not have enough points. Would you like to move to the point purchase screen?";
			}
			else if (Application.systemLanguage == SystemLanguage.French)
			{
				text = "Vous n’avez plus de points. Cliquez sur l’onglet achat de points?";
			}
			else if (Application.systemLanguage == SystemLanguage.Russian)
			{
				text = "Не хватает очка,перейдете на экран для покупки очка?";
			}
			else if (Application.systemLanguage == SystemLanguage.Italian)
			{
				text = "Non hai punti in sufficienza. Vorresti spostare allo schermo di acquisto?";
			}
			else if (Application.systemLanguage == SystemLanguage.Spanish)
			{
				text = "El point esta baja. Desea ir a la pantalla de compra?";
			}
			else if (Application.systemLanguage == SystemLanguage.German)
			{
				text = "Point ist nicht genug. Wollen Sie Points kaufen?";
			}
			else if (Application.systemLanguage == SystemLanguage.Portuguese)
			{
				text = "Você não tem pontos suficientes. Gostaria de ir para a tela de comprar pontos?";
			}
			else if (Application.systemLanguage == SystemLanguage.Turkish)
			{
				text = "Puanınız eksik, puan satın almaya geçmek ister misiniz?";
			}
			else if (Application.systemLanguage == SystemLanguage.Thai || Application.systemLanguage == SystemLanguage.Chinese)
			{
				text = "啊!點數不夠了，要不要花錢買一些呢？";
			}
			else //기본값으로 영어
			{
				text = "You do not have enough points. Would you like to move to the point purchase screen?";
			}
			// The purchase popup receives its text through a Set_Label message and is then
			// parented under the HUD popup root.
			GameObject go_notice = Instantiate(Resources.Load("Popup_Point"), new Vector3(0f, 0f, 0f), Quaternion.identity) as GameObject;
			go_notice.SendMessage("Set_Label", text, SendMessageOptions.DontRequireReceiver); 
			NGUITools.AddChild_NoCreateObject(HUDRoot_Popup.go, go_notice);

		}
	}

	/// <summary>
	/// Points and the four stat levels are read fresh from prefs on each call, so the labels
	/// reflect whatever SetLevelup just stored.
	/// </summary>
	void Set_LevelUP_Point()
	{
		int data_slot = ObscuredPrefs.GetInt("START_CHARACTER") - 1;
		label_User_Point.text = ObscuredPrefs.GetFloat("PLAYER_POINT_" + data_slot).ToString();
		label_Attack_Point.text = Level_NeedPoint(0).ToString();
		label_Defence_Point.text = Level_NeedPoint(1).ToString();
		label_Speed_Point.text = Level_NeedPoint(2).ToString();
		label_Strngth_Point.text = Level_NeedPoint(3).ToString();
		label_Attack_Level.text = "Lv." + ( ObscuredPrefs.GetInt("STATUS_LEVEL_0_" + data_slot ) + 1 );
		label_Defence_Level.text = "Lv." + ( ObscuredPrefs.GetInt("STATUS_LEVEL_1_" + data_slot ) + 1 );
		label_Speed_Level.text = "Lv." + ( ObscuredPrefs.GetInt("STATUS_LEVEL_2_" + data_slot ) + 1 );
		label_Strngth_Level.text = "Lv." + ( ObscuredPrefs.GetInt("STATUS_LEVEL_3_" + data_slot ) + 1 );

	}

	ObscuredInt Level_NeedPoint(int type)
	{
		int data_slot = ObscuredPrefs.GetInt("START_CHARACTER") - 1;
		int level = ObscuredPrefs.GetInt("STATUS_LEVEL_"+ type +"_" + data_slot);
		// Price = 1000 + (int)(1000 * (level + 1) * (0.48 - 0.1 * type)). The factor shrinks as
		// the stat index grows, so Strength (index 3) costs least. For Attack, level 0 costs 1000
		// + 480 = 1480 and level 1 costs 1000 + 960 = 1960.
		ObscuredInt point = 1000 + (int)(1000*(level+1)*(0.48 - type * 0.1));
		return point;
	}

	public void Button_Close()
	{
		// Closing is blocked while a notice popup is open.
		GameObject go_notice = GameObject.FindWithTag("Popup_Notice");
		if( go_notice )
			return;
		// set hud
		GameObject go_player = GameObject.FindWithTag("Player");
		if( go_player )
		{
			// The two messages are sent only if the player has an RPC_Damage component, so the
			// player side rereads the values this popup may have changed.
			RPC_Damage _RPC_Damage = go_player.GetComponent<RPC_Damage>();

			if (_RPC_Damage != null)
			{
				_RPC_Damage.SendMessage("Load_Player_Data", SendMessageOptions.DontRequireReceiver);
				_RPC_Damage.SendMessage("Update_Info", SendMessageOptions.DontRequireReceiver);
			}
		}
		// The character HUD and the ad banner are restored before the popup removes itself at
		// once.
		Camera.main.SendMessage("CharacterHUD_SetOnOff", true, SendMessageOptions.DontRequireReceiver);
		if (Admob.bannerView != null)
			Admob.bannerView.Show();
		Object.DestroyImmediate(gameObject);
	}

	string Set_LevelUP_Grade( int player_grade )
	{
		string final = string.Empty;
		if( player_grade > 0 )
		{
			// The grade maps to a displayed level of (grade - 1) / 5 + 1 and a repeat count of
			// grade mod 5, where 0 counts as 5. Grade 7 gives "Lv02" with remainder 2, so the
			// result is "Lv02Lv02". Grade 5 gives "Lv01" five times. A grade of 0 or less returns
			// an empty string.
			int level  = ( player_grade - 1 ) / 5;
			string lv = "Lv" + string.Format("{0:00}", (level + 1) );
			int temp = player_grade % 5;
			if( temp == 1 )
				final = lv;
			else
			{
				if( temp == 0 )
					temp = 5;
				for(int i = 0 ; i < temp ; i++)
					final = final + lv;
			}
		}
		return final;
	}
}
