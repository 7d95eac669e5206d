using Parse;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

#if UNITY_STANDALONE && !ENABLE_PARSE
using UnityEngine.Analytics;
#endif


public class AppDescriptionUI : AppearingDisappearingObject {

	public OnDragDelegate dragDelegate;
	public OnDragDelegate downDelegate;
	public OnDragDelegate upDelegate;

	[SerializeField] private Picture picture;
	[SerializeField] private Text title;
	[SerializeField] private Text description;
    public RectTransform rect;
    string url;

    [SerializeField] private CanvasGroup cg;
    static Dictionary<string, string> apppath;

    static AppDescriptionUI()
    {
        apppath = new Dictionary<string, string>() { 
            {"solarwalk", "com.vitotechnology.SolarWalk"},
            {"solarwalkfree", "com.vitotechnology.SolarWalkFree"},
            {"starwalk", "com.vitotechnology.StarWalk"},
            {"starwalk2", "com.vitotechnology.StarWalk2"},
            {"evrerel", "Evrerel Technology"},
            {"wtq", "com.vitotechnology.WhatTheQuote"}
        };
    }
	
	void Start () {
		cg.alpha = 0;
		onAppearingUpdated (0);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    bool dragged;

	public override void onAppearingUpdated(float value) {
		base.onAppearingUpdated (value);
		cg.alpha = appearing;
	}

	public void onClick() {
        if (dragged) { return; }
        Debug.Log("on click "+name);
        OpenMarket(url, true);
	}

    public static void OpenMarket(string path, bool showInsideApp)
    {
        Debug.Log("opening market " + path);
        path = path.Replace("%BUNDLE_ID%", Versions.BundleId);


        if (path.StartsWith("com.")) {
            path = "market://details?id=" + path;
        }
        else if (!path.StartsWith("http://") && !path.StartsWith("https://")) {
            path = "market://search?q=pub:"+path;
        }

        string analtitle = "Menu - Open URL";
        Dictionary<string, string> analparams = new Dictionary<string, string>();
        analparams.Add("Url", path);
        Analytica.logEvent(analtitle, analparams);

        Application.OpenURL(path);
    }

    void OpenUrl(string url) {
        Application.OpenURL(url);
    }

    public AppDescriptor descriptor {
		set {
            picture.url = value.picture;
            title.text = value.appname;
            description.text = value.descript;
            url = value.link;
		}
	}

	public void down() {
        dragged = false;
		if (downDelegate != null) {
			downDelegate();
		}
	}

    public void up() {
        if (upDelegate != null)
        {
            upDelegate();
        }
	}

	public void drag() {
        dragged = true;
        if (dragDelegate != null)
        {
            dragDelegate();
        }
	}
}
