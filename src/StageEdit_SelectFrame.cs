/*
 * Resizes a sliced frame sprite to cover _x by _y grid cells, plus a fixed 4-unit margin on each
 * axis.
 */
using UnityEngine;

public class StageEdit_SelectFrame : MonoBehaviour {

	//フレームスプライト
	[Header("フレーム")]
	[SerializeField] private tk2dSlicedController	mFrame = null;

	//フレームサイズ
	private Vector2	FRAME_SIZE = new Vector2( 4, 4 );	

	/// <summary>
	/// フレームサイズ適用
	/// </summary>
	public void SetFrameSize( int _x, int _y ){
		mFrame.DimensionsX = StageEdit_Stage.GRID_SIZE.x * _x + FRAME_SIZE.x;
		mFrame.DimensionsY = StageEdit_Stage.GRID_SIZE.y * _y + FRAME_SIZE.y;
	}
}
