/*
 * On Start, replaces this object's text with ConstManager's list formatting of the localized text
 * for key.
 */
using UnityEngine;
using I2.Loc;
using TMPro;

public class ListTMP : MonoBehaviour
{
    public string key;
    private void Start()
    {
        GetComponent<TextMeshProUGUI>().text = Singleton<ConstManager>.Instance.MakeListInfoText((string)(LocalizedString)key);
    }
}
