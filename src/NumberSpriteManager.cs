/*
 * Draws a string as a row of tk2d sprites, one child sprite per character, with the character
 * itself used as the texture name. SetNumber fills unset arguments from inspector fields, reuses
 * or replaces the sprite array, works out the first sprite's x from the anchor, then steps x by
 * each sprite's width plus spacing. When DIGITS_NUM is positive and the string is longer,
 * DigitsCorrection shrinks scale and spacing and lays the row out again. The getters read
 * positions and digits back from the active sprites.
 */
using UnityEngine;

public class NumberSpriteManager : MonoBehaviour
{
	public enum ANCHOR_TYPE
	{
		LEFT,
		RIGHT,
		CENTER
	}

	public enum FONT_TYPE
	{
		TYPE_BLUE,
		TYPE_RED,
		TYPE_YELLOW,
		NORMAL,
		MAX
	}

	public FONT_TYPE mFontType;

	public tk2dSpriteCollectionData[] mFont;

	public tk2dSpriteController mSpritePref;

	[SerializeField]
	private tk2dSpriteController[] mSprite;

	private Vector3 mCalcVector3;

	public ANCHOR_TYPE mAnchorType;

	public float SIZE;

	[SerializeField]
	private float STR_SPACE;

	/// <summary>
	/// Target digit count; -1 or 0 turns off the shrink-to-fit in DigitsCorrection.
	/// </summary>
	[SerializeField]
	private int DIGITS_NUM = -1;

	[SerializeField]
	private Color FONT_COLOR = Color.white;

	private float mStrSpace;

	public string NUM;

	public bool CREATE_FLG;

	private int mDigitsNum;

	private float mFontScale;

	private void Awake()
	{
		if (CREATE_FLG)
		{
			SetNumber();
		}
	}

	/// <summary>
	/// The string "null", negative numbers and FONT_TYPE.MAX mean the caller left the value unset,
	/// so the inspector values are used.
	/// </summary>
	public void SetNumber(string _num = "null", float _scale = -1f, float _strSpace = -1f, FONT_TYPE _fontType = FONT_TYPE.MAX)
	{
		if (_fontType != FONT_TYPE.MAX)
		{
			mFontType = _fontType;
		}
		if (_scale < 0f)
		{
			_scale = SIZE;
		}
		if (_num == "null")
		{
			_num = NUM;
		}
		if (_strSpace < 0f)
		{
			_strSpace = STR_SPACE;
		}
		mStrSpace = _strSpace;
		mCalcVector3 = transform.position;
		if (mSprite == null)
		{
			mSprite = new tk2dSpriteController[_num.Length];
		}
		else if (mSprite.Length < _num.Length)
		{
			for (int i = 0; i < mSprite.Length; i++)
			{
				if (mSprite[i] != null)
				{
					Object.Destroy(mSprite[i].gameObject);
				}
			}
			mSprite = new tk2dSpriteController[_num.Length];
		}
		else
		{
			// Each reused sprite is hidden and its scale divided by Scale.x back to 1, so the
			// later multiply by _scale does not build on an earlier scale; sprites past the new
			// length stay hidden.
			for (int j = 0; j < mSprite.Length; j++)
			{
				if (mSprite[j] != null)
				{
					mSprite[j].gameObject.SetActive(false);
					mSprite[j].Scale /= mSprite[j].Scale.x;
				}
			}
		}
		switch (mAnchorType)
		{
		case ANCHOR_TYPE.CENTER:
			// With each sprite's Size.x equal to the prefab width times scale, a width of 10 and a
			// spacing of 2 give a step of 12. Four characters move x by 12*2-6=18, giving centres
			// at -18, -6, 6 and 18; three characters move x by 12, giving -12, 0 and 12.
			if (_num.Length % 2 == 0)
			{
				mCalcVector3.x -= (mSpritePref.GetSize().x * _scale + mStrSpace) * (_num.Length / 2) - (mSpritePref.GetSize().x * _scale + mStrSpace) * 0.5f;
			}
			else
			{
				mCalcVector3.x -= (mSpritePref.GetSize().x * _scale + mStrSpace) * (_num.Length / 2);
			}
			break;
		case ANCHOR_TYPE.LEFT:
			// Shifts by half a width so the first sprite's left edge sits on the pivot.
			mCalcVector3.x += mSpritePref.GetSize().x * _scale * 0.5f;
			break;
		case ANCHOR_TYPE.RIGHT:
			// With width 10, spacing 2 and three characters, x moves by 36-5=31, so the centres
			// fall at -31, -19 and -7 and the row ends one spacing left of the pivot.
			mCalcVector3.x -= (mSpritePref.GetSize().x * _scale + mStrSpace) * _num.Length - mSpritePref.GetSize().x * _scale * 0.5f;
			break;
		}
		for (int k = 0; k < _num.Length; k++)
		{
			if (mSprite[k] != null)
			{
				mSprite[k].transform.position = mCalcVector3;
				mSprite[k].gameObject.SetActive(true);
				mSprite[k].SetCollectionData(mFont[(int)mFontType]);
			}
			else
			{
				// The collection is set on the prefab before Instantiate so the clone starts with
				// the right font; only new clones receive FONT_COLOR.
				mSpritePref.SetCollectionData(mFont[(int)mFontType]);
				mSprite[k] = Object.Instantiate(mSpritePref, mCalcVector3, Quaternion.identity);
				mSprite[k].SpriteColor = FONT_COLOR;
			}
			mSprite[k].transform.parent = transform;
			mSprite[k].TextureName = _num[k].ToString();
			mSprite[k].Scale *= _scale;
			// Advancing by the sprite's own Size.x lets the layout follow the scale just applied.
			mCalcVector3.x += mSprite[k].Size.x + mStrSpace;
		}
		mDigitsNum = _num.Length;
		mFontScale = _scale;
		if (DIGITS_NUM > 0)
		{
			DigitsCorrection(DIGITS_NUM);
		}
	}

