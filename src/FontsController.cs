/*
 * Registers itself in Globals on Start and hands out fonts: the first entry of fonts, or a random
 * entry on each call when randomize is set.
 */
using UnityEngine;

public class FontsController : MonoBehaviour
{
    public bool randomize;
    public Font[] fonts;
    private Font defaultFont;

    void Start()
    {
        Globals.Instance.fontsController = this;
        // fonts must hold at least one entry by the time Start runs.
        defaultFont = fonts[0];
    }

    void Update()
    {

    }

    public Font getFont()
    {
        if (randomize)
        {
            // The int overload excludes the upper bound, so every index from 0 to Length-1 can be
            // chosen.
            int rndFont = Random.Range(0, fonts.Length);
            return fonts[rndFont];
        }
        else
        {
            return defaultFont;
        }
    }
}
