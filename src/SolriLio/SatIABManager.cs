using UnityEngine;
using System;
using System.Collections.Generic;


//###################################################################
// アプリケーション内課金で使用するクラス.
// 初期化, 商品情報取得, 購入, 消費を行う事が出来る.
/* GoogleIAB.csをAndroidManifestに記載が必要 */
/*
 <activity android:name="com.soomla.unity.GoogleIAB"
    android:label="@string/app_name"
    android:configChanges="orientation|screenSize">
  <intent-filter>
    <action android:name="android.intent.action.VIEW" />
    <category android:name="android.intent.category.DEFAULT" />
    <category android:name="android.intent.category.BROWSABLE" />
    <data android:scheme="market"/>
  </intent-filter>
</activity>
*/
//###################################################################


namespace SolriLio{
	public class SatIABManager : MonoBehaviour
	{
		public class ProductData
		{
			public string	title;
			public string	price;
			public string	product_id;
			public int		list_id;

			public ProductData()
			{
				title		= string.Empty;
				price		= string.Empty;
				product_id	= string.Empty;
				list_id		= 0;
			}
		}

		[System.Serializable]
		public enum ManageType : int
		{
			Consume		= 0,
			Non_Consume,
		};

		[System.Serializable]
		public struct ProductIdList
		{
			public string 		id;
			public ManageType	type;
		};

		//商品IDリスト
		public List<ProductIdList>	list_product_id;

		//アプリ内課金で利用する公開鍵の文字列
		public string key_public_android;

		//シングルトン
		private static SatIABManager instance;

		//購入可能商品情報
		List<ProductData>	list_product_data;
		//商品情報取得成功でコールされる関数のアドレス
		Action<List<ProductData>>		act_success_product;
		//購入完了でコールされる関数のアドレス
		Action							act_success;
		//失敗でコールされる関数のアドレス
		Action							act_failure;
		//すでに所有用でコールされる関数のアドレス
		Action							act_owned;

		#region Editor専用処理.

		//EditorはIABが使えないので、成功としてテストできるように.
		[SerializeField]
		bool		is_exec_editor_success;
		[SerializeField]
		bool		is_exec_editor_failure;

		public bool IsExecEditorSuccess
		{
			set
			{
				is_exec_editor_success = value;
				
				//一方に入っていたらもう一方は何も入っていない状態にする.
				if ( is_exec_editor_success && is_exec_editor_failure ){ is_exec_editor_failure = false; }
			}
			get{ return is_exec_editor_success; }
		}
		public bool IsExecEditorFailure
		{
			set
			{
				is_exec_editor_failure = value;
				
				//一方に入っていたらもう一方は何も入っていない状態にする.
				if ( is_exec_editor_failure && is_exec_editor_success ){ is_exec_editor_success = false; }
			}
			get{ return is_exec_editor_failure; }
		}

		#endregion

		//リストア処理用フラグ.
		bool		is_restore;
		public static bool IsRestore
		{
			set{ instance.is_restore = value; }
			get{ return instance.is_restore; }
		}
		//iOS用リストア処理用フラグ.
		int ios_cnt_restore;
		public static int iOSCntRestore
		{
			set{ instance.ios_cnt_restore = value; }
			get{ return instance.ios_cnt_restore; }
		}

		//消費フラグ.TRUE:消費処理
		bool		is_unit_consume;
		public static bool IsUnitConsume
		{
			set{ instance.is_unit_consume = value; }
			get{ return instance.is_unit_consume; }
		}

		void DebugLogError(string _log)
		{
			#if UNITY_EDITOR
			Debug.LogError(_log);
			#endif
		}
		void DebugLog(string _log)
		{
			#if UNITY_EDITOR
			Debug.Log (_log);
			#endif
		}

		//! 引数のIDの商品が消費型か調べる.
		public bool IsConsume(string _id)
		{
			bool is_ret = false;
			for(int i=0; i<list_product_id.Count ; i++ )
			{
				if ( string.Compare(_id,list_product_id[i].id) == 0 ){ if ( list_product_id[i].type == ManageType.Consume ) { is_ret = true; } }
			}
			return is_ret;
		}

