/*
 * Dialog button that reports a click once, sending the number in its GameObject name to the object
 * three parents up. The words yes and no pick a language-specific texture; any other text is shown
 * as is.
 */
using UnityEngine;

public class Tk2dDialogButton : MonoBehaviour
{
	public TextMesh mText;

	public tk2dSpriteController mTexture;

	private bool mClick;

	public void ClickButton()
	{
		if (!mClick)
		{
			mClick = true;
			// The index is the name with the base prefix removed, so the name must end in an
			// integer.
			transform.parent.parent.parent.gameObject.SendMessage("ClickButton", int.Parse(gameObject.name.Replace(Tk2dDialogManager.BUTTON_BASE_NAME, string.Empty)));
		}
	}

	public void SetButtonText(string _text)
	{
		if ("yes" == _text)
		{
			if (Define.IsEnglishLanguage())
			{
				mTexture.TextureName = "Button_Yes_English";
			}
			else
			{
				mTexture.TextureName = "Button_Yes";
			}
			mText.text = string.Empty;
		}
		else if ("no" == _text)
		{
			if (Define.IsEnglishLanguage())
			{
				mTexture.TextureName = "Button_No_English";
			}
			else
			{
				mTexture.TextureName = "Button_No";
			}
			mText.text = string.Empty;
		}
		else
		{
			mText.text = _text;
		}
	}

	public float GetWidth()
	{
		return mTexture.GetSize().x;
	}

	public Vector3 GetSize()
	{
		return mTexture.GetSize();
	}
}
