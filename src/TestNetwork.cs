/*
 * Drives test calls against the NiftyNetwork instance returned by SingletonCustom. Update runs a
 * one-second timer that asks StaminaHeal for recovered points, adds them to a stamina count kept
 * in PlayerPrefs and capped at STAMINA_MAX, and reports back through StaminaHealed. It also
 * redraws the stamina and clock text every frame. Each Click handler does nothing while
 * GetAccessFlg() is true and otherwise calls a request method. That method writes a status message
 * and passes a delegate-wrapped callback. The callback shows success or failure and, for stage
 * lookups, copies the fields into TestData displays.
 */
using UnityEngine;


public class TestNetwork : MonoBehaviour {
	

	[SerializeField]
	private TextMesh stateText;

	[SerializeField]
	private TestData[] stageData;

	[SerializeField]
	private TestData otherStageData;

	/// <summary>
	/// The stage id that ChooseStage sends to CallChooseStage.
	/// </summary>
	[SerializeField]
	private string ChooseStageId = string.Empty;

	/// <summary>
	/// PlayNum, ClearFlg and RecommendFlg are sent unchanged by both NextStage and EndGame.
	/// </summary>
	[SerializeField]
	private int PlayNum = 1;

	[SerializeField]
	private bool ClearFlg = false;

	[SerializeField]
	private bool RecommendFlg = false;

	[SerializeField]
	private TextMesh staminaText;

	[SerializeField]
	private TextMesh waitText;

	[SerializeField]
	private TextMesh clockText;

	/// <summary>
	/// Adds up deltaTime and is set back to 0 after each check, so any time past one second is not
	/// carried into the next interval.
	/// </summary>
	private float intervalTime;

	/// <summary>
	/// PlayerPrefs key that holds the stamina count. Unity's GetInt returns 0 for a missing key, so
	/// stamina starts at 0 until something writes it.
	/// </summary>
	string DEFINE_STAMINA = "DEFINE_STAMINA_TEST3";
	int STAMINA_MAX = 5;
	
	[SerializeField]
	private TextMesh idText;
	
	// Use this for initialization
	void Start () {
		idText.text = PlayerPrefs.GetString("DEFINE_CREATOR_ID");
	}
	
	// Update is called once per frame
	void Update () {

		intervalTime += Time.deltaTime;

		if(intervalTime >= 1f){
			int heal = SingletonCustom<NiftyNetwork>.Instance.StaminaHeal();
			if(heal>0){
				StaminaPlus(heal);

				// This is read after StaminaPlus, so the check sees the capped value. For example,
				// 4 plus a heal of 3 gives 7, which is capped to 5; since 5 >= 5, true is passed.
				int nowStamina =  PlayerPrefs.GetInt(DEFINE_STAMINA);

				if(nowStamina >= STAMINA_MAX)
				{
					SingletonCustom<NiftyNetwork>.Instance.StaminaHealed(heal , true);
				}
				else
				{
					SingletonCustom<NiftyNetwork>.Instance.StaminaHealed(heal , false);
				}
			}
			intervalTime = 0;
		}

		// Escape also covers the Android back key in Unity.
		if(Input.GetKey(KeyCode.Escape)){
			Application.Quit();
		}

		staminaText.text = "x" + PlayerPrefs.GetInt(DEFINE_STAMINA);
		// Hour, Minute and Second each come from a separate GetClock() call.
		clockText.text = SingletonCustom<NiftyNetwork>.Instance.GetClock().Hour + "時" + SingletonCustom<NiftyNetwork>.Instance.GetClock().Minute + "分"  +SingletonCustom<NiftyNetwork>.Instance.GetClock().Second + "秒";
	}

	private void ClickStartStamina()
	{
		// Only notifies StaminaDamage and leaves the local stamina count unchanged, unlike
		// ClickStaminaMinus.
		SingletonCustom<NiftyNetwork>.Instance.StaminaDamage();
	}

