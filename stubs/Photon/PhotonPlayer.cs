// Stand-in for Photon PUN 1.x's PhotonPlayer, RoomInfo and Room: views onto the in-process
// server's players and rooms (PhotonNetwork.cs). Room property writes reach the server room.
using System.Linq;
using StandIns;

public class PhotonPlayer
{
	internal int id;

	internal PhotonPlayer(int id, string name)
	{
		this.id = id;
		this.name = name;
	}

	public string name { get; internal set; }
	public int ID { get { return id; } }

	// A player of the current room by actor number, else null.
	public static PhotonPlayer Find(int ID)
	{
		var r = PhotonNetwork.current;
		return r == null ? null : r.players.FirstOrDefault(p => p.ID == ID);
	}

	public override string ToString() { return "#" + ID.ToString("00") + " '" + name + "'"; }
}

public class RoomInfo
{
	internal ServerRoom r;

	internal RoomInfo(ServerRoom r) { this.r = r; }

	public string name { get { return r.name; } }
	public int playerCount { get { return r.players.Count; } }
}

public class Room : RoomInfo
{
	internal Room(ServerRoom r) : base(r) { }

	public int maxPlayers
	{
		get { return r.max; }
		set { Host.Record("Room.maxPlayers", r.name, value); r.max = value; }
	}

	public bool visible
	{
		get { return r.visible; }
		set { Host.Record("Room.visible", r.name, value); r.visible = value; }
	}

	public bool open
	{
		get { return r.open; }
		set { Host.Record("Room.open", r.name, value); r.open = value; }
	}
}
