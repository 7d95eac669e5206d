using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of the game's popups. It appears and disappears through AppearingDisappearingObject; its
/// background (bggroup) fades with it, a tap on the background closes it when bgClosing is set,
/// and it destroys itself once it has disappeared. While bgLocked (a purchase or restore is
/// pending) the background stays as it is and the popup is kept, so it can appear again.
/// </summary>
public class Popup : AppearingDisappearingObject
{
	public Button bgButton;
	public Transform bgTransform;
	public Transform popupTransform;
	public CanvasGroup bggroup;

	public bool bgLocked;
	public bool bgClosing = true;
	public bool zooming;

	/// <summary>
	/// Called when the popup is closed (background tap or close()), not when a subclass only
	/// hides it.
	/// </summary>
	public PopupCloseDelegate closeDelegate;

	void Start() {
		Init();
		StartPopup();
	}

	protected virtual void StartPopup() {
		setTouchable(true);
	}

	/// <summary>
	/// Joins the background button to closing; calling it again does not add a second listener.
	/// </summary>
	public void Init() {
		if (bggroup == null && bgTransform != null)
			bggroup = bgTransform.GetComponent<CanvasGroup>();
		if (bgButton != null) {
			bgButton.onClick.RemoveListener(backgroundPressed);
			bgButton.onClick.AddListener(backgroundPressed);
		}
	}

	void backgroundPressed() {
		if (bgClosing)
			close();
	}

	public virtual void close() {
		if (closeDelegate != null)
			closeDelegate();
		disappear(0);
	}

	public override void appear(float delay = 0, float to = 1) {
		zooming = true;
		base.appear(delay, to);
	}

	public override void disappear(float delay = 0) {
		zooming = false;
		base.disappear(delay);
	}

	public override void onAppearingUpdated(float value) {
		base.onAppearingUpdated(value);
		if (bggroup != null && !bgLocked)
			bggroup.alpha = value;
		if (popupTransform != null)
			popupTransform.localScale = Vector3.one * value;
	}

	public override void onDisappearingCompleted() {
		base.onDisappearingCompleted();
		if (!bgLocked)
			Destroy(gameObject);
	}

	/// <summary>
	/// Lets taps through to the popup's buttons, or holds them back.
	/// </summary>
	public void setTouchable(bool touchable) {
		CanvasGroup group = GetComponent<CanvasGroup>();
		if (group != null) {
			group.interactable = touchable;
			group.blocksRaycasts = touchable;
		}
	}
}
