/*
 * Sets the particle start colour from the switch's colour number, and does nothing without a
 * ParticleSystem.
 */
using UnityEngine;

public class EditObj_SwitchEffect : MonoBehaviour {

    [SerializeField, Header("スイッチオブジェクト")]
    private StageEdit_Obj mSwitch;

    void Start()
    {
        ParticleSystem mPar = GetComponent<ParticleSystem>();
        if (mPar == null)
        {
            return;
        }
        mPar.startColor = StageEditDataManager.EFFECT_COLOR[mSwitch.GetColorNo()];
    }
}
