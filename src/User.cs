/*
 * Holds one player's saved progress and settings and derives scores from them. ConstructUser
 * builds a worlds, packages and levels grid sized by Globals. The Completed methods raise a stored
 * result only when the new one is higher, and only then call SaveLoad.Save, so a worse result
 * changes and writes nothing. GetRating folds the per-package results into one number, which
 * GetNumPiece places against the Globals.starsForPieces thresholds and GetPercentToNextPiece turns
 * into progress toward the next threshold. GetName walks the name by code point and returns it
 * reversed when IsRandALCat accepts any of them.
 */
using UnityEngine;

[System.Serializable]
public class User
{
    /// <summary>
    /// Both settings start on. ConstructUser sets soundOn again but leaves musicOn to this
    /// initializer. BackgroundMusic reads musicOn from the saved user every frame to silence both
    /// tracks.
    /// </summary>
    public bool soundOn = true;
    public bool musicOn = true;
    /// <summary>
    /// Stamped from Globals.numVersion when the user is built. A stored user therefore keeps the
    /// number it was created with, even after the global value changes.
    /// </summary>
    public int numVersion;
    public string name;
    public int pieces;
    public int language;
    /// <summary>
    /// Set true for every newly built user; nothing in this class clears it.
    /// </summary>
    public bool firstTime;
    public float timePlayed;

    public bool autoNextLevelOn;
    public bool fullVersion;
    /// <summary>
    /// The flag isFullVersion reports. In this class only CodeRight sets it.
    /// </summary>
    public bool fullVersionNew;

    /// <summary>
    /// One entry per world. ConstructUser fills the first Globals.numPackagesInWorld packages of
    /// each. A package keeps a star count per level, plus the test, testTime and playChess results
    /// that the Completed and Get methods read.
    /// </summary>
    public WorldSave[] worlds;

    /// <summary>
    /// Both constructors go through ConstructUser, so the parameterless one gives the same fresh
    /// state under the placeholder name "no name".
    /// </summary>
    public User()
    {
        ConstructUser("no name");
    }

    public User(string name)
    {
        ConstructUser(name);
    }

    /// <summary>
    /// Puts the user into a first-run state. On an existing user it replaces the whole worlds
    /// array, discarding all progress. It leaves musicOn, autoNextLevelOn, fullVersion and
    /// fullVersionNew as they were.
    /// </summary>
    public void ConstructUser(string name)
    {
        numVersion = Globals.numVersion;
        soundOn = true;
        timePlayed = 0;
        firstTime = true;
        this.name = name;
        pieces = 0;
        language = 1;
        // Sized from Globals at build time. A later change to Globals.numWorlds does not resize a
        // stored user's array, and GetRating loops over worlds.Length rather than the global.
        worlds = new WorldSave[Globals.numWorlds];
        for (int i = 0; i < Globals.numWorlds; i++)
        {
            worlds[i] = new WorldSave();
            var world = worlds[i];
            for (int j = 0; j < Globals.numPackagesInWorld; j++)
            {
                // Needs WorldSave's constructor to have created packages with at least
                // Globals.numPackagesInWorld slots. A shorter array throws
                // IndexOutOfRangeException here, and a null one throws NullReferenceException.
                world.packages[j] = new PackageSave();
                var package = world.packages[j];
                int[] levels = package.levels;
                // Zeroes every level whatever PackageSave put there, so a new user starts with no
                // stars.
                for (int k = 0; k < levels.Length; k++)
                    levels[k] = 0;
            }
        }
    }

    /// <summary>
    /// Keeps the best star count per level. With 2 stored, a result of 3 is written and saved,
    /// while 2 or 1 leaves the record and skips the write. Indices are not range-checked: an
    /// out-of-range world, package or level throws IndexOutOfRangeException before anything
    /// changes.
    /// </summary>
    public void CompletedLevel(int numWorld, int numLevelPackage, int numLevel, int numStars)
    {
        if (numStars > worlds[numWorld].packages[numLevelPackage].levels[numLevel])
        {
            worlds[numWorld].packages[numLevelPackage].levels[numLevel] = numStars;
            SaveLoad.Save();
        }
    }

