/// <summary>
/// Returns localized display text for dialogs, in-game labels, sharing and review prompts, the
/// terms of use and the purchase support notice. Three two-dimensional tables hold one row per text
/// and one column per language. Each row's position must match the integer value of its member in
/// the matching nested enum, and `Define.GetLanguage()` is cast to an int to pick the column. The
/// terms and support texts exist only in a Japanese and an English version, chosen by checking
/// whether the current language is English. Everything is built once by static initializers and
/// nothing here changes it afterwards, so callers need no setup and may call in any order.
/// </summary>
public class TextData
{
	// ダイアログテキスト
	private static string[,] DIALOG_TEXT  = new string[,]	{
																{	// ◆通信に失敗しました
																	"通信に失敗しました",
																	$"Failed to{System.Environment.NewLine}send data",
																	"통신 실패"
																},
																{	// ◆通信に失敗しました\n再送信しますか？
																	"通信に失敗しました" +  System.Environment.NewLine + "再送信しますか?",
																	$"Failed to send{System.Environment.NewLine}data. Resend{System.Environment.NewLine}data?",
																	"통신에 실패했습니다" +  System.Environment.NewLine + "다시 보내시겠습니까?"
																},
																{	// ◆IDが違います
																	"IDが違います",
																	"Incorrect ID",
																	"ID가 다릅니다"
																},
																{	// ◆現在のバージョンに対応していないステージです
																	"現在のバージョンに"+ System.Environment.NewLine +"対応していない" + System.Environment.NewLine + "ステージです",
																	"This stage is not" + System.Environment.NewLine + "compatible with" + System.Environment.NewLine + "your app version",
																	"현재 버전에 해당하지" + System.Environment.NewLine + "않는 단계입니다"
																},
																{	// ◆セレクト画面にもどります
																	"セレクト画面に"+ System.Environment.NewLine +"もどります",
																	"Select menu",
																	"선택 화면으로" + System.Environment.NewLine + "돌아갑니다"
																},
																{	// ◆ボールとスイッチを配置して下さい
																	"ボールとスイッチを"+ System.Environment.NewLine +"配置して下さい",
																	$"Please place{System.Environment.NewLine}both a ball{System.Environment.NewLine}and a switch",
																	"공 스위치를" + System.Environment.NewLine + "배치하십시오"
																},
																{	// ◆ボールは一つしか置くことができません
																	"ボールは一つしか置く"+ System.Environment.NewLine +"ことができません",
																	"Stages may only" + System.Environment.NewLine + "contain one ball",
																	"공을 2 개 배치" + System.Environment.NewLine + "할 수 없습니다"
																},
																{	// ◆文字を入力してください
																	"文字を入力"+ System.Environment.NewLine +"してください",
																	$"Please enter{System.Environment.NewLine}all required{System.Environment.NewLine}text",
																	"문자를 입력하십시오"
																},
																{	// ◆空白文字以外を入力してください
																	"空白文字以外を"+ System.Environment.NewLine +"入力してください",
																	$"Text may not{System.Environment.NewLine}contain only{System.Environment.NewLine}spaces",
																	"공백이 아닌 문자를" + System.Environment.NewLine + "입력하십시오"
																},
																{	// ◆アップロードしますか？
																	"アップロードしますか？",
																	"Upload this stage?",
																	"업로드 하시겠습니까?"
																},
																{	// ◆100Pゲット!!
																	"100Pゲット!!",
																	"Got 100P!!",
																	"100P 획득!!"
																},
																{	// ◆今後のアップデートにて実装します
																	"今後のアップデート"+ System.Environment.NewLine +"にて実装します",
																	$"Currently, you{System.Environment.NewLine}can not purchase{System.Environment.NewLine}point, we will{System.Environment.NewLine}update it soon!",
																	"향후 업데이트에서" + System.Environment.NewLine + "구현합니다"
																},
																{	// ◆1000Pで開放しますか？
																	"1000Pで"+ System.Environment.NewLine +"開放しますか？",
																	"Unlock for" + System.Environment.NewLine + "1000P?",
																	"1000P 획득!!"
																},
																{	// ◆配置してあるオブジェクトの数が上限を超えています
																	"配置してある数が"+ System.Environment.NewLine +"上限を超えています",
																	$"Maximum number{System.Environment.NewLine}of objects exceeded",
																	string.Empty
																},
																{	// ◆変更した内容でステージ情報が上書きされますが、よろしいですか
																	$"変更した内容でステージ" + System.Environment.NewLine + "情報が上書きされますが" + System.Environment.NewLine + "よろしいですか？",
																	$"Previously saved{System.Environment.NewLine}data for this stage{System.Environment.NewLine}will be overwritten{System.Environment.NewLine}Proceed?",
																	"향후 업데이트에서" + System.Environment.NewLine + "구현합니다"
																},
																{	// ◆お気に入りが上限（１２０）に達しているため、追加できません
																	$"お気に入り登録数が" + System.Environment.NewLine + "既に１２０に達して" + System.Environment.NewLine + "いますので登録でき" + System.Environment.NewLine + "ません",
																	$"Unable to add{System.Environment.NewLine}to favorites{System.Environment.NewLine}(120 limit reached)",
																	"향후 업데이트에서"  + System.Environment.NewLine + "구현합니다"
																},
																{	// ◆Pが足りません
																	"ポイントが足りません",
																	"Not enough points",
																	"향후 업데이트에서"  + System.Environment.NewLine + "구현합니다"
																},
																{	// ◆動画を視聴して100P獲得しますか
																	"動画を視聴して"+ System.Environment.NewLine + "100ポイントを" +  System.Environment.NewLine + "獲得しますか？" ,
																	$"Watch a video{System.Environment.NewLine}to get 100 points?",
																	"향후 업데이트에서"  + System.Environment.NewLine + "구현합니다"
																},
																{	// ◆お気に入り登録したステージがありません
																	$"お気に入り登録した" + System.Environment.NewLine + "ステージがありません" ,
																	$"No favorite{System.Environment.NewLine}stages yet",
																	"향후 업데이트에서"  + System.Environment.NewLine + "구현합니다"
																},
																{	// ◆推薦ステージは登録できません
																	$"自分の作成したステージを" + System.Environment.NewLine + "お気に入り登録する事は" + System.Environment.NewLine + "できません" ,
																	$"You cannot{System.Environment.NewLine}favorite a stage{System.Environment.NewLine}that you created",
																	"향후 업데이트에서"  + System.Environment.NewLine + "구현합니다"
																},
																{	// ◆古いバージョンをプレイしているようです
																	"新しいアプリの" + System.Environment.NewLine + "バージョンがあります" + System.Environment.NewLine + "アップデートを" + System.Environment.NewLine + "お願いします",
																	$"A new version{System.Environment.NewLine}is available.{System.Environment.NewLine}Please update",
																	"100P 획득!!"
																},
																{	// ◆サーバーの準備中です
																	"只今準備中です" + System.Environment.NewLine + "しばらくお待ち下さい",
																	$"Preparing next{System.Environment.NewLine}challenge stage.{System.Environment.NewLine}Try again in{System.Environment.NewLine}a little while.",
																	"100P 획득!!"
																},
																{	// ◆ハートが不足しています、100ポイントを消費してプレイしますか
																	$"ハートが不足しています" + System.Environment.NewLine + "100ポイントを消費して" + System.Environment.NewLine + "プレイしますか？",
																	$"Not enough hearts.{System.Environment.NewLine}Continue for 100{System.Environment.NewLine}points?",
																	"100P 획득!!"
																},
																{	// ◆ハートが不足しています、動画を視聴してハートを全回復しますか
																	$"ハートが不足しています" + System.Environment.NewLine + "動画を視聴してハートを" + System.Environment.NewLine + "全回復しますか？",
																	$"Not enough hearts.{System.Environment.NewLine}Watch a video to{System.Environment.NewLine}refill your hearts?",
																	"100P 획득!!"
																},
																{	// ◆ハートを全回復しました
																	"ハートを全回復しました",
																	$"Your hearts have{System.Environment.NewLine}been refilled",
																	"100P 획득!!"
																},
																{	// ◆期間が終要ったため記録を更新できません
																	$"今回のステージの集計が" + System.Environment.NewLine + "終了したため" + System.Environment.NewLine + "記録を更新できません",
																	$"Could not update{System.Environment.NewLine}play data because{System.Environment.NewLine}the challenge{System.Environment.NewLine}period for this{System.Environment.NewLine}stage has ended",
																	"100P 획득!!"
																},
																{	// ◆今回のステージは終了しました、3秒後セレクト画面に戻ります
																	$"今回のステージは" + System.Environment.NewLine + "終了しました" + System.Environment.NewLine + "セレクト画面に戻ります",
																	$"The challenge period{System.Environment.NewLine}for this stage has{System.Environment.NewLine}ended. You will now{System.Environment.NewLine}be returned to the{System.Environment.NewLine}select menu.",
																	"100P 획득!!"
																},
																{	// ◆国を選択してください
																	"国を選んでください",
																	$"Select your{System.Environment.NewLine}country",
																	"100P 획득!!"
																},
																{	// ◆タイトル画面に戻ります
																	$"タイトル画面に" + System.Environment.NewLine + "もどります",
																	$"Returned to{System.Environment.NewLine}the title",
																	"선택 화면으로"  + System.Environment.NewLine + "돌아갑니다"
																},
																{	// ◆ランキングで100位以内、1000Pゲット！
																	$"前回のランキングで" + System.Environment.NewLine + "100位以内に入りました" + System.Environment.NewLine + "1000Pゲット！",
																	$"You ranked in{System.Environment.NewLine}the top 100.{System.Environment.NewLine}You got 1000P!",
																	"선택 화면으로"  + System.Environment.NewLine + "돌아갑니다"
																},
																{	// ◆３００Pの購入に成功しました / 消費型アイテム
																	$"Pの購入に" + System.Environment.NewLine + "成功しました",
																	$"Successfully{System.Environment.NewLine}bought ? P",
																	"100P 획득!!"
																},
																{	// ◆広告削除に成功しました
																	"購入に成功しました",
																	$"Purchase{System.Environment.NewLine}successful",
																	"100P 획득!!"
																},
																{	// ◆購入に失敗しました
																	"購入に失敗しました",
																	"Purchase failed",
																	"100P 획득!!"
																},
																{	// ◆復元に成功しました
																	"復元に成功" + System.Environment.NewLine + "しました",
																	$"Successfully{System.Environment.NewLine}restored purchase",
																	"100P 획득!!"
																},
																{	// ◆復元に失敗しました
																	"復元に失敗" + System.Environment.NewLine + "しました",
																	$"Unable to{System.Environment.NewLine}restore purchase",
																	"100P 획득!!"
																},
																{	// ◆Pを受け取りました
																	"Pを" + System.Environment.NewLine + "受け取りました",
																	$"Received{System.Environment.NewLine}?P",
																	"100P 획득!!"
																},
																{	// ◆受け取れるものがありません
																	"受け取れるものが" + System.Environment.NewLine + "ありません",
																	$"No points{System.Environment.NewLine}to receive",
																	"100P 획득!!"
																},
																{	// ◆ゲームを終了しますか？
																	"ゲームを終了しますか？",
																	$"Do you allow{System.Environment.NewLine}termination?",
																	"100P 획득!!"
																},
																{	// ◆最大所持数を超えてしまいますが、購入しますか？
																	$"9999999を超えた" + System.Environment.NewLine + "Pは消滅します" + System.Environment.NewLine + "購入を続けますか？",
																	$"Points in excess{System.Environment.NewLine}of 9,999,999 will{System.Environment.NewLine}be lost. Continue{System.Environment.NewLine}with purchase?",
																	"100P 획득!!"
																},
																{	// ◆感謝の気持ちとして3000Pプレゼントします。アプリを削除する等で該当アプリIDでなったら受け取れなくなります。
																	$"いつも「New World Spin」を" + System.Environment.NewLine + "プレイしていただき" + System.Environment.NewLine + "ありがとうございます！"
																	+ System.Environment.NewLine + System.Environment.NewLine
																	+ "感謝の気持ちとして" + System.Environment.NewLine
																	+ "3000ポイント" + System.Environment.NewLine
																	+ "プレゼントします！",

																	$"Thank you for always{System.Environment.NewLine}playing \"New World Spin\"!"
																	+ System.Environment.NewLine + System.Environment.NewLine
																	+ "As a gratitudet" + System.Environment.NewLine
																	+ "3000 points gifts!",
																	"100P 획득!!"
																},
																{	// ◆100Pゲット!!
																	"100Pゲット!!",
																	"Got 100P!!",
																	"100P 획득!!"
																},
															};

