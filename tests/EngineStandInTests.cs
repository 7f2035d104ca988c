using System.Collections;
using UnityEngine;
using Xunit;

// The engine rules that the game's scripts rest on.
public class EngineStandInTests : EngineTest
{
	class Probe : MonoBehaviour
	{
		public static string Trace = "";
		public GameObject mChild;
		[SerializeField] int mValue;
		int mHidden = 5;
		void Awake() { Trace += "A"; }
		void OnEnable() { Trace += "E"; }
		void Start() { Trace += "S"; }
		void Update() { Trace += "U"; }
		void OnDisable() { Trace += "D"; }
		void OnDestroy() { Trace += "X"; }
		void Ping(int v) { mValue = v; }
		public int Value => mValue;
		public int Hidden { get => mHidden; set => mHidden = value; }
		public IEnumerator Steps() { Trace += "1"; yield return null; Trace += "2"; yield return new WaitForSeconds(0.5f); Trace += "3"; }
	}

	[Fact]
	public void LifecycleRunsInTheEngineOrder()
	{
		Probe.Trace = "";
		var p = Make<Probe>();
		Host.Tick();
		p.gameObject.SetActive(false);
		p.gameObject.SetActive(true);
		Object.Destroy(p.gameObject);
		Assert.True(p != null);
		Host.Tick();
		Assert.Equal("AESUDEUDX", Probe.Trace);
		Assert.True(p == null);
	}

	[Fact]
	public void AwakeWaitsForTheObjectToBecomeActive()
	{
		Probe.Trace = "";
		var parent = new GameObject("parent");
		parent.SetActive(false);
		var p = Make<Probe>("child", parent.transform);
		Assert.Equal("", Probe.Trace);
		parent.SetActive(true);
		Assert.Equal("AE", Probe.Trace);
	}

	[Fact]
	public void InstantiateCopiesSerializedFieldsAndRepointsInnerReferences()
	{
		var prefab = Host.Asset("Prefab");
		var child = new GameObject("Child");
		child.transform.parent = prefab.transform;
		child.transform.localPosition = new Vector3(1, 2, 0);
		var p = prefab.AddComponent<Probe>();
		p.mChild = child;
		p.SendMessage("Ping", 7);
		Assert.Equal(0, p.Value);	// a prefab is not in the scene: no messages
		typeof(Probe).GetField("mValue", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(p, 7);
		p.Hidden = 9;

		Probe.Trace = "";
		var clone = Object.Instantiate(p, new Vector3(10, 0, 0), Quaternion.identity);
		Assert.Equal("AE", Probe.Trace);
		Assert.Equal(7, clone.Value);
		Assert.Equal(5, clone.Hidden);
		Assert.NotSame(child, clone.mChild);
		Assert.Same(clone.transform.GetChild(0).gameObject, clone.mChild);
		Assert.Equal(new Vector3(11, 2, 0), clone.mChild.transform.position);
	}

	[Fact]
	public void CoroutinesWaitFramesAndSecondsAndStopWithTheirObject()
	{
		Probe.Trace = "";
		var p = Make<Probe>();
		Probe.Trace = "";
		p.StartCoroutine(p.Steps());
		Assert.Equal("1", Probe.Trace);
		Host.Tick();
		Assert.Equal("1SU2", Probe.Trace);
		Host.Run(0.4f);
		Assert.DoesNotContain("3", Probe.Trace);
		Host.Run(0.2f);
		Assert.Contains("3", Probe.Trace);

		Probe.Trace = "";
		p.StartCoroutine(p.Steps());
		p.gameObject.SetActive(false);
		p.gameObject.SetActive(true);
		Host.Run(1);
		Assert.DoesNotContain("2", Probe.Trace);
	}

	[Fact]
	public void PlayerPrefsAreKeptAcrossRunsOnlyWhenSaved()
	{
		PlayerPrefs.SetInt("a", 3);
		PlayerPrefs.SetString("b", "x");
		PlayerPrefs.Save();
		PlayerPrefs.SetInt("c", 1);
		Restart();
		Assert.Equal(3, PlayerPrefs.GetInt("a"));
		Assert.Equal("x", PlayerPrefs.GetString("b"));
		Assert.False(PlayerPrefs.HasKey("c"));
	}

	[Fact]
	public void TransformsComposeThroughTheirParents()
	{
		var parent = new GameObject("p").transform;
		parent.position = new Vector3(1, 1, 0);
		parent.localScale = new Vector3(2, 2, 1);
		parent.eulerAngles = new Vector3(0, 0, 90);
		var child = new GameObject("c").transform;
		child.parent = parent;
		child.localPosition = new Vector3(1, 0, 0);
		Assert.True((child.position - new Vector3(1, 3, 0)).magnitude < 1e-4f);
		Assert.Equal(0f, child.eulerAngles.z, 3);	// the world rotation stays when parented
		child.parent = null;
		Assert.True((child.position - new Vector3(1, 3, 0)).magnitude < 1e-4f);
	}
}