    /// <summary>
    /// Records the best time-trial score in test. When the score is exactly 10, the rounded
    /// CountDownTime.timer in whole seconds is written into testTime if it is larger. For example,
    /// a timer of 12.6 rounds to 13, which replaces a stored 9. A single save covers both updates.
    /// </summary>
    public void CompletedTimeTrial(int numWorld, int numLevelPackage, int numStars)
    {
        bool save = false;
        // An equal or lower score leaves test untouched. In that case nothing is saved unless
        // testTime also improves below.
        if (numStars > worlds[numWorld].packages[numLevelPackage].test)
        {
            worlds[numWorld].packages[numLevelPackage].test = numStars;
            save = true;
        }
        // Only a full score records the remaining seconds, apart from the play-chess result.
        if (numStars == Globals.TimeTrialNumProblems)
        {
            // Math.Round rounds halves to the even neighbour by default. A timer of 12.5 gives 12
            // and 13.5 gives 14, and the cast to int then drops only a zero fraction.
            int seconds = (int)System.Math.Round(CountDownTime.timer);
            if (seconds > worlds[numWorld].packages[numLevelPackage].testTime)
            {
                worlds[numWorld].packages[numLevelPackage].testTime = seconds;
                save = true;
            }
        }
        if (save)
            SaveLoad.Save();
    }

    /// <summary>
    /// Follows the same best-only rule as CompletedLevel, but per package. GetNumCupsInMap awards a
    /// cup when this value is exactly 3. GetRating adds it once, unweighted, so going from 2 to 3
    /// raises the rating by exactly 1.
    /// </summary>
    public void CompletedPlayChess(int numWorld, int numLevelPackage, int numStars)
    {
        if (numStars > worlds[numWorld].packages[numLevelPackage].playChess)
        {
            worlds[numWorld].packages[numLevelPackage].playChess = numStars;
            SaveLoad.Save();
        }
    }

    /// <summary>
    /// Weights each package's test score by 10 times the world's position and adds playChess
    /// unweighted; level stars are not counted. For example, a package in worlds[1] with test 7 and
    /// playChess 2 adds 7*10*2 + 2 = 142, while the same package in worlds[0] adds 72. An empty
    /// worlds array gives 0.
    /// </summary>
    public int GetRating()
    {
        int sum = 0;
        for (int i = 0; i < worlds.Length; i++)
        {
            var world = worlds[i];
            foreach (var package in world.packages)
            {
                sum += package.test * 10 * (i + 1) + package.playChess;
            }
        }
        return sum;
    }

    /// <summary>
    /// Sums every level's star count across all packages of one world. For example, two packages
    /// with levels {3,2} and {1,0} give 6. Unlike GetRating, it ignores test and playChess.
    /// </summary>
    internal int GetNumStarsInMap(int numWorld)
    {
        WorldSave world = worlds[numWorld];
        int sum = 0;
        foreach (var package in world.packages)
        {
            foreach (var star in package.levels)
            {
                sum += star;
            }
        }
        return sum;
    }

    /// <summary>
    /// Each package can add up to two cups: one when playChess equals 3 and one when test equals
    /// 10. For example, a package with playChess 3 and test 9 adds 1, and one with both adds 2.
    /// </summary>
    internal int GetNumCupsInMap(int numWorld)
    {
        WorldSave world = worlds[numWorld];
        int sum = 0;
        foreach (var package in world.packages)
        {
            if (package.playChess == 3)
            {
                sum++;
            }
            if (package.test == 10)
            {
                sum++;
            }
        }
        return sum;
    }

    /// <summary>
    /// With thresholds in ascending order, returns the index of the last threshold the rating
    /// reaches. For thresholds 0, 40, 90 and a rating of 60, the loop passes 0 and 40, stops at 90
    /// and returns 2 - 1 = 1. A rating of exactly 40 returns 1 from the equality test. A rating
    /// below the first threshold returns -1.
    /// </summary>
    public int GetNumPiece()
    {
        int rating = GetRating();

        for (int i = 0; i < Globals.starsForPieces.Length; i++)
        {
            if (rating < Globals.starsForPieces[i])
            {
                return i - 1;
            }
            if (rating == Globals.starsForPieces[i])
            {
                return i;
            }
        }
        // Reached when the rating is above every threshold, or when the array is empty.
        return 5;
    }

    internal int GetNumStarsInPackage(int numWorld, int numPackage)
    {
        PackageSave package = worlds[numWorld].packages[numPackage];
        int sum = 0;
        foreach (var star in package.levels)
        {
            sum += star;
        }
        return sum;
    }