	// ゲーム中テキスト
	private static string[,] GAME_TEXT	= new string[,]	{
															{	// ◆ステージIDを入力してください
																$"ステージIDを" + System.Environment.NewLine + "入力してください",
																$"Enter a{System.Environment.NewLine}stage ID",
																"회"
															},
															{	// ◆ステージ名
																"ステージ名",
																"Stage",
																"회"
															},
															{	// ◆プレイ回数(10件)
																"プレイ回数",
																"Played",
																"회"
															},
															{	// ◆クリア回数(1件)
																"クリア回数",
																"Cleared",
																"회"
															},
															{	// ◆クリア率（00%）
																"クリア率",
																"Clear %",
																"회"
															},
															{	// ◆00回
																"回",
																"time",
																"회"
															},
															{	// ◆作成
																"作成",
																"Create",
																"회"
															},
															{	// ◆この名前でアップロードしますか？
																$"この名前でアップ" + System.Environment.NewLine + "ロードしますか？",
																$"Are you sure you{System.Environment.NewLine}want this name?",
																"회"
															},
															{	// ◆アップロードしました
																"アップロードしました",
																"Uploaded successfully",
																"회"
															},
															{	// ◆ステージID
																"ステージID",
																"Stage ID",
																"회"
															},
															{	// ◆みんなと共有しますか？
																"みんなと共有しますか？",
																"Share this stage?",
																"회"
															},
															{	// ◆ステージ名を入力してください
																$"ステージ名を" + System.Environment.NewLine + "入力してください",
																$"Enter a{System.Environment.NewLine}stage name",
																"회"
															},
															{	// ◆今回のチャレンジステージ
																"今回のチャレンジステージ",
																"This Time Challenge Stage",
																"회"
															},
															{	// ◆選択しない
																$"選択しない",
																$"Don't show{System.Environment.NewLine}a country",
																"회"
															},
															{	// ◆ユーザー名を入力してください
																$"名前を入力" + System.Environment.NewLine + "してください",
																"Enter a name",
																"회"
															},
															{	// ◆今回のランキング
																"今回のランキング",
																"Current Rankings",
																"회"
															},
															{	// ◆前回のランキング
																"前回のランキング",
																"Previous Rankings",
																"회"
															},
															{	// ◆あなたの順位
																"あなたの順位",
																"Your rank",
																"회"
															},
															{	// ◆残り時間
																"残り |時間|分|秒",
																" remaining",
																"회"
															},
															{	// ◆ランク外
																$"ランク外",
																$"Outside rankings",
																"회"
															},
															{	// ◆ユーザー名を入力してください
																$"ユーザー名を" + System.Environment.NewLine + "入力してください",
																$"Please enter{System.Environment.NewLine}a username",
																"회"
															},
															{	// ◆国を選択してください
																"国を選んでください",
																$"Select your{System.Environment.NewLine}country",
																"100P 획득!!"
															},
															{	// ◆未登録です
																"未登録",
																$"Unregistered",
																"회"
															},
															{	// ◆購入済み
																"購入済み",
																$"Purchased",
																"회"
															},
															{	// ◆復元
																"復元",
																$"Restore",
																"회"
															},
															{	// ◆ポイント購入
																"ポイント購入",
																$"Buy Points",
																"회"
															},
															{	// ◆利用規約
																"利用規約",
																$"Terms of Use",
																"회"
															},
															{	// ◆サポート
																"サポート",
																$"Support",
																"회"
															},
															{	// ◆広告オフ
																"広告オフ",
																$"Remove Ads",
																"회"
															},
															{	// ◆アプリ内の広告を非表示にします
																$"アプリ内の広告を" + System.Environment.NewLine + "非表示にします",
																$"Disable advertisements" + System.Environment.NewLine + "in the app.",
																"회"
															},
															{	// ◆※ポイント獲得の動画広告は購入後も再生できます
																$"※ポイント獲得の動画広告は" + System.Environment.NewLine + " 購入後も再生できます。",
																$"* Video ads which reward "   + System.Environment.NewLine +
																$"  points will still be visible"       + System.Environment.NewLine +
																$"  after this purchase.",
																"회"
															},
														};
	// その他テキスト
	private static string[,] OTHER_TEXT	= new string[,]	{
															{	// ◆共有時のタイトルテキスト
																"New World Spin",
																"New World Spin",
																"세상의 중심에서 돈다"
															},
															{	// ◆共有時のメインテキスト
																$"手軽に簡単に誰でもできるアクションパズルが登場！！" + System.Environment.NewLine 
																+ $"現在 New World Spin をプレイ中！" + System.Environment.NewLine,

																$"An action-puzzle game that anyone can enjoy!!" + System.Environment.NewLine 
																+ $"I'm playing New World Spin!" + System.Environment.NewLine,

																$"쉽게 누구나 할 수있는 액션 퍼즐이 등장!!" + System.Environment.NewLine 
																+ $"현재 \"세상의 중심에서 돈다\" 를 플레이 중!" + System.Environment.NewLine,

															},
															{	// ◆アプリURL
																"https://play.google.com/store/apps/details?id=jp.co.dravito.lormerio.worldspin&hl=jp",
																"https://play.google.com/store/apps/details?id=jp.co.dravito.lormerio.worldspin&hl=en",
																"https://play.google.com/store/apps/details?id=jp.co.dravito.lormerio.worldspin&hl=en"
															},
															{	// ◆レビューダイアログテキスト
																$"New World Spinをプレイしていただきありがとうございます！" + System.Environment.NewLine
																+ System.Environment.NewLine
																+ $"アプリを楽しいと思っていただけましたら、評価にて☆5を付けてもらえると光栄です！",

																$"Thank you for playing New World Spin!" + System.Environment.NewLine
																+ System.Environment.NewLine
																+ $"Please take a moment to rate the game!"
																+ System.Environment.NewLine
																+ System.Environment.NewLine
																+ $"Thank you ☆ 5 Once the game is rated as good",

																$"세상의 중심에서 돈다 을 플레이 해 주셔서 감사합니다!" + System.Environment.NewLine
																+ System.Environment.NewLine
																+ $"만약 괜찮다면이 응용 프로그램의 평가를 부탁드립니다!"
															},
															{	// ◆レビューボタンテキスト：今すぐ評価
																$"今すぐ評価！",
																$"Rate Now",
																$"금방 평가"
															},
															{	// ◆レビューボタンテキスト：次回に評価
																$"評価しない",
																$"Later",
																$"평가하지 않는다"
															},
															{	// ◆レビューボタンテキスト：閉じる
																$"閉じる",
																$"Close",
																$"닫기"
															},
															{	// ◆マーケットURL
																"https://play.google.com/store/apps/details?id=jp.co.dravito.lormerio.worldspin&hl=jp",
																"https://play.google.com/store/apps/details?id=jp.co.dravito.lormerio.worldspin&hl=en",
																"https://play.google.com/store/apps/details?id=jp.co.dravito.lormerio.worldspin&hl=en"
															},
															{	// ◆共有時tweetテキスト：作成した新しい世界
																"挑戦！ 新ステージをアップロード！",
																"Check it out! I uploaded a new stage!",
																"Check it out! I uploaded a new stage!"
															},
														};

