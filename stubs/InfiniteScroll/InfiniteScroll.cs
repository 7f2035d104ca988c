/*
 * Stand-in for the outside UI code of the recycling scroll list (InfiniteScroll,
 * IInfiniteScrollSetup, Item) that the ranking and national-flag lists sit on, written from its
 * callers. On a ScrollRect's content, Start makes the items "0".."N-1" from the prototype, lets the
 * sibling IInfiniteScrollSetup components fill each item and then finish their setup; as the
 * content scrolls, the item that left one end moves to the other and onUpdateItem gets its index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public interface IInfiniteScrollSetup
{
	void OnPostSetupItems();
	void OnUpdateItem(int itemCount, GameObject obj);
}

public class InfiniteScroll : UIBehaviour
{
	public enum Direction { Vertical, Horizontal }

	[System.Serializable]
	public class OnItemChangeEvent : UnityEvent<int, GameObject> { }

	[SerializeField] private RectTransform itemBase = null;
	[SerializeField] private int instantiateItemCount = 9;
	[SerializeField] private Direction direction = Direction.Vertical;

	public OnItemChangeEvent onUpdateItem = new OnItemChangeEvent();

	private readonly LinkedList<RectTransform> mItems = new LinkedList<RectTransform>();
	private int mFirstIndex;

	/// <summary>The length of one item along the scroll direction.</summary>
	public float ItemScale
	{
		get { return direction == Direction.Vertical ? itemBase.sizeDelta.y : itemBase.sizeDelta.x; }
	}

	protected override void Start()
	{
		var setups = GetComponents<IInfiniteScrollSetup>();
		itemBase.gameObject.SetActive(false);
		for (int i = 0; i < instantiateItemCount; i++)
		{
			var item = Instantiate(itemBase, transform);
			item.name = i.ToString();
			Place(item, i);
			item.gameObject.SetActive(true);
			mItems.AddLast(item);
			foreach (var setup in setups) setup.OnUpdateItem(i, item.gameObject);
		}
		foreach (var setup in setups) setup.OnPostSetupItems();
	}

	private void Update()
	{
		// how far the content has moved toward the later items
		var pos = ((RectTransform)transform).anchoredPosition;
		int first = Mathf.FloorToInt((direction == Direction.Vertical ? pos.y : -pos.x) / ItemScale);
		while (mFirstIndex < first)
		{
			var item = mItems.First.Value;
			mItems.RemoveFirst();
			mItems.AddLast(item);
			int index = mFirstIndex + mItems.Count;
			mFirstIndex++;
			Place(item, index);
			onUpdateItem.Invoke(index, item.gameObject);
		}
		while (mFirstIndex > first)
		{
			var item = mItems.Last.Value;
			mItems.RemoveLast();
			mItems.AddFirst(item);
			mFirstIndex--;
			Place(item, mFirstIndex);
			onUpdateItem.Invoke(mFirstIndex, item.gameObject);
		}
	}

	private void Place(RectTransform item, int index)
	{
		var offset = direction == Direction.Vertical ? new Vector2(0, -ItemScale * index) : new Vector2(ItemScale * index, 0);
		item.anchoredPosition = itemBase.anchoredPosition + offset;
	}
}

/// <summary>A list item that shows its index.</summary>
public class Item : UIBehaviour
{
	public void UpdateItem(int count)
	{
		var text = GetComponentInChildren<Text>();
		if (text != null) text.text = count.ToString();
	}
}
