using UnityEngine;

public class NationalFlagData : MonoBehaviour
{
	[Header( "国旗画像" )]
	[SerializeField]
	private Sprite[]	mNationalFlag;

	public Sprite GetNationalFlag( int _no )
	{
		//範囲外なら無し
		if( _no < 0 || _no >= mNationalFlag.Length )
		{
			return	null;
		}
		return	mNationalFlag[ _no ];
	}
}