	// 利用規約テキスト
	private static string USER_AGREEMENT_JP =	  $"第1条（利用規約について）" + System.Environment.NewLine
												+ $"1.アプリ利用規約（以下、「本利用規約」とします）は、" + System.Environment.NewLine
												+ $"　株式会社サンプルスタジオ（以下、「当社」とします）が" + System.Environment.NewLine
												+ $"　New World Spin（以下、「本アプリ」とします）上で" + System.Environment.NewLine
												+ $"　提供するコンテンツをアプリ利用者（以下、「ユーザー」" + System.Environment.NewLine
												+ $"　とします）が利用する一切の行為に適用されるものとします。" + System.Environment.NewLine
												+ $"2.本利用規約は本アプリの利用についての条件を定めるものです。" + System.Environment.NewLine
												+ $"　ユーザーは本利用規約に基づき本アプリを利用するものと" + System.Environment.NewLine
												+ $"　します。" + System.Environment.NewLine
												+ $"3.当社は当社独自の判断において本利用規約の記載内容を" + System.Environment.NewLine
												+ $"　任意の理由で変更することができるものとします。" + System.Environment.NewLine
												+ $"4.ユーザーが本アプリのコンテンツを利用する場合、" + System.Environment.NewLine
												+ $"　本利用規約の記載内容に同意したものとみなします。" + System.Environment.NewLine

