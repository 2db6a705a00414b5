using I2.Loc;
using Xunit;

public class LocalizationTests
{
    [Fact]
    public void TermTranslatesInTheCurrentLanguageAndAMissingTermComesBackAsItself()
    {
        LocalizationManager.CurrentLanguage = "ChineseS";

        Assert.Equal("章节", (string)(LocalizedString)"UI_Map_LevelInfoPanel_ChapterName");
        Assert.Equal("No_Such_Term", (string)(LocalizedString)"No_Such_Term");
    }
}
