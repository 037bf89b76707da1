using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Point shop on the object named Shop_Point; Item_Point buys pack 'index' through the store.
/// </summary>
public class Shop_Point : MonoBehaviour {

	// Points of each pack, by the pack's index.
	public int[] points;

	public void Buy_Point(int index)
	{
		Debug.Log("Buy_Point: " + index);
		InAppStore.Purchase(index, (paid) => OnPurchase(index, paid));
	}

	void OnPurchase(int index, bool paid)
	{
		Debug.Log("OnPurchase: " + index + " paid: " + paid);

		// An unpaid pack is not credited.
		if(!paid)
		{
			return;
		}

		// START_CHARACTER is stored one-based.
		int data_save_slot = ObscuredPrefs.GetInt("START_CHARACTER") - 1;

		float player_point = ObscuredPrefs.GetFloat("PLAYER_POINT_" + data_save_slot);
		ObscuredPrefs.SetFloat("PLAYER_POINT_" + data_save_slot, player_point + points[index]);
		ObscuredPrefs.SetInt("PLAYER_PAY_" + data_save_slot, 1);
		ObscuredPrefs.SetInt("PAYMENT_FLAG", 1);
	}
}
