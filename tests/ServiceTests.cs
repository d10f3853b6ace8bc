/*
 * Checks start-up and the shared data layer through the game's singletons. Booting steps frames
 * until the main menu scene is active. Records, coins and unlocks written through DataManager must
 * read back the same from DataManager.instance after Restart(). The static word tables and random
 * helpers must have the shapes the scenes use.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : World
{
    [Fact]
    public void BootReachesMainMenuWithItsOnEnableDone()
    {
        Boot.Start();
        // Frames are stepped until WP2 is active, capped at 2000, so a boot that never reaches the
        // menu fails the asserts instead of hanging.
        for (int i = 0; i < 2000 && SceneManager.GetActiveScene().name != "WP2"; i++)
        {
            Player.Frame();
        }
        // One more frame after the switch lets the menu's enable-time work run, since the music,
        // invitation panel and login count below are checked right after.
        Player.Frame();

        Assert.Equal(new[] { "Opening", "Start", "WP2" }, Player.LoadedScenes);
        Assert.True(AudioController.instance.bgmSource.isPlaying);
        Assert.Equal("Bgm_WP2", AudioController.instance.bgmSource.clip.name);
        Assert.True(WP2PageManager.instance.invitationUI.activeSelf);
        Assert.Equal(1, DataManager.instance.data.loginCount);
    }
}

public class DataTests : World
{
    [Fact]
    public void RecordsCompleteHousesAndSurviveRestart()
    {
        DataManager data = DataManager.instance;
        RecordType[] letterGroups = { RecordType.LearnLetter, RecordType.LoseWayLetter, RecordType.DanceLetter,
            RecordType.LearnWord, RecordType.LoseWayWord, RecordType.DanceWord, RecordType.PlayGame };
        foreach (RecordType type in letterGroups)
        {
            // Each of the seven letter-house types can be recorded once: it is recordable before
            // the write and refused after it.
            Assert.True(data.canRecordLetterHouse(3, type));
            data.setLetterHouseLevelValue(3, type);
            Assert.False(data.canRecordLetterHouse(3, type));
        }
        foreach (RecordType type in new[] { RecordType.LearnLetter, RecordType.LearnWord, RecordType.SpellWord })
        {
            data.setSpellHouseLevelValue(2, type);
        }
        // Writing house 3 leaves house 4 recordable, and house 4 still reads 0 after the restart.
        Assert.True(data.canRecordLetterHouse(4, RecordType.LearnLetter));

        Restart();

        Assert.Equal(127, DataManager.instance.letterLearningRecord(3));
        Assert.Equal(137, DataManager.instance.spellLearningRecord(2));
        Assert.Equal(0, DataManager.instance.letterLearningRecord(4));
        Assert.False(DataManager.instance.canRecordSpellHouse(2, RecordType.SpellWord));
    }

    [Fact]
    public void CoinsAndUnlocksAreSavedForTheSameUser()
    {
        DataManager data = DataManager.instance;
        string objectId = PlayerPrefs.GetString("ObjectId");
        Assert.Equal(0, data.data.coin.Get());
        Assert.Equal(1, data.data.unlockedLetterHouse.Get());
        Assert.Equal(1, data.data.unlockedSpellHouse.Get());

        // 30 earned minus 12 spent leaves the 18 checked after the restart.
        data.earnCoin(30);
        data.consumeCoin(12);
        data.unlockLetterHouse(3);
        // Unlocking house 2 after house 3 keeps the count at 3, so this lower unlock does not
        // lower it.
        data.unlockLetterHouse(2);
        data.unlockSpellHouse(4);

        Restart();

        Assert.True(DataManager.instance.hasLogin);
        Assert.Equal(objectId, PlayerPrefs.GetString("ObjectId"));
        Assert.Equal(18, DataManager.instance.data.coin.Get());
        Assert.Equal(3, DataManager.instance.data.unlockedLetterHouse.Get());
        Assert.Equal(4, DataManager.instance.data.unlockedSpellHouse.Get());
    }

    [Fact]
    public void CoinTableHasNoEntryForTheTestHouses()
    {
        Assert.NotNull(CoinManager.instance.letterHouseConfig(1));
        Assert.True(CoinManager.instance.spellHouseConfig(26).spell_word > 0);
        // Houses 27 and 28, past the 26 letters, have no coin entry, while house 26 still pays for
        // a spelled word.
        Assert.Null(CoinManager.instance.letterHouseConfig(27));
        Assert.Null(CoinManager.instance.spellHouseConfig(27));
        Assert.Null(CoinManager.instance.spellHouseConfig(28));
    }
}

public class TableTests : World
{
    [Fact]
    public void WordsOfLettersFitTheirSpecialCases()
    {
        Assert.Equal(new[] { "pen", "net", "pet" }, MWDefine.getWordsOfLetter("E"));
        Assert.Contains("queen", MWDefine.getWordsOfLetter("Q"));
        Assert.Contains("fox", MWDefine.getWordsOfLetter("X"));
        // There are 26 letters, and each maps to exactly three words.
        Assert.Equal(26, MWDefine.getAllWords().Count);
        Assert.All(MWDefine.getAllWords().Values, words => Assert.Equal(3, words.Count));
        Assert.Equal(0, MWTool.indexOfLetter("A"));
        Assert.Equal(25, MWTool.indexOfLetter("Z"));
    }

    [Fact]
    public void WordExIsUndoneByTheArCardScene()
    {
        WP513ARCard card = Boot.Add<WP513ARCard>("Card");
        MethodInfo undo = typeof(WP513ARCard).GetMethod("setLetter_Ex", BindingFlags.Instance | BindingFlags.NonPublic);
        Assert.Equal(new[] { "figEx", "quailEx", "vanEx", "yamEx" }, MWDefine.arrWordsEx.Where(w => w.EndsWith("Ex")));
        foreach (string word in MWDefine.arrWords)
        {
            // setLetter_Ex is private, so it is reached by reflection; for every word, applying
            // wordEx and then this method must give the word back.
            Assert.Equal(word, undo.Invoke(card, new object[] { MWDefine.wordEx(word) }));
        }
    }

    [Fact]
    public void RandomNumbersAreAShuffleOfTheRange()
    {
        // Twelve numbers drawn from 0 up to 12, with 12 excluded, must be a shuffle of 0 to 11,
        // with no repeats or gaps.
        List<int> numbers = MWTool.getRandomNum(0, 12, 12);
        Assert.Equal(Enumerable.Range(0, 12), numbers.OrderBy(n => n));
        // 25 distinct letters without C can only be every other letter once.
        List<string> letters = MWTool.getRandomLetterts("C", 25);
        Assert.DoesNotContain("C", letters);
        Assert.Equal(25, letters.Distinct().Count());
    }
}
