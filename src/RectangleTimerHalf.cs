/*
 * Draws one half of the timer rectangle as a six-point LineRenderer path. As percent rises from 0
 * to 1, the path grows from the bottom centre along the bottom edge, up the side and back along
 * the top. xsign mirrors the shape, so two halves with opposite signs form the whole outline. A
 * cover sprite follows the path's leading end, takes the colour passed to updateColor, and scales
 * with the line width.
 */
using UnityEngine;

public class RectangleTimerHalf : MonoBehaviour
{
	public float percent = 0;

    [SerializeField]
    private SpriteRenderer cover;

    public Vector2 size = Vector2.zero;

    private LineRenderer lr;
    private Vector2 v1, v2, v3, v4;
    private float p1, p2, p3;

    private float _targetWidth = 10;
    private float currentWidth = 10;

    public float xsign = 1;

    void Start()
    {
        lr = GetComponent<LineRenderer>();
        lr.SetVertexCount(6);
    }

    public float targetWidth
    {
        get
        {
            return _targetWidth;
        }
        set
        {
            _targetWidth = value;
        }
    }

    void Update()
    {
        currentWidth += (targetWidth - currentWidth) / 10;
        lr.SetWidth(currentWidth, currentWidth);

        // percent 0–0.25 drives p3 (bottom edge), 0.25–0.75 drives p2 (side) and 0.75–1 drives p1
        // (top edge); at 0.5, p2 is 0.5 and the side reaches mid-height.
        p1 = Mathf.Clamp01(percent * 4 - 3);
        p2 = Mathf.Clamp01(percent * 2 - 0.5f);
        p3 = Mathf.Clamp01(percent * 4);

        if (p1 > 0)
        {
            v4 = new Vector2(0, -size.y / 2);
            v3 = new Vector2(size.x / 2 * xsign, -size.y / 2);
            v2 = new Vector2(size.x / 2 * xsign, size.y / 2);
            v1 = new Vector2(size.x / 2 * (1 - p1) * xsign, size.y / 2);
        }
        else if (p2 > 0)
        {
            v4 = new Vector2(0, -size.y / 2);
            v3 = new Vector2(size.x / 2 * xsign, -size.y / 2);
            v2 = new Vector2(size.x / 2 * xsign, -size.y / 2 + size.y * p2);
            v1 = v2 + Vector2.up;
        }
        else if (p3 > 0)
        {
            v4 = new Vector2(0, -size.y / 2);
            v3 = new Vector2(size.x / 2 * p3 * xsign, -size.y / 2);
            v1 = v2 = v3;
        }
        else
        {
            v1 = v2 = v3 = v4 = new Vector2(0, -size.y / 2);
        }

        // Points run from the leading end v1 back to the bottom centre v4, with an extra point one
        // unit from each corner along the adjoining edge.
        lr.SetPosition(0, v1);
        lr.SetPosition(1, v2 + Vector2.left * xsign);
        lr.SetPosition(2, v2);
        lr.SetPosition(3, v3 + Vector2.up);
        lr.SetPosition(4, v3);
        lr.SetPosition(5, v4);

        cover.transform.localPosition = new Vector3(v1.x, v1.y, -1);
        cover.transform.localScale = Vector3.one * currentWidth / 35;
    }

    public void updateColor(Color color)
    {
        cover.color = color;
    }
}
