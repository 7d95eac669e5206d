/*
 * Two-state switch that shows its on icon by setting a canvas group alpha to 1 or 0 and slides the
 * knob to x 16 or -16.
 */
using UnityEngine;
using UnityEngine.UI;

public class TwoIconsToggle : MonoBehaviour {

    [SerializeField]
    Image on, off, con, coff, switcher;
    [SerializeField]
    CanvasGroup conCanvas;
    [SerializeField]
    RectTransform switcherTransform;
    
    public ToggleDelegate toggleDelegate;
    bool _isOn = true;

	// Use this for initialization
	void Start () {
        conCanvas = con.GetComponent<CanvasGroup>();
        switcherTransform = switcher.GetComponent<RectTransform>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public bool isOn {
        get {
            return _isOn;
        }
        set {
            _isOn = value;
            conCanvas.alpha = value?1:0;
            switcherTransform.anchoredPosition = new Vector2(value?16:-16, 0);
            // Every assignment calls toggleDelegate, even with an unchanged value and from code
            // rather than a tap, so listeners also react to syncs.
            if (toggleDelegate!=null) { toggleDelegate(isOn); }
        }
    }

    public void toggle() {
        isOn = !isOn;
    }
}
