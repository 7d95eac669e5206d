using UnityEngine;

public class HoveringGameobject : MonoBehaviour
{
    private float time;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        time += UnityEngine.Time.deltaTime;
        // Bobs ±6 units around the parent origin with a period of 2π seconds, and overwrites any x
        // and z offset.
        transform.localPosition = Vector3.up * Mathf.Sin(time) * 6;
    }
}
