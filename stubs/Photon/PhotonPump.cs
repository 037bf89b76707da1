// Stand-in for Photon PUN 1.x's network dispatch: once per frame, right after the clock moves,
// completes the operations queued since the last pump and raises their callbacks. Operations
// queued by those callbacks wait for the next pump. An unreachable server drops the connection.
namespace StandIns
{
	internal static class PhotonPump
	{
		internal static void Run()
		{
			if (!Host.PhotonReachable && PhotonNetwork.state >= PhotonNetwork.St.Lobby)
			{
				PhotonNetwork.Drop();
				PhotonNetwork.Send("OnConnectionFail", DisconnectCause.TimeoutDisconnect);
				PhotonNetwork.Send("OnDisconnectedFromPhoton");
			}
			var ops = PhotonNetwork.queue.ToArray();
			PhotonNetwork.queue.Clear();
			foreach (var op in ops) op();
		}
	}
}
