/*
 * Sets the attached UI Text, or else its TextMesh, to the localized string for tag once at start,
 * then removes itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizationTag : MonoBehaviour
{
    public string tag = string.Empty;

    public bool android = false;

    // Use this for initialization
    void Start()
    {
        Text text = GetComponent<Text>();
        string value = Localization.Localize(tag);
        if (android)
        {
            // Android builds swap store names in the localized text.
            value = value.Replace("AppStore", "GoogleStore");
        }

        if (text != null)
        {
            text.text = value;
        }
        else
        {
            GetComponent<TextMesh>().text = value;
        }
        // Removes only this component, not the GameObject.
        Destroy(this);
    }


    // Update is called once per frame
    void Update()
    {
    }
}
