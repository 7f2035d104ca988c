// アニメーション系コンポーネント共通の設定

// リピート設定（扱いは各コンポーネント側）
public enum RepeatType
{
	Once,
	OneWay,
	PingPong,
	Loop,
}

// 再生状態
public enum PlayState
{
	Stop,
	Play,
	Pause,
}
