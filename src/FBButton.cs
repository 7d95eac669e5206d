/*
 * Keeps a login button's label in step with the Facebook login state by polling it. Showing
 * "Logout" or "Login" is only done when the state has changed since the last poll. On login the
 * object is also hidden when hidesIfLogged is set.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

public class FBButton : MonoBehaviour {

    public Text buttonText;
    public bool hidesIfLogged = false;

	// Use this for initialization
	void Start () {
	    // Seeding with the inverse of the current state makes the first check see a change, so a
	    // label is always set on start.
	    lastStateEnabled = ! FB.IsLoggedIn;
		check();
	}

    private bool lastStateEnabled = true;

	// Update is called once per frame
	void Update () 
    {

	}

    void check()
    {
        if(FB.IsLoggedIn != lastStateEnabled)
        {
            lastStateEnabled = FB.IsLoggedIn;

            if(FB.IsLoggedIn)
            {
                if(hidesIfLogged)
                    gameObject.SetActive(false);

                buttonText.text = Localization.Localize("Logout");
            }
            else
            {
                buttonText.text = Localization.Localize("Login");
            }
        }

        // Re-schedules itself every second, so the label also follows logins and logouts made
        // elsewhere in the game.
        Invoke("check", 1.0f);
    }
}
