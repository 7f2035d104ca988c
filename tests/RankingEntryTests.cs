/*
 * Builds the challenge scene's ranking entry dialog and its flag list in code and drives them with
 * typed names, touches and button messages. Entry wires RankingEntryManager to a dialog, an input
 * field, a flag renderer and the flag-list prefab from FlagDialogPrefab, whose scroll content
 * recycles rows of five flags. Each test first runs Build from MainScene, since DialogMessage
 * reads the shared dialog under Scene_Main. One test picks a flag and a name and checks the
 * callback fires once; the other checks that each refused input shows its message and leaves the
 * dialog open.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static MainScene;

// The ranking entry dialog of the challenge scene, with the national-flag list (job 40).
public class RankingEntryTests : EngineTest
{
	/// <summary>
	/// Height of one recycled row; the content is expected to be ROW times the flag count over 5
	/// tall.
	/// </summary>
	const float ROW = 100;

	/// <summary>
	/// Sprites flag_0 up to the flag count minus one, loaded from Resources.
	/// </summary>
	static Sprite[] Flags() => Enumerable.Range(0, StageEditDataManager.NATIONAL_FLAG_NUM).Select(i => Resources.Load<Sprite>("flag_" + i)).ToArray();

	// the flag list prefab: a scroll view whose content recycles rows of five flags
	static NFDialogManager FlagDialogPrefab(NationalFlagData data)
	{
		var root = Host.Asset("NFDialog");
		var dialog = root.AddComponent<NFDialogManager>();
		var view = Child(root.transform, "View");
		view.AddComponent<RectTransform>();
		var content = Child(view.transform, "Content");
		content.AddComponent<RectTransform>();
		var list = content.AddComponent<NFDialogItemMaanager>();
		Set(list, "scrollRect", view.AddComponent<ScrollRect>());
		Set(list, "mNationalFlagData", data);
		var row = Child(content.transform, "Row");
		var rowRect = row.AddComponent<RectTransform>();
		rowRect.sizeDelta = new Vector2(500, ROW);
		// Five flags per row, 100 apart, each with a collider so a touch can pick it.
		var flags = new Image[5];
		for (int i = 0; i < flags.Length; i++)
		{
			var flag = Child(row.transform, "Flag" + i);
			flag.AddComponent<RectTransform>().localPosition = new Vector3(-200 + 100 * i, 0, 0);
			flag.AddComponent<BoxCollider2D>().size = new Vector2(90, 90);
			flags[i] = flag.AddComponent<Image>();
		}
		var item = row.AddComponent<NFDialogItem>();
		Set(item, "mNationalFlag", flags);
		Set(item, "mDontSelect", Add<Text>(row.transform, "DontSelect"));
		Set(item, "mSelectFrame", Add<RectTransform>(row.transform, "SelectFrame", false));
		// The content's InfiniteScroll is given the row as its template and keeps 6 rows to
		// recycle.
		var scroll = content.GetComponent<InfiniteScroll>();
		Set(scroll, "itemBase", rowRect);
		Set(scroll, "instantiateItemCount", 6);
		return dialog;
	}

	// the entry dialog as the challenge scene holds it
	static RankingEntryManager Entry()
	{
		// The root stays inactive until every field is set, so RankingEntryManager starts with
		// them in place.
		var root = new GameObject("RankingEntry");
		root.SetActive(false);
		var entry = root.AddComponent<RankingEntryManager>();
		var data = Host.Asset("NationalFlagData").AddComponent<NationalFlagData>();
		Set(data, "mNationalFlag", Flags());
		var dialog = Child(root.transform, "UserDataDialog", false);
		dialog.AddComponent<tk2dSlicedSprite>();
		Set(entry, "mUserDataDialog", dialog.AddComponent<tk2dSlicedController>());
		Set(entry, "mUserName", Add<TextMesh>(dialog.transform, "UserName"));
		var input = Add<InputField>(dialog.transform, "InputField");
		input.textComponent = Add<Text>(input.transform, "Text");
		Set(entry, "mUserNameInput", input.textComponent);
		Set(entry, "mInputField", input);
		var flag = Child(dialog.transform, "NationalFlag");
		Set(entry, "mNationalFlag", flag);
		Set(entry, "mNationalFlg", Add<SpriteRenderer>(flag.transform, "Flag"));
		Set(entry, "mTouchGuard", Child(root.transform, "TouchGuard", false));
		Set(entry, "mDialogTextNameEdit", new TextMesh[0]);
		Set(entry, "mNationalFlagDialogPref", FlagDialogPrefab(data));
		Set(entry, "mNationalFlagData", data);
		root.SetActive(true);
		return entry;
	}

	static void Type(RankingEntryManager entry, string name)
	{
		entry.GetComponentInChildren<InputField>().text = name;
		Host.Tick();
	}

	/// <summary>
	/// A press on one frame and a release on the next, at the object's screen position.
	/// </summary>
	static void Touch(GameObject obj)
	{
		Host.SetTouch(Camera.main.WorldToScreenPoint(obj.transform.position));
		Host.Tick();
		Host.ReleaseTouch();
		Host.Tick();
	}

	/// <summary>
	/// Null while no dialog is open.
	/// </summary>
	static string DialogMessage() =>
		SingletonCustom<Tk2dDialogManager>.Instance.IsOpenDialog() ? GameObject.Find("Scene_Main/Tk2dDialogManager/Dialog/Message").GetComponent<TextMesh>().text : null;

	static void CloseMessage()
	{
		ChallengeScene.ClickDialog(0);
		Host.Tick(2);
	}

	[Fact]
	public void Job40_RankingEntry_NameAndNationalFlag()
	{
		Build();
		Host.Tick();
		Assert.True(Host.RunUntil(() => !SingletonCustom<SceneManager>.Instance.GetFadeFlg()));
		var entry = Entry();
		string name = null;
		int country = -2, calls = 0;
		entry.OpenDialog((n, c) => { name = n; country = c; calls++; }, RankingEntryManager.DIALOG_TYPE.USER_NAME);
		Assert.True(entry.IsShow());
		// No flag has been chosen yet, so the flag sprite is hidden.
		Assert.False(entry.transform.Find("UserDataDialog/NationalFlag/Flag").gameObject.activeSelf);

		// the flag list: scroll down to row 12, where the recycled rows show flags 60-64, and touch 62
		entry.SendMessage("ClickNationalFlag");
		Host.Tick(2);
		var content = (RectTransform)entry.GetComponentInChildren<NFDialogItemMaanager>().transform;
		// Row 12 from the top, 12 × 100 down, holds flags 60 to 64.
		Assert.Equal(ROW * StageEditDataManager.NATIONAL_FLAG_NUM / 5, content.sizeDelta.y);
		content.anchoredPosition = new Vector2(0, 12 * ROW);
		Host.Tick();
		var flag = content.GetComponentsInChildren<Image>().First(i => i.sprite != null && i.sprite.name == "flag_62");
		Touch(flag.gameObject);
		// The touch stores flag 62, and after the list closes the entry dialog shows its sprite.
		Assert.Equal(62, StageEditDataManager.GetNationalFlag());
		entry.GetComponentInChildren<NFDialogManager>().SendMessage("ClickBackButton");
		Assert.False(entry.GetComponentInChildren<NFDialogManager>() != null);
		var shown = entry.transform.Find("UserDataDialog/NationalFlag/Flag").GetComponent<SpriteRenderer>();
		Assert.True(shown.gameObject.activeSelf);
		Assert.Equal("flag_62", shown.sprite.name);

		Type(entry, "Taro");
		entry.SendMessage("ClickOkButton");
		// A name and a flag are enough: no message opens.
		Assert.Null(DialogMessage());
		Host.Tick();
		Host.PressKey(KeyCode.Escape);	// back while it shuts: registered once
		Host.Run(0.7f);
		// The callback ran once, with the typed name and flag 62, and the dialog is shut.
		Assert.Equal(1, calls);
		Assert.Equal("Taro", name);
		Assert.Equal(62, country);
		Assert.False(entry.IsShow());
	}

	// An empty or blank (half- or full-width spaces) name, or no flag, is refused with its message.
	[Fact]
	public void RankingEntry_RefusesEmptyOrBlankNameAndMissingFlag()
	{
		Build();
		var entry = Entry();
		bool called = false;
		entry.OpenDialog((n, c) => called = true, RankingEntryManager.DIALOG_TYPE.USER_NAME);
		// Each case is refused in turn; its message is closed before the next, and the callback
		// never runs.
		var cases = new[] {
			("", TextData.DIALOG_TEXT_TYPE.PLEASE_ENTER_CHARACTER),
			(" 　 ", TextData.DIALOG_TEXT_TYPE.PLEASE_ENTER_NONBLANK_CHARACTER),
			("Taro", TextData.DIALOG_TEXT_TYPE.SELECT_COUNTRY) };
		foreach (var (name, text) in cases)
		{
			Type(entry, name);
			entry.SendMessage("ClickOkButton");
			Assert.Equal(TextData.GetDialogText(text), DialogMessage());
			CloseMessage();
		}
		Host.Run(1f);
		Assert.False(called);
		Assert.True(entry.IsShow());
	}
}
