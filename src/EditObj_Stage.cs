/*
 * Holds the wall and block colour tables. Check recolours tk2d sprites by sprite id, using a table
 * index that must lie within 0 to 4.
 */
using UnityEngine;

/// <summary>
/// 背景の色を自由に変更
/// </summary>
public class EditObj_Stage : MonoBehaviour
{
    // 変更可能色のSpriteId(Image3) デフォルト白
    Color[] WALL_COLOR = new Color[]{Color.white,
                                    new Color(0.09f, 1f, 0.96f, 1f),
                                    new Color(0.09f, 1f, 0.96f, 1f),
                                    new Color(0.09f, 1f, 0.96f, 1f),
                                    new Color(0.09f, 1f, 0.96f, 1f),};


    /// <summary>
    /// ダーク背景の色
    /// </summary>
    Color AnotherColor = new Color(0.612f, 0.612f, 0.612f, 1f);

    // 変更可能な床・天井のテクスチャー別色
    Color[] BLOCK_COLOR = new Color[]{Color.white,
                                    new Color(0.0784f, 0.6274f, 0.5882f, 1f),
                                    new Color(0.0784f, 0.6274f, 0.5882f, 1f),
                                    new Color(0.0784f, 0.6274f, 0.5882f, 1f),
                                    new Color(0.0784f, 0.6274f, 0.5882f, 1f),};

    /// <summary>
    /// Has no body, so calling it changes nothing.
    /// </summary>
    public void ColorUpdate(int _no)
    {
    }

    bool Check(tk2dSprite _sprite, int _no)
    {
        if (_sprite == null)
        {
            return false;
        }

        // Returns true only for sprite id 2 that is still exactly white; no recolouring happens in
        // that case.
        if (_sprite.spriteId == 2 &&  _sprite.color == Color.white)
        {
            return true;
        }

        if (_sprite.spriteId == 4)
        {
            Color _spriteColor = _sprite.color;
            // Replaces the colour when its red channel is less than 0.01 above the grey red value.
            // The same test is repeated below for ids 6, 22 and 8.
            if (_spriteColor.r - AnotherColor.r < 0.010f)
            {
                _sprite.color = BLOCK_COLOR[_no];
            }
        }

        if (_sprite.spriteId == 6)
        {
            Color _spriteColor = _sprite.color;
            if (_spriteColor.r - AnotherColor.r < 0.01f)
            {
                _sprite.color = BLOCK_COLOR[_no];
            }
        }
        if (_sprite.spriteId == 22)
        {
            Color _spriteColor = _sprite.color;
            if (_spriteColor.r - AnotherColor.r < 0.01f)
            {
                _sprite.color = BLOCK_COLOR[_no];
            }
        }
        if (_sprite.spriteId == 8)
        {
            if (_sprite.color.r - AnotherColor.r < 0.01f)
            {
                _sprite.color = BLOCK_COLOR[_no];
            }
        }
        // Every path except the id 2 match returns false, even after a recolour.
        return false;
    }
}
