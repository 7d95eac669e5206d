/*
 * Holds the player's profile data: per-level results and stars, and a heart (lives) counter that
 * refills over time. Start creates empty data with 60 "0/0" level entries. Load can then replace
 * it with a binary-serialized copy from persistent storage. The file name depends on the logged-in
 * Facebook user, the last logged id, or a default name. Losing a heart records the time
 * regeneration starts, logs when hearts reach zero, and schedules a push notification for when
 * hearts are full again. checkHearts credits whole elapsed refill periods and saves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System;
using Facebook;
using Facebook.Unity;
using Facebook.MiniJSON;

public class UserProfile : MonoBehaviour {
    public UserProfileData data = null;
    public List<UserProfileData> friendsDatas;
    int levels = 60;
    string separator = "/";

    public static string filename {
        get {
            // The save file is per user: the current Facebook user id when logged in, otherwise
            // the last logged id, otherwise a shared default name.
            if (FB.IsLoggedIn) {
                return Facebook.Unity.AccessToken.CurrentAccessToken.UserId + ".gd";
            } else {
                if (Globals.Instance.gameController.lastLoggedId != string.Empty) {
                    return Globals.Instance.gameController.lastLoggedId + ".gd";
                }
                return "userProfileData.gd";
            }
        }
    }

    void Start() {
        data = new UserProfileData();
        prepare();
    }

    void prepare() {
        for (int i = 0; i < levels; i++) {
            // Each entry is stored as "result/stars".
            data.resultsAndStars.Add("0" + separator + "0");
        }
    }

    public void saveResultForLevel(int levelid, float result, int stars) {
        string ans = result.ToString() + separator + stars.ToString();
        Debug.Log("saving local result for level " + levelid + "   ->> " + ans);
        // Overwrites the entry at levelid; the index must already exist in the list.
        data.resultsAndStars[levelid] = ans;
    }

    public float getResultForLevel(int levelid) {
        return getResultArrayForLevel(levelid)[0];
    }

    public float getStarsForLevel(int levelid) {
        return getResultArrayForLevel(levelid)[1];

    }

    public float[] getResultArrayForLevel(int levelid) {
        // An index at or past the end of the list yields {0, 0} instead of reading an entry.
        if (levelid >= data.resultsAndStars.Count) {
            return new float[2];
        }
        string source = data.resultsAndStars[levelid];
        string[] parts = source.Split(separator.ToCharArray());
        float res = 0;
        // A part that fails to parse leaves its value at 0.
        float.TryParse(parts[0], out res);
        float stars = 0;
        float.TryParse(parts[1], out stars);

        return new float[] { res, stars };
    }

    public void Save() {
        //save
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Path.Combine(Application.persistentDataPath, filename));
        bf.Serialize(file, data);
        file.Close();
        Debug.Log("_______________________________________________________________________ file saved " + file.Name);
    }

    public void Load() {
        //load        
        string path = Path.Combine(Application.persistentDataPath, filename);
        // A missing or empty file leaves the current data unchanged.
        if (File.Exists(path) && new FileInfo(path).Length > 0) {
            BinaryFormatter bf = new BinaryFormatter();
            using (FileStream file = File.Open(path, FileMode.Open)) {
                data = (UserProfileData) bf.Deserialize(file);
            }
        }
    }

    void print() {
        Debug.Log("-------------------User Profile---------------------");
        Debug.Log(data.userName + " " + data.userSurname);
        for (int i = 0; i < data.resultsAndStars.Count; i++) {
            string item = data.resultsAndStars[i];
            Debug.Log(item);
        }
        Debug.Log("----------------------------------------------------");
    }

    #region heartsSystem
    public void heartsNumIncrease() {
        if (data.heartsNum < Globals.Instance.gameController.settingsProfile.maximumLives) {
            data.heartsNum++;
        }
    }

    public void heartsNumDecrease() {
        Debug.Log("hearts number decreased");
        if (data.unlimitedLives) {
            return;
        }
        int maxLivesMonster = Globals.Instance.gameController.settingsProfile.maximumLives;
        // Regeneration timing starts at the first heart lost from a full count; later losses leave
        // lastHeartTime alone.
        if (data.heartsNum == maxLivesMonster) {
            data.lastHeartTime = DateTime.Now.Ticks;
        }
        if (data.heartsNum > 0) {
            data.heartsNum--;
        }
        if (data.heartsNum == 0) {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("levelsCompleted",Globals.Instance.gameController.userProfile.data.gamesCompleted.ToString());
            Analytica.logEvent("ZeroLives", parameters);
        }
        // Any previously stored notification id is cancelled before a new notification is planned.
        if (data.androidUniquePushID > 0) {
            LocalNotification.CancelNotification(data.androidUniquePushID);
        }
        StartCoroutine("planPush");
    }

    /// <summary>
    /// The waits run before maximumLives and heartsNum are read, so the schedule uses the heart
    /// count as it is after them.
    /// </summary>
    IEnumerator planPush() {
        yield return new WaitForEndOfFrame();
        yield return new WaitForFixedUpdate();
        yield return new WaitForSeconds(0.5f);
        Debug.Log("plan push activated");
        string pushMessage = Localization.Localize("Push");
        int maxLives = Globals.Instance.gameController.settingsProfile.maximumLives;
        // Example: with oneLiveDelay 30, maximum 5 and 3 hearts, the notification is due 60
        // minutes from now.
        PushNotifications.Instance.ScheduleNotificationWithMessage(pushMessage, DateTime.Now.AddMinutes(Globals.Instance.gameController.settingsProfile.oneLiveDelay * (maxLives - data.heartsNum)));

    }

    public void checkHearts() {
        long nowTime = DateTime.Now.Ticks;
        long delta = nowTime - data.lastHeartTime;
        if (delta > heartTimeoutInTicks) {
            // What has passed toward the next heart counts on.
            data.lastHeartTime = nowTime - delta % heartTimeoutInTicks;
            // Example: if 2.5 refill periods have passed, two hearts are added and lastHeartTime
            // moves to half a period before now.
            data.heartsNum = data.heartsNum + (int) (delta / heartTimeoutInTicks);
            int maxLivesMonster = Globals.Instance.gameController.settingsProfile.maximumLives;
            if (data.heartsNum > maxLivesMonster) {
                data.heartsNum = maxLivesMonster;
            }
            Save();
        }
    }

    public long heartTimeoutInTicks {
        get {
            // oneLiveDelay is in minutes: 10,000 ticks per millisecond × 1,000 × 60 per minute; 30
            // minutes gives 18,000,000,000 ticks.
            return (long)(60 * 1000 * 10000L * Globals.Instance.gameController.settingsProfile.oneLiveDelay);
        }
    }

    public int secondsUntilNextHeart() {
        long nowTime = DateTime.Now.Ticks;
        long delta = nowTime - data.lastHeartTime;
        long ticksLeft = heartTimeoutInTicks - delta;
        // Dividing by 10,000,000 ticks per second converts to whole seconds; the result is
        // negative once more than a full period has passed since lastHeartTime.
        return (int) (ticksLeft / 10000 / 1000);
    }
    #endregion

    public static string getAvatarUrlById(string fbid) {
        return "https://graph.facebook.com/" + fbid + "/picture?type=large";
    }
}
