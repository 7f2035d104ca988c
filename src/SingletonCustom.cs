/*
 * Base class that caches one instance of T, found on first use with FindObjectOfType. Any other
 * copy destroys its own GameObject when enabled. Disabling or destroying any copy clears the
 * cache, so the next Instance access searches again.
 */
using UnityEngine;

public class SingletonCustom<T> : MonoBehaviour where T : MonoBehaviour {

	private static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				// オブジェを検索
				instance = (T)FindObjectOfType(typeof(T));

				if (instance == null)
				{
					Debug.LogError(typeof(T) + "is nothing");
				}
			}

			return instance;
		}
	}

	protected bool CheckInstance()
	{
		if (this == Instance)
		{
			return true;
		}
		Destroy(gameObject);
		return false;
	}

	// シーンをまたいだ瞬間にインスタンスを破棄してシーン開始時に再度生成するとnulになる
	// OnEnableも通らないのでここでResumeもする
	public void OnEnable()
	{
		CheckInstance();
		Resume();
	}
	
	public void OnDisable()
	{
		instance = null;
	}

	public void OnDestroy()
	{
		instance = null;
	}

	public virtual void Resume()
	{
	}
}
