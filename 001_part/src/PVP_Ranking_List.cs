/*
 * Fills a reusable UI grid with one cell per entry in the ranking data held by the scene's
 * PVP_Ranking object. Because that data may not be ready at Start, Update retries every frame
 * until it is. Buttons close the panel or ask the main camera to change scene.
 */
using UnityEngine;

public class PVP_Ranking_List : MonoBehaviour {

	UIReuseGrid grid;
	PVP_Ranking _PVP_Ranking;
	bool create_flag = false;

	// Use this for initialization
	void Start () {
		GameObject obj = GameObject.Find("PVP_Ranking");
		if ( obj ){
			_PVP_Ranking = obj.GetComponent<PVP_Ranking>();
		}
		grid = GetComponentInChildren<UIReuseGrid>();
	}
	
	// Update is called once per frame
	void Update () {
		// Create_Data returns early while the ranking list is empty, so polling continues until
		// entries arrive; create_flag then stops any further rebuilds.
		if(!create_flag){
			Create_Data();
		}
	}


	void Create_Data()
	{
		Debug.Log("_PVP_Ranking._RANKING_DARA.Count: " + _PVP_Ranking._RANKING_DARA.Count);
		if(_PVP_Ranking._RANKING_DARA.Count <= 0){
			return;
		}

		int index = 0;
		for (int i = 0; i < _PVP_Ranking._RANKING_DARA.Count; i++){
			ItemCellData item = new ItemCellData();
			
			// The running index starts at zero and matches each entry's position in the ranking
			// list.
			item.Index = index ++;
			item.player_id = _PVP_Ranking._RANKING_DARA[i].player.name;
			item.player = _PVP_Ranking._RANKING_DARA[i].player;
			
			grid.AddItem(item, false);
		}
		
		grid.UpdateAllCellData();
		create_flag = true;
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



}
