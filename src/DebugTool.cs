/*
 * Shows an FPS readout and the saved game point total on two text meshes, but only while
 * mDebugTool is set. Start hides this object and both meshes when the flag is off. When it is on,
 * Update averages the frame rate over half-second windows of real time.
 */
using UnityEngine;

public class DebugTool : SingletonCustom<DebugTool>
{
    public bool mDebugTool = false;

    private const float INTERVAL = 0.5f;         //FPS取得間隔
    private float mOldTime;                      //最後にFPS更新した時間
    private int mFrame;                           //カウント用フレーム

    public tk2dTextMesh mFPS = null;
    public tk2dTextMesh mDebugText = null;

    void Start()
    {
        gameObject.SetActive( mDebugTool );

        mFPS.gameObject.SetActive( mDebugTool );
        mDebugText.gameObject.SetActive( mDebugTool );

        mOldTime = Time.realtimeSinceStartup;           //開始時間を記録
    }

    void Update()
    {
        if (!mDebugTool)
        {
            return;
        }

        mFrame++;                                          //フレーム数をカウント
        float tBtm = Time.realtimeSinceStartup - mOldTime; //最後にFPSを更新した時点からの経過時間

        //経過時間がINTERVAL以上ならFPS更新
        if (tBtm >= INTERVAL)
        {
            // Average FPS over the window: for example, 31 frames counted in 0.52 s gives about
            // 59.6. Real time is used, so the game's time scale does not skew the reading.
            mFPS.text = "FPS : " + System.Convert.ToString( mFrame / tBtm );
            mOldTime = Time.realtimeSinceStartup;   //最後にFPS更新した時間
            mFrame = 0;                    //計測フレーム数、0にリセット
        }

        // This is overwritten every frame with the point total, so text set through SetDebugText
        // only lasts until the next Update while debugging is on.
        mDebugText.text = System.Convert.ToString(GameSaveData.GetGamePoint());
    }

    //デバッグテキストの中身を書き換える
    public void SetDebugText( string _text )
    {
        mDebugText.text = _text;
    }

}
