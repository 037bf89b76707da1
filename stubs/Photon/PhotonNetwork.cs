// Stand-in for Photon PUN 1.x's PhotonNetwork and its small types (ConnectionState, PeerState,
// DisconnectCause, RoomOptions, TypedLobby, AuthenticationValues, FriendInfo), backed by an
// in-process server: rooms, users and players per game version. Operations complete at the next
// frame's pump (PhotonPump.cs), which raises their callbacks; Disconnect is immediate.
// Records (Host.Calls): PhotonNetwork.ConnectToMaster(addr, port, appId, version),
// PhotonNetwork.ConnectUsingSettings(version), PhotonNetwork.Disconnect(),
// PhotonNetwork.JoinRandomRoom(), PhotonNetwork.JoinRoom(name),
// PhotonNetwork.CreateRoom(name, options, lobby | name, visible, open, max),
// PhotonNetwork.FindFriends(names[]), PhotonNetwork.Instantiate(path, pos, rot, group),
// PhotonNetwork.InstantiateSceneObject(path, pos, rot, group, data), PhotonNetwork.Destroy(go),
// PhotonView.RPC(viewID, method, target, args...), PhotonView.TransferOwnership(viewID, ownerId),
// Room.maxPlayers / Room.visible / Room.open(room, value).
using System;
using System.Collections.Generic;
using System.Linq;
using StandIns;
using UnityEngine;
using Object = UnityEngine.Object;

public enum ConnectionState { Disconnected, Connecting, Connected, Disconnecting }

public enum PeerState { Disconnected, ConnectingToMasterserver, JoinedLobby, Joining, Joined }

public enum DisconnectCause { ExceptionOnConnect, TimeoutDisconnect, DisconnectByServer }

public class RoomOptions
{
	public byte maxPlayers;
}

public class TypedLobby { }

public class AuthenticationValues
{
	public string UserId;
}

public class FriendInfo
{
	public string Name { get; internal set; }
	public bool IsOnline { get; internal set; }
	public string Room { get; internal set; }
	public bool IsInRoom { get { return !string.IsNullOrEmpty(Room); } }
}

namespace StandIns
{
	// A room on the in-process server.
	internal sealed class ServerRoom
	{
		internal string version, name;
		internal int max, nextActor = 1, masterId;
		internal bool open = true, visible = true;
		internal List<PhotonPlayer> players = new List<PhotonPlayer>();

		internal PhotonPlayer Master
		{
			get { return players.FirstOrDefault(p => p.ID == masterId) ?? players.OrderBy(p => p.ID).FirstOrDefault(); }
		}

		internal PhotonPlayer Add(PhotonPlayer p)
		{
			p.id = nextActor++;
			players.Add(p);
			return p;
		}
	}
}

public static class PhotonNetwork
{
	internal enum St { Disconnected, Connecting, Lobby, Joining, Joined }

	// Server state (per game version) and this client's state.
	internal static List<ServerRoom> rooms = new List<ServerRoom>();
	internal static List<KeyValuePair<string, string>> users = new List<KeyValuePair<string, string>>();
	internal static St state = St.Disconnected;
	internal static string version = "";
	internal static int session;
	internal static ServerRoom current;
	internal static Room currentRoom;
	internal static PhotonPlayer local = new PhotonPlayer(-1, "");
	internal static List<Action> queue = new List<Action>();
	internal static Dictionary<int, int> lastViewSub = new Dictionary<int, int>();

	public static AuthenticationValues AuthValues { get; set; }
	public static List<FriendInfo> Friends { get; internal set; }

	public static string playerName { get { return local.name; } set { local.name = value; } }
	public static PhotonPlayer player { get { return local; } }
	public static Room room { get { return current == null ? null : currentRoom; } }
	public static PhotonPlayer masterClient { get { return current == null ? null : current.Master; } }
	public static bool isMasterClient { get { return current != null && current.Master == local; } }

	public static PhotonPlayer[] playerList
	{
		get { return current == null ? new[] { local } : current.players.OrderBy(p => p.ID).ToArray(); }
	}

	public static PhotonPlayer[] otherPlayers
	{
		get { return current == null ? new PhotonPlayer[0] : current.players.Where(p => p != local).OrderBy(p => p.ID).ToArray(); }
	}

	public static bool connected { get { return state >= St.Lobby; } }
	public static bool connecting { get { return state == St.Connecting; } }

	public static ConnectionState connectionState
	{
		get { return state == St.Disconnected ? ConnectionState.Disconnected : state == St.Connecting ? ConnectionState.Connecting : ConnectionState.Connected; }
	}

	public static PeerState connectionStateDetailed
	{
		get
		{
			switch (state)
			{
				case St.Connecting: return PeerState.ConnectingToMasterserver;
				case St.Lobby: return PeerState.JoinedLobby;
				case St.Joining: return PeerState.Joining;
				case St.Joined: return PeerState.Joined;
				default: return PeerState.Disconnected;
			}
		}
	}

