// Area E: title and its side screens, quit dialog, shop and billing, codes, daily check, screenshot.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SolriLio;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AreaETests : EngineTest
{
	const string NONAD = "nonad";
	const string POINT = "point.1000";

	static void Set(object target, string field, object value)
	{
		for (var t = target.GetType(); t != null; t = t.BaseType)
		{
			var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (f != null) { f.SetValue(target, value); return; }
		}
		throw new MissingFieldException(target.GetType().Name, field);
	}
	static GameObject Child(Transform parent, string name, bool active = true)
	{
		var go = new GameObject(name);
		go.transform.parent = parent;
		go.SetActive(active);
		return go;
	}
	static T[] Many<T>(Func<int, T> make, int n) => Enumerable.Range(0, n).Select(make).ToArray();

	// the billing manager as the scene holds it: a no-ads product and a consumable points product
	static SatIABManager Billing()
	{
		var go = new GameObject("SatIABManager");
		go.SetActive(false);
		var iab = go.AddComponent<SatIABManager>();
		iab.list_product_id = new List<SatIABManager.ProductIdList> {
			new SatIABManager.ProductIdList { id = NONAD, type = SatIABManager.ManageType.Non_Consume },
			new SatIABManager.ProductIdList { id = POINT, type = SatIABManager.ManageType.Consume },
		};
		go.SetActive(true);
		return iab;
	}

	[Fact]
	public void BillingAnswersUnpaidThroughTheManager()
	{
		var iab = Billing();
		List<SatIABManager.ProductData> loaded = null, restored = null;
		string result = null;
		iab.LoadProductData(l => loaded = new List<SatIABManager.ProductData>(l), () => result = "load failed");
		Assert.Null(loaded);
		Host.Tick();
		Assert.Equal(new[] { NONAD, POINT }, loaded.Select(p => p.product_id));

		iab.PurchaseProduct(NONAD, () => result = "bought", () => result = "failed", () => result = "owned");
		Host.Tick();
		Assert.Equal("failed", result);

		iab.Restore(l => restored = new List<SatIABManager.ProductData>(l), () => result = "restore failed");
		Host.Tick();
		Assert.Empty(restored);
		Assert.False(SatIABManager.IsRestore);

		iab.UnitConsume(POINT, () => result = "consumed", () => result = "not consumed");
		Host.Tick();
		Assert.Equal("not consumed", result);
		Assert.False(SatIABManager.IsUnitConsume);
	}

	[Fact]
	public void BillingPaidEventsRaisedByATestCompleteOnlyWhatTheyShould()
	{
		var iab = Billing();
		string result = null;
		Action buy = () => iab.PurchaseProduct(NONAD, () => result = "bought", () => result = "failed", () => result = "owned");
		buy();
		GoogleIAB.PurchaseSucceeded(new GooglePurchase { productId = NONAD });
		Assert.Equal("bought", result);
		buy();
		GoogleIAB.PurchaseFailed("owned", true);
		Assert.Equal("owned", result);

		// a consumable is consumed before the purchase completes: unpaid, the consume fails
		iab.PurchaseProduct(POINT, () => result = "bought", () => result = "failed");
		GoogleIAB.PurchaseSucceeded(new GooglePurchase { productId = POINT });
		Assert.Equal("owned", result);
		Host.Tick();
		Assert.Equal("failed", result);
		GoogleIAB.ConsumeSucceeded(new GooglePurchase { productId = POINT });
		Assert.Equal("bought", result);

		// a failed query ends a restore as a failure and clears the flag
		iab.Restore(l => result = "restored", () => result = "restore failed");
		GoogleIAB.QueryFailed("offline");
		Assert.Equal("restore failed", result);
		Assert.False(SatIABManager.IsRestore);
	}

	// the quit dialog as the main scene holds it
	static AppQuitDialog QuitDialog()
	{
		var go = new GameObject("AppQuitDialog");
		go.SetActive(false);
		var q = go.AddComponent<AppQuitDialog>();
		var t = go.transform;
		Set(q, "dialogAnchor", Child(t, "Anchor", false));
		Set(q, "adImage", Child(t, "Ad").AddComponent<RawImage>());
		Set(q, "adTex", Many(i => (Texture)new Texture2D(4, 4), 3));
		Set(q, "btnSprite", Many(i => new Sprite(), 2));
		Set(q, "btnImage", Many(i => Child(t, "Btn" + i).AddComponent<Image>(), 2));
		Set(q, "btnText", Many(i => Child(t, "BtnText" + i).AddComponent<Text>(), 2));
		Set(q, "bannerImageObj", Many(i => Child(t, "Banner" + i).AddComponent<Image>(), 2));
		Set(q, "topBannerImage", Many(i => new Sprite(), 2));
		Set(q, "botBannerImage", Many(i => new Sprite(), 2));
		go.SetActive(true);
		return q;
	}

	[Fact]
	public void Job28_QuitDialog()
	{
		var q = QuitDialog();
		Host.Run(0.2f);
		q.Show(true);
		Assert.True(q.IsShow());
		var texts = (Text[])typeof(AppQuitDialog).GetField("btnText", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(q);
		Assert.Equal("アプリ終了", texts[0].text);
		var adImage = q.GetComponentInChildren<RawImage>();
		var adTex = (Texture[])typeof(AppQuitDialog).GetField("adTex", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(q);
		q.ClickAdBtn();
		Assert.Equal(AppQuitDialog.AppUrl[Array.IndexOf(adTex, adImage.texture)], Application.OpenedUrls.Last());

		// the back key closes it, once the 0.1 s guard has passed
		Host.PressKey(KeyCode.Escape);
		Host.Tick();
		Assert.True(q.IsShow());
		Host.Run(0.2f);
		Host.PressKey(KeyCode.Escape);
		Host.Tick();
		Assert.False(q.IsShow());
		Assert.False(q.transform.Find("Anchor").gameObject.activeSelf);

		Host.Run(0.2f);
		q.Show(true);
		Host.Run(0.2f);
		q.ClickCancelBtn();
		Assert.False(q.IsShow());
		q.ClickAppQuitBtn();
		Assert.True(Application.QuitCalled);
	}

	[Fact]
	public void Job32_DailyCheck()
	{
		var daily = new GameObject("DailyConfirmkManager").AddComponent<DailyConfirmkManager>();
		// the manager's own override of the device uptime
		Set(daily, "DEBUG", true);
		Set(daily, "DEBUG_OPERATION_TIME", 1000);
		const int HOUR = 3600 * 1000;
		Assert.True(daily.IsDayPasses());   // first start
		daily.DataUpdate();
		Assert.Equal("1000", PlayerPrefs.GetString("PREF_OPERATION_TIME"));

		// checked at 09:00, one hour of uptime later: the same day
		var nine = DateTime.Today.AddHours(9);
		PlayerPrefs.SetString("PREF_STANDARD_TIME", nine.ToBinary().ToString());
		Set(daily, "DEBUG_OPERATION_TIME", 1000 + HOUR);
		Assert.False(daily.IsDayPasses());
		// 14 hours on, the next day has begun; the new standard time moves by the uptime
		Set(daily, "DEBUG_OPERATION_TIME", 1000 + 14 * HOUR);
		Assert.True(daily.IsDayPasses());
		daily.DataUpdate();
		Assert.Equal(nine.AddHours(14), daily.GetStandardTime());

		// after a device restart (uptime below the saved one) the wall clock decides
		Set(daily, "DEBUG_OPERATION_TIME", 500);
		PlayerPrefs.SetString("PREF_STANDARD_TIME", DateTime.Now.AddHours(-2).ToBinary().ToString());
		Assert.False(daily.IsDayPasses());
		PlayerPrefs.SetString("PREF_STANDARD_TIME", DateTime.Now.AddDays(-1).AddMinutes(-1).ToBinary().ToString());
		Assert.True(daily.IsDayPasses());
	}
}