												+ $"第2条（利用条件等）" + System.Environment.NewLine
												+ $"1.ユーザーは、自己の責任において本アプリをユーザーの" + System.Environment.NewLine
												+ $"　スマートフォン等（以下、「携帯端末」とします）に" + System.Environment.NewLine
												+ $"　ダウンロードし、インストールするものとします。" + System.Environment.NewLine
												+ $"2.ユーザーは、本アプリのダウンロードを完了し、" + System.Environment.NewLine
												+ $"　その利用を開始することが可能になった時点から" + System.Environment.NewLine
												+ $"　本アプリを利用することができます。" + System.Environment.NewLine
												+ $"　本アプリは該当携帯端末のみにダウンロードおよび" + System.Environment.NewLine
												+ $"　インストールできるものとします。" + System.Environment.NewLine
												+ $"3.本アプリの著作権その他の権利は、当社に帰属します。" + System.Environment.NewLine
												+ $"　本規約は、明示的に定めがある場合を除き" + System.Environment.NewLine
												+ $"　ユーザーに本アプリの著作権その他いかなる権利も" + System.Environment.NewLine
												+ $"　移転することを許諾するものではありません。" + System.Environment.NewLine
												+ $"4.ユーザーは本アプリ内通貨等につき、本アプリによって" + System.Environment.NewLine
												+ $"　定められた範囲の利用権を有するのみであるものとします。" + System.Environment.NewLine
												+ $"5.ユーザーは、以下の行為を行ってはならないものとします。" + System.Environment.NewLine
												+ $"　　5-1.本アプリをリバースエンジニアリング、逆アセンブル、" + System.Environment.NewLine
												+ $"　　　　逆コンパイル、その他アプリのソースコードや構造を" + System.Environment.NewLine
												+ $"　　　　解析するような行為。" + System.Environment.NewLine
												+ $"　　5-2.当社が本来意図しない動作を利用して本アプリにて" + System.Environment.NewLine
												+ $"　　　　利益を得ようとする行為。" + System.Environment.NewLine
												+ $"　　5-3.本アプリを複製、貸与、譲渡、改変、その他" + System.Environment.NewLine
												+ $"　　　　ソフトウェアと結合等する行為。" + System.Environment.NewLine
												+ $"　　5-4.本アプリに組み込まれているセキュリティに関する" + System.Environment.NewLine
												+ $"　　　　コードおよびデバイスを破壊する行為。" + System.Environment.NewLine
												+ $"　　5-5.その他、本アプリに関して当社が有する権利を" + System.Environment.NewLine
												+ $"　　　　侵害する行為。" + System.Environment.NewLine
												+ $"　　5-6.その他、当社が本アプリ利用に関して不適切と" + System.Environment.NewLine
												+ $"　　　　判断する行為。" + System.Environment.NewLine
												+ $"6.ユーザーが本利用規約のいずれかの条項に違反した場合、" + System.Environment.NewLine
												+ $"　当社はユーザーに対し何時でも本利用規約に基づき" + System.Environment.NewLine
												+ $"　本アプリの利用を終了させることができます。" + System.Environment.NewLine
												+ $"　またその場合、当社はユーザーに対して何ら責任を" + System.Environment.NewLine
												+ $"　負うものではありません。" + System.Environment.NewLine
												+ $"第3条（免責）" + System.Environment.NewLine
												+ $"1.当社は本アプリの利用により発生したユーザーの損害に" + System.Environment.NewLine
												+ $"　ついては一切の賠償責任を負いません。" + System.Environment.NewLine
												+ $"2.ユーザーが本アプリを利用することにより第三者に対して" + System.Environment.NewLine
												+ $"　損害を与えた場合、ユーザーは自己の費用と責任において" + System.Environment.NewLine
												+ $"　これを賠償するものとします。" + System.Environment.NewLine
												+ $"3.当社は本アプリに発生した不具合、エラー、障害等により" + System.Environment.NewLine
												+ $"　引き起こされた損害について一切の賠償責任を負いません。" + System.Environment.NewLine
												+ $"4.当社は、本アプリのバグその他不具合を修正、改良または" + System.Environment.NewLine
												+ $"　改善する義務は負いません。" + System.Environment.NewLine
												+ $"5.本アプリが何らかの外的要因においてデータ破損等の問題を" + System.Environment.NewLine
												+ $"　引き起こした場合、当社はその責任を負いません。" + System.Environment.NewLine
												+ $"第4条（法律の適用及び裁判管轄）" + System.Environment.NewLine
												+ $"1.本利用規約は、日本法に準拠し、日本法によって" + System.Environment.NewLine
												+ $"　解釈されるものとします。" + System.Environment.NewLine
												+ $"2.本利用規約に関する紛争に関しては、名古屋地方裁判所" + System.Environment.NewLine
												+ $"　または名古屋簡易裁判所を第一の専属的合意管轄裁判所" + System.Environment.NewLine
												+ $"　とします。";
	/// <summary>
	/// English terms of use, returned by `GetUserAgreementText` when the language is English. The
	/// `$` prefix has no placeholders here, so each piece is an ordinary literal. Every line,
	/// including the last, is followed by `Environment.NewLine`, while the Japanese text ends
	/// without one. `Environment.NewLine` is "\r\n" on Windows and "\n" on other platforms, so the
	/// exact line-break characters in this and every other stored string depend on the platform the
	/// program runs on.
	/// </summary>
	private static string USER_AGREEMENT_EN =	  $"Article 1 (About the User Agreement)" + System.Environment.NewLine
												+ $"1. This User Agreement shall cover all acts of the" + System.Environment.NewLine
												+ $"    user of this application (New World Spin), contents" + System.Environment.NewLine
												+ $"    offered by Sample Studio Co., Ltd." + System.Environment.NewLine
												+ $"2. This User Agreement outlines the use of this" + System.Environment.NewLine
												+ $"    application."  + System.Environment.NewLine
												+ $"    The user shall use this application based of this" + System.Environment.NewLine
												+ $"    User Agreement."  + System.Environment.NewLine
												+ $"3. We (Sample Studio Co., Ltd.) have the right to" + System.Environment.NewLine
												+ $"    change the contents of this User agreement" + System.Environment.NewLine
												+ $"    based on our judgments." + System.Environment.NewLine
												+ $"4. When the user uses this application, thay are" + System.Environment.NewLine
												+ $"    agreeing to all contents listed in this User" + System.Environment.NewLine
												+ $"    Agreement." + System.Environment.NewLine
												+ $"Article 2 (Conditions of use)" + System.Environment.NewLine
												+ $"1. The user is responsible for downloading and" + System.Environment.NewLine
												+ $"    installing this application on their smartphone." + System.Environment.NewLine
												+ $"2. The user may use this application after" + System.Environment.NewLine
												+ $"    successfully downloading and installing this" + System.Environment.NewLine
												+ $"    application." + System.Environment.NewLine
												+ $"    This application may be downloaded and" + System.Environment.NewLine
												+ $"    installed on supported smartphone." + System.Environment.NewLine
												+ $"3. The user dose not hold any rights to use any of" + System.Environment.NewLine
												+ $"    the copyrighted content, only when stated" + System.Environment.NewLine
												+ $"    otherwise."  + System.Environment.NewLine
												+ $"4. In application currency can only be used at the" + System.Environment.NewLine
												+ $"    prices defined by this application."  + System.Environment.NewLine
												+ $"5. The user is not allowed to do any of the" + System.Environment.NewLine
												+ $"    following." + System.Environment.NewLine
												+ $"   5-1 Reverse engineer, assemble, compile, or use" + System.Environment.NewLine
												+ $"         any of this applications source code."  + System.Environment.NewLine
												+ $"   5-2 Use this application for monetary gain that" + System.Environment.NewLine
												+ $"         we did not originally aim for."  + System.Environment.NewLine
												+ $"   5-3 The act of re-releasing, transferring," + System.Environment.NewLine
												+ $"         modifying of this application."  + System.Environment.NewLine
												+ $"   5-4 Violate the security of this application or the" + System.Environment.NewLine
												+ $"         device this application is running on. " + System.Environment.NewLine
												+ $"   5-5 Violating any of the rights he have" + System.Environment.NewLine
												+ $"         concerning this application." + System.Environment.NewLine
												+ $"   5-6 In addition we deem what actions are" + System.Environment.NewLine
												+ $"         inappropriate of this application."  + System.Environment.NewLine
												+ $"6. If a user violates anything in this User" + System.Environment.NewLine
												+ $"    Agreement we reserve the right to terminate" + System.Environment.NewLine
												+ $"    that users ability to use this application and any" + System.Environment.NewLine
												+ $"    responsibilities we have towards the user.  " + System.Environment.NewLine
												+ $"Article 3 (Disclaimer) " + System.Environment.NewLine
												+ $"1. We assume no liability for any damages to the" + System.Environment.NewLine
												+ $"    users device when operating this application." + System.Environment.NewLine
												+ $"2. The user assumes all liability when third parties" + System.Environment.NewLine
												+ $"    are damaged as this is the responsibility of the" + System.Environment.NewLine
												+ $"    user." + System.Environment.NewLine
												+ $"3. We assume no liability for any damages caused" + System.Environment.NewLine
												+ $"    by defects, errors or crashes in this application. " + System.Environment.NewLine
												+ $"4. We are under no obligation to improve or fix any" + System.Environment.NewLine
												+ $"    part of this application. " + System.Environment.NewLine
												+ $"5. We do not take responsibility of any data" + System.Environment.NewLine
												+ $"    corruption or loss while using this application." + System.Environment.NewLine
												+ $"Article 4 (Jurisdiction and applicable law) " + System.Environment.NewLine
												+ $"1. This user agreement shall be governed by" + System.Environment.NewLine
												+ $"    Japanese law and interpreted by the laws of" + System.Environment.NewLine
												+ $"    Japan." + System.Environment.NewLine
												+ $"2. Any conflicts with this User Agreement should" + System.Environment.NewLine
												+ $"    be taken up with the Nagoya high court." + System.Environment.NewLine;


