/*
 * Shows the player's heart count, or an infinity image when lives are unlimited. Every five
 * seconds it assigns the game controller's user profile to the userProfile property, and the
 * setter updates both widgets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LivesSet : MonoBehaviour
{
    private UserProfile _userProfile;

    [SerializeField]
    private Text count;

    [SerializeField]
    private Image infinity;

    private GameController gameController;

    // Use this for initialization
    void Start()
    {
        gameController = Globals.Instance.gameController;

        StartCoroutine("checkHeartsRoutine");
    }

    IEnumerator checkHeartsRoutine()
    {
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
            count.text = _userProfile.data.heartsNum.ToString();

            // Exactly one of the two widgets is active: unlimitedLives true shows infinity and
            // hides the count, and false does the reverse.
            bool forever = _userProfile.data.unlimitedLives;
            infinity.gameObject.SetActive(forever);
            count.gameObject.SetActive(!forever);
        }
    }

}
