/*
 * A click starts a story turn at path point Number and shows the talking head, unless a turn is
 * playing or the story is finished. When the text finishes, the idle head returns and Mate walks
 * back to point 0.
 */
using UnityEngine;
using DG.Tweening;

public class Storyteller : MonoBehaviour
{
    [Range(1, 4)] public int Number;
    GameObject _headIdle;
    GameObject _headTalking;

    void Awake()
    {
        _headIdle    = transform.Find("Head Idle").gameObject;
        _headTalking = transform.Find("Head Talking").gameObject;
    }

    void OnMouseDown()
    {
        if (StoryMaster.Instance.Finished || StoryMaster.Instance.Talking) return;

        StoryMaster.Instance.TellStory(Number, () =>
            {
                _headTalking.SetActive(false);
                _headIdle.SetActive(true);
                Mate.Instance.GoTo(0, () => {});
            } );

        _headIdle   .SetActive(false);
        _headTalking.SetActive(true);
        
    }
}
