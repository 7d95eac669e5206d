/*
 * Drives one full-screen layer of the play-button flash: it briefly fades toward a target color,
 * then falls back to black. LogoScene spawns several of these and sets each one's scale and delay.
 */
using UnityEngine;
using UnityEngine.UI;

public class LogoBackgroundScript : MonoBehaviour {

	private Color _currentColor;
	private Color targetColor = Color.black;
	private float smooth = 10.0f;
	private Image image;

	[SerializeField]
	private RectTransform rect;
	private float _initialScale = 1;
	private bool activated;	

	// Use this for initialization
	void Start () {
		rect = GetComponent<RectTransform>();
		image = GetComponent<Image>();
	}

	/// <summary>
	/// The setter writes through rect. Start reassigns rect from the component, so before Start it
	/// relies on the serialized reference.
	/// </summary>
	public float initialScale{
		set{
			_initialScale = value;
			rect.localScale = Vector3.one*value;
		}
	}

	public void ActivateWithDelay(Color _targetColor, float delay = 0){
		targetColor = _targetColor;
		Invoke("Activate",delay);
		rect.sizeDelta = rect.anchoredPosition = Vector2.zero;
	}

	void Activate(){
		activated = true;
		// The activation lasts only 0.03 s. After that, Update eases back toward black.
		Invoke("Deactivate",0.03f);
	}

	void Deactivate(){
		activated = false;
	}

	// Update is called once per frame
	void Update () {
		Color t = (activated) ? targetColor : Color.black;
		// Each frame moves RGB a tenth of the remaining gap: red from 0 toward 1 reads 0.1, 0.19,
		// 0.271. While activated, alpha moves a fifth of the gap. Otherwise it is divided by 1, so
		// alpha snaps to black's alpha at once.
		_currentColor += new Color((t.r - _currentColor.r)/smooth,(t.g - _currentColor.g)/smooth,(t.b - _currentColor.b)/smooth,(t.a - _currentColor.a)/((activated)?5:1));
		setColor(_currentColor);
	}

	public void setColor(Color col){
		image.color = col;
	}
}
