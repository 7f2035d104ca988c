/*
 * Wraps one particle system, forced to loop on Start, exposing play, stop and playing state to
 * BallSelectButton.
 */
using UnityEngine;

public class SelectScene_BallEffector : MonoBehaviour 
{
	[SerializeField]
	private ParticleSystem m_BallEffect = null;
	
	public bool isPLay
	{
		get
		{
			return m_BallEffect.isPlaying;
		}
	}

	void Start()
	{
		m_BallEffect.loop = true;
	}

	public void Play()
	{
		m_BallEffect.Play();
	}

	public void Stop()
	{
		m_BallEffect.Stop();
	}
}
