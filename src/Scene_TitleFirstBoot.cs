/*
 * A state for the first-boot title. Init marks the first boot in PlayerPrefs, and Resume matches
 * the sound button art to the SE flag and shows the bottom banner.
 */
using UnityEngine;

public class Scene_TitleFirstBoot : StateBaseClass {

    [SerializeField]
    private tk2dButtonController mSoundButton;
    public GameObject mPauseObject;
    public Challenge_Result mResultObject;
    public Challenge_Start mStartDirection;
    private bool mGameEndFlg = false;
    private Texture2D mScreenShotTex;
    public tk2dButtonController mEveryPlayRecordButton;

    private string PREF_FIRST_BOOT = "PREF_FIRST_BOOT";

    public override void Init()
    {
        // Writes the flag only while it is unset; once it is saved, later Init calls leave
        // PlayerPrefs untouched.
        if( PlayerPrefs.GetInt( PREF_FIRST_BOOT, 0 ) == 0 )
        {
            PlayerPrefs.SetInt( PREF_FIRST_BOOT, 1 );
            PlayerPrefs.Save();
        }
    }

    public override void Resume()
    {
        if( SingletonCustom<AudioManager>.Instance.GetSeFlg() == false )
        {
            mSoundButton.TextureName = "Button_SoundOff";
        }
        else
        {
            mSoundButton.TextureName = "ButtonSoundOn";
        }

        AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM);
    }

	// Use this for initialization
    void Start()
    {
        
    }

	// Update is called once per frame
	void Update () {

    }
}
