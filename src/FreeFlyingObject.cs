/*
 * Drifts an object in local coordinates, steering toward a random heading that is replaced every
 * 1.5 seconds and flipping a speed component when the object passes a bound taken from the screen
 * size.
 */
using UnityEngine;

public class FreeFlyingObject : MonoBehaviour
{
    private Vector2 bounds;
    private Vector3 speed = new Vector3(2, 2, 0);

    private float angle;
    private float targetAngle;

    void Start()
    {
        speed = new Vector3(Utils.randomSpread(5), Utils.randomSpread(5), 0);
        bounds = new Vector2(Screen.width, Screen.height);
        changeRnd();
    }

    void changeRnd()
    {
        targetAngle = Utils.randomSpread(Mathf.PI / 2);
        // Re-invokes itself, so the heading keeps changing for the object's whole life.
        Invoke("changeRnd", 1.5f);
    }

    void Update()
    {
        if (Mathf.Abs(transform.localPosition.x) > bounds.x / 2)
        {
            speed.x *= -1;
        }

        if (Mathf.Abs(transform.localPosition.y) - bounds.y / 2 > bounds.y)
        {
            speed.y *= -1;
        }

        // Eases toward the target by 1/40 of the remaining gap per frame; from 0 toward 0.8 the
        // first step is 0.02.
        angle += (targetAngle - angle) / 40;

        // Sine drives x and cosine drives y, so an angle of 0 moves along y only; the step is per
        // frame, not scaled by deltaTime.
        transform.localPosition += new Vector3(Mathf.Sin(angle) * speed.x, Mathf.Cos(angle) * speed.y, 0) * 1;
    }
}