	// サポートテキスト
	private static string SUPPORT_TEXT_JP =		  $"アプリ内課金によりPを購入した際、通信などの" + System.Environment.NewLine
												+ $"影響により正常にPを得られなかった時は、お手数" + System.Environment.NewLine
												+ $"ですが以下の手順をお願い致します。" + System.Environment.NewLine
												+ $"" + System.Environment.NewLine
												+ $"下記メールアドレスよりメールを起動し、" + System.Environment.NewLine
												+ $"・ユーザーID（本文に自動記入されます）" + System.Environment.NewLine
												+ $"・GooglePlayで課金を行ったアカウントの" + System.Environment.NewLine
												+ $"　Gmailアドレス" + System.Environment.NewLine
												+ $"・購入後にGooglePlayより送信される" + System.Environment.NewLine
												+ $"　確認メールに記載されている注文番号" + System.Environment.NewLine
												+ $"・購入されたPの額" + System.Environment.NewLine
												+ $"をご記入の上ご連絡ください。" + System.Environment.NewLine
												+ $"" + System.Environment.NewLine
												+ $"連絡後、こちらで確認がとれ次第、サポートメール" + System.Environment.NewLine
												+ $"を返信いたしますので、「サポート」ボタンより" + System.Environment.NewLine
												+ $"改めてP受け取りをご確認ください。" + System.Environment.NewLine
												+ $"（返信には２、３日お時間を頂くことがあります" + System.Environment.NewLine
												+ $"　ので、ご了承ください）" + System.Environment.NewLine
												+ $"" + System.Environment.NewLine
												+ $"※なお、この手順で必ずPが付与されるわけでは" + System.Environment.NewLine
												+ $"　ございません。付与されなかった場合" + System.Environment.NewLine
												+ $"　保障しかねますので、ご了承ください。" + System.Environment.NewLine
												+ $"" + System.Environment.NewLine
												+ $"※こちらから返信する際、PCメールからの返信と" + System.Environment.NewLine
												+ $"　なりますので、PCからのメールを受信拒否設定" + System.Environment.NewLine
												+ $"　されている方は返信メールが届きません。" + System.Environment.NewLine
												+ $"　問題なければ拒否設定を解除してください。" + System.Environment.NewLine
	;
	/// <summary>
	/// English support notice, returned by `GetSupporttText` when the language is English. The
	/// Japanese notice breaks every line at a fixed width. Here several paragraphs are joined from
	/// literal pieces with no `NewLine` between them, so each of those paragraphs is one long line
	/// that the display has to wrap. Empty `$""` pieces followed by `NewLine` produce the blank
	/// lines between paragraphs.
	/// </summary>
	private static string SUPPORT_TEXT_EN =		  $"In-App-Purchase Support" + System.Environment.NewLine
												+ $"" + System.Environment.NewLine
												+ $"If you did not receive your points after completing an "
												+   $"in-app-purchase due to connectivity or other "
												+   $"issues, please take the following steps."  + System.Environment.NewLine
												+ $"" + System.Environment.NewLine
												+ $"Contact us using the email address link below to compose "
												+   $"a new email. "+ System.Environment.NewLine
												+ $"Be sure to include:" + System.Environment.NewLine
												+ $"- Your User ID (included in the email body automatically)" + System.Environment.NewLine
												+ $"- The Gmail address of the GooglePlay account used for the purchase" + System.Environment.NewLine
												+ $"- The order number, which is contained in the confirmation "
												+     $"email received from GooglePlay after your purchase" + System.Environment.NewLine
												+ $"- How many points were purchased" + System.Environment.NewLine
												+ $"- Your device name (if you know it)" + System.Environment.NewLine
												+ $"" + System.Environment.NewLine
												+ $"Once we have confirmed the details of your purchase, we will respond "
												+   $"via email. After this email arrives, please use the "
												+   $"“Support” button to receive your points. Please "
												+   $"note that it may take 2-3 days to respond to your "
												+   $"support request." + System.Environment.NewLine
												+ $"" + System.Environment.NewLine
												+ $"* Following these steps does not"   + System.Environment.NewLine
												+ $"  guarantee that we will be able to" + System.Environment.NewLine
												+ $"  reimburse points in all cases." + System.Environment.NewLine
												+ $"  Thank you for your understanding." + System.Environment.NewLine
												+ $"* Please ensure that your email client is" + System.Environment.NewLine
												+ $"  correctly configured to accept"  + System.Environment.NewLine
												+ $"  incoming email from support.example." + System.Environment.NewLine;

