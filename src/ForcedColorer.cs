/*
 * Each frame sets every SpriteRenderer on this object and its children to color, so children added
 * later are covered too.
 */
using UnityEngine;

public class ForcedColorer : MonoBehaviour
{
    public Color color;

    void Start()
    {

    }

    void Update()
    {
        SpriteRenderer[] sprs = GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer s in sprs)
        {
            s.color = color;
        }
    }
}
