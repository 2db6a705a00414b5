/*
 * Holds one tower upgrade: the tower level and repack it needs, its cost rate and rock cost, the
 * repack it grants, and the stat and special-value deltas it applies. It also builds the rich-text
 * tooltip. CreateElementsDescribe turns every nonzero delta into one coloured line, and the
 * element helpers choose green or red, a sign or ++/--, and an optional percentage of the tower's
 * current value. The two public builders then append the extra description and, for a live tower,
 * a hotkey hint. Text goes through Localize unless a subclass overrides the getters.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

[System.Serializable]
public class UpgradeData
{
    [Header("升级相关")]
    public int needTowerLevel;
    public TowerRepackType needRepackType;
    public string upgradeNameKey;
    public string upgradeExtraDescribeKey;
    public Sprite iconImage;
    public float upgradeCostRate;
    public int upgradeCostRock;
    public TowerRepackType repackType;

    [Header("基础数据")]
    public int maxHealthEncrease;
    public float attackPowerEncrease;
    public float attackTimeDecrease;
    public float attackRangeEncrease;
    public int comboCountEncrease;
    public float comboTimeDecrease;
    public int bulletNumberEncrease;
    public int bulletIntervalAngleDecrease;
    public float bulletSpeedEncrease;
    public int penetrationTimesEncrease;
    public int bounceTimesEncrease;

    [Header("特殊数据")]
    public List<TowerSpecialValue> towerSpecialValueEncrease = new List<TowerSpecialValue>();

    public virtual string GetNameText()
    {
        return Localize(upgradeNameKey);
    }

    /// <summary>
    /// Both public builders read the extra text through this getter, so overriding it changes what
    /// they append.
    /// </summary>
    public virtual string GetExtraDesc()
    {
        return Localize(upgradeExtraDescribeKey);
    }

    /// <summary>
    /// 不带百分比的升级描述
    /// </summary>
    public string CreateNoRateDescribeString()
    {
        // Passing null sets every base value to 1 and turns all percentages off, so only signed
        // amounts or ++/-- appear.
        string text = CreateElementsDescribe(null);
        if (upgradeExtraDescribeKey != string.Empty)
        {
            // Appended without a trailing newline, unlike in CreateDescribeString, because nothing
            // follows it.
            text += ColorTag(Singleton<ConstManager>.Instance.UIDarkYellow) + GetExtraDesc() + "</color>";
        }
        return text.TrimEnd('\r', '\n');
    }

    /// <summary>
    /// 基于指定塔当前数值的升级描述，附带快捷键提示
    /// </summary>
    public string CreateDescribeString(Tower tower, string hotKey)
    {
        string text = CreateElementsDescribe(tower);
        if (upgradeExtraDescribeKey != string.Empty)
        {
            text += ColorTag(Singleton<ConstManager>.Instance.UIDarkYellow) + GetExtraDesc() + "</color>\n";
        }
        // The hotkey hint always ends the text, at size 16 in grey.
        text += "<size=16>" + ColorTag(Singleton<ConstManager>.Instance.UIDarkGrag)
            + Localize("UI_Level_HotKeyText") + ": " + hotKey + ", " + Localize("UI_Level_ShiftText")
            + "</color></size>";
        // TrimEnd drops the last newline left by the element lines or the extra text.
        return text.TrimEnd('\r', '\n');
    }

    /// <summary>
    /// 拼接所有非零数值的描述，tower 为空时不显示百分比
    /// </summary>
    private string CreateElementsDescribe(Tower tower)
    {
        bool withTower = tower != null;
        string text = string.Empty;

        // Percentages are offered only for max health, attack power and attack time, and only when
        // a tower is given; the other stats always pass useRate false.
        if (maxHealthEncrease != 0)
            text += CreateNormalElementDescribe("MaxHealth", maxHealthEncrease, withTower ? tower.MaxHealth : 1f, true, false, false, withTower);
        // Dividing by AttackPowerMulRate measures the change against the unmultiplied power: power
        // 20 at rate 2 gives a base of 10, so +5 reads +50%.
        if (attackPowerEncrease != 0f)
            text += CreateNormalElementDescribe("AttackPower", attackPowerEncrease, withTower ? tower.AttackPower / tower.AttackPowerMulRate : 1f, true, false, false, withTower);
        // Attack time is flagged as a decrease where lower is better, so a positive
        // attackTimeDecrease is shown as a negative, green change.
        if (attackTimeDecrease != 0f)
            text += CreateNormalElementDescribe("AttackTime", attackTimeDecrease, withTower ? tower.AttackTime / tower.AttackTimeMulRate : 1f, true, true, true, withTower);
        if (attackRangeEncrease != 0f)
            text += CreateNormalElementDescribe("AttackRange", attackRangeEncrease, withTower ? tower.AttackRange : 1f, true, false, false, false);
        if (comboCountEncrease != 0)
            text += CreateNormalElementDescribe("ComboCount", comboCountEncrease, withTower ? tower.ComboCount : 1f, true, false, false, false);
        if (comboTimeDecrease != 0f)
            text += CreateNormalElementDescribe("ComboTime", comboTimeDecrease, withTower ? tower.ComboTime : 1f, false, true, true, false);
        if (bulletNumberEncrease != 0)
            text += CreateNormalElementDescribe("BulletNumber", bulletNumberEncrease, withTower ? tower.BulletNumber : 1f, true, false, false, false);
        if (bulletIntervalAngleDecrease != 0)
            text += CreateNormalElementDescribe("BulletIntervalAngle", bulletIntervalAngleDecrease, withTower ? tower.BulletIntervalAngle : 1f, false, true, true, false);
        if (bulletSpeedEncrease != 0f)
            text += CreateNormalElementDescribe("BulletSpeed", bulletSpeedEncrease, withTower ? tower.BulletSpeed : 1f, false, false, false, false);
        if (penetrationTimesEncrease != 0)
            text += CreateNormalElementDescribe("PenetrationTimes", penetrationTimesEncrease, withTower ? tower.PenetrationTimes : 1f, true, false, false, false);
        if (bounceTimesEncrease != 0)
            text += CreateNormalElementDescribe("BounceTimes", bounceTimesEncrease, withTower ? tower.BounceTimes : 1f, true, false, false, false);

        foreach (TowerSpecialValue special in towerSpecialValueEncrease)
        {
            // Zero values and types with no config entry produce no line; a percentage needs both
            // a tower and the config's displayRateInUpgradeButton flag.
            if (special.value == 0f) continue;
            SpecialElementConfig config = Singleton<ConstManager>.Instance.towerConstConfig.GetSpecialElementConfig(special.type);
            if (config == null) continue;

            float baseValue = withTower ? tower.GetSpecialElementValue(config.specialElementType) : 1f;
            text += CreateSpecialElementDescribe(config.nameKey, special.value, baseValue, config.displayValueInUpgradeButton, config.reduceIsGood, withTower && config.displayRateInUpgradeButton);
        }

        return text;
    }

    private string CreateNormalElementDescribe(string elementName, float value, float baseValue, bool displayValue = true, bool reduceIsGood = false, bool decrease = false, bool useRate = false)
    {
        // A zero base would divide by zero in FormatRate, so the percentage is dropped.
        if (baseValue == 0f) useRate = false;

        // 数值朝“增加”方向变化
        bool rising = decrease ? value < 0f : value > 0f;
        // The line is green when the direction differs from reduceIsGood. Trace for
        // attackTimeDecrease 0.2: decrease makes rising false and reduceIsGood is true, so the
        // line is green; the value is then negated and shown as -0.2, or -20% against a base of 1.
        string text = GoodBadColorTag(rising != reduceIsGood);
        text += Localize("TowerElement_NormalElement_" + elementName + "Name") + " ";

        // Stored decreases flip sign here, so the displayed value shows the real direction of
        // change.
        if (decrease) value = -value;

        if (displayValue)
        {
            text += FormatSigned(value);
        }
        else
        {
            // Trace for comboTimeDecrease 0.1, where reduceIsGood and decrease are both true:
            // value is now -0.1, signed is 0.1, and (true != true) is false, so it shows --. For
            // bulletSpeedEncrease 2 it shows ++.
            float signed = value * (reduceIsGood ? -1 : 1);
            text += (signed > 0f) != decrease ? "++" : "--";
        }

        if (useRate)
        {
            text += " (" + FormatRate(value, baseValue) + ")";
        }
        return text + "</color>\n";
    }

    private string CreateSpecialElementDescribe(string elementNameKey, float value, float baseValue, bool displayValue = true, bool reduceIsGood = false, bool useRate = false)
    {
        if (baseValue == 0f) useRate = false;

        // Special values are not sign-flipped: the line is green when the value is positive unless
        // reduceIsGood is set, and red otherwise.
        string text = GoodBadColorTag((value > 0f) != reduceIsGood);
        text += Localize(elementNameKey) + " ";

        if (displayValue)
            text += FormatSigned(value);
        else
            text += value > 0f ? "++" : "--";

        if (useRate)
        {
            text += " (" + FormatRate(value, baseValue) + ")";
        }
        return text + "</color>\n";
    }

    private static string FormatSigned(float value)
    {
        // Negative numbers already carry their minus sign from ToString, so only positive ones get
        // a plus.
        return value > 0f ? "+" + value : value.ToString();
    }

    private static string FormatRate(float value, float baseValue)
    {
        // The int cast truncates toward zero: 0.25 against a base of 0.3 is 83.3 and shows as
        // +83%.
        if (value > 0f)
            return "+" + (int)(value / baseValue * 100f) + "%";
        return "-" + (int)(-value / baseValue * 100f) + "%";
    }

    private static string GoodBadColorTag(bool good)
    {
        ConstManager constManager = Singleton<ConstManager>.Instance;
        return ColorTag(good ? constManager.UIDarkGreen : constManager.UIDarkRed);
    }

    private static string ColorTag(Color color)
    {
        // ToHtmlStringRGBA gives eight hex digits, alpha included, for the rich-text color tag.
        return "<color=#" + ColorUtility.ToHtmlStringRGBA(color) + ">";
    }

    private static string Localize(string key)
    {
        // Converting the key to I2's LocalizedString and back to string returns the translated
        // text for the current language.
        return (string)(LocalizedString)key;
    }
}
