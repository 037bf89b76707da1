/*
 * Drives the start screen for four saved-character slots. Slot data is read from ObscuredPrefs
 * keys suffixed with the slot number, and "DATA_SAVE_n" above zero marks slot n as used. Start
 * picks a focused slot, shows its camp icon, labels and action buttons, and loads the matching
 * model at a spawn point chosen by the model's layer. Slot clicks, deletion, scene moves and
 * resolution switches all go through the shared fields character_focus, click_focus,
 * start_character_focus_flag and popup. Scene changes are requested by sending a "Move_Scene"
 * message to this GameObject.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class Scene_Start_Game : MonoBehaviour {

	/// <summary>
	/// Spawn points for the four player layers, in the order "Player", "Player_1", "Player_2",
	/// "Player_3"; Get_Respawn indexes them 0 to 3.
	/// </summary>
	public Transform[] respawn_players;

	/// <summary>
	/// One camp icon per slot, indexed 0 to 3 like the save keys; Set_Start_Characters hides the
	/// icon of an empty slot.
	/// </summary>
	public UISprite[] sprite_camp;
	public UILabel label_content_camp;
	public UILabel label_camp;
	
	private GameObject player_character;

	/// <summary>
	/// Slot whose model and labels are shown; it only moves to an occupied slot, except when
	/// Delete_Character resets it to 0.
	/// </summary>
	private int character_focus=0;
	/// <summary>
	/// True once any occupied slot is known; while false, Create_Character and Set_Label_Content do
	/// nothing.
	/// </summary>
	private bool start_character_focus_flag;

	public UIToggle[] toggle_focus;
	/// <summary>
	/// Last slot the player clicked, occupied or not; Start_Button and the delete path act on this
	/// slot, not on character_focus.
	/// </summary>
	private int click_focus;

	/// <summary>
	/// Holds the delete popup while it exists; Unity's object truth test turns false once it is
	/// destroyed, which unblocks the guarded buttons.
	/// </summary>
	private GameObject popup = null;

	public GameObject button_start;
	public GameObject button_create;
	public GameObject button_delete;
	public GameObject button_pointshop;
	public GameObject button_friend;
	public GameObject button_raid;

	public UILabel  label_character_info;

	public UILabel label_facebook;

	/// <summary>
	/// Two resolution options; the one matching the stored "RESOULTION" flag is drawn red with its
	/// icon shown.
	/// </summary>
	public UISprite[] _resoultion;
	public UISprite[] _resoultion_icon;

	// Use this for initialization
	void Awake () {
		

		Debug.Log ("Screen.width: " + Screen.width+"=======================");
		Debug.Log ("Screen.height: " + Screen.height+"=======================");

		// These two flags are cleared on every entry to this scene.
		ObscuredPrefs.SetInt("GORILLA_FLAG",0);
		ObscuredPrefs.SetInt("TRICERATOPS_FLAG",0);
		
		int _admob =  ObscuredPrefs.GetInt("ADMOB_INTERTITIAL");

		Debug.Log("Admob_Interstitial.interstitial_end: "+Admob_Interstitial.interstitial_end);

		// A positive counter means an interstitial is due; it is zeroed first so it is requested
		// only once, and shown only if the ad has finished loading.
		if( _admob > 0)
		{
			ObscuredPrefs.SetInt("ADMOB_INTERTITIAL",0);

			if (Admob_Interstitial.interstitial_end != null) {
				if( Admob_Interstitial.interstitial_end.IsLoaded()){
					Admob_Interstitial.interstitial_end.Show();
				}
			}
		}

		// Any banner is destroyed on entering this screen.
		if (Admob.bannerView != null) {
			Admob.bannerView.Destroy();
		}

		Init_Data ();
		Set_Label_Facebook ();
	}

	/// <summary>
	/// Refreshes the resolution buttons and clears the boss-mode and friend-scene keys, so later
	/// scenes start without them.
	/// </summary>
	void  Init_Data(){
		
		Set_Resoultion ();
		
		ObscuredPrefs.SetInt ("BOSS_MODE", 0);
		ObscuredPrefs.SetInt ("BOSS_SINGLE_FLAG", 0);
		
		ObscuredPrefs.SetString ("SEARHC_FRIEND_MOVE_SCENE_appVersion", string.Empty);
		ObscuredPrefs.SetInt ("SEARHC_FRIEND_MOVE_SCENE", 0);
		ObscuredPrefs.SetString ("SEARHC_FRIEND_MOVE_SCENE_room", string.Empty);
	}

	void Start () {

		label_camp.text = string.Empty;
		label_content_camp.text = string.Empty;

		// "START_CHARACTER" stores slot+1, so 0 means no remembered slot; e.g. a stored 3 selects
		// slot 2.
		int _start = ObscuredPrefs.GetInt ("START_CHARACTER");
		Debug.Log ("character_focus: " + character_focus);

		if (_start > 0) {
			start_character_focus_flag = true;
			character_focus = _start - 1;
			click_focus = character_focus;

			label_character_info.text = "ID: " + ObscuredPrefs.GetString ("USER_ID_" + click_focus) + "     " + "LV: " + ObscuredPrefs.GetInt ("_PLAYER_GRADE_" + click_focus);
		}

		// Runs after the remembered slot is set, so its flag stops the scan from moving the focus
		// to the first occupied slot.
		Set_Start_Characters ();
		Debug.Log ("character_focus: " + character_focus);
		// With no slot saved, character_focus stays 0 and toggle 0 is still selected.
		toggle_focus [character_focus].value = true;

		int camp_focus = ObscuredPrefs.GetInt ("DATA_CAMP_" + character_focus);
		string character = Get_Character ( camp_focus );
		int character_index = ObscuredPrefs.GetInt ("DATA_CHARACTER_" + character_focus);
		Set_Label_Content ( camp_focus  );

		// The prefab name is the camp prefix plus the stored index, e.g. camp 1 with index 2 gives
		// "velociraptor_2".
		Create_Character (character + character_index);

	}

	/// <summary>
	/// Scans slots 0 to 3: sets each used slot's icon, focuses the first used slot unless a slot is
	/// already focused, then shows play buttons if any slot is used or only the create button if
	/// none is.
	/// </summary>
	void Set_Start_Characters(){
		for ( int i=0; 4>i ; ++i) {

			int _load = ObscuredPrefs.GetInt("DATA_SAVE_" + i);
			if( _load > 0){
				int camp = ObscuredPrefs.GetInt ("DATA_CAMP_" + i);
				sprite_camp[i].spriteName = Get_Icon_SpriteName( camp );

				if(!start_character_focus_flag){
					character_focus = i;
					click_focus = i;

					label_character_info.text = "ID: " + ObscuredPrefs.GetString ("USER_ID_" + click_focus) + "     " + "LV: " + ObscuredPrefs.GetInt ("_PLAYER_GRADE_" + click_focus);
				}

				start_character_focus_flag = true;
			}else{
				sprite_camp[i].enabled = false;
			}
		}

		if (start_character_focus_flag) {

			button_start.SetActive(true);
			button_create.SetActive(false);
			button_friend.SetActive(true);
			button_raid.SetActive(true);
			button_delete.SetActive (true);
			button_pointshop.SetActive (true);

		}else{

			button_start.SetActive(false);
			button_create.SetActive(true);
			button_friend.SetActive(false);
			button_raid.SetActive(false);
			button_delete.SetActive (false);
			button_pointshop.SetActive (false);
			label_character_info.text = string.Empty;
		}
	}

	/// <summary>
	/// Handles a slot click while no popup is open. An empty slot gets only the create button and
	/// keeps the previous character_focus and model; a used slot becomes the focus and gets its
	/// labels and model.
	/// </summary>
	void Set_Start_Character( int focus ){

		if (popup) {
			return;}

		click_focus = focus;

		int _load = ObscuredPrefs.GetInt ("DATA_SAVE_" + focus);

		if (_load == 0) {
			button_start.SetActive(false);
			button_create.SetActive(true);
			button_friend.SetActive(false);
			button_raid.SetActive(false);
			button_delete.SetActive (false);
			button_pointshop.SetActive (false);
			label_character_info.text = string.Empty;
			return;
		}

		button_start.SetActive(true);
		button_create.SetActive(false);
		button_friend.SetActive(true);
		button_raid.SetActive(true);
		button_delete.SetActive (true);
		button_pointshop.SetActive (true);

		character_focus = focus;

		label_character_info.text = "ID: " + ObscuredPrefs.GetString ("USER_ID_" + click_focus) + "     " + "LV: " + ObscuredPrefs.GetInt ("_PLAYER_GRADE_" + click_focus);

		int camp_focus = ObscuredPrefs.GetInt ("DATA_CAMP_" + character_focus);
		string character = Get_Character ( camp_focus );
		int character_index = ObscuredPrefs.GetInt ("DATA_CHARACTER_" + character_focus);
		Set_Label_Content ( camp_focus );
		Create_Character (character + character_index );
	}
	
	/// <summary>
	/// Maps camp 0 to 3 to its icon name; any other camp gives null.
	/// </summary>
	string Get_Icon_SpriteName( int camp ){

		if (camp == 0) {
			return "icon_02";
		} else if (camp == 1) {
			return "icon_03";
		} else if (camp == 2) {
			return "icon_01";
		} else if (camp == 3) {
			return "icon_04";
		}

		return null;
	}

	/// <summary>
	/// Maps camp 0 to 3 to a model-name prefix that the caller ends with the character index.
	/// </summary>
	string Get_Character( int camp_focus ){
		
		if (camp_focus == 0) {
			return "Compsognathus_";
		}else if (camp_focus == 1) {
			return "velociraptor_";
		}else if (camp_focus == 2) {
			return "Oviraptor_";
		}else if (camp_focus == 3) {
			return "Dilophosaurus_";
		}
		
		return "Compsognathus_0";
	}

	// Update is called once per frame
	void Update () {

	}

	/// <summary>
	/// Matches the layer number against the four player layer names and returns that spawn point,
	/// or null for any other layer.
	/// </summary>
	Transform Get_Respawn(LayerMask _LayerMask){
		
		if (_LayerMask == LayerMask.NameToLayer("Player")) {
			return respawn_players [0];
		} else if (_LayerMask == LayerMask.NameToLayer("Player_1")) {
			return respawn_players [1];
		} else if (_LayerMask == LayerMask.NameToLayer("Player_2")) {
			return respawn_players [2];
		} else if (_LayerMask == LayerMask.NameToLayer("Player_3")) {
			return respawn_players [3];
		}
		
		return null;
	}

	/// <summary>
	/// Replaces the shown model when a slot is focused. DestroyImmediate removes the old one at
	/// once, so two models never overlap. The new one is loaded from Resources and moved to the
	/// spawn point for its layer.
	/// </summary>
	void Create_Character( string character ){

		if (!start_character_focus_flag) {
			return;}

		if (player_character) {

			DestroyImmediate(player_character);

		}

		player_character = Instantiate(Resources.Load("Players/model/"+character,typeof(GameObject)),
		                               Vector3.zero,Quaternion.identity) as GameObject;
		                              
		Debug.Log ("player_character :" + player_character);
		
		Transform respawn = Get_Respawn ((LayerMask)player_character.gameObject.layer );

		player_character.transform.position = respawn.position;
		player_character.transform.rotation = respawn.rotation;
	}

	public void Button_PointShop(){
		Debug.Log ("Button_PointShop");

		if (popup) {
			return;}

		// Saves slot+1 so Start restores this slot when the scene comes back.
		ObscuredPrefs.SetInt ("START_CHARACTER",character_focus+1);
		gameObject.SendMessage("Move_Scene","4Force Online Shop Point",SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// The four Create_Character_n handlers differ only in the slot number passed on.
	/// </summary>
	public void Create_Character_0(){
		Debug.Log ("Create Character_0");
		Set_Start_Character ( 0 );
	}

	public void Create_Character_1(){
		Debug.Log ("Create Character_1");
		Set_Start_Character ( 1 );

	}

	public void Create_Character_2(){
		Debug.Log ("Create Character_2");
		Set_Start_Character ( 2 );
	}

	public void Create_Character_3(){
		Debug.Log ("Create Character_3");
		Set_Start_Character ( 3 );
	}

	/// <summary>
	/// Uses click_focus: an empty clicked slot goes to camp selection with the slot number saved
	/// for creation, while a used slot is remembered and opens the scene for its camp 0 to 3. Any
	/// other camp value sends no message.
	/// </summary>
	public void Start_Button(){
		Debug.Log ("Start_Button");

		if (popup) {
			return;}

		int _load = ObscuredPrefs.GetInt ("DATA_SAVE_" + click_focus);

		Debug.Log ("DATA_SAVE_FLAG: " + _load);
		if (_load == 0) {

			ObscuredPrefs.SetInt ("CREATE_PLAYER_SAVE_POSITION", click_focus);
			ObscuredPrefs.SetInt ("START_GAME_BACK_FLAG", 1);

			gameObject.SendMessage("Move_Scene","4Force Online Select Camp",SendMessageOptions.DontRequireReceiver);
		} else {
			
			ObscuredPrefs.SetInt ("START_CHARACTER",character_focus+1);

			int camp = ObscuredPrefs.GetInt ("DATA_CAMP_" + character_focus);
			if( camp == 0){
				gameObject.SendMessage("Move_Scene","4Force Online Barbarian's Wood",SendMessageOptions.DontRequireReceiver);
			}else if( camp == 1){
				gameObject.SendMessage("Move_Scene","4Force Online Dwarf's Town",SendMessageOptions.DontRequireReceiver);
			}else if( camp == 2){
				gameObject.SendMessage("Move_Scene","4Force Online knights's field",SendMessageOptions.DontRequireReceiver);
			}else if( camp == 3){
				gameObject.SendMessage("Move_Scene","4Force Online Troll's Stone",SendMessageOptions.DontRequireReceiver);
			}
		}

	}

	/// <summary>
	/// Only opens the confirmation popup for a used slot; the wipe itself is Delete_Character.
	/// </summary>
	public void Delete_Button(){
		Debug.Log ("Delete_Button");

		if (popup) {
			return;}

		int _load = ObscuredPrefs.GetInt ("DATA_SAVE_" + click_focus);
		if (_load == 0) {
			return;
		}
		
		// Storing the popup blocks the other guarded buttons until it is destroyed.
		popup = Instantiate(Resources.Load("Notice/Popup_Delete_Character"),Vector3.zero,Quaternion.identity) as GameObject;

	}

	public void Button_Friend(){
		gameObject.SendMessage("Move_Scene","4Force Online Friend List",SendMessageOptions.DontRequireReceiver);
	}

	public void Button_Raid(){
		gameObject.SendMessage("Move_Scene","4Force Online Raid List",SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Wipes the clicked slot's saved values, then rebuilds the screen as on first entry. The reset
	/// of focus, flag and "START_CHARACTER" lets Set_Start_Characters pick the first remaining
	/// slot, or show only the create button when none is left.
	/// </summary>
	void Delete_Character(){
		Debug.Log ("Delete_Character: "+click_focus);

		int _load = ObscuredPrefs.GetInt ("DATA_SAVE_" + click_focus);
		if (_load == 0) {
			return;
		}

		// Clearing the save flag first marks the slot empty before its other values are zeroed.
		ObscuredPrefs.SetInt ("DATA_SAVE_" + click_focus, 0);

		//"USER_ID_"
		ObscuredPrefs.SetString ("USER_ID_" + click_focus, string.Empty);
		// Both "USER_ID_" and "_USER_ID_" forms are cleared, as are both grade forms below; the ID
		// label reads the "_PLAYER_GRADE_" form.
		ObscuredPrefs.SetString ("_USER_ID_" + click_focus, string.Empty);
		//"PLAYER_ASSIST_"
		ObscuredPrefs.SetInt ("PLAYER_ASSIST_" + click_focus, 0);
		//"PLAYER_POINT_"
		ObscuredPrefs.SetFloat ("PLAYER_POINT_" + click_focus, 0);
		//"PLAYER_EX_"
		ObscuredPrefs.SetFloat ("PLAYER_EX_" + click_focus, 0);
		//"PLAYER_GRADE_"
		ObscuredPrefs.SetInt ("PLAYER_GRADE_" + click_focus, 0);
		ObscuredPrefs.SetInt ("_PLAYER_GRADE_" + click_focus, 0);
		//"PLAYER_PAY_"
		ObscuredPrefs.SetInt ("PLAYER_PAY_" + click_focus, 0);
		//"PET_FLAG_"
		ObscuredPrefs.SetInt ("PET_FLAG_" + click_focus, 0);
		
		ObscuredPrefs.SetInt ("STATUS_LEVEL_0_" + click_focus, 0);
		ObscuredPrefs.SetInt ("STATUS_LEVEL_1_" + click_focus, 0);
		ObscuredPrefs.SetInt ("STATUS_LEVEL_2_" + click_focus, 0);
		ObscuredPrefs.SetInt ("STATUS_LEVEL_3_" + click_focus, 0);

		// These four loops clear 12, 7, 3 and 1 clear flags in turn; their keys end with the loop
		// index and have no slot suffix.
		for( int i = 0; i < 12; ++i ){
			ObscuredPrefs.SetInt ("BOSS_CLEAR_HELLGATE_0_"+i , 0);
		}
		for( int i = 0; i < 7; ++i ){
			ObscuredPrefs.SetInt ("BOSS_CLEAR_HELLGATE_1_"+i , 0);
		}
		for( int i = 0; i < 3; ++i ){
			ObscuredPrefs.SetInt ("BOSS_CLEAR_HELLGATE_2_"+i , 0);
		}
		for( int i = 0; i < 1; ++i ){
			ObscuredPrefs.SetInt ("BOSS_CLEAR_HELLGATE_3_"+i , 0);
		}
		
		//"PET_EXP_"
		ObscuredPrefs.SetFloat ("PET_EXP_" + click_focus, 0f);
		//"PET_GRADE_"
		ObscuredPrefs.SetInt ("PET_GRADE_" + click_focus, 0);

		character_focus = 0;
		click_focus = 0;

		label_camp.text = string.Empty;
		label_content_camp.text = string.Empty;

		start_character_focus_flag = false;

		ObscuredPrefs.SetInt ("START_CHARACTER", 0);

		// The flag is already false here, so the model is removed directly; Create_Character below
		// draws a new one only if a used slot remains.
		if (player_character) {

			DestroyImmediate(player_character);

		}

		Set_Start_Characters ();
		toggle_focus [character_focus].value = true;

		int camp_focus = ObscuredPrefs.GetInt ("DATA_CAMP_" + character_focus);
		string character = Get_Character ( camp_focus );
		int character_index = ObscuredPrefs.GetInt ("DATA_CHARACTER_" + character_focus);
		Set_Label_Content ( camp_focus  );
		Create_Character (character + character_index);

	}

	/// <summary>
	/// Fills the camp title and description for camp 0 to 3; it leaves the labels as they are while
	/// no slot is focused or for any other camp.
	/// </summary>
	void Set_Label_Content(int camp_focus ){

		if (!start_character_focus_flag) {
			return;
		}

		if (camp_focus == 0) {

			label_camp.text = "COMPSOGNATHUS";
			label_content_camp.text = "Compsognathus, often referred to simply as Compy, is a chicken-sized coelurosaurian dinosaur from the Late Jurassic Period (around 150 million years ago). It was first discovered in Germany before the only other specimen to be found was unearthed in France. Compys typically hunt small lizards and insects, but like other opportunistic theropods, will scavenge larger animal carcasses when available.";

		}else if (camp_focus == 1) {

			label_camp.text = "VELOCIRAPTOR";
			label_content_camp.text = "Velociraptor is a genus of dromaeosaurid theropod dinosaur that lived approximately 75 to 71 million years ago during the later part of the Cretaceous Period. Two species are currently recognized, although others have been assigned in the past.";

		}else if (camp_focus == 2) {

			label_camp.text = "OVIRAPTOR";
			label_content_camp.text = "Oviraptor is a very unique dinosaur with some rather strange features. Instead of teeth it has a beak and something not seen in any other dinosaur, two teeth in the roof of its mouth. The reason it got its name is that when it was first discovered Oviraptor was sitting on a nest of eggs. It was thought it was stealing the eggs of another dinosaur. Years later, it was found that the eggs were its own and that it was trying to protect them from an approaching sandstorm.";

		}else if (camp_focus == 3) {

			label_camp.text = "DILOPHOSAURUS";
			label_content_camp.text = "Dilophosaurus was one of the largest carnivorous dinosaurs of the Early Jurassic Period. Dilophosaurus gets its name from the two thin crests of bone on the top of its head. These were probably used as a display for courtship purposes (it's unlikely that it had a frill like the movie suggests). Dilophosaurus has been found in both the U.S. and China, which, although part of the same huge landmass, were still quite a long distance from each other.";

		}
	}

	/// <summary>
	/// Chooses the social-page notice from the system language; both Chinese variants share one
	/// text and any other language gets the English text.
	/// </summary>
	void Set_Label_Facebook(){

		if (Application.systemLanguage == SystemLanguage.Korean) {
			
			label_facebook.SetText( "페이스북 친구추가 하시면 게임정보를 받을 수 있습니다.");
			
		} else if (Application.systemLanguage == SystemLanguage.English) {
			
			label_facebook.SetText( "You can receive game information if you add us on Facebook");
			
		} else if (Application.systemLanguage == SystemLanguage.French) {
			
			label_facebook.SetText( "Ajouter des amis sur Facebook, recevoir des informations sur le jeu."); 	
			
		} else if (Application.systemLanguage == SystemLanguage.Russian) {
			
			label_facebook.SetText( "Если вы добавите в друзья фейсбука,сможете получить информацию об игре.");	
			
		} else if (Application.systemLanguage == SystemLanguage.Italian) {
			
			label_facebook.SetText( "Puoi ricevere informazione sul gioco aggiungendoci su Facebook.");
			
		} else if (Application.systemLanguage == SystemLanguage.Spanish) {
			
			label_facebook.SetText( "Cuando se agrega un amigo de facebook usted recibe informacion del juego");
			
		} else if (Application.systemLanguage == SystemLanguage.German) {
			
			label_facebook.SetText( "Auf Facebook können Sie mehre Informationen haben.");	
			
		} else if (Application.systemLanguage == SystemLanguage.Portuguese) {
			
			label_facebook.SetText( "Você pode receber informações do jogo se você nos adicionar no Facebook");
			
		} else if (Application.systemLanguage == SystemLanguage.Turkish) {
			
			label_facebook.SetText( "Facebook arkadaşlarınızı eklerseniz oyun bilgilerini alabilirsiniz");
			
		} else if (Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.ChineseTraditional ){
			
			label_facebook.SetText( "歡迎到我們的臉書觀看所有的遊戲資訊哦" );

		} else {

			label_facebook.SetText("You can receive game information if you add us on Facebook");

		}



	}

	/// <summary>
	/// Schedules a local notification through EtceteraAndroid, then quits the application.
	/// </summary>
	public void Button_Close(){
		//안드로이드 백키 스케줄 로컬 푸쉬

		EtceteraAndroid.scheduleNotification(5,"4Force Online", "Have a Good Day!", "Have a Good Day!","my-special-data");

		Application.Quit();
	}

	public void Button_Facebook(){
		Application.OpenURL ("https://www.facebook.com/sample.studio.page");
	}

	/// <summary>
	/// Opens the device email composer with an empty recipient and preset subject and body text.
	/// </summary>
	public void Button_SNS(){
		EtceteraAndroid.showEmailComposer( string.Empty, "Dinos Online Download URL https://play.google.com/store/apps/details?id=com.lanmeVan.DinosOnline", "Download URL https://play.google.com/store/apps/details?id=com.lanmeVan.DinosOnline",true);
		return;
	}

	public void Button_Moregames(){
		Application.OpenURL ("market://search?q=pub:braraNix");
	}

	/// <summary>
	/// Sums Level_NeedPoint for levels 1 to level; level 0 or less gives 0. For type 0, level 2:
	/// 1960 + 2440 = 4400.
	/// </summary>
	float LevelUP( int type, int level ){

		float result = 0;
		
		for (int i = 1; level+1 > i; ++i) {

			result += Level_NeedPoint(type, i);
			
		}
		
		return result;	
		
	}
	
	/// <summary>
	/// Cost of one level: 1000 + 1000*(level+1)*(0.48 - type*0.1), with the fraction cut off; e.g.
	/// type 0, level 1: 1000 + 960 = 1960.
	/// </summary>
	int Level_NeedPoint(int type, int level)
	{
		int needpoint = 1000 + (int) (1000 * (level + 1) * (0.48 - type * 0.1));
		
		return needpoint;
	}

	void Set_Resoultion(){
	
		// Flag 0 highlights option 1 and flag 1 highlights option 0.
		int _resoultion_flag = ObscuredPrefs.GetInt ("RESOULTION");
		if (_resoultion_flag == 0) {
			_resoultion [0].color = Color.white;
			_resoultion_icon [0].enabled = false;
			_resoultion [1].color = Color.red;
			_resoultion_icon [1].enabled = true;
		} else {
			_resoultion [0].color = Color.red;
			_resoultion_icon [0].enabled = true;
			_resoultion [1].color = Color.white;
			_resoultion_icon [1].enabled = false;
		}
	}

	/// <summary>
	/// Switches to half of the stored screen size, e.g. 1920x1080 becomes 960x540, then reloads
	/// this scene so the screen is rebuilt at the new size. It does nothing if half size is already
	/// set.
	/// </summary>
	public void Button_SetResoultion(){
		Debug.Log ("Button_SetResoultion====================");

		int _resoultion_flag = ObscuredPrefs.GetInt ("RESOULTION");
		if (_resoultion_flag == 1) {
			return;
		}
		
		ObscuredPrefs.SetInt ("RESOULTION", 1);
		
		int width = ObscuredPrefs.GetInt ("SCREEN_WIDTH");
		int height = ObscuredPrefs.GetInt ("SCREEN_HEIGHT");
		
		Screen.SetResolution((int)(width * 0.5), (int)(height * 0.5), true);
		
		gameObject.SendMessage("Move_Scene",Application.loadedLevelName,SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// Restores the stored full screen size and reloads this scene. It does nothing if the flag is
	/// already 0.
	/// </summary>
	public void Button_ReSetResoultion(){
		Debug.Log ("Button_ReSetResoultion====================");

		int _resoultion_flag = ObscuredPrefs.GetInt ("RESOULTION");
		if (_resoultion_flag == 0) {
			return;
		}
		
		ObscuredPrefs.SetInt ("RESOULTION", 0);

		int width = ObscuredPrefs.GetInt ("SCREEN_WIDTH");
		int height = ObscuredPrefs.GetInt ("SCREEN_HEIGHT");

		Screen.SetResolution(width, height, true);
		
		gameObject.SendMessage("Move_Scene",Application.loadedLevelName,SendMessageOptions.DontRequireReceiver);
	}

}
