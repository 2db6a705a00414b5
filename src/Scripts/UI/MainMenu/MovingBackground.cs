/*
 * On Start, drifts the background slowly. From() makes it start offset by a third of its width and
 * height and move back to its position over 120, looping 999 times.
 */
using UnityEngine;
using DG.Tweening;

public class MovingBackground : MonoBehaviour
{
    private void Start()
    {
        RectTransform rect = GetComponent<RectTransform>();
        rect.DOLocalMove(rect.localPosition + new Vector3(rect.rect.width / 3, rect.rect.height / 3), 120f).From().SetLoops(999).SetEase(Ease.Linear);
    }
}
