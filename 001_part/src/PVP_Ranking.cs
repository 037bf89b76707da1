/*
 * Keeps a kill-count ranking on the master client and tells each player its place. A client adds
 * new kills to its own total and sends that total to the master. The master replaces the player's
 * entry, sorts the list from most kills down and sends each listed player its one-based rank. The
 * master also removes players who disconnect. When update_flag is set, OnPhotonSerializeView
 * copies the list to other clients.
 */
using UnityEngine;
using System.Collections.Generic;

public class PVP_Ranking : MonoBehaviour {

	public PhotonView _PhotonView;

	/// <summary>
	/// One ranking entry: a player and the kill total last reported for that player.
	/// </summary>
	public struct RANKING_DARA
	{
		public PhotonPlayer player;
		public int kill_count;
	}

	public List<RANKING_DARA> _RANKING_DARA = new List<RANKING_DARA> ();
	public UILabel label;

	public bool update_flag = false;
	/// <summary>
	/// This client's own running kill total; the whole total is sent each time, not the increment.
	/// </summary>
	public int kill_count = 0;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}


	//상대 플레이어를 죽여서 상대 플레이어 데이타를 마스터에게 전송
	//전송 하기전 킬 카운트 합산하여 보냄
	void Set_Update_Kill_Data(int count)
	{
		Debug.Log("Set_Update_Kill_Data: " + count + "==============================");
		// A count of 0 adds nothing but still re-sends the current total to the master.
		kill_count += count;
		Debug.Log("PhotonNetwork.isMasterClient: " + PhotonNetwork.isMasterClient);
		_PhotonView.RPC("Net_Set_Kill_Count", PhotonTargets.MasterClient, PhotonNetwork.player, kill_count);
	}


	void Set_Ranking_Data(PhotonPlayer _player, int _count)
	{
		//이미 자료가 있는 경우
		bool find_flag = _RANKING_DARA.Exists(delegate(RANKING_DARA data)
		                                      {
			// Entries are matched by player name, so a player who rejoins under the same name
			// reuses the old entry.
			if(data.player.name == _player.name)
			{
				return true;
			}
			return false;
		});

		//현재 접속시 이전 자료가 있으면
		if(find_flag)
		{
			int index = _RANKING_DARA.FindIndex(delegate(RANKING_DARA data) 
			                                    {
				if(data.player.name == _player.name)
				{
					return true;
				}
				return false;
			});

			RANKING_DARA temp = new RANKING_DARA();
			temp = _RANKING_DARA[index];
			temp.player = _player;
			// The stored count is replaced, not added to, because clients send running totals.
			temp.kill_count = _count;

			_RANKING_DARA[index] = temp;
		}
		//현재 플레이어가 처음 접속을 한 경우
		else
		{
			_RANKING_DARA.Add( Get_RANKING_DARA_Data(_player, _count));
		}

		// Sorting after every change keeps list order equal to rank order. Example: totals 3, 5, 1
		// sort to 5, 3, 1 and get ranks 1, 2, 3.
		_RANKING_DARA.Sort(userDefineComparator);

		Send_Rank();

		update_flag = true;
	}


	RANKING_DARA Get_RANKING_DARA_Data(PhotonPlayer _player, int _count)
	{
		RANKING_DARA temp = new RANKING_DARA ();
		
		temp.player = _player;
		temp.kill_count = _count;
		
		return temp;
	}


	/// <summary>
	/// Comparing the second entry to the first reverses the usual order, so higher totals sort
	/// first.
	/// </summary>
	int userDefineComparator(RANKING_DARA comparator1, RANKING_DARA comparator2)
	{
		//5 4 3 2 1
		return comparator2.kill_count.CompareTo(comparator1.kill_count);
	}

	//=========================================================
	void OnMasterClientSwitched()
	{
		Debug.Log("OnMasterClientSwitched===============");
		
		
		//방장이 바뀐 경우, 마스터 값으로 동시화 작업
		//동시화 작업으로 값을 초기화 해 준다
		if(PhotonNetwork.isMasterClient)
		{
			// A new master re-sends its own unchanged total to itself, which re-sorts the list it
			// holds and sends fresh ranks to every player in it.
			Set_Update_Kill_Data(0);
		}
	}
	
	void OnPhotonPlayerDisconnected(PhotonPlayer player)
	{
		Debug.Log("Disconnected: " + player + " : " + player.name);
		
		//마스터에서만 Ranking 처리
		if(PhotonNetwork.isMasterClient)
		{
			Del_Ranking_Data(player);
		}
	}

	void Del_Ranking_Data(PhotonPlayer _player)
	{

		//이미 자료가 있는 경우
		bool find_flag = _RANKING_DARA.Exists(delegate(RANKING_DARA data)
		                                      {
			// Removal matches the PhotonPlayer itself rather than its name.
			if(data.player == _player)
			{
				return true;
			}
			return false;
		});
		
		//현재 접속시 이전 자료가 있으면
		if(find_flag)
		{
			int index = _RANKING_DARA.FindIndex(delegate(RANKING_DARA data) 
			                                    {
				if(data.player == _player)
				{
					return true;
				}
				return false;
			});

			_RANKING_DARA.RemoveAt(index);

			_RANKING_DARA.Sort(userDefineComparator);

			Send_Rank();

			update_flag = true;

		}
	}


	[PunRPC]
	void Net_Set_Kill_Count(PhotonPlayer _player, int _kill_count)
	{
		Debug.Log("Net_Set_Kill_Count_player: " + _player + "Net_Set_Kill_Count_kill_count: " + _kill_count);
		Set_Ranking_Data(_player, _kill_count);
	}


	void Send_Rank()
	{
		int rank = 1;
		foreach (RANKING_DARA _data in _RANKING_DARA) 
		{
			// rank++ gives the first entry 1, and each player receives only its own rank.
			_PhotonView.RPC("Net_Set_Rank", _data.player, rank++);
		}
	}

	[PunRPC]
	void Net_Set_Rank(int _rank)
	{
		Debug.Log("Net_Set_Rank: " + _rank);
		label.text = "PVP Ranking: " + _rank;
	}

	//==================================================
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) 
	{ 
		if (stream.isWriting) 
		{ 
			// The writer always sends the flag, the count and the entries, then clears update_flag
			// so later writes report no change.
			stream.SendNext(update_flag);
			stream.SendNext(_RANKING_DARA.Count);

			foreach (RANKING_DARA _data in _RANKING_DARA) 
			{
				stream.SendNext(_data.player);
				stream.SendNext(_data.kill_count);
			}

			update_flag = false;
		} 
		else 
		{
			update_flag = (bool)stream.ReceiveNext();
			Debug.Log("OnPhotonSerializeView ======================= " + update_flag);

			// Readers rebuild the list only when the flag says it changed.
			if(update_flag)
			{
				_RANKING_DARA.Clear();

				int member_count = (int)stream.ReceiveNext();
				for(int i=0; i<member_count; i++)
				{
					PhotonPlayer _player = (PhotonPlayer)stream.ReceiveNext();
					int _count = (int)stream.ReceiveNext();
					
					_RANKING_DARA.Add(Get_RANKING_DARA_Data(_player, _count));
				}
			}
		} 
	}
}
