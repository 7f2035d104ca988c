/*
 * Drives the InfiniteScroll that lays out the flag picker. After the items are set up, it
 * registers OnUpdateItem, clamps scrolling and sets the content height to ItemScale times the
 * number of rows. OnUpdateItem shows and fills an item for a valid row and hides it for any other
 * index.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(InfiniteScroll))]
public class NFDialogItemMaanager : UIBehaviour, IInfiniteScrollSetup
{
	//===========================================================
	//
	//	プライベートメソッド
	//	
	//===========================================================
	protected void OnEnable()
	{
	}

	public void OnPostSetupItems()
	{
		var infiniteSc = GetComponent<InfiniteScroll>();
		infiniteSc.onUpdateItem.AddListener(OnUpdateItem);

		scrollRect.movementType = ScrollRect.MovementType.Clamped;

		var rect = GetComponent<RectTransform>();
		var size = rect.sizeDelta;
		// Rows hold 5 flags each, so there are NATIONAL_FLAG_NUM / 5 rows, using integer division.
		// Each NFDialogItem must have five images to match this count.
		size.y = infiniteSc.ItemScale * ( StageEditDataManager.NATIONAL_FLAG_NUM / 5 );
		rect.sizeDelta = size;
	}

	public void OnUpdateItem(int rankCount, GameObject obj)
	{
		// Negative indices and indices past the last full row have no data, so their items are
		// hidden.
		if( rankCount < 0 || rankCount >= StageEditDataManager.NATIONAL_FLAG_NUM  / 5 ) //データが無い場合
		{
			obj.SetActive( false );
		}
		else //データが有る場合
		{
			obj.SetActive(true);
			obj.GetComponent<NFDialogItem>().SetData( rankCount, mNationalFlagData ); //マスタデータ現在データを渡して、データを格納する
		}
	}

	[SerializeField]
	private ScrollRect scrollRect;

	/// <summary>
	/// 国旗データ
	/// </summary>
	[SerializeField, Header("国旗データ")]
	private NationalFlagData mNationalFlagData;

	/// <summary>
	/// 一回だけ、リストをアップデートする
	/// </summary>
	private bool mInitFlg;
}
