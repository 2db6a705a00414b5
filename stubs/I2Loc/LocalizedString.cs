// Replacement for I2 Localization (I2.Loc): a term that casts to its translation in the current language.
namespace I2.Loc
{
    public struct LocalizedString
    {
        public string mTerm;

        public static implicit operator string(LocalizedString s) => s.ToString();

        public static implicit operator LocalizedString(string term) => new LocalizedString { mTerm = term };

        public override string ToString() => LocalizationManager.GetTranslation(mTerm);
    }
}