	private void StaminaPlus(int heal)
	{
		int stamina = PlayerPrefs.GetInt(DEFINE_STAMINA);
		
		stamina += heal;

		// Clamps to STAMINA_MAX, so a heal at full stamina changes nothing.
		if(stamina > STAMINA_MAX)
		{
			stamina = STAMINA_MAX;
		}

		PlayerPrefs.SetInt(DEFINE_STAMINA , stamina);
	}
	private void ClickStaminaMinus()
	{
		int nowStamina =  PlayerPrefs.GetInt(DEFINE_STAMINA);
		
		// Stamina never goes below 0, but StaminaDamage is still called when it is already 0.
		if(nowStamina > 0)
		{
			PlayerPrefs.SetInt(DEFINE_STAMINA , nowStamina-1);
								
		}
		
		SingletonCustom<NiftyNetwork>.Instance.StaminaDamage();
	}

	private void ClickGetMyStage()
	{
		// Every Click handler below starts with this same guard, so no request is started while
		// GetAccessFlg() is true.
		if(SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg()) return;
		GetMyStageData();
	}

	private void ClickStage0()
	{
		if(SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg()) return;
		// ClickStage0 to ClickStage3 pass fixed indices 0 to 3 to SendMyStageData.
		SendMyStageData(0);	
	}

	private void ClickStage1()
	{
		if(SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg()) return;
		SendMyStageData(1);
	}

	private void ClickStage2()
	{
		if(SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg()) return;
		SendMyStageData(2);
	}

	private void ClickStage3()
	{
		if(SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg()) return;
		SendMyStageData(3);
	}


	private void ClickRandomStage()
	{
		if(SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg()) return;
		FindRandomStage();
	}

	private void ClickRecommendStage()
	{
		if(SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg()) return;
		FindRecommendStage();
	}
	private void ClickEasyStage()
	{
		if(SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg()) return;
		FindEasyStage();
	}
	private void ClickHardStage()
	{
		if(SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg()) return;
		FindHardStage();
	}
	private void ClickNewStage()
	{
		if(SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg()) return;
		FindNewStage();
	}
	private void ClickFavoriteStage()
	{
		if(SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg()) return;
		FindFavoriteStage();
	}
	private void ClickChooseStage()
	{
		if(SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg()) return;
		ChooseStage();
	}
	private void ClickChallengeStage()
	{
		if(SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg()) return;
		ChallengeStage();
	}
	private void ClickNextStage(){
		if(SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg()) return;
		NextStage();
	}
	private void ClickEndGame(){
		if(SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg()) return;
		EndGame();
	}

	private void ClickSendRank(){
		if(SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg()) return;
		SendRank();
	}

	private void ClickGetRank(){
		if(SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg()) return;
		GetRank();
	}

	private void ClickSupport(){
		if(SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg()) return;
		Support();
	}

	private void GetMyStageData(){
		stateText.text = "作ったステージを取得しています...";

		// The reply arrives in CallbackGetStageData, wrapped in the CompleteMyStageData delegate
		// type the call expects.
		SingletonCustom<NiftyNetwork>.Instance.CallGetMyStageData(true,new NiftyNetwork.CompleteMyStageData(CallbackGetStageData));
	}

	private void SendMyStageData(int index){
		stateText.text = "作ったステージを登録しています...";


		SingletonCustom<NiftyNetwork>.Instance.CallSendMyStageData(index ,true,new NiftyNetwork.CompleteMyStageData(CallbackSendStageData));
	}

	public void FindRandomStage(){
		stateText.text = "ランダムでステージを探しています...";
	
		// Every Find method, ChooseStage, ChallengeStage and NextStage report through
		// CallbackGetStage, so the last reply to arrive is the one otherStageData shows.
		SingletonCustom<NiftyNetwork>.Instance.CallFindStage(NiftyNetwork.FIND_MODE.RANDOM ,true, new NiftyNetwork.CompleteOtherStageData(CallbackGetStage));
	}

	public void FindRecommendStage(){
		stateText.text = "おすすめのステージを探しています...";
		
		SingletonCustom<NiftyNetwork>.Instance.CallFindStage(NiftyNetwork.FIND_MODE.RECOMMEND ,true,new NiftyNetwork.CompleteOtherStageData(CallbackGetStage));
	}

	public void FindEasyStage(){
		stateText.text = "簡単なステージを探しています...";
		
		SingletonCustom<NiftyNetwork>.Instance.CallFindStage(NiftyNetwork.FIND_MODE.EASY,true, new NiftyNetwork.CompleteOtherStageData(CallbackGetStage));
	}

