/*
 * Exposes an inspector-assigned array of challenge select buttons as is.
 */
using UnityEngine;

public class ChallengeSelect_ButtonAreaList : MonoBehaviour
{
	[SerializeField]
	private ChallengeSelect_Button[]	mButton;

	public ChallengeSelect_Button[] GetButtonList()
	{
		return	mButton;
	}
}
