// PLACEHOLDER (to be replaced by the Photon stand-in): the network pump the frame loop calls.
namespace StandIns
{
	internal static class PhotonPump
	{
		internal static void Run() { }
	}
}
