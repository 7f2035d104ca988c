/*
 * Scales a set of particle effects to the x scale of the parent object and plays them on request.
 * Awake multiplies each effect's start size, start speed and gravity by that scale, and clears
 * playOnAwake so the effects start only through Play. UpdateSize later applies just the change
 * since the last scale it applied.
 */
using UnityEngine;

public class GoalEffectScript : MonoBehaviour {

    private GameObject goalButton;
    public  ParticleSystem[] buttonEffect = new ParticleSystem[4];
    /// <summary>
    /// The total factor already applied to the effects. Example: a parent scale of 2 at Awake
    /// doubles the values and stores 2; if the parent later becomes 3, UpdateSize multiplies by 3 /
    /// 2 = 1.5 and stores 3.
    /// </summary>
    private float appliedSize = 1f; // エフェクトに適用済みの倍率

    /// <summary>
    /// 初期化メソッド
    /// </summary>
    private void Awake()
    {
        //親オブジェクトを取得
        goalButton = transform.parent.gameObject;
        //x軸倍率を取得
        float size = goalButton.transform.localScale.x;
        //分岐
        if (size != 1)
        {
            for (int i = 0; i < buttonEffect.Length; i++)
            {
                //エフェクトサイズ倍率を調整
                buttonEffect[i].startSize *= size;
                //エフェクトスピード倍率を調整
                buttonEffect[i].startSpeed *= size;
                //エフェクト重力倍率を調整
                buttonEffect[i].gravityModifier *= size;
            }
        }
        appliedSize = size;
        //オブジェクトの状態を非アクティブにする
        gameObject.SetActive(false);
        //ループ処理
        for (int i = 0; i < buttonEffect.Length; i++)
        {
            //エフェクトの再生フラグをfalseに
            buttonEffect[i].playOnAwake = false;
        }
        //オブジェクトの状態をアクティブにする
        gameObject.SetActive(true);
    }

    /// <summary>
    /// サイズを更新
    /// </summary>
    public void UpdateSize()
    {
        //親オブジェクトを取得
        goalButton = transform.parent.gameObject;
        //x軸倍率を取得(適用済みの倍率との比)
        float size = goalButton.transform.localScale.x / appliedSize;
        appliedSize = goalButton.transform.localScale.x;
        //分岐
        if (size != 1)
        {
            for (int i = 0; i < buttonEffect.Length; i++)
            {
                //エフェクトサイズ倍率を調整
                buttonEffect[i].startSize *= size;
                //エフェクトスピード倍率を調整
                buttonEffect[i].startSpeed *= size;
                //エフェクト重力倍率を調整
                buttonEffect[i].gravityModifier *= size;
            }
        }
    }

    /// <summary>
    /// ボタンエフェクトの再生
    /// </summary>
    public void Play()
    {
        // Starts every effect in the array in the same call.
        Debug.Log("Effect");
        //ループ処理
        for (int i = 0; i < buttonEffect.Length; i++)
        {
            //エフェクトの再生
            buttonEffect[i].Play();
        }
    }
}
