/*
 * Like the unlimited controller, but limited to max items: the parent ScrollRect is clamped and
 * the content is sized to hold exactly max items.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(InfiniteScroll))]
public class ItemControllerLimited : UIBehaviour, IInfiniteScrollSetup {

	[Range(1, 999)]
	[SerializeField]
	private int max = 30;

	public void OnPostSetupItems()
	{
		var infiniteScroll = GetComponent<InfiniteScroll>();
		infiniteScroll.onUpdateItem.AddListener(OnUpdateItem);

		// movementTypeをClampedにすることで制限外にはスクロールできない
		GetComponentInParent<UnityEngine.UI.ScrollRect>().movementType =  UnityEngine.UI.ScrollRect.MovementType.Clamped;

		// スクロールバーの大きさを調整（ scrollrectのcontentの大きさを調整するだけ）
		// sizeDelta = 高さ
		var scrt = GetComponent<RectTransform>();
		var size = scrt.sizeDelta;
		// For example, an ItemScale of 100 and a max of 30 give a content height of 3000, which
		// sets the scroll range and the scroll bar size.
		size.y = infiniteScroll.ItemScale * max;
		scrt.sizeDelta = size;
	}

	public void OnUpdateItem(int itemCount, GameObject obj)
	{
		// itemCountが範囲外なら非表示にする
		if(itemCount < 0 || itemCount >= max) {
			obj.SetActive(false);
		} 
		else { 
			obj.SetActive(true);
			
			var item = obj.GetComponentInChildren<Item>();
			item.UpdateItem(itemCount);
		}
	}
}
