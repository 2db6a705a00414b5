/*
 * Shows the player's coin count with thousands separators. When the map raises a coin update, it
 * rolls the number from the last shown value to the current one. Awake makes its Describe tooltip
 * text-only, with the title and description localized.
 */
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;

public class CoinPanelController : MonoBehaviour
{
    public TextMeshProUGUI numberTMP;
    public Describe describe;
    public float textRollDuration;
    public Ease textRollEase;

    int currentMoney = 0;

    public void Awake()
    {
        Refresh();

        describe.onlyText = true;
        describe.titleTextKey = (string)(LocalizedString)describe.titleTextKey;
        describe.describeTextKey = ConstManager.Instance.MakeListInfoText((string)(LocalizedString)describe.describeTextKey);
    }

    public void OnEnable()
    {
        MapEventHander.CoinUpdateEvent += OnCoinUpdateEvent;
    }

    private void OnDisable()
    {
        MapEventHander.CoinUpdateEvent -= OnCoinUpdateEvent;
    }

    public void OnCoinUpdateEvent()
    {
        Refresh();
    }
    public void Refresh()
    {
        // The tween counts from currentMoney toward coinCount, rewriting the text on each update;
        // SetUpdate(true) makes it ignore Time.timeScale.
        DOTween.To((x)=> { numberTMP.text = MoneyToText((int)Mathf.Floor(x)); }, currentMoney,GameDataManager.Instance.coinCount,textRollDuration).SetEase(textRollEase).SetUpdate(true);
        numberTMP.text = MoneyToText(GameDataManager.Instance.coinCount);
        // Stored so the next roll starts from this value.
        currentMoney = GameDataManager.Instance.coinCount;
    }

    public string MoneyToText(int number)
    {
        // Zero is handled here because the loop below would otherwise give an empty string.
        if(number==0)
        {
            return "0";
        }
        string backText = string.Empty;
        int digitCount = 0;
        // Digits are added least significant first, with a comma after every third digit while
        // more remain; the reverse loop then turns 1234567 → "765,432,1" → "1,234,567".
        while(number!=0)
        {
            backText += (number % 10).ToString();
            number /= 10;
            digitCount++;
            if(digitCount%3==0&&number!=0)
            {
                backText += ",";
            }
        }

        string frontText = string.Empty;

        for(int i= backText.Length-1;i>=0;i--)
        {
            frontText += backText[i];
        }

        return frontText;
    }
}