    /// <summary>
    /// Gives the fraction of the way from the reached threshold to the next one. With thresholds 40
    /// and 90 and a rating of 60, the result is (60 - 40) / (90 - 40) = 0.4. At the last index
    /// there is no next threshold, so it reports 1.
    /// </summary>
    public float GetPercentToNextPiece()
    {
        int rating = GetRating();
        int numPiece = GetNumPiece();
        if (numPiece == Globals.starsForPieces.Length - 1)
            return 1;
        // The 1.0f factor makes the division floating-point. Integer division would turn 20 / 50
        // into 0.
        return 1.0f * (rating - Globals.starsForPieces[numPiece]) / (Globals.starsForPieces[numPiece + 1] - Globals.starsForPieces[numPiece]);
    }

    /// <summary>
    /// If IsRandALCat accepts any code point in the name, the whole name comes back with its UTF-16
    /// units in reverse order, including characters that did not match. Otherwise the stored name
    /// is returned as is. For example, "ab" followed by one matching character comes back starting
    /// with that character and ending in "ba".
    /// </summary>
    internal string GetName()
    {
        if (User.IsAnyCharacterRightToLeft(name))
        {
            return Reverse(name);
        }
        else
        {
            return name;
        }
    }

    /// <summary>
    /// Flips the order of the string's UTF-16 code units. A null input returns null.
    /// </summary>
    private static string Reverse(string text)
    {
        if (text == null) return null;

        char[] array = text.ToCharArray();
        System.Array.Reverse(array);
        return new string(array);

    }

    /// <summary>
    /// Walks the string one code point at a time and returns true at the first one IsRandALCat
    /// accepts. It returns false only after the whole string has been checked.
    /// </summary>
    public static bool IsAnyCharacterRightToLeft(string s)
    {
        int i = 0;
        while (i < s.Length)
        {
            // ConvertToUtf32 joins a surrogate pair into one value and throws ArgumentException on
            // an unpaired surrogate. A string holding one does not return false.
            int codePoint = char.ConvertToUtf32(s, i);
            if (IsRandALCat(codePoint))
            {
                return true;
            }
            // Steps past both halves of a pair, so a value above 65535 is tested once as a whole.
            // The 67584 to 68479 ranges in IsRandALCat can only be reached through such pairs; a
            // lone surrogate unit would fail every test.
            i += char.IsSurrogatePair(s, i) ? 2 : 1;
        }
        return false;
    }

