/// <summary>
/// One cell of the reuse grids (friends, players, raids, ranking).
/// </summary>
public class ItemCellData : IReuseCellData
{
	public int Index { get; set; }

	public string player_id;
	public PhotonPlayer player;
	public string ImgName;
	public string scene;
	public string scene_id;
}
