/*
 * Builds support information and localizes HTML text. GetSupportMailBody writes one "Label: value"
 * line per device property read from SystemInfo and Input, plus the build version and, when set,
 * the active and system languages. TranslateHtmlBody replaces each %%KEY%% token with
 * Localization.Localize(KEY). LoadLinks fills, once, a table that maps search names to link
 * targets and log names.
 */
using System.Text;
using UnityEngine;

public class HtmlProvider {
    /// <summary>
    /// Immutable once constructed, because all three setters are private.
    /// </summary>
    class LinkItem {
        public LinkItem(string searchName, string url, string logName) {
            SearchName = searchName;
            Url = url;
            LogName = logName;
        }

        public string SearchName { get; private set; }
        public string Url { get; private set; }
        public string LogName { get; private set; }
    }

    /// <summary>
    /// Null until LoadLinks builds it.
    /// </summary>
    private LinkItem[] _links;

    static readonly string PRIVACY_URL = "http://www.developer.example/privacy-policy-windowsphone8.html";

    public static string GetSupportMailBody()
    {
        // Yields the bundle id, version and hash separated by single spaces.
        string versionString = GetVersionString();
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.AppendFormat("{0}: {1}\n", "OS", SystemInfo.operatingSystem);
        stringBuilder.AppendFormat("{0}: {1}\n", "Model", SystemInfo.deviceModel);
        // The label has a trailing space, so this line reads "Version : ...".
        stringBuilder.AppendFormat("{0}: {1}\n", "Version ", versionString);

        stringBuilder.AppendFormat("{0}: {1}\n", "System Memory Size", SystemInfo.systemMemorySize);
        stringBuilder.AppendFormat("{0}: {1}\n", "Graphics Memory Size", SystemInfo.graphicsMemorySize);
        stringBuilder.AppendFormat("{0}: {1}\n", "Graphics Device ID", SystemInfo.graphicsDeviceID);
        stringBuilder.AppendFormat("{0}: {1}\n", "Graphics Device Vendor ID", SystemInfo.graphicsDeviceVendorID);
        stringBuilder.AppendFormat("{0}: {1}\n", "Graphics API Version", SystemInfo.graphicsDeviceVersion);
        stringBuilder.AppendFormat("{0}: {1}\n", "Graphics PixelFillrate", SystemInfo.graphicsPixelFillrate);
        stringBuilder.AppendFormat("{0}: {1}\n", "Graphics ShaderLevel", SystemInfo.graphicsShaderLevel);
        stringBuilder.AppendFormat("{0}: {1}\n", "Graphics ComputeShaders", SystemInfo.supportsComputeShaders);
        stringBuilder.AppendFormat("{0}: {1}\n", "Graphics RenderTextures", SystemInfo.supportsRenderTextures);
        stringBuilder.AppendFormat("{0}: {1}\n", "ProcessorType", SystemInfo.processorType);
        stringBuilder.AppendFormat("{0}: {1}\n", "ProcessorCount", SystemInfo.processorCount);
        stringBuilder.AppendFormat("{0}: {1}\n", "Accelerometer", SystemInfo.supportsAccelerometer ? "Yes" : "No");
        stringBuilder.AppendFormat("{0}: {1}\n", "Gyroscope", SystemInfo.supportsGyroscope ? "Yes" : "No");
        // Reports whether the compass is currently enabled, not whether the hardware supports it
        // as the lines around it do.
        stringBuilder.AppendFormat("{0}: {1}\n", "Compass", (Input.compass.enabled ? "Yes" : "No"));
        stringBuilder.AppendFormat("{0}: {1}\n", "Location Service", (SystemInfo.supportsLocationService ? "Yes" : "No"));

        // Each language line is omitted when its value is null.
        if (Localization.activeLanguage != null)
            stringBuilder.AppendFormat("{0}: {1}\n", "Active Language", Localization.activeLanguage);

        if (Localization.systemLanguage != null)
            stringBuilder.AppendFormat("{0}: {1}\n", "System Language", Localization.systemLanguage);

        return stringBuilder.ToString();
    }

    public static string GetVersionString() 
    {
        return string.Format ("{0} {1} {2}", Versions.BundleId, Versions.Version, Versions.GitHash);
    }

