/*
 * One challenge choice in the level info panel. Init stores the owning panel, the challenge index
 * and its display data, and a click reports that index back to the panel. Select shows the
 * highlight line and disables the button so the current choice can't be clicked again;
 * CancelSelect undoes both.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ChallengeSelectButton : MonoBehaviour
{
    public Image rewardIcon;
    public TextMeshProUGUI challengeNameTMP;
    public TextMeshProUGUI passedStateTMP;
    public GameObject selectLineImage;
    public Button button;

    public int challengeIndex=0;
    LevelInfoPanel infoPanelController;

    public void Init(LevelInfoPanel levelInfoPanel,Sprite rewardIcon, string challengeName, string passedState,Color passedStateColor,int challengeIndex)
    {
        infoPanelController = levelInfoPanel;

        this.rewardIcon.sprite = rewardIcon;
        challengeNameTMP.text = challengeName;
        passedStateTMP.text = passedState;
        passedStateTMP.color = passedStateColor;

        this.challengeIndex = challengeIndex;
    }

    public void CancelSelect()
    {
        selectLineImage.gameObject.SetActive(false);
        button.interactable = true;
    }

    public void Select()
    {
        selectLineImage.gameObject.SetActive(true);
        button.interactable = false;
    }

    public void OnClick()
    {
        infoPanelController.OnClickChallengeSelectButton(challengeIndex);
    }
}
