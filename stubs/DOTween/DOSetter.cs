// Replacement for DOTween (DG.Tweening.Core): the setter that DOTween.To moves a value through.
namespace DG.Tweening.Core
{
    public delegate void DOSetter<T>(T pNewValue);
}
