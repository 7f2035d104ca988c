/*
 * Stand-in for the engine's UI package (UnityEngine.UI, UnityEngine.EventSystems,
 * UnityEngine.Events): the components hold what the scripts set; UnityEvent and Button.onClick
 * call their listeners for real.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 a);
	public delegate void UnityAction<T0, T1>(T0 a, T1 b);

	[Serializable]
	public class UnityEvent
	{
		/// <summary>
		/// Only listeners added from code are held and called; Unity's UnityEvent also calls the
		/// persistent listeners set in the inspector, which this stub lacks.
		/// </summary>
		[NonSerialized] readonly List<UnityAction> mCalls = new List<UnityAction>();
		public void AddListener(UnityAction call) => mCalls.Add(call);
		public void RemoveListener(UnityAction call) => mCalls.Remove(call);
		public void RemoveAllListeners() => mCalls.Clear();
		public void Invoke() { foreach (var c in mCalls.ToArray()) c(); }
	}
	[Serializable]
	public class UnityEvent<T0>
	{
		[NonSerialized] readonly List<UnityAction<T0>> mCalls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) => mCalls.Add(call);
		public void RemoveListener(UnityAction<T0> call) => mCalls.Remove(call);
		public void RemoveAllListeners() => mCalls.Clear();
		public void Invoke(T0 a) { foreach (var c in mCalls.ToArray()) c(a); }
	}
	[Serializable]
	public class UnityEvent<T0, T1>
	{
		[NonSerialized] readonly List<UnityAction<T0, T1>> mCalls = new List<UnityAction<T0, T1>>();
		public void AddListener(UnityAction<T0, T1> call) => mCalls.Add(call);
		public void RemoveListener(UnityAction<T0, T1> call) => mCalls.Remove(call);
		public void RemoveAllListeners() => mCalls.Clear();
		public void Invoke(T0 a, T1 b) { foreach (var c in mCalls.ToArray()) c(a, b); }
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive() => isActiveAndEnabled;
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }
		protected virtual void OnDestroy() { }
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;
	using UnityEngine.EventSystems;

	public class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public bool raycastTarget = true;
		public RectTransform rectTransform => transform as RectTransform;
	}
	public class MaskableGraphic : Graphic { }
	public class Text : MaskableGraphic
	{
		public string text = "";
		public int fontSize = 14;
		public Font font;
	}
	public class Image : MaskableGraphic
	{
		public Sprite sprite;
		public float fillAmount = 1;
	}
	public class RawImage : MaskableGraphic
	{
		public Texture texture;
	}
	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
		public Graphic targetGraphic;
	}
	public class Button : Selectable
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}
	public class InputField : Selectable
	{
		[Serializable] public class SubmitEvent : UnityEvent<string> { }
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }
		public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
		string mText = "";
		public string text
		{
			get => mText;
			// contentType is ignored here; Unity's InputField filters text set this way to the
			// content type's characters.
			set { value = value ?? ""; if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit); if (mText == value) return; mText = value; if (textComponent != null) textComponent.text = mText; onValueChanged.Invoke(mText); }
		}
		public int characterLimit;
		public int caretPosition;
		public ContentType contentType;
		public Text textComponent;
		public bool isFocused;
		public SubmitEvent onEndEdit = new SubmitEvent();
		public OnChangeEvent onValueChanged = new OnChangeEvent();
		/// <summary>
		/// Focus is set at once here, unlike Unity, where the field activates on its next update.
		/// </summary>
		public void ActivateInputField() => isFocused = true;
		public void DeactivateInputField() { isFocused = false; onEndEdit.Invoke(mText); }
	}
	public class ScrollRect : UIBehaviour
	{
		public enum MovementType { Unrestricted, Elastic, Clamped }
		[Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
		public RectTransform content;
		public bool horizontal = true, vertical = true;
		public MovementType movementType = MovementType.Elastic;
		public Vector2 velocity;
		/// <summary>
		/// Plain fields: setting a normalized position moves no content, and onValueChanged is
		/// never raised, unlike Unity's ScrollRect.
		/// </summary>
		public float verticalNormalizedPosition, horizontalNormalizedPosition;
		public ScrollRectEvent onValueChanged = new ScrollRectEvent();
	}
}
