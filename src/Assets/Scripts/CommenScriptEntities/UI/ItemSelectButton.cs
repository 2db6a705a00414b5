/*
 * Shows one purchasable item as a tech-map button. On Awake it reads the item type from its
 * parent's ItemSelectButtonParent, looks up the item's config, and fills in the icon, the
 * formatted cost and the description keys. TechMapUIManager calls Refresh on every button. Refresh
 * shows the button only when the item's unlock condition holds, draws lines to the items it
 * requires, and masks or disables it based on ownership and coin count. A click opens a confirm
 * dialog; confirming deducts the cost, raises the coin update event, grants the item and has the
 * manager refresh all buttons.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ItemSelectButton : MonoBehaviour
{

    public GameObject buttonPanel;
    public GameObject outline;
    public GameObject hasMask;
    public Image icon;
    public TextMeshProUGUI costTMP;
    public Describe describe;
    private Items items;
    public Items Items
    {
        get { return items; }
        set { items = value; }
    }
    private ItemDataConfig itemData;
    public ItemDataConfig ItemData
    {
        get { return itemData; }
        set { itemData = value; }
    }
    TechMapUIManager techMapUIManager;

    private void Awake()
    {
        // Uses the first TechMapUIManager found in the scene; indexing the empty array throws if
        // none exists.
        techMapUIManager = FindObjectsOfType<TechMapUIManager>()[0];
        // The item type comes from the parent object, so this button must sit under an
        // ItemSelectButtonParent.
        Init(transform.parent.GetComponent<ItemSelectButtonParent>().itemType);


    }
    private void Start()
    {
    }

    public void Init(Items items)
    {
        Items = items;
        // Refresh and ClickYes both read ItemData's cost and unlock condition, so Init must have
        // run before either is called.
        ItemData = Singleton<ConstManager>.Instance.playerItemConstConfig.GetItemInfo(items);
        icon.sprite = ItemData.itemIcon;
        costTMP.text = MoneyToText(ItemData.itemCost);
        // The casts through LocalizedString resolve the keys with I2 Localization, so Describe
        // receives translated text rather than keys.
        describe.titleTextKey = (string)(LocalizedString)ItemData.itemNameKey;
        describe.describeTextKey
            = Singleton<ConstManager>.Instance.MakeListInfoText((string)(LocalizedString)ItemData.itemDescribeKey);
    }

    public void Refresh()
    {
        // Locked items hide the button panel and show only the outline. Unlocked items also draw a
        // line to the button of each required item.
        if (ItemData.unlockCondition.CheckConditions())
        {
            buttonPanel.SetActive(true);
            outline.SetActive(false);
            foreach (Items item in ItemData.unlockCondition.requireItems)
            {
                // Lines are not removed here; RefreshItemButton clears lineParent before
                // refreshing every button, so repeated refreshes do not stack lines.
                techMapUIManager.DrawLine(transform.position, techMapUIManager.FindPosition(item), techMapUIManager.lineParent);
            }
            //CheckHaveItem, if have then mask the button.
            if (Singleton<GameDataManager>.Instance.HasItems(items))
            {
                hasMask.gameObject.SetActive(true);
            }
            else
            {
                hasMask.gameObject.SetActive(false);
            }
            // Equal coins count as affordable: 100 coins against a cost of 100 gives green.
            if (Singleton<GameDataManager>.Instance.coinCount < itemData.itemCost)
            {
                costTMP.color = Singleton<ConstManager>.Instance.UIRed;
            }
            else
            {
                costTMP.color = Singleton<ConstManager>.Instance.UIGreen;
            }
            // An owned or unaffordable item cannot be clicked, so the same purchase cannot be
            // confirmed twice through this button.
            if (Singleton<GameDataManager>.Instance.HasItems(Items) || Singleton<GameDataManager>.Instance.coinCount < ItemData.itemCost)
            {
                buttonPanel.GetComponent<Button>().interactable = false;
            }
            else
            {
                buttonPanel.GetComponent<Button>().interactable = true;
            }
        }
        else
        {
            buttonPanel.SetActive(false);
            outline.SetActive(true);
        }
    }

    public string confirmKey = "UI_TechMap_Confirm";
    public string poorKey = "UI_TechMap_Poor";

    public void OnClick()
    {
        // Nothing is spent until the dialog calls back into ClickYes.
        Singleton<SelectPanelController>.Instance.InitPanel((string)(LocalizedString)confirmKey, ClickYes, ClickNo);
    }

    public void ClickYes()
    {
        // The cost is removed by adding its negative.
        Singleton<GameDataManager>.Instance.AddCoin(-ItemData.itemCost, false);
        MapEventHander.CallCoinUpdateEvent();
        ItemData.OnItemGet();
        // Refreshing all buttons shows this item's owned mask and lets other items re-check their
        // unlock state and affordability.
        techMapUIManager.RefreshItemButton();
    }

    public void ClickNo()
    {

    }
    /// <summary>
    /// Builds the digits in reverse and appends a comma after every third digit when more digits
    /// remain, then reverses the string. For example, 12345 gives "543,21", which reverses to
    /// "12,345".
    /// </summary>
    public string MoneyToText(int number)
    {
        // The loop would not run for zero and would return an empty string.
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
