/*
 * Confirmation dialog for unlocking a ball with game points. Show stores the ball name and price
 * and greys out the yes button when the saved points fall short. The yes handler rechecks that,
 * unlocks the ball's select button found by name and deducts BallPrice. It then saves the unlock,
 * refreshes the point display and plays the release effect before closing.
 */
using UnityEngine;

/// <summary>
/// ボールリリース画面 購入ダイアログ制御
/// </summary>
public class BallReleaseDialog : MonoBehaviour
{
	private const int BallPrice = 300;
	private string m_BallName;
	private int m_Price;
	[SerializeField] private ParticleSystem	m_BallReleaseEffect;
	[SerializeField] private Scene_BallRelease m_SceneBallRelease;
	[SerializeField] private tk2dSprite m_YesButton;

	/// <summary>
	/// Affordable when the price is at most the saved points; for example, a price of 300 against
	/// 300 points passes.
	/// </summary>
	private bool CanBuy { get { return m_Price <= GameSaveData.GetGamePoint(); } }

	public void Show(string _name, int _price)
	{
		m_BallName = _name;
		m_Price = _price;

		if (!CanBuy) {
			m_YesButton.color = Color.gray;
		} else {
			m_YesButton.color = Color.white;
		}
		gameObject.SetActive(true);
	}

	public void Close()
	{
		gameObject.SetActive(false);
	}

	public void ReleaseNoButtonClick()
	{
		Close();
	}

    public void ReleaseYesButtonClick()
	{
		if (!CanBuy)
			return;

		// GameObject.Find needs an active object named exactly m_BallName that carries a
		// BallSelectButton.
		var releaseBall = GameObject.Find(m_BallName).GetComponent<BallSelectButton>();
		releaseBall.ReleaseBall();

        GameSaveData.ReduceGamePoint(BallPrice);
		GameSaveData.SetBallRelease(m_BallName);

		m_SceneBallRelease.PointUpdate();

		m_BallReleaseEffect.Play();
		m_SceneBallRelease.BallReleaseGpah();


		Close();
	}

}
