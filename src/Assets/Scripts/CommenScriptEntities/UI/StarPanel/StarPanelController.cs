/*
 * Shows the player's medal count against the configured maximum, formatting only the count with
 * commas. For example, 1234 of 2000 shows as "1,234/2000". Awake also turns the Describe's title
 * and text keys into localized text and marks it as text-only.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StarPanelController : MonoBehaviour
{
    public TextMeshProUGUI numberTMP;
    public Describe describe;


    public void Awake()
    {
        Refresh();
        describe.onlyText = true;
        // Overwrites the key fields with their translated text, so Describe displays the
        // translation.
        describe.titleTextKey = (string)(LocalizedString)describe.titleTextKey;
        describe.describeTextKey
            = Singleton<ConstManager>.Instance.MakeListInfoText((string)(LocalizedString)describe.describeTextKey);
    }

    public void Refresh()
    {
        numberTMP.text = MoneyToText(Singleton<GameDataManager>.Instance.medalCount) + "/" + Singleton<ConstManager>.Instance.gameConstConfig.maxMedalCount;
    }
    /// <summary>
    /// Reverses the digits, puts a comma after every third one, and reverses back; 1000000 becomes
    /// "1,000,000".
    /// </summary>
    public string MoneyToText(int number)
    {
        if (number == 0)
        {
            return "0";
        }
        string reversedText = string.Empty;
        int index = 0;
        while (number != 0)
        {
            reversedText += (number % 10).ToString();
            number /= 10;
            index++;
            if (index % 3 == 0 && number != 0)
            {
                reversedText += ",";
            }

        }
        string res = string.Empty;
        for (int i = reversedText.Length - 1; i >= 0; --i)
        {
            res += reversedText[i].ToString();
        }
        return res;
    }
}