	public void DigitsCorrection(int _digits)
	{
		if (mDigitsNum <= _digits)
		{
			return;
		}
		// Scale and spacing shrink in proportion; five digits with a limit of four give a factor
		// of 0.8.
		mFontScale *= (float)_digits / (float)mDigitsNum;
		mStrSpace *= (float)_digits / (float)mDigitsNum;
		mCalcVector3 = transform.position;
		switch (mAnchorType)
		{
		case ANCHOR_TYPE.CENTER:
			if (mDigitsNum % 2 == 0)
			{
				mCalcVector3.x -= (mSpritePref.GetSize().x * mFontScale + mStrSpace) * (mDigitsNum / 2) - (mSpritePref.GetSize().x * mFontScale + mStrSpace) * 0.5f;
			}
			else
			{
				mCalcVector3.x -= (mSpritePref.GetSize().x * mFontScale + mStrSpace) * (mDigitsNum / 2);
			}
			break;
		case ANCHOR_TYPE.LEFT:
			mCalcVector3.x += mSpritePref.GetSize().x * mFontScale * 0.5f;
			break;
		case ANCHOR_TYPE.RIGHT:
			mCalcVector3.x -= (mSpritePref.GetSize().x * mFontScale + mStrSpace) * mDigitsNum - mSpritePref.GetSize().x * mFontScale * 0.5f;
			break;
		}
		for (int i = 0; i < mDigitsNum; i++)
		{
			mSprite[i].transform.position = mCalcVector3;
			// Resets the scale to 1 before applying the new one, matching the reuse step in
			// SetNumber.
			mSprite[i].Scale /= mSprite[i].Scale.x;
			mSprite[i].Scale *= mFontScale;
			mCalcVector3.x += mSprite[i].Size.x + mStrSpace;
		}
	}

	public void SetFont(FONT_TYPE _font)
	{
		if (mSprite != null)
		{
			for (int i = 0; i < mSprite.Length; i++)
			{
				if (mSprite[i] != null)
				{
					mSprite[i].SetCollectionData(mFont[(int)_font]);
				}
			}
		}
		mFontType = _font;
	}

	public void SetAlpha(float _alpha)
	{
		for (int i = 0; i < mSprite.Length; i++)
		{
			mSprite[i].ColorA = _alpha;
		}
	}

	public void SetColor(Color _color)
	{
		for (int i = 0; i < mSprite.Length; i++)
		{
			mSprite[i].SpriteColor = _color;
		}
	}

	public Transform GetTransform(int _no = -1)
	{
		if (mSprite != null && _no != -1 && _no < mSprite.Length && (mSprite[_no] != null && mSprite[_no].gameObject.activeSelf))
		{
			return mSprite[_no].transform;
		}
		return transform;
	}

	public int GetNumber(int _no = -1)
	{
		if (mSprite != null && _no != -1 && _no < mSprite.Length && (mSprite[_no] != null && mSprite[_no].gameObject.activeSelf))
		{
			// Works because each sprite's texture name is its one character; the index must point
			// at an active sprite, otherwise 0 is returned.
			return int.Parse(mSprite[_no].TextureName);
		}
		return 0;
	}

	public Vector3 GetCenterPos(int _no = -1)
	{
		if (mSprite != null)
		{
			// A valid index whose sprite is missing or hidden falls through to this object's own
			// position.
			if (_no != -1 && _no < mSprite.Length)
			{
				if (mSprite[_no] != null && mSprite[_no].gameObject.activeSelf)
				{
					return mSprite[_no].transform.position;
				}
			}
			else
			{
				for (int i = 0; i < mSprite.Length; i++)
				{
					if (mSprite[i] == null || !mSprite[i].gameObject.activeSelf)
					{
						if (i == 0)
						{
							return transform.position;
						}
						// Midpoint between the first sprite and the last active one before the
						// gap; if the first sprite itself is inactive, the object's own position
						// is used.
						return mSprite[0].transform.position - (mSprite[0].transform.position - mSprite[i - 1].transform.position) / 2f;
					}
					if (i == mSprite.Length - 1)
					{
						return mSprite[0].transform.position - (mSprite[0].transform.position - mSprite[mSprite.Length - 1].transform.position) / 2f;
					}
				}
			}
		}
		return transform.position;
	}
}
