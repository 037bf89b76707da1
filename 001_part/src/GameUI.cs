/*
 * Opens popup prefabs over the HUD. Each public handler passes one name, used both as the tag
 * checked for an open copy and as the Resources path to load. Opening a popup also stops player
 * attacks, resets the joystick, and hides the character HUD and any banner ad.
 */
using UnityEngine;

public class GameUI : MonoBehaviour
{
	public void Create_Map()
	{
		Create_Popup("Popup_Map");
	}

	public void Create_Info()
	{
		Create_Popup("Popup_Info");
	}
	
	public void Create_Notice()
	{
		Create_Popup("Popup_Point");
	}

	public void Create_Report()
	{
		Create_Popup("Popup_Player_List");
	}
	public void Create_PVP_Ranking()
	{
		Create_Popup("Popup_PVP_Ranking_List");
	}
	
	private void Create_Popup(string popup)
	{
		GameObject _Popup = GameObject.FindWithTag(popup);
		Debug.Log("_Popup: " + _Popup);
		// A tag match means that popup is already open, so a second copy is never created. With no
		// Player in the scene, nothing opens.
		if (_Popup) return;
		
		GameObject _Player = GameObject.FindWithTag("Player");
		if (_Player == null) return;
		_Player.SendMessage("AttackOFF",SendMessageOptions.DontRequireReceiver);
		
		GameObject _prefab= Instantiate(Resources.Load(popup),Vector3.zero,Quaternion.identity) as GameObject;
		Debug.Log("_prefab " + _prefab);
		NGUITools.AddChild_NoCreateObject(HUDRoot_Popup.go,_prefab);
		
		UIJoystick _NGUI_JOYSTICK = GameObject.FindWithTag("NGUI_JOYSTICK").GetComponent<UIJoystick>();
		_NGUI_JOYSTICK.ResetJoystick();
		GameObject _Camera = Camera.main.gameObject;
		_Camera.SendMessage("CharacterHUD_SetOnOff",false,SendMessageOptions.DontRequireReceiver);		

		if(Admob.bannerView != null)
		{
			Admob.bannerView.Hide();
		}
	}
}
