/*
 * Links a networked HUD text object to the object it labels. The owner records its parent's view
 * ID through Set_Parent, streams the label text, that ID and the grade, and destroys the object
 * once the parent is gone. Other clients place it under the HUD root and copy the grade on each
 * update. Once the parent's view is found, they follow its "Pivot" child and set the label text
 * once.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class HUDText_Parent_Check : MonoBehaviour {

	GameObject parent = null;
	bool check_flag = false;
	int parent_ID = -1;

	PhotonView _PhotonView;

	HUDText _hudText;
	bool set_ID_flag = false;

	public UILabel grade_label;
	string grade;
	string grade_temp;

	void Start()
	{
		_PhotonView = GetComponent<PhotonView> ();

		_hudText = GetComponent<HUDText> ();

		if (_PhotonView.isMine == false) {
			GameObject child_hud = NGUITools.AddChild_NoCreateObject (HUDRoot.go, gameObject);
		} else {
			grade = grade_label.text;
		}
	}

	void Set_Parent(GameObject _parent)
	{
		parent = _parent;
		check_flag = true;

		PhotonView _PhotonView_Parent = parent.GetComponent<PhotonView>();

		parent_ID = _PhotonView_Parent.viewID;
	}

	void Update()
	{
		if(check_flag && _PhotonView.isMine && parent == null)
		{
			PhotonNetwork.Destroy(gameObject);
		}
	}

	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if(stream.isWriting)
		{
			if(_hudText)
			{
				// The write order must match the read order below.
				stream.SendNext(_hudText.Get_mList_Label());
				stream.SendNext (parent_ID); 
				stream.SendNext (grade_label.text);
			}
		}
		else
		{
			string text_temp = (string)stream.ReceiveNext();
			parent_ID = (int)stream.ReceiveNext();
			grade = (string)stream.ReceiveNext();

			grade_label.text = grade;
			
			// Once attached, later updates only refresh the grade.
			if(set_ID_flag)
			{
				return;
			}
			
			// A negative ID means the owner has no parent yet; -1 is the starting value.
			if(parent_ID >= 0)
			{
				Search_viewID(text_temp);
			}
		}
	}
	
	void Search_viewID(string ID)
	{
		gameObject.AddComponent<UIFollowTarget> ();

		PhotonView _PhotonView_Parent = PhotonView.Find(parent_ID);
		
		// If the view is not found yet, set_ID_flag stays false and the next update tries again.
		if(_PhotonView_Parent) 
		{
			Transform find_child = _PhotonView_Parent.gameObject.transform.Find("Pivot");
			gameObject.GetComponent<UIFollowTarget>().target = find_child;

			_hudText = GetComponent<HUDText>();
			_hudText.Set_mList_Label(ID);
			set_ID_flag = true;
		}
	}
}