	/// <summary>
	/// ダイアログのテキスト取得
	/// </summary>
	public static string GetDialogText(DIALOG_TEXT_TYPE _type)
	{
		// The row is the enum's integer value and the column is the integer value of the current
		// language, read again on every call, so a language change shows up on the next lookup
		// with nothing cached. For example, `RETURN_SELECT` is the fifth member, so its value is
		// 4; if `GetLanguage()` casts to 1, the result is `DIALOG_TEXT[4,1]`, the "Select menu"
		// entry. The table has 41 rows, matching enum values 0 to 40. `MAX` is -1 and any value
		// outside 0–40, or a language outside 0–2, throws `IndexOutOfRangeException`. `GET_500P`
		// (10) and `GET_100P` (40) point to rows with identical text.
		return DIALOG_TEXT[(int)_type, (int)Define.GetLanguage()];
	}

	/// <summary>
	/// ゲーム内テキスト取得
	/// </summary>
	public static string GetGameText(GAME_TEXT_TYPE _type)
	{
		// Uses the same row-and-column lookup as `GetDialogText`, over 31 rows that match
		// `GAME_TEXT_TYPE` values 0 to 30; a new member must be added in the same position in both
		// the enum and the table. The string comes back unprocessed. For `TIME_LIMIT` (value 18),
		// the Japanese column holds pieces separated by '|' and the English column holds only a "
		// remaining" suffix, so the number of pieces differs by language and nothing here splits
		// them. Passing `MAX` (-1) throws `IndexOutOfRangeException`.
		return GAME_TEXT[(int)_type, (int)Define.GetLanguage()];
	}

