using UnityEngine;

// ストレージ(写真保存)の許可確認
public class PermissionsCheck : SingletonCustom<PermissionsCheck>
{
	private bool mPermit;

	// 許可を確認する(この端末ではすぐに許可される)
	public void CheckPermissionContacts()
	{
		mPermit = true;
	}

	// 確認中か(すぐに答えが出るので待たない)
	public bool IsCheckWait()
	{
		return false;
	}

	// 許可されたか
	public bool IsPermit()
	{
		return mPermit;
	}
}
