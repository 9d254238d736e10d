// The rules the game rests on: stars, rating and piece rank, best results kept, right-to-left
// names and texts, the save format.
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RulesTests
{
    /// <summary>
    /// Serializes a User with the same XmlSerializer type the profiles use, so two profiles can be
    /// compared as whole texts rather than field by field.
    /// </summary>
    static string Xml(User user)
    {
        StringWriter writer = new StringWriter();
        new XmlSerializer(typeof(User)).Serialize(writer, user);
        return writer.ToString();
    }

    [Fact]
    public void CalculateStars_ThirdsOfTheTaskGiveOneTwoThreeStars()
    {
        // The expected stars split the fraction into thirds with inclusive lower bounds: exactly 1
        // gives 3, 2/3 up to 0.99 gives 2, 1/3 up to 0.5 gives 1, and anything below 1/3, such as
        // 0.3, gives 0.
        Assert.Equal(3, Globals.CalculateStars(1f));
        Assert.Equal(2, Globals.CalculateStars(0.99f));
        Assert.Equal(2, Globals.CalculateStars(2f / 3));
        Assert.Equal(1, Globals.CalculateStars(0.5f));
        Assert.Equal(1, Globals.CalculateStars(1f / 3));
        Assert.Equal(0, Globals.CalculateStars(0.3f));
        Assert.Equal(0, Globals.CalculateStars(0f));
    }

    [Fact]
    public void Rating_GivesThePieceRankAndTheWayToTheNext()
    {
        User user = new User("rating");
        // A new user starts with rating, piece rank and progress all at zero.
        Assert.Equal(0, user.GetRating());
        Assert.Equal(0, user.GetNumPiece());
        Assert.Equal(0f, user.GetPercentToNextPiece());

        user.worlds[2].packages[0].test = 10;
        user.worlds[2].packages[1].playChess = 3;
        // A test score of 10 plus three play-chess stars, in different packages, is expected to
        // give 303, rank 1 and 103/200 of the way to rank 2.
        Assert.Equal(303, user.GetRating());
        Assert.Equal(1, user.GetNumPiece());
        Assert.Equal(103f / 200, user.GetPercentToNextPiece(), 4);

        user.worlds[1].packages[0].test = 5;
        // Five more test points in another world raise the rating by exactly 100 and lift the rank
        // to 2.
        Assert.Equal(403, user.GetRating());
        Assert.Equal(2, user.GetNumPiece());

        user.worlds[6].packages[0].test = 10;
        Assert.Equal(1103, user.GetRating());
        Assert.Equal(5, user.GetNumPiece());
        // At 1103 the rank is 5 and the progress reads 1, which stays in the 0 to 1 range.
        Assert.Equal(1f, user.GetPercentToNextPiece());
    }

    [Fact]
    public void Results_OnlyABetterScoreIsKeptAndSaved()
    {
        Harness.NewPrefs();
        User user = new User("best");
        // CompletedLevel saves under these two static fields, so both must be set before any
        // result is recorded.
        SaveLoad.savedUser = user;
        SaveLoad._userId = "best";
        user.CompletedLevel(0, 0, 0, 2);
        user.CompletedLevel(0, 0, 0, 1);
        // The later score of 1 leaves the stored 2, and reading the saved profile shows each call
        // already wrote to storage.
        Assert.Equal(2, Harness.SavedProfile("best").worlds[0].packages[0].levels[0]);
        user.CompletedLevel(0, 0, 0, 3);

        user.CompletedPlayChess(0, 1, 3);
        // The timer is read when the time trial completes; 12.6 is expected to be saved as 13, and
        // the weaker score of 7 afterwards changes neither the test nor its time.
        CountDownTime.timer = 12.6f;
        user.CompletedTimeTrial(0, 1, 10);
        user.CompletedTimeTrial(0, 1, 7);
        user.CompletedPlayChess(0, 2, 2);
        user.CompletedPlayChess(0, 2, 1);

        PackageSave[] saved = Harness.SavedProfile("best").worlds[0].packages;
        Assert.Equal(3, saved[0].levels[0]);
        Assert.Equal(10, saved[1].test);
        Assert.Equal(13, saved[1].testTime);
        Assert.Equal(3, saved[1].playChess);
        Assert.Equal(2, saved[2].playChess);
        // The saved profile must match the in-memory user in every serialized field, not only the
        // ones checked above.
        Assert.Equal(Xml(user), Xml(Harness.SavedProfile("best")));
    }

    [Fact]
    public void RightToLeft_NamesAndTextsAreReversed()
    {
        Assert.False(User.IsAnyCharacterRightToLeft("Anna"));
        Assert.False(User.IsAnyCharacterRightToLeft(""));
        Assert.True(User.IsAnyCharacterRightToLeft("Anna דנה"));
        Assert.True(User.IsAnyCharacterRightToLeft("سارة"));
        Assert.Equal("Anna", new User("Anna").GetName());
        // A name with any right-to-left character comes back reversed, while a left-to-right name
        // is unchanged.
        Assert.Equal("הנד", new User("דנה").GetName());

        // Texts of languages 0 and 9 are stored in reading order and reversed when shown.
        Harness.Start();
        // Each text holds one entry per language index, and index 9 is one of the right-to-left
        // ones.
        Globals.dic["rtl test"] = new[] { "שלום", "Hello", "Hola", "", "", "", "", "", "", "سلام" };
        // The label's name carries the dictionary key after the "Text_" prefix, which is how
        // LoadText finds the entry added above.
        GameObject label = new GameObject("Text_rtl test");
        Text text = label.AddComponent<Text>();
        SaveLoad.savedUser = new User("reader") { language = 9 };
        Globals.LoadText(label);
        Assert.Equal("مالس", text.text);
        SaveLoad.savedUser.language = 0;
        Globals.LoadText(label);
        Assert.Equal("םולש", text.text);
        SaveLoad.savedUser.language = 2;
        Globals.LoadText(label);
        Assert.Equal("Hola", text.text);
    }

    [Fact]
    public void SaveFormat_RoundTripsAndOldProfilesGetEmptyWorlds()
    {
        Harness.NewPrefs();
        User user = new User("Round") { language = 2, pieces = 1, soundOn = false, autoNextLevelOn = true };
        user.worlds[3].packages[4].levels[5] = 2;
        user.worlds[3].packages[4].test = 7;
        user.worlds[3].packages[4].playChess = 3;
        Harness.StoreProfile("round", user);
        // Loading replaces SaveLoad.savedUser, which is why the loaded profile is read from there.
        SaveLoad.Load("round", false);
        Assert.Equal(Xml(user), Xml(SaveLoad.savedUser));

        User old = new User("Old");
        // Shrinking the array gives a stored profile with only 3 worlds.
        System.Array.Resize(ref old.worlds, 3);
        old.worlds[1].packages[0].levels[0] = 3;
        Harness.StoreProfile("old", old);
        SaveLoad.Load("old", false);
        User loaded = SaveLoad.savedUser;
        // Loading pads the world array up to Globals.numWorlds, keeps the stored level result, and
        // fills every added world with all-zero packages of full length.
        Assert.Equal(Globals.numWorlds, loaded.worlds.Length);
        Assert.Equal(3, loaded.worlds[1].packages[0].levels[0]);
        Assert.All(loaded.worlds.Skip(3), world => Assert.All(world.packages, package => Assert.Equal(0, package.levels.Sum() + package.test + package.playChess)));
        Assert.Equal(Globals.numPackagesInWorld, loaded.worlds[7].packages.Length);
        Assert.Equal(3, loaded.GetNumStarsInMap(1));
    }
}
