/// <summary>
/// 一度だけ起きるギミック
/// </summary>
public class OnceEventObject : StageEventBase {

	/// <summary>
	/// 起きたか
	/// </summary>
	protected bool Occured { get; private set; }

	protected void Occur(){
		Occured = true;
	}
}
