/*
 * Popup base with title and description texts for subclasses.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupWithTitleAndText : Popup {

	public Text title;
	public Text description;

}
