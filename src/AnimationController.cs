/*
 * Thin wrapper over the Animator on the same object. Awake caches the Animator, Start optionally
 * plays m_DefaultAnimation, and Play starts any named state, so Play needs Awake to have run.
 */
using UnityEngine;

/// <summary>
/// 簡易アニメーション制御クラス
/// </summary>
public class AnimationController : MonoBehaviour {
	
	// ステートマシン
	private Animator mAnimator;

	// 開始時点でアニメーション再生
	[SerializeField]
	private bool m_PlayOnStart;

	// デフォルトアニメーション
	[SerializeField]
	private string m_DefaultAnimation;


	// オブジェ取得
	private void Awake()
	{
		mAnimator = GetComponent<Animator>();
	}

	
	private void Start () 
	{
		if(m_PlayOnStart)
		{
			mAnimator.Play(m_DefaultAnimation);
		}
	}

	/// <summary>
	/// アニメーション再生
	/// </summary>
	public void Play(string _motion)
	{
		mAnimator.Play(_motion);
	}
}
