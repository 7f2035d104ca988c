/*
 * Recolours a sprite by language each time it is enabled. The choice depends on whether the
 * sprite's first colour was white.
 */
using UnityEngine;

/// <summary>
/// 言語に応じて色を変更
/// </summary>
public class Edit_ColorLocalize : MonoBehaviour
{
    tk2dSprite mSprite;
    Color mDefColor;

    void OnEnable()
    {
        if (mSprite == null)
        {
            // The sprite and its starting colour are captured only on the first enable, so later
            // enables compare against the starting colour, not against a colour set here.
            mSprite = GetComponent<tk2dSprite>();
            mDefColor = mSprite.color;
        }

        if(Define.IsEnglishLanguage())
        {
            if(mDefColor == Color.white)
            {
                mSprite.color = new Color(0.09f, 1f, 0.96f, 1f);
            }
            else
            {
                mSprite.color = new Color(0.0784f, 0.6274f, 0.5882f, 1f);
            }

        }
        else
        {
            // In other languages, a white sprite stays white and any other sprite becomes grey.
            if(mDefColor == Color.white)
            {
                mSprite.color = Color.white;
            }
            else
            {
                mSprite.color = new Color(0.612f, 0.612f, 0.612f, 1f);
            }
        }
    }


    // Update is called once per frame
    void Update()
    {

    }
}
