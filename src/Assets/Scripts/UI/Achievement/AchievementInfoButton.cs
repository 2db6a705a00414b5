/*
 * Fills one achievement entry's icon, title and description from the values passed to Init; the
 * caller decides what text to show.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AchievementInfoButton : MonoBehaviour
{
    public Image icon;
    public TextMeshProUGUI title;
    public TextMeshProUGUI describe;

    public void Init(Sprite icon,string title,string describe)
    {
        this.icon.sprite = icon;
        this.title.text = title;
        this.describe.text = describe;
    }
}