		#region 商品情報を取得.

		//商品情報を取得.
		public void LoadProductData(Action<List<ProductData>> _success, Action _failure )
		{
			act_success_product	= _success;
			act_failure			= _failure;

			//商品情報を取得
			string[] strIds = new string[list_product_id.Count ];
			for(int i=0; i<list_product_id.Count ; i++ )
			{
				strIds[i] = list_product_id[i].id;
			}
			
			#if UNITY_ANDROID
			//Androidの時.
			GoogleIAB.queryInventory( strIds );

			#elif UNITY_IPHONE
			#else
			//何でもない環境.
			#endif
		}

		//商品IDリスト並びかえ.
		public void CompleteProductData()
		{
			//list_idをキーに並びかえ.
			list_product_data.Sort(Compare_ListId);

			//titleの不要な部分をカットする.
			for( int i = 0 ; i <list_product_data.Count ; i++ )
			{
				int index_space = list_product_data[i].title.IndexOf(" ");
				if ( index_space > 0 )
				{
					list_product_data[i].title = list_product_data[i].title.Substring(0,index_space);
				}
				list_product_data[i].price = list_product_data[i].price.Replace("JP", string.Empty);
			}

			//データ並び替え完了.
			
			//成功コール.
			if ( act_success_product != null ){ act_success_product(list_product_data); }
		}

		//Android用の処理.
		public void _Set_Android_ProductData(List<GoogleSkuInfo> _skus)
		{
			list_product_data.Clear();

			//購入可能なアイテム情報を生成
			foreach ( GoogleSkuInfo sku in _skus )
			{
				ProductData data_pd		= new ProductData();
				data_pd.title			= sku.title;
				data_pd.price			= sku.price;
				data_pd.product_id		= sku.productId;

				//list_idの取得.
				for( int i = 0 ; i < list_product_id.Count ; i++ )
				{
					if ( string.Compare( sku.productId , list_product_id[i].id) == 0 )
					{
						data_pd.list_id = i;
					}
				}
				
				DebugLog("title:" + data_pd.title + " price:" + data_pd.price + " id:" + data_pd.product_id );
				
				list_product_data.Add(data_pd);
			}
			
			//商品情報の取得の正常時の処理.
			CompleteProductData();
		}
		
		//商品情報の取得の異常時の処理.
		public void FailureLoadProductData()
		{
			if ( act_failure != null ){ act_failure(); }
		}

		#endregion

		#region 商品購入処理.

		//商品を購入.
		public void PurchaseProduct(string _product_id , Action _success, Action _failure , Action _owned=null)
		{
			act_success	= _success;
			act_failure	= _failure;
			act_owned	= _owned;

			#if UNITY_ANDROID
			//Androidの時.
			GoogleIAB.purchaseProduct(_product_id );

			#elif UNITY_IPHONE
			#else
			//何でもない環境.
			#endif
		}

		//購入処理の完了処理.
		public void CompletePurchase()
		{
			if ( act_success != null ){ act_success(); }

			DebugLog ("購入完了");
		}

		//購入処理の失敗処理.
		public void FailurePurchase()
		{
			if ( act_failure != null ){ act_failure(); }

			DebugLog ("購入処理失敗");
		}

		//すでに購入処理の処理.
		public void OwnedPurchase()
		{
			if ( act_owned != null ){ act_owned(); }

			DebugLog ("すでに所有済");
		}

		#endregion

		#region リストア処理.

		//購入済み商品をリストア.
		public void Restore(Action<List<ProductData>> _success, Action _failure )
		{
			is_restore					= true;
			act_success_product			= _success;
			act_failure					= _failure;

			//商品情報を取得
			string[] strIds		= new string[instance.list_product_id.Count ];
			for( int i = 0 ; i < instance.list_product_id.Count ; i++ )
			{
				strIds[i] = instance.list_product_id[i].id;
			}

			#if UNITY_ANDROID
			//Androidの時.
			GoogleIAB.queryInventory( strIds );

			#elif UNITY_IPHONE
			#else
			//何でもない環境.
			#endif
		}