	static IEnumerable<ServerRoom> VersionRooms { get { return rooms.Where(r => r.version == version); } }

	public static int countOfRooms { get { return VersionRooms.Count(); } }
	public static int countOfPlayersInRooms { get { return VersionRooms.Sum(r => r.players.Count); } }

	public static int countOfPlayers
	{
		get { return countOfPlayersInRooms + users.Count(u => u.Key == version) + (connected && current == null ? 1 : 0); }
	}

	public static RoomInfo[] GetRoomList()
	{
		if (state != St.Lobby) return new RoomInfo[0];
		return VersionRooms.Where(r => r.visible).Select(r => new RoomInfo(r)).ToArray();
	}

	// ---- connection ----

	public static bool ConnectToMaster(string masterServerAddress, int port, string appID, string gameVersion)
	{
		Host.Record("PhotonNetwork.ConnectToMaster", masterServerAddress, port, appID, gameVersion);
		// Unlike PUN, which connects to the given master server, this stub only records the
		// address, port and app ID and joins its in-process server for gameVersion.
		return Connect(gameVersion);
	}

	public static bool ConnectUsingSettings(string gameVersion)
	{
		Host.Record("PhotonNetwork.ConnectUsingSettings", gameVersion);
		return Connect(gameVersion);
	}

	static bool Connect(string gameVersion)
	{
		if (state != St.Disconnected)
		{
			Debug.LogWarning("Connect failed: can only connect while disconnected (state " + connectionStateDetailed + ").");
			return false;
		}
		version = gameVersion ?? "";
		state = St.Connecting;
		session++;
		// On success this pump raises only OnJoinedLobby and then OnReceivedRoomListUpdate. PUN
		// raises OnConnectedToPhoton before these, but this stub never sends it.
		Later(() =>
		{
			if (!Host.PhotonReachable)
			{
				state = St.Disconnected;
				session++;
				Send("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect);
				return;
			}
			state = St.Lobby;
			int s = session;
			Send("OnJoinedLobby");
			if (s == session && state == St.Lobby) Send("OnReceivedRoomListUpdate");
		});
		return true;
	}

	public static void Disconnect()
	{
		Host.Record("PhotonNetwork.Disconnect");
		if (state == St.Disconnected) return;
		Drop();
		Later(() => Send("OnDisconnectedFromPhoton"));
	}

	// Leaves room and server at once; pending operations of the old connection are dropped.
	internal static void Drop()
	{
		Leave();
		state = St.Disconnected;
		session++;
	}

	// ---- rooms ----

	static bool InLobby(string op)
	{
		if (state == St.Lobby) return true;
		Debug.LogWarning(op + " failed: the client is not in the lobby (state " + connectionStateDetailed + ").");
		return false;
	}

	public static bool JoinRandomRoom()
	{
		Host.Record("PhotonNetwork.JoinRandomRoom");
		if (!InLobby("JoinRandomRoom")) return false;
		state = St.Joining;
		Later(() =>
		{
			var r = VersionRooms.FirstOrDefault(x => x.open && x.visible && !Full(x));
			if (r == null) Fail("OnPhotonRandomJoinFailed", 32760, "No match found");
			else Joined(r);
		});
		return true;
	}

	public static bool JoinRoom(string roomName)
	{
		Host.Record("PhotonNetwork.JoinRoom", roomName);
		if (!InLobby("JoinRoom")) return false;
		state = St.Joining;
		Later(() =>
		{
			var r = VersionRooms.FirstOrDefault(x => x.name == roomName);
			if (r == null) Fail("OnPhotonJoinRoomFailed", 32758, "Game does not exist");
			else if (!r.open || Full(r)) Fail("OnPhotonJoinRoomFailed", 32765, "Game closed or full");
			else Joined(r);
		});
		return true;
	}

	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		Host.Record("PhotonNetwork.CreateRoom", roomName, roomOptions, typedLobby);
		return Create(roomName, true, true, roomOptions == null ? 0 : roomOptions.maxPlayers);
	}

	public static bool CreateRoom(string roomName, bool isVisible, bool isOpen, int maxPlayers)
	{
		Host.Record("PhotonNetwork.CreateRoom", roomName, isVisible, isOpen, maxPlayers);
		return Create(roomName, isVisible, isOpen, maxPlayers);
	}

	static bool Create(string name, bool visible, bool open, int max)
	{
		if (!InLobby("CreateRoom")) return false;
		state = St.Joining;
		Later(() =>
		{
			string n = name ?? Guid.NewGuid().ToString();
			if (VersionRooms.Any(x => x.name == n)) { Fail("OnPhotonCreateRoomFailed", 32766, "A game with the specified id already exists."); return; }
			var r = new ServerRoom { version = version, name = n, max = max, visible = visible, open = open };
			rooms.Add(r);
			Joined(r);
		});
		return true;
	}

	static bool Full(ServerRoom r) { return r.max > 0 && r.players.Count >= r.max; }

