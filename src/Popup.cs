using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

public class Popup : AppearingDisappearingObject
{
	public Button bgButton;
	public Transform bgTransform;
	public Transform popupTransform;
	public CanvasGroup bggroup;
	public bool bgLocked;
	public bool bgClosing;
	public bool zooming;
	public PopupCloseDelegate closeDelegate;
	protected virtual void StartPopup() { }
	public virtual void close() { }
	public void Init() { }
	public void setTouchable(bool touchable) { }
}