    string TranslateHtmlBody (string body)
    {
        string founded = body;

        int startIndex = 0;
        while (startIndex < founded.Length) {
            // Finds the next opening marker from startIndex.
            int firstTokenStartIndex = founded.IndexOf ("%%", startIndex);
            if (firstTokenStartIndex == -1)
                break;
            
            // The search for the closing marker starts one character past the opening marker.
            startIndex = firstTokenStartIndex + 1;
            
            int firstTokenEndIndex = founded.IndexOf ("%%", startIndex);
            // An unmatched opening marker stops the scan and leaves the remaining text unchanged.
            if (firstTokenEndIndex == -1)
                break;
            
            // The scan restarts from 0 because Replace changes the string's length; tokens already
            // replaced no longer appear.
            startIndex = 0;
            
            // For "Hi %%NAME%%!" the opening is at 3 and the closing at 9, so the full token is
            // Substring(3, 8) = "%%NAME%%" and the key is Substring(5, 4) = "NAME".
            string fullTokenString = founded.Substring (firstTokenStartIndex, firstTokenEndIndex - firstTokenStartIndex + 2);
            string tokenString = founded.Substring (firstTokenStartIndex + 2, firstTokenEndIndex - firstTokenStartIndex - 2);
            
            // Replace swaps every occurrence of that token in a single pass.
            founded = founded.Replace (fullTokenString, Localization.Localize (tokenString));
        }

        return founded;
    }


    void LoadLinks ()
    {
        // The table is built only once, so the localized first entry keeps the language that was
        // active at the first call.
        if (_links == null) {
            // Each entry holds a search name, a target and a log name, in that order.
            _links = new LinkItem[] {
                new LinkItem ("http.spectrum", Localization.Localize ("HELP_SPECTRUM_WIKI"), "SpectrumWiki"),
                new LinkItem ("http.solarwalk", "http://ad.apps.fm/pr8SuaTqg2ngzeB8h6lFA_E7og6fuV2oOMeOQdRqrE3H_uFpAjor02m-hQwYY_3oBB8t-OL9R9_vdvjkVRJ-QfQ1Meaky7M1rZd6YQHDMPM", "SolarWalk"),
				new LinkItem ("http.geowalk", "http://ad.apps.fm/X-uNyeITEDwzWtXBbF3k0fE7og6fuV2oOMeOQdRqrE151ZDJe1nRuEbcNrR4gQQjQoAMhE8_11DLmbPmPNkMLj07s2UhKbKQ1vVcw6RCCDk", "GeoWalk"),
                new LinkItem ("http.vitotechology", "http://www.developer.example", "Evrerel"),
                new LinkItem ("http.esa", "http://www.esa.int", "ESA"),
                new LinkItem ("http.twitter", "http://twitter.com/starwalk", "Twitter"),
                new LinkItem ("http.facebook", "http://www.facebook.com/StarWalkApp", "Facebook"),
                new LinkItem ("http.music", "https://play.google.com/store/music/album/Astropilot_Star_Walk?id=Buf5lrmg4sng66n4cipiasxbvpu", "Music"),
                new LinkItem ("http.starwalk", "http://ad.apps.fm/9B0rCoRjFYjNXdX6r1lUUfE7og6fuV2oOMeOQdRqrE3zw0yq7LIYHwputr3hzvz6NjQWmtpmVJf8McNI5m3r6X192IaXxBgYc2UnYW7j3ACKdAynYSNrOGZeSH3V6yzTWzpbNNQIgpr95uVXBkYLY5iFYQ4WVI4lfLwufkw1n_g", "StarWalk"),
                new LinkItem ("http.store", "market://details?id=com.vitotechnology.StarWalkKids", "GooglePlay"),
                new LinkItem ("http.appstore", "itms-apps://ax.itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=295430577", "AppStore"),
				new LinkItem ("http.kidsastronomy", "http://kidsastronomy.com", "KidsAstronomy"),
				new LinkItem ("http.universetoday", "http://universetoday.com", "UniverseToday"),
                new LinkItem("http.dinowalk", "http://ad.apps.fm/YG4baxazXcYQxnAJaKdwT_E7og6fuV2oOMeOQdRqrE2CATsvv5s3Gbc0YocKw0Y6lXi2mCYnU3lYUjeMdOdlzj07s2UhKbKQ1vVcw6RCCDk", "DinoWalk"),
                new LinkItem("http.skylive", "http://ad.apps.fm/KHnmjFwp4VgvhY9Xc9C9DPE7og6fuV2oOMeOQdRqrE2-RcfcEYYqLkS4qZOGkd8ulXi2mCYnU3lYUjeMdOdlzj07s2UhKbKQ1vVcw6RCCDk", "SkyLive"),
                new LinkItem ("http.subscribe", "http://www.developer.example/signup.html", "Subscribe"),
                new LinkItem ("http.googleplay", "market://details?id=com.vitotechnology.StarWalkKids", "GooglePlay")
            };
        }
    }
}
