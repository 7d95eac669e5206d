/*
 * Dims or restores a heart icon by setting its Image alpha to 0.3 or 1, and uses wasVisible to
 * ignore repeated calls. The icon starts visible, so appear does nothing until disappear has run.
 */
using UnityEngine;
using UnityEngine.UI;

public class Heart : MonoBehaviour
{
    private Image image;
    private bool wasVisible = true;

    // Use this for initialization
    void Start()
    {
        image = this.GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void appear()
    {
        if (wasVisible)
        {
            return;
        }

        this.image.color = new Color(1f, 1f, 1f, 1f);
        wasVisible = true;
    }

    public void disappear()
    {
        if (!wasVisible)
        {
            return;
        }

        this.image.color = new Color(1f, 1f, 1f, 0.3f);
        wasVisible = false;
    }
}
