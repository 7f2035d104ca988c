/*
 * Lets the parent ScrollRect move freely. OnUpdateItem fills an Item only until OnPostSetupItems
 * sets isSetuped; after that every call returns at once, and this class adds no listener to
 * onUpdateItem itself.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(InfiniteScroll))]
public class ItemControllerLoop : UIBehaviour, IInfiniteScrollSetup {

	bool isSetuped;

	public void OnPostSetupItems() {
		// loopのItemControllerはOnPostSetupItems()とOnUpdateItem()両方で処理する

		GetComponentInParent<UnityEngine.UI.ScrollRect>().movementType =  UnityEngine.UI.ScrollRect.MovementType.Unrestricted;
		isSetuped = true;
	}

	public void OnUpdateItem(int itemCount, GameObject obj) {
		if (isSetuped) return;

		var item = obj.GetComponentInChildren<Item>();
		item.UpdateItem(itemCount);
	}
}
