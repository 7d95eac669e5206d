/*
 * Loads an image from a URL into this object's Image and fades it in. Setting url strips quotes,
 * escapes the string, reruns Start to fetch the Image and make it transparent, then starts the
 * load coroutine, which downloads with WWW, builds a new sprite from the texture and calls appear
 * to fade alpha from 0 to 1.
 */
using System.Collections;
using UnityEngine.UI;
using UnityEngine;

public class Picture : AppearingDisappearingObject {

    private Image image;
    private string _url;

    void Start() {
        image = GetComponent<Image>();
        image.color -= new Color(0,0,0,1);
    }

    void Update() {
    }

    public string url { set {
        _url = Utils.RemoveOnlyQuotesFromString(value);
        _url = System.Uri.EscapeUriString(_url);
        Start();
        if (image!=null)
            StartCoroutine ("load");
    }}

    IEnumerator load() {
        WWW wwwurl = new WWW(_url);
        Debug.Log ("<color=yellow>loading "+_url+"</color>");
        yield return wwwurl;
        Debug.Log ("<color=white>loaded "+_url+"</color>");
        // A failed download keeps the old sprite and skips the fade-in.
        if (wwwurl.error != string.Empty && wwwurl.error != null) { 
            wwwurl.Dispose();
            yield break; 
        }
        var tex = wwwurl.texture;
        wwwurl.Dispose();
        // The old sprite and its texture are destroyed before replacement so each new url does not
        // leave them behind.
        if (image.sprite != null) {
            Destroy(image.sprite.texture);
            Destroy(image.sprite);
        }
        image.sprite = Sprite.Create(tex, new Rect(0,0,tex.width,tex.height), new Vector2(0.5f, 0.5f), 1);
        appear(0, 1);
    }

    public override void onAppearingUpdated(float value) {
        base.onAppearingUpdated (value);
        image.color = new Color(1, 1, 1, value);
    }
}
