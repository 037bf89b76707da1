// Stand-in for the NGUI add-ons UIReuseGrid (a scrolling grid that reuses its cells for a list of
// data items, IReuseCellData) and UIJoystick (an on-screen stick). The grid keeps the items in
// order; no cells are drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public interface IReuseCellData
{
	int Index { get; set; }
}

public class UIReuseGrid : MonoBehaviour
{
	[NonSerialized] List<IReuseCellData> items = new List<IReuseCellData>();

	public int MaxCellData { get { return items.Count; } }

	public void AddItem(IReuseCellData item, bool refresh)
	{
		items.Add(item);
	}

	// Removes the item and renumbers the rest by their place in the list.
	public void RemoveItem(IReuseCellData item, bool refresh)
	{
		if (item == null || !items.Remove(item)) return;
		for (int i = 0; i < items.Count; i++) items[i].Index = i;
	}

	public IReuseCellData GetCellData(int index)
	{
		return index >= 0 && index < items.Count ? items[index] : null;
	}

	public void ClearItem(bool refresh) { items.Clear(); }

	// Redraws the cells from the data: nothing to draw here.
	public void UpdateAllCellData() { }
}

public class UIJoystick : MonoBehaviour
{
	// The stick's deflection, each axis in -1..1.
	public Vector2 position = Vector2.zero;

	public void ResetJoystick() { position = Vector2.zero; }
}
