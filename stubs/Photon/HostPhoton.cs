// Stand-in host hooks for the in-process Photon server (stub-only): seed rooms and users per game
// version, put this client in a room, add/remove remote players, switch the master client, deliver
// incoming RPCs, run OnPhotonSerializeView between two views, and cut the network.
using System.Linq;
using UnityEngine;

namespace StandIns
{
	public static partial class Host
	{
		// False: the pump drops the connection (OnConnectionFail, OnDisconnectedFromPhoton) and
		// connects fail (OnFailedToConnectToPhoton).
		public static bool PhotonReachable = true;

		// A room on the server of that game version; the named players get actor numbers 1, 2, ...
		public static Room AddServerRoom(string version, string room, int max, bool open, bool visible, params string[] players)
		{
			var r = PhotonNetwork.rooms.FirstOrDefault(x => x.version == version && x.name == room);
			if (r == null) PhotonNetwork.rooms.Add(r = new ServerRoom { version = version, name = room });
			r.max = max;
			r.open = open;
			r.visible = visible;
			foreach (var p in players ?? new string[0]) r.Add(new PhotonPlayer(0, p));
			return new Room(r);
		}

		// A user online on that version's server, in no room.
		public static void AddServerUser(string version, string name)
		{
			PhotonNetwork.users.Add(new System.Collections.Generic.KeyValuePair<string, string>(version, name));
		}

		// Joins (or creates, max 20) the room of the current version at once, without callbacks.
		// Not as master: a remote player "Master" is added first if the room is empty.
		public static Room EnterRoom(string room, bool asMaster = true)
		{
			PhotonNetwork.Drop();
			var r = PhotonNetwork.rooms.FirstOrDefault(x => x.version == PhotonNetwork.version && x.name == room);
			if (r == null) PhotonNetwork.rooms.Add(r = new ServerRoom { version = PhotonNetwork.version, name = room, max = 20 });
			if (!asMaster && r.players.Count == 0) r.Add(new PhotonPlayer(0, "Master"));
			PhotonNetwork.Enter(r);
			r.masterId = asMaster ? PhotonNetwork.player.ID : r.players.Where(p => p != PhotonNetwork.player).Min(p => p.ID);
			return PhotonNetwork.room;
		}

		// A remote player joins the current room: OnPhotonPlayerConnected(p).
		public static PhotonPlayer AddRemotePlayer(string name)
		{
			var r = PhotonNetwork.current;
			if (r == null) { Debug.LogError("AddRemotePlayer: the client is not in a room."); return null; }
			var p = r.Add(new PhotonPlayer(0, name));
			PhotonNetwork.Send("OnPhotonPlayerConnected", p);
			return p;
		}

		// A remote player leaves: OnPhotonPlayerDisconnected(p), then OnMasterClientSwitched(new) if it was master.
		public static void RemoveRemotePlayer(PhotonPlayer p)
		{
			var r = PhotonNetwork.current;
			if (r == null || p == null || p == PhotonNetwork.player || !r.players.Contains(p)) { Debug.LogError("RemoveRemotePlayer: " + p + " is not a remote player of this room."); return; }
			var master = r.Master;
			r.players.Remove(p);
			if (r.masterId == p.ID) r.masterId = 0;
			PhotonNetwork.Send("OnPhotonPlayerDisconnected", p);
			if (master == p) PhotonNetwork.Send("OnMasterClientSwitched", r.Master);
		}

		// Makes p the master client: OnMasterClientSwitched(p).
		public static void SetMasterClient(PhotonPlayer p)
		{
			var r = PhotonNetwork.current;
			if (r == null || p == null || !r.players.Contains(p)) { Debug.LogError("SetMasterClient: " + p + " is not in this room."); return; }
			r.masterId = p.ID;
			PhotonNetwork.Send("OnMasterClientSwitched", p);
		}

		// An incoming RPC from sender, run on view's [PunRPC] methods.
		public static void DeliverRpc(PhotonView view, string method, PhotonPlayer sender, params object[] args)
		{
			view.Execute(method, args, sender);
		}

		// The writer's observers write a fresh stream, the reader's (if any) read the same boxed
		// values; info.sender is the writer's owner. Returns the values written.
		public static object[] Serialize(PhotonView writer, PhotonView reader)
		{
			var stream = new PhotonStream(true);
			writer.Observe(stream, new PhotonMessageInfo(writer.owner, writer));
			if (reader != null)
			{
				stream.StartReading();
				reader.Observe(stream, new PhotonMessageInfo(writer.owner, reader));
			}
			return stream.data.ToArray();
		}

		// The reader's observers read the given values as sent by the reader's owner.
		public static void FeedStream(PhotonView reader, params object[] values)
		{
			var stream = new PhotonStream(false);
			stream.data.AddRange(values ?? new object[] { null });
			reader.Observe(stream, new PhotonMessageInfo(reader.owner, reader));
		}
	}
}
