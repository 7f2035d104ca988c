/*
 * When the ball first hits the goal switch, the switch is pressed down and a sound plays. The game
 * is then marked as cleared, and an effect with a second sound follows 0.15 seconds later.
 */
using UnityEngine;

/// <summary>
/// エディット用オブジェクト[GoalSwitch]
/// 障害物ギミック
/// </summary>
public class EditObj_GoalSwitch : OnceEventObject
{

    // Use this for initialization
    void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	}

    public void OnCollisionEnter2D(Collision2D _col)
    {
        if (_col.gameObject.tag == Challenge_Data.TAG_BALL)
        {
            // Occur is called before SetGameClear, so any later ball hit returns here.
            if (Occured)
            {
                return;
            }
            // Lowers the switch graphic by 4 units to show it as pressed.
            mGoalSwitch.transform.localPosition -= new Vector3(0, 4);
            SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.SWITCH, false, 0, 1, 1);
            // Runs DelayPlay by name after SeDelay seconds.
            Invoke("DelayPlay", SeDelay);

            Occur();
            SingletonCustom<Challenge_StageManager>.Instance.SetGameClear(true);
        }
    }

    void DelayPlay()
    {
        // The particle effect is optional, but the second sound plays either way.
        if (mGallEffect)
        {
            mGallEffect.UpdateSize();
            mGallEffect.Play();
            Debug.Log("DelayPlay");
        }
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.SWITCH_EFFECT, false, 0, 1, 1);
    }

    [Header("ゴールスイッチ")]
    [SerializeField]
    GameObject mGoalSwitch;

    [Header("スイッチ")]
    [SerializeField]
    StageEdit_Obj mGoalSwitchObj;

    [Header("パーティクル")]
    [SerializeField]
    GoalEffectScript mGallEffect;

    float SeDelay = 0.15f;
}