	public void FindHardStage(){
		stateText.text = "激ムズなステージを探しています...";
		
		SingletonCustom<NiftyNetwork>.Instance.CallFindStage(NiftyNetwork.FIND_MODE.HARD ,true,new NiftyNetwork.CompleteOtherStageData(CallbackGetStage));
	}

	public void FindNewStage(){
		stateText.text = "新作ステージを探しています...";
		
		SingletonCustom<NiftyNetwork>.Instance.CallFindStage(NiftyNetwork.FIND_MODE.NEW,true, new NiftyNetwork.CompleteOtherStageData(CallbackGetStage));
	}

	public void FindFavoriteStage(){
		stateText.text = "お気に入りステージを探しています...";
		
		SingletonCustom<NiftyNetwork>.Instance.CallFindStage(NiftyNetwork.FIND_MODE.FAVORITE ,true,new NiftyNetwork.CompleteOtherStageData(CallbackGetStage));
	}

	public void ChooseStage(){
		stateText.text = "指定してステージを探しています...";
		
		SingletonCustom<NiftyNetwork>.Instance.CallChooseStage(ChooseStageId ,true, new NiftyNetwork.CompleteOtherStageData(CallbackGetStage));
	}

	public void ChallengeStage(){
		stateText.text = "チャレンジステージを探しています...";
		
		SingletonCustom<NiftyNetwork>.Instance.CallChallengeStage(true,new NiftyNetwork.CompleteOtherStageData(CallbackGetStage));
	}

	public void NextStage(){
		stateText.text = "次のステージを探しています...";

		// A fixed best-time string is set before CallNextStage starts; EndGame does the same with
		// its own value.
		SingletonCustom<NiftyNetwork>.Instance.UpdateNowBestTime("00:00.50");

		SingletonCustom<NiftyNetwork>.Instance.CallNextStage(PlayNum ,ClearFlg, RecommendFlg , true ,new NiftyNetwork.CompleteOtherStageData(CallbackGetStage));
	}

	public void EndGame(){
		stateText.text = "結果を送信中...";
		
		SingletonCustom<NiftyNetwork>.Instance.UpdateNowBestTime("00:10.00");

		SingletonCustom<NiftyNetwork>.Instance.CallEndGame(PlayNum ,ClearFlg, RecommendFlg , true ,new NiftyNetwork.CompleteOtherStageData(CallbackEndGame));
	}

	public void SendRank(){
		stateText.text = "ランクを送信中...";
		
		// Sends fixed test values for the rank entry.
		SingletonCustom<NiftyNetwork>.Instance.CallSendRank("たまごやき",34 , "00:03.40" , "なまえ" ,true , new NiftyNetwork.CompleteSendRank(CallbackSendRank));
	}

	public void GetRank(){
		stateText.text = "ランクを受信中..";
		
		SingletonCustom<NiftyNetwork>.Instance.CallGetRank(true ,true, new NiftyNetwork.CompleteGetRank(CallbackGetRank));
	}

	public void Support(){
		stateText.text = "サポートを受信中..";
		
		SingletonCustom<NiftyNetwork>.Instance.CallSupport(true ,new NiftyNetwork.CompleteSupport(CallbackSupport));
	}

	public void CallbackGetStageData(NiftyNetwork.MyStageData value){
		
		// On failure the method returns before touching any display, so earlier stage text stays
		// on screen.
		if(value.success)
		{
			stateText.text = "ステージを取得しました";
		}else{
			stateText.text = "通信に失敗しました";	
			return;
		}
		
		// Copies the fields of stage i into stageData[i], with a Japanese label in front of each.
		for(int i=0; i<value.stageList.Length ; i++ )
		{
			stageData[i].stageId.text 	= "ステージID:" + value.stageList[i].stageId;
			stageData[i].creatorId.text = "製作者ID:" + value.stageList[i].creatorId;
			stageData[i].stageIndex.text= "ステージ番号:" + value.stageList[i].stageIndex;
			stageData[i].stageName.text = "ステージ名:" + value.stageList[i].stageName;
			stageData[i].playNum.text 	= "プレイ回数:" + value.stageList[i].playNum;
			stageData[i].clearNum.text 	= "クリア回数:" + value.stageList[i].clearNum;
			stageData[i].recommend.text = "おすすめ:" + value.stageList[i].recommend ;
			stageData[i].stageData.text = "ステージデータ:" + value.stageList[i].stageData;
		}
	}