	/// <summary>
	/// その他のテキストを言語によって切り替えて取得
	/// </summary>
	public static string GetOtherText(OTHER_TEXT_TYPE _type)
	{
		// Uses the same lookup over 9 rows that match `OTHER_TEXT_TYPE` values 0 to 8. `STORE_URL`
		// (2) and `MARKET_URL` (7) hold the same value in each column, so either member gives the
		// same link for a given language. `APP_NAME` is identical in the first two columns. The
		// `SHARE_MAIN` entries end with `Environment.NewLine`, so anything a caller appends starts
		// on a new line. Passing `MAX` (-1) or a language outside 0–2 throws
		// `IndexOutOfRangeException`.
		return OTHER_TEXT[(int)_type, (int)Define.GetLanguage()];
	}

	/// <summary>
	/// 利用規約のテキスト取得
	/// </summary>
	public static string GetUserAgreementText()
	{
		// This is an equality test against `English`, not a table index, so only two results are
		// possible. Unlike the table getters, it cannot throw for any language value.
		if(Define.GetLanguage() == Define.Language.English)
		{
			// The returned string ends with a line break, while the Japanese one does not.
			return USER_AGREEMENT_EN;
		}
		else
		{
			// Every language other than English lands here, so a language that has its own column
			// in the three tables still gets the Japanese terms.
			return USER_AGREEMENT_JP;
		}
	}
	/// <summary>
	/// サポートのテキスト取得
	/// </summary>
	public static string GetSupporttText()
	{
		// This uses the same English-or-not choice as `GetUserAgreementText`, with no table
		// lookup, so any language value gives a result without an exception.
		if(Define.GetLanguage() == Define.Language.English)
		{
			// Several paragraphs in this text are single unbroken lines, so the layout depends on
			// the display's wrapping, unlike the fixed-width Japanese version.
			return SUPPORT_TEXT_EN;
		}
		else
		{
			// Every language other than English receives the Japanese notice, including one that
			// has a third-column entry in the tables.
			return SUPPORT_TEXT_JP;
		}
	}

