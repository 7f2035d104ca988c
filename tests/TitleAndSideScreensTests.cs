// The title's side screens: quit dialog, shop and billing, codes, daily check, screenshot.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SolriLio;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public partial class TitleAndSideScreensTests : EngineTest
{
	/// <summary>
	/// Product ids registered by Billing and named again in the store events the tests raise.
	/// </summary>
	const string NONAD = "nonad";
	const string POINT = "point.1000";

	static void Set(object target, string field, object value) => MainScene.Set(target, field, value);
	/// <summary>
	/// Calls make with indexes 0 to n-1, e.g. Many(f, 3) gives { f(0), f(1), f(2) }.
	/// </summary>
	static T[] Many<T>(Func<int, T> make, int n) => Enumerable.Range(0, n).Select(make).ToArray();

	// the billing manager as the scene holds it: a no-ads product and a consumable points product
	static SatIABManager Billing()
	{
		// Added while the object is inactive, so Unity defers the manager's Awake until
		// SetActive(true), by which point the product list is set.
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
	public void BillingPaidEventsRaisedByATestCompleteOnlyWhatTheyShould()
	{
		var iab = Billing();
		string result = null;
		// The three callbacks stand for success, failure and already owned; result shows which one
		// fired.
		Action buy = () => iab.PurchaseProduct(NONAD, () => result = "bought", () => result = "failed", () => result = "owned");
		buy();
		GoogleIAB.PurchaseSucceeded(new GooglePurchase { productId = NONAD });
		Assert.Equal("bought", result);
		buy();
		// A failure with this flag set lands in the owned callback, not the failure one.
		GoogleIAB.PurchaseFailed("owned", true);
		Assert.Equal("owned", result);

		// a consumable is consumed before the purchase completes: unpaid, the consume fails
		iab.PurchaseProduct(POINT, () => result = "bought", () => result = "failed");
		GoogleIAB.PurchaseSucceeded(new GooglePurchase { productId = POINT });
		// result still holds "owned": a purchase success for the consumable fires no callback on
		// its own.
		Assert.Equal("owned", result);
		Host.Tick();
		// One tick later the consume of the unpaid item fails and reports failure.
		Assert.Equal("failed", result);
		GoogleIAB.ConsumeSucceeded(new GooglePurchase { productId = POINT });
		// A consume success raised by the test completes the purchase.
		Assert.Equal("bought", result);

		// a failed query ends a restore as a failure and clears the flag
		iab.Restore(l => result = "restored", () => result = "restore failed");
		GoogleIAB.QueryFailed("offline");
		Assert.Equal("restore failed", result);
		Assert.False(SatIABManager.IsRestore);
	}

	static Tk2dDialogManager Dialogs => Tk2dDialogManager.Instance;
	/// <summary>
	/// Null when no dialog is open; otherwise the message text read from the dialog's hierarchy
	/// path.
	/// </summary>
	static string DialogText => Dialogs.IsOpenDialog() ? GameObject.Find("Scene_Main/Tk2dDialogManager/Dialog/Message").GetComponent<TextMesh>().text : null;
	static string Says(TextData.DIALOG_TEXT_TYPE type) => TextData.GetDialogText(type);
	/// <summary>
	/// Clicks the first button and ticks, since the dialog closes on the next frame.
	/// </summary>
	static void CloseDialog() { Dialogs.ClickButton(0); Host.Tick(); }
	/// <summary>
	/// GameObject.Find returns only active objects, so this is true only while the overlay is
	/// shown.
	/// </summary>
	static bool Connecting => GameObject.Find("Scene_Main/NiftyNetwork/AccessDialog") != null;
	static SceneManager Scenes => SingletonCustom<SceneManager>.Instance;
	static void WaitFade() { Host.Tick(); Assert.True(Host.RunUntil(() => !Scenes.GetFadeFlg())); }
	/// <summary>
	/// Reads a public or private instance field by reflection; a wrong name makes GetField return
	/// null and GetValue then throws.
	/// </summary>
	static T Field<T>(object target, string field) => (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);

	[Fact]
	public void Job28_QuitDialog()
	{
		MainScene.Build();
		WaitFade();
		var q = AppQuitDialog.Instance;
		q.Show(true);
		Assert.True(q.IsShow());
		Assert.Equal("アプリ終了", Field<Text[]>(q, "btnText")[0].text);
		q.ClickAdBtn();
		var adTex = Field<Texture[]>(q, "adTex");
		// The index of the texture the ad image currently shows selects the expected URL in
		// AppUrl, which must be the last URL opened.
		Assert.Equal(AppQuitDialog.AppUrl[Array.IndexOf(adTex, Field<RawImage>(q, "adImage").texture)], Application.OpenedUrls.Last());

		// the back key closes it, once the 0.1 s guard has passed
		Host.PressKey(KeyCode.Escape);
		Host.Tick();
		// The first back key fell inside the guard and was ignored.
		Assert.True(q.IsShow());
		Host.Run(0.2f);
		Host.PressKey(KeyCode.Escape);
		Host.Tick();
		Assert.False(q.IsShow());
		Assert.False(Field<GameObject>(q, "dialogAnchor").activeSelf);

		// The waits put each step past the guard before the dialog is reopened and cancelled.
		Host.Run(0.2f);
		q.Show(true);
		Host.Run(0.2f);
		q.ClickCancelBtn();
		Assert.False(q.IsShow());
		q.ClickAppQuitBtn();
		// The quit button still works after a cancel and ends in Application.Quit.
		Assert.True(Application.QuitCalled);
	}

	// the shop as the title holds it
	static ShopManager Shop(Transform parent = null)
	{
		// The hierarchy is built inactive and wired field by field, then activated, so the
		// components wake with their references already set.
		var root = new GameObject("Shop");
		root.transform.parent = parent;
		root.SetActive(false);
		var t = root.transform;
		var shop = root.AddComponent<ShopManager>();
		Func<Transform, string, TextMesh> text = (p, n) => MainScene.Add<TextMesh>(p, n);
		var terms = MainScene.Add<TermsOfUseDialog>(t, "TermsOfUse", false);
		Set(terms, "mTermsOfUseText", MainScene.Add<Text>(terms.transform, "Text"));
		var support = MainScene.Add<ShopSupportDialog>(t, "Support", false);
		Set(support, "mSupportText", MainScene.Add<Text>(support.transform, "Text"));
		var mail = MainScene.Add<ShopSupportMailAdress>(support.transform, "MailAdress");
		// The collider gives the address a 200 by 40 touch area, tapped at its screen position in
		// Job30.
		mail.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(200, 40);
		Set(mail, "mButton", mail.gameObject.AddComponent<Image>());
		Set(mail, "mButtonSprite", Many(i => new Sprite(), 2));
		Set(support, "mMailAdress", mail);

		var nonAd = MainScene.Add<ShopNonAdDialog>(t, "NonAd", false);
		var n = nonAd.transform;
		Set(nonAd, "mPriceText", text(n, "Price"));
		Set(nonAd, "mRestoreText", text(n, "Restore"));
		Set(nonAd, "mTermsOfUseText", text(n, "TermsOfUse"));
		Set(nonAd, "mDebug", new GameObject[0]);
		Set(nonAd, "mExplanatoryText", Many(i => text(n, "Explanatory" + i), 2));
		var point = MainScene.Add<ShopPointDialog>(t, "Point", false);
		// Three product slots, each with its own name and price text.
		Set(point, "mPointProduct", Many(i => {
			var product = MainScene.Add<ShopPointProduct>(point.transform, "Product" + i);
			Set(product, "mProductName", text(product.transform, "Name"));
			Set(product, "mPrice", text(product.transform, "Price"));
			return product;
		}, 3));
		Set(point, "mButtonText", Many(i => text(point.transform, "Button" + i), 2));
		// Both shop dialogs share the same terms dialog, support dialog and shop manager.
		foreach (var dialog in new MonoBehaviour[] { nonAd, point })
		{
			Set(dialog, "mTermsOfUseDialog", terms);
			Set(dialog, "mSupportDialog", support);
			Set(dialog, "mShopManager", shop);
		}
		Set(shop, "mPointDialog", point);
		Set(shop, "mNonAdDialog", nonAd);
		Set(shop, "mBackGround", MainScene.Sprite(t, "BackGround", false));
		root.SetActive(true);
		return shop;
	}

	[Fact]
	public void Job29_ShopLoadsProductsAndBuysNothingUnpaid()
	{
		MainScene.Build();
		WaitFade();
		var shop = Shop();
		var nonAd = shop.GetComponentInChildren<ShopNonAdDialog>(true);
		var point = shop.GetComponentInChildren<ShopPointDialog>(true);
		shop.OpenDialog(ShopManager.SHOP_TYPE.NON_AD);
		// The overlay shows while products load and is gone after one tick, when the no-ads dialog
		// opens with the loaded price.
		Assert.True(Connecting);
		Host.Tick();
		Assert.False(Connecting);
		Assert.True(nonAd.IsShow() && shop.IsShow());
		Assert.Equal("¥360", nonAd.transform.Find("Price").GetComponent<TextMesh>().text);

		// no-ads: the purchase fails, ads stay on
		nonAd.SendMessage("ClickNonAd");
		Host.Tick();
		Assert.Equal(Says(TextData.DIALOG_TEXT_TYPE.FAILURE_BUY), DialogText);
		// Ads stay on because no purchase completed.
		Assert.True(AdManager.IsAvailablAdFlg);
		CloseDialog();
		// restore: nothing was bought
		nonAd.SendMessage("ClickRestore");
		Assert.True(Connecting);
		Host.Tick();
		Assert.False(Connecting);
		Assert.Equal(Says(TextData.DIALOG_TEXT_TYPE.FAILURE_RESTORE), DialogText);
		Assert.True(AdManager.IsAvailablAdFlg);
		CloseDialog();
		// With its inner dialogs closed, the back key closes the whole shop.
		Host.PressKey(KeyCode.Escape);
		Host.Tick();
		Assert.False(shop.IsShow());

		// points: the loaded products fill the slots; a purchase fails and adds nothing
		shop.OpenDialog(ShopManager.SHOP_TYPE.POINT);
		Assert.True(point.IsShow());
		var products = point.GetComponentsInChildren<ShopPointProduct>();
		// Slot ids match the product list after its first entry, in order.
		Assert.Equal(SatIABManager.Instance.list_product_id.Skip(1).Select(p => p.id), products.Select(p => Field<string>(p, "mProductId")));
		Assert.Equal(("1,000P", "¥120"), (Field<TextMesh>(products[0], "mProductName").text, Field<TextMesh>(products[0], "mPrice").text));
		GameSaveData.SetGamePoint(100);
		products[0].SendMessage("ClickProduct");
		Host.Tick();
		Assert.Equal(Says(TextData.DIALOG_TEXT_TYPE.FAILURE_BUY), DialogText);
		Assert.Equal(100, GameSaveData.GetGamePoint());
		CloseDialog();

		// over the cap: asked first; yes goes on to the purchase, which fails
		GameSaveData.SetGamePoint(GameSaveData.GAME_POINT_MAX - 500);
		// Counts purchase calls in the host log, showing whether the store was actually asked.
		Func<int> purchases = () => Host.Log.Count(l => l.StartsWith("GoogleIAB.purchaseProduct"));
		int before = purchases();
		products[0].SendMessage("ClickProduct");
		Assert.Equal(Says(TextData.DIALOG_TEXT_TYPE.POINT_LIMIT_OVER), DialogText);
		// Over the cap the player is asked first, and no purchase is requested yet.
		Assert.Equal(before, purchases());
		Dialogs.ClickButton(0);
		Host.Tick(3);
		// After yes, exactly one purchase request follows within three ticks and then fails.
		Assert.Equal(before + 1, purchases());
		Assert.Equal(Says(TextData.DIALOG_TEXT_TYPE.FAILURE_BUY), DialogText);
		// A failed purchase leaves the points where they were, below the cap.
		Assert.Equal(GameSaveData.GAME_POINT_MAX - 500, GameSaveData.GetGamePoint());
	}

	[Fact]
	public void ShopLoadFailureHidesTheConnectingOverlayAndAPaidPurchaseCounts()
	{
		MainScene.Build();
		WaitFade();
		var shop = Shop();
		// With the billing service unbound the product load fails; the overlay is hidden and the
		// shop never shows.
		GoogleIAB.unbindService();
		shop.OpenDialog(ShopManager.SHOP_TYPE.NON_AD);
		Host.Tick();
		Assert.False(Connecting);
		Assert.False(shop.IsShow());

		// a purchase that the store confirms (raised here by the test) turns ads off / adds points
		GoogleIAB.init("");
		shop.OpenDialog(ShopManager.SHOP_TYPE.NON_AD);
		Host.Tick();
		var nonAd = shop.GetComponentInChildren<ShopNonAdDialog>();
		nonAd.SendMessage("ClickNonAd");
		// A confirmed no-ads purchase turns ads off and shows the success dialog.
		GoogleIAB.PurchaseSucceeded(new GooglePurchase { productId = "nonad" });
		Assert.False(AdManager.IsAvailablAdFlg);
		Assert.Equal(Says(TextData.DIALOG_TEXT_TYPE.SUCCESS_BUY), DialogText);
		CloseDialog();
		nonAd.ClickClose();
		shop.OpenDialog(ShopManager.SHOP_TYPE.POINT);
		var product = shop.GetComponentInChildren<ShopPointProduct>();
		product.SendMessage("ClickProduct");
		var id = SatIABManager.Instance.list_product_id[1].id;
		GoogleIAB.PurchaseSucceeded(new GooglePurchase { productId = id });
		GoogleIAB.ConsumeSucceeded(new GooglePurchase { productId = id });
		// After the purchase and consume events for the points product, the saved points read
		// 1000.
		Assert.Equal(1000, GameSaveData.GetGamePoint());
	}

	[Fact]
	public void Job30_TermsOfUseAndSupportMail()
	{
		MainScene.Build();
		WaitFade();
		var shop = Shop();
		shop.OpenDialog(ShopManager.SHOP_TYPE.POINT);
		Host.Tick();
		var point = shop.GetComponentInChildren<ShopPointDialog>();
		var terms = shop.GetComponentInChildren<TermsOfUseDialog>(true);
		point.SendMessage("ClickTermsOfUse");
		// The terms dialog replaces the point dialog, and closing it brings the point dialog back.
		Assert.False(point.gameObject.activeSelf);
		Assert.Equal(TextData.GetUserAgreementText(), terms.GetComponentInChildren<Text>().text);
		terms.SendMessage("ClickClose");
		Assert.False(terms.gameObject.activeSelf);
		Assert.True(point.IsShow());

		// support: a tap on the address writes a mail with the user id and the app version
		point.SendMessage("ClickSupport");
		var support = shop.GetComponentInChildren<ShopSupportDialog>();
		Assert.Equal(TextData.GetSupporttText(), support.GetComponentInChildren<Text>().text);
		Host.Tick();
		// The address's world position is turned into a screen point, pressed for one tick and
		// then released, a full tap.
		var at = Camera.main.WorldToScreenPoint(support.GetComponentInChildren<ShopSupportMailAdress>().transform.position);
		Host.SetTouch(at);
		Host.Tick();
		Host.ReleaseTouch();
		Host.Tick();
		var mail = Application.OpenedUrls.Single();
		Assert.StartsWith("mailto:support@mail.example?subject=", mail);
		// The body parameter follows "&body=" (6 characters); once unescaped it holds the user id
		// and the app version, each on its own line.
		var body = Uri.UnescapeDataString(mail.Substring(mail.IndexOf("&body=") + 6));
		Assert.Contains(Environment.NewLine + NiftyNetwork.Instance.GetUserId() + Environment.NewLine, body);
		Assert.Contains(Environment.NewLine + Application.version + Environment.NewLine, body);
		support.SendMessage("ClickClose");
		Assert.True(point.IsShow() && !support.gameObject.activeSelf);
	}

	// the pre-registration code panel
	static AdvanceReservationsCodeManager CodePanel()
	{
		var go = new GameObject("AdvanceReservationsCode");
		go.SetActive(false);
		// Same pattern as Shop: fields are wired while inactive, then the panel is activated.
		var code = go.AddComponent<AdvanceReservationsCodeManager>();
		Set(code, "mInvitationCode", MainScene.Add<Text>(go.transform, "Code"));
		Set(code, "mDialogObj", MainScene.Child(go.transform, "Dialog", false));
		Set(code, "mTouchBack", MainScene.Child(go.transform, "TouchBack", false));
		go.SetActive(true);
		return code;
	}

	[Fact]
	public void Job31_PreRegistrationCodeRewardsOnce()
	{
		MainScene.Build();
		WaitFade();
		var code = CodePanel();
		var typed = code.GetComponentInChildren<Text>();
		code.OpenDialog();
		var dialog = Field<GameObject>(code, "mDialogObj");
		Assert.True(dialog.activeSelf);
		// 0.6 s lets the opening animation bring the dialog to full scale, 1 to three decimals.
		Host.Run(0.6f);
		Assert.Equal(1f, dialog.transform.localScale.x, 3);

		// Types the code, presses get, captures the dialog message, closes it and returns the
		// message.
		Func<string, string> get = c => { typed.text = c; code.SendMessage("ClickGetButton"); var m = DialogText; CloseDialog(); return m; };
		Assert.Equal("コードを入力して下さい", get(""));
		Assert.Equal("コードが間違っています", get("pixel_sat_2015"));
		// A rejected code adds no points.
		Assert.Equal(0, GameSaveData.GetGamePoint());
		Assert.Contains("2000P", get("pixel_sat_201509"));
		Assert.Equal(2000, GameSaveData.GetGamePoint());
		PlayerPrefs.Save();	// the app exits
		// Saving and restarting start a new run, so the claimed reward has to survive in saved
		// data.
		Restart();
		MainScene.Build();
		WaitFade();
		code = CodePanel();
		typed = code.GetComponentInChildren<Text>();
		Assert.StartsWith("報酬は既に受け", get("pixel_box_201509"));
		// After the restart a second code adds nothing; the points stay at 2000.
		Assert.Equal(2000, GameSaveData.GetGamePoint());

		code.SendMessage("ClickReturnButton");
		// The closing animation gets 0.6 s before both the dialog and its touch backing are
		// checked inactive.
		Host.Run(0.6f);
		Assert.False(Field<GameObject>(code, "mDialogObj").activeSelf);
		Assert.False(Field<GameObject>(code, "mTouchBack").activeSelf);
	}

	[Fact]
	public void Job27_HelpPagesAndEditHelp()
	{
		MainScene.Build();
		WaitFade();
		var help = Scene_Help.Instance;
		help.ShowHelp();
		Assert.True(help.IsShowHelp());
		var pages = help.GetComponentInChildren<HelpManager>(true).mHelpList;
		Assert.True(pages[0].activeSelf);
		help.ClickHelp();
		// Each ClickHelp hides the current page and shows the next; a click past the last page
		// closes help and hides every page.
		Assert.True(!pages[0].activeSelf && pages[1].activeSelf);
		help.ClickHelp();
		help.ClickHelp();
		Assert.False(help.IsShowHelp());
		Assert.DoesNotContain(pages, p => p.activeSelf);
		// the back key closes it on the next frame
		help.ShowHelp();
		Assert.True(pages[0].activeSelf);
		Host.PressKey(KeyCode.Escape);
		Host.Tick(2);
		// The back key is handled on a later frame, so two ticks are needed before help is closed.
		Assert.False(help.IsShowHelp() || pages[0].activeSelf);

		// edit help: every page with a close button, or one page of its kind
		var edit = Scene_EditHelp.Instance;
		var sprite = edit.GetComponentInChildren<SpriteRenderer>(true);
		var jpn = Field<Sprite[]>(edit, "mHelpJpn");
		// ALL starts on the first sprite with a close button and ClickHelp advances;
		// STAGE_EDIT_ONLY shows the second sprite alone, with no close button, and one click
		// closes it.
		edit.OpenHelp(Scene_EditHelp.HELP_TYPE.ALL);
		Assert.True(edit.IsShow() && Field<GameObject>(edit, "mCloseButton").activeSelf);
		Assert.Same(jpn[0], sprite.sprite);
		edit.SendMessage("ClickHelp");
		Assert.Same(jpn[1], sprite.sprite);
		edit.SendMessage("ClickCloseHelp");
		Assert.False(edit.IsShow());
		edit.OpenHelp(Scene_EditHelp.HELP_TYPE.STAGE_EDIT_ONLY);
		Assert.Same(jpn[1], sprite.sprite);
		Assert.False(Field<GameObject>(edit, "mCloseButton").activeSelf);
		edit.SendMessage("ClickHelp");
		Assert.False(edit.IsShow());
	}

	[Fact]
	public void Job33_SchoolSeries()
	{
		// The prefab gets the component and six panels, and is registered before Build so the
		// scene change instantiates it.
		var prefab = Host.Asset("Scene_SchoolSeries");
		var series = prefab.AddComponent<Scene_SchoolSeries>();
		Set(series, "appPanel", Many(i => MainScene.Sprite(prefab.transform, "Panel" + i), 6));
		Set(series, "linesObj", MainScene.Child(prefab.transform, "Lines"));
		Host.Register("Scene_SchoolSeries", prefab);
		MainScene.Build();
		WaitFade();
		Scenes.NextScene(SceneManager.SCENE_TYPE.SCHOOL_SERIES);
		WaitFade();
		var scene = UnityEngine.Object.FindObjectOfType<Scene_SchoolSeries>().gameObject;
		var panel = scene.transform.Find("Panel0").GetComponent<tk2dSprite>();
		Host.Run(1.5f);
		// Within 1.5 s the first panel has faded in to full alpha.
		Assert.Equal(1f, panel.color.a, 2);
		scene.SendMessage("ClickAdBtn0");
		scene.SendMessage("ClickAdBtn1");
		// URLs are opened in click order.
		Assert.Equal(new[] { AppQuitDialog.AppUrl[(int)AppQuitDialog.APP_TYPE.DROP_ERASER], AppQuitDialog.AppUrl[(int)AppQuitDialog.APP_TYPE.BASEBALL_ON_DESK] }, Application.OpenedUrls);
		Host.PressKey(KeyCode.Escape);
		WaitFade();
		Assert.True(Scenes.CheckNowScene(SceneManager.SCENE_TYPE.TITLE));
		Assert.False(scene.activeSelf);
	}

	[Fact]
	public void Job34_ScreenShotSavedAndShared()
	{
		MainScene.Build();
		WaitFade();
		var shot = ScreenShotManager.Instance;
		shot.ShowScreenShot(true);
		Assert.True(Host.RunUntil(() => shot.IsCompleteScreeShot()));
		Assert.True(shot.IsShowDialog());
		Host.Tick(2);
		// Exactly one file is saved under the camera folder, and a media scan is logged for that
		// path.
		var saved = System.IO.Directory.GetFiles(System.IO.Path.Combine(AndroidJavaObject.ExternalStorage, "DCIM", "Camera")).Single();
		Assert.EndsWith(".jpg", saved);
		Assert.Contains(Host.Log, l => l.Contains("scanFile") && l.Contains(saved));

		shot.SetShareText("my stage", "http://store");
		shot.ClickScreenShotYesButton();
		// The share is logged as message, URL and file path joined by " | ".
		Assert.Contains("SocialConnector.Share: my stage | http://store | " + saved, Host.Log);
		Assert.False(shot.IsShowDialog());

		// the back key closes the dialog without sharing; the new capture frees the one it replaces
		var first = Field<Texture2D>(shot, "mScreenShotTextrue");
		shot.ShowScreenShot(true);
		Host.RunUntil(() => shot.IsCompleteScreeShot());
		// Taking a new capture destroys the previous texture, so Unity's == reads the old one as
		// null.
		Assert.True(first == null);
		Host.PressKey(KeyCode.Escape);
		Host.Tick(2);
		Assert.False(shot.IsShowDialog());
		// Only the earlier yes produced a share; the back key shared nothing.
		Assert.Single(Host.Log, l => l.StartsWith("SocialConnector.Share"));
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
		// With no saved data a day counts as passed, and DataUpdate stores the uptime 1000 as a
		// string.
		Assert.Equal("1000", PlayerPrefs.GetString("PREF_OPERATION_TIME"));

		// checked at 09:00, one hour of uptime later: the same day
		var nine = DateTime.Today.AddHours(9);
		// The standard time is kept as DateTime.ToBinary text.
		PlayerPrefs.SetString("PREF_STANDARD_TIME", nine.ToBinary().ToString());
		Set(daily, "DEBUG_OPERATION_TIME", 1000 + HOUR);
		Assert.False(daily.IsDayPasses());
		// 15 hours on, the next day has begun; the new standard time moves by the uptime
		Set(daily, "DEBUG_OPERATION_TIME", 1000 + 15 * HOUR);
		Assert.True(daily.IsDayPasses());
		daily.DataUpdate();
		// Uptime grew from 1000 to 1000 + 15 h, so the new standard time is 09:00 plus 15 h,
		// midnight of the next day.
		Assert.Equal(nine.AddHours(15), daily.GetStandardTime());

		// after a device restart (uptime below the saved one) the wall clock decides
		Set(daily, "DEBUG_OPERATION_TIME", 500);
		PlayerPrefs.SetString("PREF_STANDARD_TIME", DateTime.Today.ToBinary().ToString());
		// The uptime 500 is below the saved 1000, so the wall clock decides; a standard time of
		// today's midnight is still the same day.
		Assert.False(daily.IsDayPasses());
		PlayerPrefs.SetString("PREF_STANDARD_TIME", DateTime.Now.AddDays(-1).AddMinutes(-1).ToBinary().ToString());
		// A standard time one day and one minute in the past counts as a new day.
		Assert.True(daily.IsDayPasses());
	}
}
