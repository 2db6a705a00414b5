/*
 * Represents one row in the mod list. Init fills the name, description, author, version and
 * optional icon, and stores the mod ID and active state. Each click flips the state, updates the
 * label text and colour, and reports the new state to ModManager under the stored ID.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ModInfoButton : MonoBehaviour
{
    public Image iconImage;
    public TextMeshProUGUI nameTMP;
    public TextMeshProUGUI descTMP;
    public TextMeshProUGUI isactiveTMP;
    public TextMeshProUGUI authorTMP;
    public TextMeshProUGUI versionTMP;
    public string activeText;
    public Color activeColor;
    public string unselectedText;
    public Color unselectedColor;
    private string modNameID;
    private bool isActive;
    
    public void Init(string modeNameID, string nameText, string descText, string authorText, string versionText, Sprite iconImage, bool isactive)
    {
        this.modNameID = modeNameID;
        nameTMP.text = nameText;
        descTMP.text = descText;
        authorTMP.text = authorText;
        versionTMP.text = versionText;
        
        // A null icon leaves the sprite already set on the image.
        if(iconImage != null)
        {
            this.iconImage.sprite = iconImage;
        }

        isActive = isactive;
        SetActiveText(isactive);

    }
    public void SetActiveText(bool isActive)
    {
        if(isActive)
        {
            isactiveTMP.text = activeText;
            isactiveTMP.color = activeColor;
            
        }
        else
        {
            isactiveTMP.text = unselectedText;
            isactiveTMP.color = unselectedColor;
        }
    }
    public void OnClickButton()
    {
        // Toggles the locally stored state, so the row and ModManager stay in step only while
        // every change goes through this button.
        isActive = !isActive;
        SetActiveText(isActive);
        Singleton<ModManager>.Instance.SetModActive(modNameID, isActive);
    }


}
