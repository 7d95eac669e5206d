/*
 * Tweens a value of type T from a source to a target over a given time, driven by repeated Update
 * calls with elapsed seconds. Normalized time counts down from 1 to 0, progress is its complement,
 * and NonLinear curves reshape progress with a cosine ease before the subclass's Interpolate
 * blends the two endpoints. OnFinish fires at most once per started animation, through
 * StopAnimation.
 */
using UnityEngine;

public enum Curve {
    NonLinear,
    Linear
}

public abstract class AnimatedEntity<T> {

    bool processing;

    public T target = default(T);
    public T src = default(T);
    private T current = default(T);
    public float wholeTime = 1f;
    private float time = 0; // normalized
    private float progress = 0; // normalized

    public delegate void OnFinishDelegate();
    public OnFinishDelegate OnFinish;

    public Curve curve;

    public void StopAnimation() {
        if ( processing ) {
            processing = false;
            if ( OnFinish != null ) {
                OnFinish();
            }
        }
    }

    /// <summary>
    /// A duration of zero snaps straight to the target and fires OnFinish before returning.
    /// </summary>
    public void StartAnimation(T targetEntity, T srcEntity, Curve animationCurve = Curve.NonLinear, float animationTime = 1) {
        time = 1;
        progress = 0;
        target = targetEntity;
        current = src = srcEntity;
        wholeTime = animationTime;
        curve = animationCurve;
        processing = true;
        if (wholeTime == 0) {
            time = 0;
            progress = 1;
            current = target;
            StopAnimation();
        }
    }

    public abstract T Interpolate( T x1, T x2, float alpha1, float alpha2 );

    /// <summary>
    /// When time first reaches 0 the call returns the target, and OnFinish fires on the following
    /// Update, when the check above sees time already at 0.
    /// </summary>
    public T Update( float deltaTime ) {
        if ( time == 0 )
            StopAnimation();

        if ( time == 0 ) {
            return current = target;
        } else if ( wholeTime > 0 ) {
            time = Mathf.Max( 0, time - deltaTime / wholeTime );
            if ( time > 0 ) {
                progress = 1 - time;

                if(curve == Curve.NonLinear)
                    progress = Mathf.Cos( (1-progress) * Mathf.PI ) * 0.5f + 0.5f;
                return current = Interpolate( src, target, 1 - progress, progress );
            }
        }
        time = 0;
        progress = 1;
        return current = target;
    }

    public bool Processing {
        get { return processing; }
    }

    public T Current {
        get { return current; }
    }

    public float Progress {
        get { return progress; }
    }

    public float PartElapsed {
        get { return 1 - time; }
    }

    public float PartLeft {
        get { return time; }
    }
}

public class AnimatedFloat : AnimatedEntity<float> {

    public override float Interpolate( float x1, float x2, float alpha1, float alpha2 ) {
        return x1 * alpha1 + x2 * alpha2;
    }
}

public class AnimatedDouble : AnimatedEntity<double> {

    public override double Interpolate( double x1, double x2, float alpha1, float alpha2 ) {
        return x1 * alpha1 + x2 * alpha2;
    }
}
