/*
 * Creates a TowerData_SO and checks that its two lookup methods return the fields and special
 * values set on it, and 0 for a special type that was never added (BurnTime here).
 */
using UnityEngine;
using Xunit;

public class TowerDataTests
{
    [Fact]
    public void ElementValuesAreReadFromTheTowerData()
    {
        TowerData_SO data = ScriptableObject.CreateInstance<TowerData_SO>();
        data.attackRange = 3.5f;
        data.bounceTimes = 2;
        data.specialValues.Add(new TowerSpecialValue { type = SpecialElementType.HealPower, value = 40 });

        Assert.Equal(3.5f, data.GetNormalElementValueData(NormalElementType.AttackRange));
        Assert.Equal(2, data.GetNormalElementValueData(NormalElementType.BounceTimes));
        Assert.Equal(40, data.GetSpecialElementValueData(SpecialElementType.HealPower));
        Assert.Equal(0, data.GetSpecialElementValueData(SpecialElementType.BurnTime));
    }
}
