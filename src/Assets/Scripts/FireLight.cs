/*
 * Makes the object pulse forever, scaling it uniformly to MaxScale and back, ScaleTime each way,
 * with the chosen easing.
 */
using UnityEngine;
using DG.Tweening;

public class FireLight : MonoBehaviour
{
    [Header("Tween Parameters")]
    public float MaxScale = 1.1f;
    public float ScaleTime = 1.5f;
    public Ease Easing = Ease.Linear;

    void Start ()
    {
        transform.DOScale(MaxScale, ScaleTime)
                 .SetEase(Easing)
                 .SetLoops(-1, LoopType.Yoyo);
    }
}
