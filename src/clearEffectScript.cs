/*
 * Plays a clear-text effect as a small state machine in Update, timed by unscaled time. The text
 * and its parent grow in while a particle burst plays, a gradation sweep follows, and after 2.5
 * seconds ClearShining repeats the sweep. The text material and particle color are chosen by
 * language, and EffectPositionReset returns everything to the zero-scale start so the sequence can
 * run again.
 */
using UnityEngine;
using System.Collections;

public class clearEffectScript : MonoBehaviour {

    [Header( "アニメーション操作" )]
    public bool animationStart;
    public bool animationReset;
    public Material[] text_Mat = new Material[2];
    private int language;

    [Header( "オブジェクト設定" )]
    public GameObject textClear;
    public GameObject textClearParent;
    public GameObject SpeedEffect;
    private bool animationMove;
    private bool animationEnd;
    private bool textShining;
    private float currentUnScaleTime;

    private int stateIndex;

    void Awake() {
        textClear.renderer.material = text_Mat[language];
        // Language 0 and language 1 each get their own particle start color.
        if (language == 0) {
            SpeedEffect.particleSystem.startColor = new Color32 (39, 103, 255, 255);
        }
        else if (language == 1) {
            SpeedEffect.particleSystem.startColor = new Color32(255, 39, 124, 255);
        }
        EffectPositionReset();
    }

	void Update () {

        currentUnScaleTime += Time.unscaledDeltaTime;

        switch (stateIndex) {
            case 0:
                // Case 0 runs on the first frame after a reset and starts all the tweens at once,
                // growing the x and y scales that EffectPositionReset left at zero.
                iTween.ScaleTo(textClear, iTween.Hash("x", 693, "time", 0.3f, "easetype", iTween.EaseType.easeOutQuint));
                iTween.ScaleTo(textClearParent, iTween.Hash("y", 188, "time", 0.7f, "easetype", iTween.EaseType.easeOutElastic));
                // textAlpha and textAnimation are iTween onupdate callbacks found by method name
                // on this object, so renaming them stops the tweens from reaching the material.
                iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", 0.3f, "onupdate", "textAlpha", "easetype", iTween.EaseType.easeOutQuint));
                SpeedEffect.SetActive(true);
                SpeedEffect.GetComponent<ParticleSystem>().Play();
                SpeedEffect.GetComponentInChildren<ParticleSystem>().Play();
                stateIndex++;
                break;
            case 1:
                // currentUnScaleTime adds unscaledDeltaTime, so these steps keep advancing even at
                // a time scale of zero.
                if (0.5f < currentUnScaleTime) {
                    iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 10, "time", 0.5f, "onupdate", "textAnimation", "easetype", iTween.EaseType.easeInQuint));
                    stateIndex++;
                }
                break;
            case 2:
                if (2.5f < currentUnScaleTime) {
                    animationEnd = true;
                    stateIndex++;
                }
                break;
            default:
                break;
        }

        // The inspector's animationReset flag takes effect only after the sequence has ended; if
        // set earlier, it waits until stage 2 passes 2.5 seconds.
        if ( animationReset && animationEnd ) {
            EffectPositionReset();
            animationReset = false;
        }
       
        if ( animationEnd && !textShining) {
            // textShining stays true until ClearShining's wait ends, so one sweep starts every 2.5
            // seconds of scaled time while animationEnd holds.
            StartCoroutine("ClearShining");
            textShining = true;
        }
	}

    void textAnimation ( float gradation) {
        text_Mat[language].SetFloat("_Gradation", gradation);
    }

    void textAlpha(float alpha) {
        text_Mat[language].SetFloat("_Alpha", alpha);
    }

    void EffectPositionReset () {
        text_Mat[language].color = new Vector4(1,1,1,0);
        textClear.transform.localScale = new Vector3(0,1,1);
        textClearParent.transform.localScale = new Vector3(1, 0, 1);
        textClearParent.transform.localPosition = new Vector3(0, 0, 0);
        textClearParent.transform.localEulerAngles = new Vector3(0, 0, 0);
        text_Mat[language].SetFloat("_Gradation", 0);    
        SpeedEffect.SetActive(false);

        animationEnd = false; animationMove = false;
        stateIndex = 0; currentUnScaleTime = 0f;

    }

    IEnumerator ClearShining() {
        text_Mat[language].SetFloat("_Gradation", 0);
        iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 10, "time", 0.5f, "onupdate", "textAnimation", "easetype", iTween.EaseType.easeInQuint));
        yield return new WaitForSeconds(2.5f);
        textShining = false;
    }

    public void SetLanguage(int _lang = 1) {
        language = _lang;
    }
}
