/*
 * Start counts the siblings before this item to get its index, so the third child gets 2; OnClick
 * passes that index to Shop_Point.Buy_Point.
 */
using UnityEngine;

public class Item_Point : MonoBehaviour 
{
	public int index;

	Shop_Point _Shop_Point;

	void Start () 
	{
		index = 0;

		// 아이템 구분 인덱스
		foreach(Transform child in transform.parent) 
		{
			if(child == transform)
			{
				// 자식이 나왔으면 종료
				break;
			}

			index++;
		}

		_Shop_Point = GameObject.Find("Shop_Point").GetComponent<Shop_Point>();
	}

	void OnClick()
	{
		Debug.Log(index + "번 째 아이템 클릭됨");

		if(_Shop_Point)
		{
			_Shop_Point.Buy_Point(index);
		}
	}

	void Update () 
	{
	}
}
