/*
 * Shows the player's time-boost count in a UI Text. Every five seconds it assigns the game
 * controller's user profile to the userProfile property, and that property's setter writes
 * timeBoostsNum into the label.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BoostsSet : MonoBehaviour
{
    private UserProfile _userProfile;

    [SerializeField]
    private Text count;

    private GameController gameController;
    private CanvasGroup group;

    // Use this for initialization
    void Start()
    {
        gameController = Globals.Instance.gameController;

        StartCoroutine("checkHeartsRoutine");

        group = GetComponent<CanvasGroup>();
    }

    IEnumerator checkHeartsRoutine()
    {
        // The label is refreshed only because this assigns through the property and not the field.
        // After five seconds the routine starts itself again by name, so the cycle repeats.
        userProfile = Globals.Instance.gameController.userProfile;
        yield return new WaitForSeconds(5);
        StartCoroutine("checkHeartsRoutine");
    }

    // Update is called once per frame
    void Update()
    {

    }

    public UserProfile userProfile { 
        get {
            return _userProfile;
        }
        set {
            _userProfile = value;
            count.text = _userProfile.data.timeBoostsNum.ToString();
        }
    }

}