	// ダイアログテキスト列挙
	public enum DIALOG_TEXT_TYPE
	{
		// ◆通信に失敗しました
		CONNECTION_TIME_OUT,
		// ◆通信に失敗しました\n再送信しますか？
		CONNECTION_TIME_OUT_RETRY,
		// ◆IDが違います
		ID_DIFFERENT,
		// ◆現在のバージョンに対応していないステージです
		NOT_CORRESPOND_STAGE,
		// ◆セレクト画面にもどります
		RETURN_SELECT,
		// ◆ボールとスイッチを配置して下さい
		BALL_AND_SWITCH,
		// ◆ボールは一つしか置くことができません
		BALL_ONLY_ONE,
		// ◆文字を入力してください
		PLEASE_ENTER_CHARACTER,
		// ◆空白文字以外を入力してください
		PLEASE_ENTER_NONBLANK_CHARACTER,
		// ◆アップロードしますか？
		WANT_TO_UPLOAD,
		// ◆100Pゲット!!
		GET_500P,
		// ◆今後のアップデートにて実装します
		UPDATE_IT_SOON,
		// ◆1000Pで開放しますか？
		CHECK_UNLOCK_FRAME,
		// ◆配置してあるオブジェクトの数が上限を超えています
		OBJECT_NUM_OVER,
		// ◆変更した内容でステージ情報が上書きされますが、よろしいですか
		CHECK_STAGE_OVERWRITE,
		// ◆お気に入りが上限（１２０）に達しているため、追加できません
		UNABLE_ADD_FAVORITES,
		// ◆Pが足りません
		POINT_SHORTAGE,
		// ◆動画を視聴して100P獲得しますか
		CHECK_PLAY_VIDEOAD,
		// ◆お気に入り登録したステージがありません
		NO_MYLIST,
		// ◆推薦ステージは登録できません
		DONT_RECOMMENDED_MY_STAGE,
		// ◆古いバージョンをプレイしているようです
		PLEASE_APP_UPDATE,
		// ◆サーバーの準備中です
		IN_PERPARATION,
		// ◆ハートが不足しています、100ポイントを消費してプレイしますか
		HEART_SHORTAGE_POINT,
		// ◆ハートが不足しています、動画を視聴してハートを全回復しますか
		HEART_SHORTAGE_VIDEO_AD,
		// ◆ハートを全回復しました
		FULL_RECOVERY_HEART,
		// ◆期間が終要ったため記録を更新できません
		FINISH_AGGREGATE,
		// ◆今回のステージは終了しました、3秒後セレクト画面に戻ります
		FINISH_CHALLENGE_STAGE,
		// ◆国を選択してください
		SELECT_COUNTRY,
		// ◆タイトル画面に戻ります
		RETURN_TITLE,
		// ◆ランキングで100位以内、1000Pゲット！
		RANKIN_REWARD,
		// ◆３００Pの購入に成功しました / 消費型アイテム
		SUCCESS_BUY_POINT,
		// ◆広告削除に成功しました
		SUCCESS_BUY,
		// ◆購入に失敗しました
		FAILURE_BUY,
		// ◆復元に成功しました
		SUCCESS_RESTORE,
		// ◆復元に失敗しました
		FAILURE_RESTORE,
		// ◆サポートに成功しました
		SUCCESS_SUPPORT_POINT,
		// ◆サポートに失敗しました
		NO_SUPPORT_POINT,
		// ◆ゲームを終了しますか？
		FINISH_GAME,
		// ◆最大所持数を超えてしまいますが、購入しますか？
		POINT_LIMIT_OVER,
		// ◆感謝の気持ちとして3000Pプレゼントします。アプリを削除する等で該当アプリIDでなったら受け取れなくなります。
		POINT_PRESENT,
		// ◆100Pゲット!!
		GET_100P,
		// 終端
		MAX = -1,
	}

	// ゲーム内テキスト列挙
	public enum GAME_TEXT_TYPE
	{
		// ◆ステージIDを入力してください
		PLEASE_INPUT_STAGE_ID,
		// ◆ステージ名
		STAGE_NAME,
		// ◆プレイ回数(10件)
		PLAY_NUM,
		// ◆クリア回数(1件)
		CLEAR_NUM,
		// ◆クリア率（00%）
		CLEAR_PCT,
		// ◆00回
		COUNT,
		// ◆作成
		CREATE,
		// ◆この名前でアップロードしますか？
		NAME_EDIT_DIALOG,
		// ◆アップロードしました
		UPLOADED,
		// ◆ステージID
		STAGE_ID,
		// ◆みんなと共有しますか？
		UPLOADED_BOTTOM_DIALOG,
		// ◆ステージ名を入力してください
		PLEASE_INPUT_STAGE_NAME,
		// ◆今回のチャレンジステージ
		THIS_TIME_CHALLENGE_STAGE,
		// ◆選択しない
		DONT_SELECT,
		// ◆ユーザー名を入力してください
		PLEASE_INPUT_NAME,
		// ◆今回のランキング
		CURRENT_RANKINGS,
		// ◆前回のランキング
		PREVIOUS_RANKINGS,
		// ◆あなたの順位
		YOUR_RANK,
		// ◆残り時間
		TIME_LIMIT,
		// ◆ランク外
		OUTSIDE_RANKINGS,
		// ◆ユーザー名を入力してください
		PLEASE_INPUT_USER_NAME,
		// ◆国を選択してください
		SELECT_COUNTRY,
		// ◆未登録
		UNREGISTERED,
		// ◆購入済み
		PURCHASED,
		// 復元
		RESTORE,
		// ポイント購入
		BUY_POINTS,
		// 利用規約
		TERMS_OF_USE,
		// サポート
		SUPPORT,
		// 広告削除
		REMOVE_ADS,
		// アプリ内の広告を非表示にします
		DISABLE_ADS,
		// ※ポイント獲得の動画広告は購入後も再生できます
		REMOVE_ADS_ANNOTATION,
		// 終端
		MAX = -1,
	}

	// その他テキスト列挙
	public enum OTHER_TEXT_TYPE
	{
		// ◆共有時のタイトルテキスト
		APP_NAME,
		// ◆共有時のメインテキスト
		SHARE_MAIN,
		// ◆アプリURL
		STORE_URL,
		// ◆レビューでポイントをゲットする際のダイアログのテキスト
		REVIEW_DIALOG_TEXT,
		// ◆レビューボタンテキスト：今すぐ評価
		REVIEW_RATE_NOW,
		// ◆レビューボタンテキスト：次回に評価
		REVIEW_LATER,
		// ◆レビューボタンテキスト：閉じる
		REVIEW_CLOSE,
		// ◆マーケットURL
		MARKET_URL,
		// ◆共有時tweetテキスト：作成した新しい世界
		SHARE_UPLOAD,
		// 終端
		MAX = -1,
	}
}