    /// <summary>
    /// Returns true when c equals one of the single values or falls inside one of the closed ranges
    /// tested below. type starts at 0 and becomes 1 only in a matching branch, and every unmatched
    /// path falls through to the final comparison. The tests run in ascending order and do not
    /// overlap. A new range has to go into the block whose bounds contain it, at its place in that
    /// order.
    /// </summary>
    static bool IsRandALCat(int c)
    {
        int type = 0;
        // This outer envelope works because 1470 is the first single value and 68479 is the end of
        // the last range. Anything outside it, such as 65 or 70000, is rejected without further
        // tests. Extending the table past either end needs this bound changed too.
        if (c >= 1470 && c <= 68479)
        {
            // Splits the table into two blocks. This branch holds the values up to 2142, which is
            // also its last single value. The else branch holds 8207 and the block from 64285
            // upward.
            if (c <= 2142)
            {
                // The first four single values are 1470, 1472, 1475 and 1478. So 1471, 1473, 1474,
                // 1476, 1477 and 1479 to 1487 all return false.
                if (c == 1470)
                {
                    type = 1;
                }
                else
                {
                    if (c == 1472)
                    {
                        type = 1;
                    }
                    else
                    {
                        if (c == 1475)
                        {
                            type = 1;
                        }
                        else
                        {
                            if (c == 1478)
                            {
                                type = 1;
                            }
                            else
                            {
                                // Matches 1488 through 1514 inclusive, so 1500 returns true. The
                                // values 1515 to 1519 before the next range return false.
                                if (1488 <= c && c <= 1514)
                                {
                                    type = 1;
                                }
                                else
                                {
                                    if (1520 <= c && c <= 1524)
                                    {
                                        type = 1;
                                    }
                                    else
                                    {
                                        if (c == 1544)
                                        {
                                            type = 1;
                                        }
                                        else
                                        {
                                            if (c == 1547)
                                            {
                                                type = 1;
                                            }
                                            else
                                            {
                                                if (c == 1549)
                                                {
                                                    type = 1;
                                                }
                                                else
                                                {
                                                    if (c == 1563)
                                                    {
                                                        type = 1;
                                                    }
                                                    else
                                                    {
                                                        // Matches 1566 to 1610 inclusive. With the single
                                                        // values 1544, 1547, 1549 and 1563 before it, values
                                                        // such as 1548 or 1564 return false.
                                                        if (1566 <= c && c <= 1610)
                                                        {
                                                            type = 1;
                                                        }
                                                        else
                                                        {
                                                            if (1645 <= c && c <= 1647)
                                                            {
                                                                type = 1;
                                                            }
                                                            else
                                                            {
                                                                // Trace for 1648: it fails every earlier test, lies
                                                                // above the 1645 to 1647 range and below 1649, so no
                                                                // branch sets type and the result is false. 1650
                                                                // matches here.
                                                                if (1649 <= c && c <= 1749)
                                                                {
                                                                    type = 1;
                                                                }
                                                                else
                                                                {
                                                                    if (1765 <= c && c <= 1766)
                                                                    {
                                                                        type = 1;
                                                                    }
                                                                    else
                                                                    {
                                                                        if (1774 <= c && c <= 1775)
                                                                        {
                                                                            type = 1;
                                                                        }
                                                                        else
                                                                        {
                                                                            if (1786 <= c && c <= 1805)
                                                                            {
                                                                                type = 1;
                                                                            }
                                                                            else
                                                                            {
                                                                                // 1808 stands alone before the 1810 to 1839 range,
                                                                                // so 1809 returns false.
                                                                                if (c == 1808)
                                                                                {
                                                                                    type = 1;
                                                                                }
                                                                                else
                                                                                {
                                                                                    if (1810 <= c && c <= 1839)
                                                                                    {
                                                                                        type = 1;
                                                                                    }
                                                                                    else
                                                                                    {
                                                                                        // Matches 1869 to 1957. The gap of 1840 to 1868
                                                                                        // before it returns false, and so does 1958 to 1968
                                                                                        // before the single value 1969.
                                                                                        if (1869 <= c && c <= 1957)
                                                                                        {
                                                                                            type = 1;
                                                                                        }
                                                                                        else
                                                                                        {
                                                                                            if (c == 1969)
                                                                                            {
                                                                                                type = 1;
                                                                                            }
                                                                                            else
                                                                                            {
                                                                                                if (1984 <= c && c <= 2026)
                                                                                                {
                                                                                                    type = 1;
                                                                                                }
                                                                                                else
                                                                                                {
                                                                                                    if (2036 <= c && c <= 2037)
                                                                                                    {
                                                                                                        type = 1;
                                                                                                    }
                                                                                                    else
                                                                                                    {
                                                                                                        if (c == 2042)
                                                                                                        {
                                                                                                            type = 1;
                                                                                                        }
                                                                                                        else
                                                                                                        {
                                                                                                            // Matches 2048 to 2069, followed by the single
                                                                                                            // values 2074, 2084 and 2088. So 2070 to 2073 and
                                                                                                            // 2075 to 2083 return false.
                                                                                                            if (2048 <= c && c <= 2069)
                                                                                                            {
                                                                                                                type = 1;
                                                                                                            }
                                                                                                            else
                                                                                                            {
                                                                                                                if (c == 2074)
                                                                                                                {
                                                                                                                    type = 1;
                                                                                                                }
                                                                                                                else
                                                                                                                {
                                                                                                                    if (c == 2084)
                                                                                                                    {
                                                                                                                        type = 1;
                                                                                                                    }
                                                                                                                    else
                                                                                                                    {
                                                                                                                        if (c == 2088)
                                                                                                                        {
                                                                                                                            type = 1;
                                                                                                                        }
                                                                                                                        else
                                                                                                                        {
                                                                                                                            if (2096 <= c && c <= 2110)
                                                                                                                            {
                                                                                                                                type = 1;
                                                                                                                            }
                                                                                                                            else
                                                                                                                            {
                                                                                                                                if (2112 <= c && c <= 2136)
                                                                                                                                {
                                                                                                                                    type = 1;
                                                                                                                                }
                                                                                                                                else
                                                                                                                                {
                                                                                                                                    // This is the last test of the low block. Values
                                                                                                                                    // such as 2137 to 2141 leave it with type still 0.
                                                                                                                                    if (c == 2142)
                                                                                                                                    {
                                                                                                                                        type = 1;
                                                                                                                                    }
                                                                                                                                }
                                                                                                                            }
                                                                                                                        }
                                                                                                                    }
                                                                                                                }
                                                                                                            }
                                                                                                        }
                                                                                                    }
                                                                                                }
                                                                                            }
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // The only value matched between 2143 and 64284. Every other code point in that
                // span, such as 3000 or 8206, returns false.
                if (c == 8207)
                {
                    type = 1;
                }
                else
                {
                    // Opens the upper block at its first single value, 64285. The ranges inside
                    // run up to 68479, the outer bound.
                    if (c >= 64285)
                    {
                        if (c == 64285)
                        {
                            type = 1;
                        }
                        else
                        {
                            // 64286 lies between 64285 and this range and returns false. So does
                            // 64297, just after it.
                            if (64287 <= c && c <= 64296)
                            {
                                type = 1;
                            }
                            else
                            {
                                if (64298 <= c && c <= 64310)
                                {
                                    type = 1;
                                }
                                else
                                {
                                    if (64312 <= c && c <= 64316)
                                    {
                                        type = 1;
                                    }
                                    else
                                    {
                                        // A single value, so its neighbours 64317 and 64319 return
                                        // false.
                                        if (c == 64318)
                                        {
                                            type = 1;
                                        }
                                        else
                                        {
                                            if (64320 <= c && c <= 64321)
                                            {
                                                type = 1;
                                            }
                                            else
                                            {
                                                if (64323 <= c && c <= 64324)
                                                {
                                                    type = 1;
                                                }
                                                else
                                                {
                                                    // Matches 64326 to 64449 inclusive, so 64400 returns
                                                    // true. The values 64450 to 64466 before the next
                                                    // range return false.
                                                    if (64326 <= c && c <= 64449)
                                                    {
                                                        type = 1;
                                                    }
                                                    else
                                                    {
                                                        if (64467 <= c && c <= 64829)
                                                        {
                                                            type = 1;
                                                        }
                                                        else
                                                        {
                                                            if (64848 <= c && c <= 64911)
                                                            {
                                                                type = 1;
                                                            }
                                                            else
                                                            {
                                                                if (64914 <= c && c <= 64967)
                                                                {
                                                                    type = 1;
                                                                }
                                                                else
                                                                {
                                                                    // Matches 65008 to 65020. The next two ranges are
                                                                    // 65136 to 65140 and 65142 to 65276, so 65141
                                                                    // between them returns false.
                                                                    if (65008 <= c && c <= 65020)
                                                                    {
                                                                        type = 1;
                                                                    }
                                                                    else
                                                                    {
                                                                        if (65136 <= c && c <= 65140)
                                                                        {
                                                                            type = 1;
                                                                        }
                                                                        else
                                                                        {
                                                                            if (65142 <= c && c <= 65276)
                                                                            {
                                                                                type = 1;
                                                                            }
                                                                            else
                                                                            {
                                                                                // From here every value exceeds 65535, so it only
                                                                                // arrives as a surrogate pair decoded by
                                                                                // IsAnyCharacterRightToLeft. The values 65277 to
                                                                                // 67583 before this range return false.
                                                                                if (67584 <= c && c <= 67589)
                                                                                {
                                                                                    type = 1;
                                                                                }
                                                                                else
                                                                                {
                                                                                    if (c == 67592)
                                                                                    {
                                                                                        type = 1;
                                                                                    }
                                                                                    else
                                                                                    {
                                                                                        if (67594 <= c && c <= 67637)
                                                                                        {
                                                                                            type = 1;
                                                                                        }
                                                                                        else
                                                                                        {
                                                                                            if (67639 <= c && c <= 67640)
                                                                                            {
                                                                                                type = 1;
                                                                                            }
                                                                                            else
                                                                                            {
                                                                                                if (c == 67644)
                                                                                                {
                                                                                                    type = 1;
                                                                                                }
                                                                                                else
                                                                                                {
                                                                                                    if (67647 <= c && c <= 67669)
                                                                                                    {
                                                                                                        type = 1;
                                                                                                    }
                                                                                                    else
                                                                                                    {
                                                                                                        if (67671 <= c && c <= 67679)
                                                                                                        {
                                                                                                            type = 1;
                                                                                                        }
                                                                                                        else
                                                                                                        {
                                                                                                            // This range follows the gap of 67680 to 67839, all
                                                                                                            // of which returns false.
                                                                                                            if (67840 <= c && c <= 67867)
                                                                                                            {
                                                                                                                type = 1;
                                                                                                            }
                                                                                                            else
                                                                                                            {
                                                                                                                if (67872 <= c && c <= 67897)
                                                                                                                {
                                                                                                                    type = 1;
                                                                                                                }
                                                                                                                else
                                                                                                                {
                                                                                                                    if (c == 67903)
                                                                                                                    {
                                                                                                                        type = 1;
                                                                                                                    }
                                                                                                                    else
                                                                                                                    {
                                                                                                                        // 68096 stands alone, well after the previous single
                                                                                                                        // value 67903. Everything between them returns
                                                                                                                        // false.
                                                                                                                        if (c == 68096)
                                                                                                                        {
                                                                                                                            type = 1;
                                                                                                                        }
                                                                                                                        else
                                                                                                                        {
                                                                                                                            if (68112 <= c && c <= 68115)
                                                                                                                            {
                                                                                                                                type = 1;
                                                                                                                            }
                                                                                                                            else
                                                                                                                            {
                                                                                                                                if (68117 <= c && c <= 68119)
                                                                                                                                {
                                                                                                                                    type = 1;
                                                                                                                                }
                                                                                                                                else
                                                                                                                                {
                                                                                                                                    if (68121 <= c && c <= 68147)
                                                                                                                                    {
                                                                                                                                        type = 1;
                                                                                                                                    }
                                                                                                                                    else
                                                                                                                                    {
                                                                                                                                        if (68160 <= c && c <= 68167)
                                                                                                                                        {
                                                                                                                                            type = 1;
                                                                                                                                        }
                                                                                                                                        else
                                                                                                                                        {
                                                                                                                                            if (68176 <= c && c <= 68184)
                                                                                                                                            {
                                                                                                                                                type = 1;
                                                                                                                                            }
                                                                                                                                            else
                                                                                                                                            {
                                                                                                                                                if (68192 <= c && c <= 68223)
                                                                                                                                                {
                                                                                                                                                    type = 1;
                                                                                                                                                }
                                                                                                                                                else
                                                                                                                                                {
                                                                                                                                                    if (68352 <= c && c <= 68405)
                                                                                                                                                    {
                                                                                                                                                        type = 1;
                                                                                                                                                    }
                                                                                                                                                    else
                                                                                                                                                    {
                                                                                                                                                        if (68416 <= c && c <= 68437)
                                                                                                                                                        {
                                                                                                                                                            type = 1;
                                                                                                                                                        }
                                                                                                                                                        else
                                                                                                                                                        {
                                                                                                                                                            if (68440 <= c && c <= 68466)
                                                                                                                                                            {
                                                                                                                                                                type = 1;
                                                                                                                                                            }
                                                                                                                                                            else
                                                                                                                                                            {
                                                                                                                                                                // The final range. Its end, 68479, equals the outer
                                                                                                                                                                // bound, so 68473 matches here while 68480 was
                                                                                                                                                                // already rejected by the envelope test.
                                                                                                                                                                if (68472 <= c && c <= 68479)
                                                                                                                                                                {
                                                                                                                                                                    type = 1;
                                                                                                                                                                }
                                                                                                                                                            }
                                                                                                                                                        }
                                                                                                                                                    }
                                                                                                                                                }
                                                                                                                                            }
                                                                                                                                        }
                                                                                                                                    }
                                                                                                                                }
                                                                                                                            }
                                                                                                                        }
                                                                                                                    }
                                                                                                                }
                                                                                                            }
                                                                                                        }
                                                                                                    }
                                                                                                }
                                                                                            }
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        // Turns the int flag into the result: 1 from any matching branch, 0 otherwise.
        return type == 1;
    }

    /// <summary>
    /// Sets fullVersionNew and calls SaveLoad.Save straight away rather than waiting for another
    /// record to change.
    /// </summary>
    internal void CodeRight()
    {
        fullVersionNew = true;
        SaveLoad.Save();

    }

    /// <summary>
    /// Reports fullVersionNew, the flag CodeRight sets; fullVersion is not consulted.
    /// </summary>
    public bool isFullVersion(int num)
    {
        return fullVersionNew;
    }
}
