using UnityEngine;

/// <summary>
/// エディット用オブジェクト[棒 「回転」]
/// 障害物ギミック
/// </summary>
public class EditObj_RotStick : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
