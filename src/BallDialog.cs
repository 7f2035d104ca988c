using UnityEngine;
using System.Collections;

/// <summary>
/// 新しいボール獲得ダイアログ
/// </summary>
public class BallDialog : MonoBehaviour
{
	[Header("ダイアログ本体")]
	[SerializeField] private GameObject mDialogObj = null;
	[Header("ボール名")]
	[SerializeField] private TextMesh mBallName = null;
	[Header("ボール画像")]
	[SerializeField] private tk2dSprite mBallSprite = null;

	/// <summary>
	/// _delay秒後に表示する
	/// </summary>
	public void Show(float _delay, string _displayName, string _ballName)
	{
		StartCoroutine(_Show(_delay, _displayName, _ballName));
	}

	IEnumerator _Show(float _delay, string _displayName, string _ballName)
	{
		yield return new WaitForSeconds(_delay);
		mBallName.text = _displayName;
		mBallSprite.SetSprite(_ballName);
		mDialogObj.SetActive(true);
	}

	//閉じるボタン
	public void ClickCloseButton()
	{
		mDialogObj.SetActive(false);
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}
}