	public void CallbackSendStageData(NiftyNetwork.MyStageData value){
		
		if(value.success)
		{
			stateText.text = "ステージを登録しました";
		}else{
			stateText.text = "通信に失敗しました";	
			return;
		}

	}

	public void CallbackGetStage(NiftyNetwork.StageData value){
		
		if(value.success)
		{
			stateText.text = "ステージが見つかりました";
		}else{
			stateText.text = "通信に失敗しました";	
			return;
		}
		// Fills otherStageData with the same eight fields and labels that CallbackGetStageData
		// uses for each own stage.
		otherStageData.stageId.text 	= "ステージID:" + value.stageId;
		otherStageData.creatorId.text = "製作者ID:" + value.creatorId;
		otherStageData.stageIndex.text= "ステージ番号:" + value.stageIndex;
		otherStageData.stageName.text = "ステージ名:" + value.stageName;
		otherStageData.playNum.text 	= "プレイ回数:" + value.playNum;
		otherStageData.clearNum.text 	= "クリア回数:" + value.clearNum;
		otherStageData.recommend.text = "おすすめ:" + value.recommend ;
		otherStageData.stageData.text = "ステージデータ:" + value.stageData;		
	}

	public void CallbackEndGame(NiftyNetwork.StageData value){
		
		if(value.success)
		{
			stateText.text = "結果を送信しました";
		}else{
			stateText.text = "通信に失敗しました";	
			return;
		}
	}

	public void CallbackSendRank(NiftyNetwork.ReturnSendRank value){
		
		if(value.success)
		{
			stateText.text = "ランクを送信しました";
		}else{
			stateText.text = "通信に失敗しました";
			return;
		}
	}

	/// <summary>
	/// Shows the same success text as CallbackSendRank; only value.success is read.
	/// </summary>
	public void CallbackRetryTime(NiftyNetwork.ReturnTime value){
		
		if(value.success)
		{
			stateText.text = "ランクを送信しました";
		}else{
			stateText.text = "通信に失敗しました";
			return;
		}
	}

	public void CallbackGetRank(NiftyNetwork.ReturnGetRank value){
		
		if(value.success)
		{
			stateText.text = "ランクを受信しました";
		}else{
			stateText.text = "通信に失敗しました";
			return;
		}

		// Reads the first value.count entries of rankList, so rankList must hold at least that
		// many. Each entry is logged as "num. userName country record".
		for(int i = 0;i < value.count; i++)
		{
			int num = value.rankList[i].num;
			string userName = value.rankList[i].userName;
			int country = value.rankList[i].country;
			string record = value.rankList[i].record;
			
			Debug.Log(num + ". " + userName + " " +  country + " " + record);
		}
		
		// The player's own rank fields are logged one per line after the list.
		Debug.Log("MyRank;" + value.myRank.num);
		Debug.Log("MyRank;" + value.myRank.userName);
		Debug.Log("MyRank;" + value.myRank.country);
		Debug.Log("MyRank;" + value.myRank.record);
	}

	public void CallbackServer(NiftyNetwork.ReturnServer value){
		
		if(value.success)
		{
			stateText.text = "サーバーデータを受信しました";
		}else{
			stateText.text = "通信に失敗しました";
			return;
		}

		// Logs the server fields on one line after a success.
		Debug.Log("android:"+value.android + "iOS" + value.ios + "message:" + value.message+ " state:"+value.state + "maxRanking"+value.maxRanking);
		
	}

	public void CallbackSupport(NiftyNetwork.ReturnSupport value){
		
		if(value.success)
		{
			stateText.text = "サポートを受信しました";
		}else{
			stateText.text = "通信に失敗しました";
			return;
		}

		// Only the point value is read from a successful support reply.
		Debug.Log("point:" + value.point);
	}
}
