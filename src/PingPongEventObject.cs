/// <summary>
/// 往復し続けるギミック
/// </summary>
public class PingPongEventObject : StageEventBase {
}
