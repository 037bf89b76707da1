/*
 * Lists the other players in the joined Photon room as cells of a reusable UI grid. Refresh
 * rebuilds the list by clearing the grid and adding the players again. The panel destroys itself
 * if the client is not in a room.
 */
using UnityEngine;

public class Player_List : MonoBehaviour {

	UIReuseGrid grid;
	public PhotonPlayer[] photon_player_list;
	// Use this for initialization
	void Start () {
		grid = GetComponentInChildren<UIReuseGrid>();
		Create_Data();
	}

	void Create_Data()
	{
		// This check runs again on every refresh, so leaving the room while the panel is open
		// destroys the panel.
		if(PhotonNetwork.connectionStateDetailed != PeerState.Joined){
			Debug.LogError("Player_List PhotonNetwork.connectionStateDetailed Error: " + PhotonNetwork.connectionStateDetailed);
			Destroy(this.gameObject);
			return;
		}

		int index = 0;
		foreach(PhotonPlayer other in PhotonNetwork.otherPlayers)
		{
			ItemCellData item = new ItemCellData();
			
			item.Index = index ++;
			Debug.Log("======= player :" + other.ToString());
			Debug.Log("======= player.name :" + other.name);
			item.player_id = other.name;
			item.player = other;
			
			grid.AddItem(item, false);
		}
		
		grid.UpdateAllCellData();
	}

	public void Button_Close(){
		DestroyImmediate(this.gameObject);
		Camera.main.SendMessage("CharacterHUD_SetOnOff",true,SendMessageOptions.DontRequireReceiver);
		
		if(Admob.bannerView != null){
			Admob.bannerView.Show();
		}
	}

	public void Button_Friend_List(){
		Camera.main.SendMessage("Move_Scene","4Force Online Friend List",SendMessageOptions.DontRequireReceiver);
	}


	public void Button_Raid_List(){
		Camera.main.SendMessage("Move_Scene","4Force Online Raid List",SendMessageOptions.DontRequireReceiver);
	}

	public void Button_Refresh(){
		EV_RemoveAll();
		Create_Data();
	}

	public void EV_Add()
	{
		ItemCellData item = new ItemCellData();
		
		// The grid's MaxCellData value becomes the new cell's index and is also formatted into the
		// image name; for example, 3 gives "name:3".
		item.Index = grid.MaxCellData;
		item.ImgName = string.Format("name:{0}", item.Index);
		
		grid.AddItem(item, true);
	}
	
	public void EV_Remove()
	{
		// Removes whatever cell data the grid holds at position 0.
		grid.RemoveItem(grid.GetCellData(0), true);
	}
	
	public void EV_RemoveAll()
	{
		grid.ClearItem(true);
	}
}
