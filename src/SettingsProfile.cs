/*
 * Holds gameplay tuning values with built-in defaults, which loadJson replaces from a settings
 * JSON object.
 */
using UnityEngine;

public class SettingsProfile : MonoBehaviour
{
    public int timeBoostsInPack = 5;
    public float timeBoostAddsSeconds = 10;
    public int maximumLives = 5;
    public float oneLiveDelay = 20;
    public float inviteDelay = 500;
    public float bonusFreezesTimeForSeconds = 4;
    public float timerBlinkingFromSeconds = 5;
    public bool inviteFriendsAllowed = true;
    public int rateInterval = 15;
    public int firstRateAt = 10;

    public float simplificationCoef = 1;

    /// <summary>
    /// Each of the eleven keys is read without a presence check. Numbers come through the float
    /// accessor f and are cast to int where a field needs it.
    /// </summary>
    public void loadJson(JSONObject settingsJson)
    {
        Debug.Log("<color=green>settingsJson</color> = " + settingsJson.ToString());

        // The cast truncates toward zero, so 4.9 becomes 4.
        timeBoostsInPack = (int) settingsJson.GetField("timeBoostsInPack").f;
        timeBoostAddsSeconds = settingsJson.GetField("timeBoostAddsSeconds").f;
        maximumLives = (int) settingsJson.GetField("maximumLives").f;
        oneLiveDelay = settingsJson.GetField("oneLiveDelay").f;
        inviteDelay = settingsJson.GetField("inviteDelay").f;
        bonusFreezesTimeForSeconds = settingsJson.GetField("bonusFreezesTimeForSeconds").f;
        timerBlinkingFromSeconds = settingsJson.GetField("timerBlinkingFromSeconds").f;
        inviteFriendsAllowed = settingsJson.GetField("inviteFriendsAllowed").b;
        // Floor rounds down before the cast. This differs from plain truncation only for
        // negatives: -2.5 gives -3 rather than -2.
        rateInterval = (int) Mathf.Floor(settingsJson.GetField("rateInterval").f);
        firstRateAt = (int) Mathf.Floor(settingsJson.GetField("firstRateAt").f);
        simplificationCoef = settingsJson.GetField("simplificationCoef").f;
    }
}