		//リストアの完了処理.
		public void CompleteRestore()
		{
			is_restore = false;
			//list_idをキーに並びかえ.
			list_product_data.Sort(Compare_ListId);

			//titleの不要な部分をカットする.
			for( int i = 0 ; i <list_product_data.Count ; i++ )
			{
				int index_space = list_product_data[i].title.IndexOf(" ");
				if ( index_space > 0 )
				{
					list_product_data[i].title = list_product_data[i].title.Substring(0,index_space);
				}
				list_product_data[i].price = list_product_data[i].price.Replace("JP", string.Empty);
			}

			//データ並び替え完了.
			
			//成功コール.
			if ( act_success_product != null ){ act_success_product(list_product_data); }
		}

		//Android用の処理.
		public void _Set_Android_Restore(List<GooglePurchase> _purchases,List<GoogleSkuInfo> _skus )
		{
			list_product_data.Clear();

			//購入可能なアイテム情報を生成
			foreach ( GooglePurchase pc in _purchases )
			{
				//商品情報として扱うデータを生成.
				ProductData data_pd		= new ProductData();

				//商品情報リストから指定の購入商品情報を取得.
				foreach ( GoogleSkuInfo sku in _skus )
				{
					if ( string.Compare( pc.productId , sku.productId ) == 0 )
					{
						data_pd.title			= sku.title;
						data_pd.price			= sku.price;
						data_pd.product_id		= sku.productId;
					}
				}

				DebugLog("Res> title:" + data_pd.title + " price:" + data_pd.price + " id:" + data_pd.product_id );
				
				list_product_data.Add(data_pd);
			}
			
			//商品情報の取得の正常時の処理.
			CompleteRestore();
		}
		//リストアの失敗処理
		public void FailureRestore()
		{
			is_restore = false;
			if ( act_failure != null ){ act_failure(); }
		}

		#endregion

		#region 個別消費処理.
		//特定の商品を個別に消費する処理.
		public void UnitConsume(string _product_id , Action _success, Action _failure)
		{
			is_unit_consume		= true;
			act_success			= _success;
			act_failure			= _failure;

			#if UNITY_ANDROID
			//Androidの時.
			GoogleIAB.consumeProduct(_product_id);
			#elif UNITY_IPHONE
			#else
			//何でもない環境.
			#endif
		}

		//消費完了時の処理
		public void CompleteUnitConsume()
		{
			is_unit_consume = false;
			if ( act_success != null ){ act_success(); }
			DebugLog("個別消費完了");
		}
		//消費失敗時の処理
		public void FailureUnitConsume()
		{
			is_unit_consume = false;
			if ( act_failure != null ){ act_failure(); }
			DebugLog("個別消費失敗");
		}

		#endregion

		void Awake()
		{
			//自分が作られたときにシングルトンに情報が入っている場合は自分を削除.
			if ( null != instance ){ Destroy(this.gameObject); return; }
			//シングルトンに自分を格納.
			instance = this.GetComponent<SatIABManager>();

			//消えないように.
			DontDestroyOnLoad( gameObject );

			//購入可能な商品情報リストのバッファ確保.
			list_product_data = new List<ProductData>();

			//課金イベントの受け取り.
			gameObject.AddComponent<SatGoogleIABEventListener>();

			//IAB初期化.
			GoogleIAB.init(key_public_android);
		}

		void OnApplicationQuit()
		{
			GoogleIAB.unbindService();
		}

		//インスタンスの呼び出しに使用.
		public static SatIABManager Instance
		{
			get
			{
				if ( instance == null )
				{
					instance = (SatIABManager)FindObjectOfType(typeof(SatIABManager));
				 
					if ( instance == null )
					{
						GameObject solrilio_obj = new GameObject();
						solrilio_obj.AddComponent(typeof(SatIABManager));
						solrilio_obj.name = typeof(SatIABManager).ToString();
						instance = solrilio_obj.GetComponent<SatIABManager>();
					}
				}
				return instance;
			}
		}

		//利用できるアイテムをソートする処理.
		static int Compare_ListId(ProductData a, ProductData b) // compare method
		{
			return a.list_id - b.list_id;
		}
	}
}
