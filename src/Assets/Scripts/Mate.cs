/*
 * Tweens this object to one of its path points and runs a callback on arrival. The instance is
 * exposed statically so other scripts can move it.
 */
using UnityEngine;
using DG.Tweening;

public class Mate : MonoBehaviour
{
    public static Mate Instance;
    public Transform[] PathPoints;
    [Header("Tween Parameters")]
    public float TweenDuration;
    public Ease Easing;
    void Awake ()
    {
        Instance = this;
    }

    public void GoTo(int index, System.Action callback)
    {
        transform.DOMove(PathPoints[index].position, TweenDuration)
                 .SetEase(Easing)
                 .OnComplete(() => callback());

    }
}
