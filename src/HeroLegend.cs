using UnityEngine;
using System;

public class HeroLegend : MonoBehaviour {
    public GameObject graphics;
    Animator graphicsAnimator;

    // Use this for initialization
    void Start() {
        graphicsAnimator = graphics.GetComponent<Animator>();

    }

    /// <summary>
    /// Blends over 0.3 normalized time instead of cutting. Requires Start to have run.
    /// </summary>
    public void playAnimation(String animName) {
        graphicsAnimator.CrossFade(animName, 0.3f);
    }

    // Update is called once per frame
    void Update() {

    }
}
