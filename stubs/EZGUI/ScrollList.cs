// Stand-in for the EZ GUI kit's scroll list (UIScrollList, UIListItemContainer, IUIListObject and the
// item-snapped delegate), written for this project from the game's calls. The list keeps its items in order
// (as children of the list), a snapped item and a scroll position 0..1; nothing is drawn or dragged.
using System.Collections.Generic;
using UnityEngine;

public interface IUIListObject : IUIObject { }

public delegate void ItemSnappedDelegate(IUIListObject item);

public class UIListItemContainer : MonoBehaviour, IUIListObject { }

public class UIScrollList : MonoBehaviour
{
	private const float ItemSpacing = 100f;	// layout step between items (no art, so a fixed size)

	private readonly List<IUIListObject> _items = new List<IUIListObject>();
	private IUIListObject _snapped;
	private float _position;
	private ItemSnappedDelegate _snappedDelegate;
	private int _scrollTarget = -1;	// item a timed ScrollToItem is moving to
	private float _scrollLeft;

	public int Count { get { return _items.Count; } }

	public IUIListObject SnappedItem { get { return _snapped; } }

	public float ScrollPosition
	{
		get { return _position; }
		set { _position = value; }
	}

	/// <summary>Adds an object as an item; it takes the object's list item component, adding a container if it has none.</summary>
	public IUIListObject AddItem(GameObject itemGO)
	{
		IUIListObject item = null;
		foreach (Component c in itemGO.GetComponents<Component>())
		{
			item = c as IUIListObject;
			if (item != null)
				break;
		}
		if (item == null)
			item = itemGO.AddComponent<UIListItemContainer>();
		AddItem(item);
		return item;
	}

	public void AddItem(IUIListObject item) { InsertItem(item, _items.Count); }

	// text: the label to give the item; null keeps its own.
	public void AddItem(IUIListObject item, string text) { InsertItem(item, _items.Count); }

	public void InsertItem(IUIListObject item, int position)
	{
		if (position < 0 || position > _items.Count)
			position = _items.Count;
		item.transform.parent = transform;
		_items.Insert(position, item);
		PositionItems();
	}

	public void RemoveItem(int index, bool destroy)
	{
		if (index < 0 || index >= _items.Count)
			return;
		IUIListObject item = _items[index];
		_items.RemoveAt(index);
		if (_snapped == item)
			_snapped = null;
		if (destroy)
			Destroy(item.transform.gameObject);
		else
			item.transform.parent = null;
		PositionItems();
	}

	public IUIListObject GetItem(int index)
	{
		return index >= 0 && index < _items.Count ? _items[index] : null;
	}

	/// <summary>Lays the items out top to bottom in list order (each keeps its own z).</summary>
	public void PositionItems()
	{
		for (int i = 0; i < _items.Count; i++)
		{
			Transform t = _items[i].transform;
			t.localPosition = new Vector3(0f, -ItemSpacing * i, t.localPosition.z);
		}
	}

	public void AddItemSnappedDelegate(ItemSnappedDelegate del) { _snappedDelegate += del; }

	/// <summary>Scrolls to the item over the given seconds (0: at once); when it arrives it is snapped.</summary>
	public void ScrollToItem(int index, float scrollTime)
	{
		if (index < 0 || index >= _items.Count)
			return;
		if (scrollTime <= 0f)
		{
			_scrollTarget = -1;
			Snap(index);
		}
		else
		{
			_scrollTarget = index;
			_scrollLeft = scrollTime;
		}
	}

	void Update()
	{
		if (_scrollTarget < 0)
			return;
		_scrollLeft -= Time.deltaTime;
		if (_scrollLeft > 0f)
			return;
		int index = _scrollTarget;
		_scrollTarget = -1;
		if (index < _items.Count)
			Snap(index);
	}

	private void Snap(int index)
	{
		_snapped = _items[index];
		_position = _items.Count > 1 ? index / (float)(_items.Count - 1) : 0f;
		if (_snappedDelegate != null)
			_snappedDelegate(_snapped);
	}
}
