/*
 * Colours a background image from the level config and eases a percent value a tenth of the
 * remaining gap per frame toward a target; hideBG sets that target to 0, either now or after a
 * delay through Invoke.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnderGameplayCanvas : MonoBehaviour
{
    public Canvas canvas;
    public RectTransform bg;
    private Image bgimage;

    private float targetPercent = 1f;
    private float currentPercent = 1f;

    void Start()
    {
        canvas = GetComponent<Canvas>();
        Update();
    }

    void Update()
    {
        currentPercent += (targetPercent - currentPercent) / 10;
    }

    public void StartManuallyWithColorConfig(GameLevelConfig config)
    {
        bgimage = bg.GetComponent<Image>();
        bgimage.color = config.bgColor;
        // Resets the eased value to 1 without changing the target.
        currentPercent = 1;
        Update();
    }

    public void setBGPercent(float _percent)
    {
        targetPercent = _percent;
    }

    public void hideBG(float delay = 0)
    {
        if (delay != 0)
        {
            Invoke("hideBGNOW", delay);
            return;
        }
        hideBGNOW();
    }

    void hideBGNOW()
    {
        targetPercent = 0;
    }

}