	static void Fail(string callback, int code, string message)
	{
		state = St.Lobby;
		Send(callback, (object)new object[] { (short)code, message });
	}

	static void Joined(ServerRoom r)
	{
		Enter(r);
		Send("OnJoinedRoom");
	}

	internal static void Enter(ServerRoom r)
	{
		Leave();
		r.Add(local);
		current = r;
		currentRoom = new Room(r);
		state = St.Joined;
	}

	internal static void Leave()
	{
		if (current == null) return;
		current.players.Remove(local);
		if (current.masterId == local.ID) current.masterId = 0;
		if (current.players.Count == 0) rooms.Remove(current);
		current = null;
		currentRoom = null;
		local.id = -1;
		state = St.Lobby;
	}

	// ---- friends ----

	public static bool FindFriends(string[] friendsToFind)
	{
		Host.Record("PhotonNetwork.FindFriends", new object[] { friendsToFind });
		if (!InLobby("FindFriends")) return false;
		var names = (friendsToFind ?? new string[0]).ToArray();
		string me = AuthValues != null && !string.IsNullOrEmpty(AuthValues.UserId) ? AuthValues.UserId : playerName;
		Later(() =>
		{
			Friends = names.Select(n =>
			{
				var r = VersionRooms.FirstOrDefault(x => x.players.Any(p => p.name == n));
				bool online = r != null || users.Any(u => u.Key == version && u.Value == n) || (n == me && connected);
				return new FriendInfo { Name = n, IsOnline = online, Room = r == null ? "" : r.name };
			}).ToList();
			Send("OnUpdatedFriendList");
		});
		return true;
	}

	// ---- instantiation ----

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
	{
		Host.Record("PhotonNetwork.Instantiate", prefabName, position, rotation, group);
		if (current == null) { Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room."); return null; }
		// The group argument is only recorded. In PUN it sets the interest group of the new
		// object's views.
		return Spawn(prefabName, position, rotation, local.ID);
	}

	public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data)
	{
		Host.Record("PhotonNetwork.InstantiateSceneObject", prefabName, position, rotation, group, data);
		if (current == null) { Debug.LogError("Failed to InstantiateSceneObject prefab: " + prefabName + ". Client should be in a room."); return null; }
		if (!isMasterClient) { Debug.LogError("Failed to InstantiateSceneObject prefab: " + prefabName + ". Client is not the MasterClient."); return null; }
		// The data array is only recorded. PUN would hand it to the new views as their
		// instantiationData, but this stub passes it nowhere.
		return Spawn(prefabName, position, rotation, 0);
	}

	static GameObject Spawn(string path, Vector3 position, Quaternion rotation, int owner)
	{
		var asset = Resources.Load(path) as GameObject;
		if (asset == null) { Debug.LogError("Failed to Instantiate prefab: " + path + ". Verify the Prefab is in a Resources folder."); return null; }
		return (GameObject)Engine.Clone(asset, position, rotation, g =>
		{
			var views = g.SelfAndDescendants(true).SelectMany(x => x.GetComponents<PhotonView>()).ToArray();
			// PUN logs an error and returns null for a prefab without a PhotonView. This stub adds
			// one to the clone instead.
			if (views.Length == 0) views = new[] { g.AddComponent<PhotonView>() };
			foreach (var v in views)
			{
				v.viewID = NewViewId(owner);
				v.ownerId = owner;
			}
		});
	}

	// actor x 1000 + n (scene views: actor 0), skipping IDs in use.
	internal static int NewViewId(int actor)
	{
		lastViewSub.TryGetValue(actor, out int sub);
		for (int i = 0; i < 999; i++)
		{
			sub = sub % 999 + 1;
			if (PhotonView.Find(actor * 1000 + sub) == null) break;
		}
		lastViewSub[actor] = sub;
		return actor * 1000 + sub;
	}

	public static void Destroy(GameObject targetGo)
	{
		Host.Record("PhotonNetwork.Destroy", targetGo);
		if (targetGo == null) { Debug.LogError("PhotonNetwork.Destroy: the GameObject is null."); return; }
		var view = targetGo.GetComponent<PhotonView>();
		if (view == null) { Debug.LogError("Failed to 'network-remove' GameObject because it has no PhotonView: " + targetGo.name); return; }
		if (current != null && !view.isMine)
		{
			Debug.LogError("Failed to 'network-remove' GameObject. Client is neither owner nor masterClient taking over for owner who left: " + view);
			return;
		}
		// Only the local object is destroyed. PUN also removes it on the other clients in the
		// room.
		Object.Destroy(targetGo);
	}

	// ---- pump support ----

	// Queues an operation's completion for the next pump; it is dropped if the connection changed.
	internal static void Later(Action a)
	{
		int s = session;
		queue.Add(() => { if (s == session) a(); });
	}

	internal static void Send(string callback, params object[] args)
	{
		Messaging.SendToAll(callback, args == null || args.Length == 0 ? null : args);
	}
}
