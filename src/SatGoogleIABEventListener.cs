using System.Collections.Generic;
using UnityEngine;

using SolriLio;
// Android課金プラグインのイベントをSatIABManagerへ渡す
public class SatGoogleIABEventListener : MonoBehaviour
{
	void OnEnable()
	{
		GoogleIAB.QuerySucceeded += QuerySucceeded;
		GoogleIAB.QueryFailed += QueryFailed;
		GoogleIAB.PurchaseSucceeded += PurchaseSucceeded;
		GoogleIAB.PurchaseFailed += PurchaseFailed;
		GoogleIAB.ConsumeSucceeded += ConsumeSucceeded;
		GoogleIAB.ConsumeFailed += ConsumeFailed;
	}

	void OnDisable()
	{
		GoogleIAB.QuerySucceeded -= QuerySucceeded;
		GoogleIAB.QueryFailed -= QueryFailed;
		GoogleIAB.PurchaseSucceeded -= PurchaseSucceeded;
		GoogleIAB.PurchaseFailed -= PurchaseFailed;
		GoogleIAB.ConsumeSucceeded -= ConsumeSucceeded;
		GoogleIAB.ConsumeFailed -= ConsumeFailed;
	}

	// 商品情報(リストア時は購入済み商品)取得
	void QuerySucceeded( List<GooglePurchase> _purchases, List<GoogleSkuInfo> _skus )
	{
		if( SatIABManager.IsRestore ){
			SatIABManager.Instance._Set_Android_Restore( _purchases, _skus );
		}else{
			SatIABManager.Instance._Set_Android_ProductData( _skus );
		}
	}

	void QueryFailed( string _error )
	{
		if( SatIABManager.IsRestore ){
			SatIABManager.Instance.FailureRestore();
		}else{
			SatIABManager.Instance.FailureLoadProductData();
		}
	}

	// 購入成功 消費型は消費してから完了
	void PurchaseSucceeded( GooglePurchase _purchase )
	{
		if( SatIABManager.Instance.IsConsume( _purchase.productId ) ){
			GoogleIAB.consumeProduct( _purchase.productId );
		}else{
			SatIABManager.Instance.CompletePurchase();
		}
	}

	void PurchaseFailed( string _error, bool _owned )
	{
		if( _owned ){
			SatIABManager.Instance.OwnedPurchase();
		}else{
			SatIABManager.Instance.FailurePurchase();
		}
	}

	void ConsumeSucceeded( GooglePurchase _purchase )
	{
		if( SatIABManager.IsUnitConsume ){
			SatIABManager.Instance.CompleteUnitConsume();
		}else{
			SatIABManager.Instance.CompletePurchase();
		}
	}

	void ConsumeFailed( string _error )
	{
		if( SatIABManager.IsUnitConsume ){
			SatIABManager.Instance.FailureUnitConsume();
		}else{
			SatIABManager.Instance.FailurePurchase();
		}
	}
}
