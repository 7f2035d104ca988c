/*
 * Adds tk2dButton access to the tk2dSpriteController base. The button is fetched from this object
 * on first use. Its up, down and pressed sprite names can be set by name, and its target object
 * and message name can be changed.
 */
using UnityEngine;

//================================================
// tk2dButtonに関しての制御
//================================================
public class tk2dButtonController : tk2dSpriteController
{	
	private tk2dButton mButton = null;
	public TextMesh mText = null;

	public tk2dButton Button
	{
		get
		{
			if (mButton == null)
			{
				mButton = transform.GetComponent<tk2dButton>();
			}
			return mButton;
		}
	}

	public TextMesh Text
	{
		get
		{
			return mText;
		}
	}

	public new string TextureName
	{
		get
		{
			return mTextureName;
		}
		set
		{
			// The base setter changes the sprite, and mTextureName is kept so the getter above
			// returns the new name.
			base.TextureName = value;
			mTextureName = value;
		}
	}
	
	public string TextureNameDown
	{
		set
		{
			// UpdateSpriteIds makes the button pick up the changed sprite name.
			Button.buttonDownSprite = value;
			Button.UpdateSpriteIds();
		}
	}

	public string TextureNamePressed
	{
		set
		{
			Button.buttonPressedSprite = value;
			Button.UpdateSpriteIds();
		}
	}

	public string TextureNameUp
	{
		set
		{
			Button.buttonUpSprite = value;
			Button.UpdateSpriteIds();
		}
	}

	/// <summary>
	/// ターゲット設定
	/// </summary>
	public void SetTartget(GameObject _target)
	{
		Button.targetObject = _target;
	}

	/// <summary>
	/// メッセージ名設定
	/// </summary>
	public void SetMessageName(string _name)
	{
		Button.messageName = _name;
	}
}
