/*
 * Hides its object when the supporter DLC is not owned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SupporterText : MonoBehaviour
{
    public void Start()
    {
        StartCoroutine(CheckState());
    }

    public IEnumerator CheckState()
    {
        // Yielding null delays the check by one frame.
        yield return null;
        if(!GameManager.Instance.SupporterDLC)
        {
            gameObject.SetActive(false);
        }
    }
}
