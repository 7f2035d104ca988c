/*
 * Gives InfiniteScroll items indexes with no limit. After setup it listens for item updates and
 * lets the parent ScrollRect move freely, and each update passes its index to the item's Item
 * component.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(InfiniteScroll))]
public class ItemControllerInfinite : UIBehaviour, IInfiniteScrollSetup {

	public void OnPostSetupItems()
	{
		var infiniteScroll = GetComponent<InfiniteScroll>();
		infiniteScroll.onUpdateItem.AddListener(OnUpdateItem);

		// movementTypeをUnrestrictedにすることで無限方向にスクロールされる
		GetComponentInParent<UnityEngine.UI.ScrollRect>().movementType =  UnityEngine.UI.ScrollRect.MovementType.Unrestricted;
	}

	public void OnUpdateItem(int itemCount, GameObject obj)
	{
		var item = obj.GetComponentInChildren<Item>();
		item.UpdateItem(itemCount);
	}
}
