/*
 * Plays UI sounds through AudioManager on pointer enter, exit, down and up, each gated by its own
 * public flag. By default only the enter sound is on; each of the other three plays only once its
 * flag is set, for example in the inspector. A flag that is off makes its handler return before
 * any sound is requested, so the event stays silent.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SoundButton : MonoBehaviour,IPointerEnterHandler,IPointerExitHandler,IPointerDownHandler,IPointerUpHandler
{

    public bool pointerExit;
    public bool pointerEnter=true;
    public bool pointerDown;
    public bool pointerUp;

    public void OnPointerEnter(PointerEventData eventData)
    {
        if(!pointerEnter)
        {
            return;
        }
        AudioManager.Instance.PlaySoundEffect(AudioType.UI, AudioManager.Instance.audioData.pointerEnter);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (!pointerExit)
        {
            return;
        }
        AudioManager.Instance.PlaySoundEffect(AudioType.UI, AudioManager.Instance.audioData.pointerExit);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!pointerDown)
        {
            return;
        }
        AudioManager.Instance.PlaySoundEffect(AudioType.UI, AudioManager.Instance.audioData.pointerClickDown);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!pointerUp)
        {
            return;
        }
        AudioManager.Instance.PlaySoundEffect(AudioType.UI, AudioManager.Instance.audioData.pointerClickUp);
    }
}
