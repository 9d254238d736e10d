// Play chess, moving pieces, the overlays, timers and progress,
// through the Game scene as the player uses it.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests
{
    /// <summary>
    /// This is a substring test on the text from "show", so a name inside a longer panel name also
    /// matches.
    /// </summary>
    static bool Shows(string panel)
    {
        return Harness.Do("show").Contains(panel);
    }

    static string Moves
    {
        // Joins PlayChess.moves in played order, separated by spaces, with each move written as
        // from-square and to-square, for example "b6b7 d7d5".
        get { return string.Join(" ", PlayChess.moves); }
    }

    /// <summary>A game against black on a world's play-chess position; returns the saved result.</summary>
    static int PlayChessGame(int world, params string[] moves)
    {
        // Level -1 of package 0 is the world's play-chess position. Each drag gets two seconds for
        // the engine's reply, and two more seconds pass before the saved playChess value is read
        // back from the stored profile.
        Harness.OpenLevel(world, 0, -1, "PlayChess");
        foreach (string move in moves)
            Harness.Do("drag " + move, "wait 2");
        Harness.Do("wait 2");
        return Harness.SavedProfile("demo").worlds[world].packages[0].playChess;
    }

    [Fact]
    public void PlayChess_TheEngineRepliesAPawnPromotesAndBackUndoes()
    {
        Harness.OpenLevel(6, 0, -1, "PlayChess");
        Assert.True(Shows("BackButton"));
        // e1 to e3 is not a legal king move, so the king stays on e1 and no move is recorded.
        Harness.Do("drag e1 e3", "wait 2");
        Assert.Equal("K.", Harness.At("e1 e3"));
        Harness.Do("drag b6 b7", "wait 2");
        Assert.Equal("b6b7 d7d5", Moves);
        Assert.Equal("P.p", Harness.At("b7 d7 d5"));
        Harness.Do("drag b7 b8", "wait 1");
        Assert.True(Shows("PromotionPanel"));
        Harness.Do("call GameButtons.PromotionChoose q", "wait 2");
        // A promotion is recorded with the piece letter added to the move, as in b7b8q, and the
        // engine's reply follows it.
        Assert.Equal("b6b7 d7d5 b7b8q e8e7", Moves);
        Assert.Equal("Qk", Harness.At("b8 e7"));
        // BackButton removes the promotion and the engine's reply together, bringing back the pawn
        // on b7 and the king on e8, and makes b7b8q legal again.
        Harness.Do("call GameButtons.BackButton");
        Assert.Equal("b6b7 d7d5", Moves);
        Assert.Equal("P.k", Harness.At("b7 b8 e8"));
        Assert.Contains("b7b8q", PlayChess.legalMoves);
        Assert.Empty(Frames.Exceptions);
    }

    [Fact]
    public void PlayChess_AWinADrawAndALossAreSavedAsThreeTwoAndOne()
    {
        // Each result is read from world 3 or world 7 right after its game, and a win, a draw and
        // a loss store 3, 2 and 1.
        Assert.Equal(3, PlayChessGame(3, "h1 h7", "e1 e2", "e2 e3", "e3 e4", "e4 e5", "e5 e6", "h7 e7"));
        Assert.Equal("WhiteWon Checkmate", PlayChess.state + " " + PlayChess.message);
        Assert.Equal("You won!", Harness.Shown("Text_win"));
        Assert.Equal(2, PlayChessGame(3, "h1 h7", "h7 g7")); // the king takes the queen
        Assert.Equal("Draw", Harness.Shown("Text_draw"));
        Assert.Equal(1, PlayChessGame(7, "d1 d4", "h1 f1", "d4 c3", "c3 a5"));
        Assert.Equal("BlackWon Checkmate", PlayChess.state + " " + PlayChess.message);
        Assert.Equal("You lost", Harness.Shown("Text_lose"));
    }

    [Fact]
    public void PlayChessRandom_BlackAnswersWithAGuideMoveAndTheGameEnds()
    {
        // After the king takes on d7 the game is drawn for insufficient material, which stores 2
        // and still shows the cleared panel.
        Assert.Equal(2, PlayChessGame(2, "d1 d7"));
        Assert.Equal("d1d7 e8d7", Moves);
        Assert.Equal("Draw Insufficient material", PlayChess.state + " " + PlayChess.message);
        Assert.True(Shows("LevelCleared"));
    }

    [Fact]
    public void MovingPieces_TapShowsTheGuideAndMovesAWrongDropSnapsBackABlackPieceShowsItsValue()
    {
        Harness.OpenLevel(0, 2, 0, "Puzzles"); // Rxa7
        Harness.Do("tap a7");
        GameObject value = GameObject.Find("ValueParticle(Clone)");
        // Tapping the knight on a7 makes a value particle whose text texture is named "texture3".
        Assert.Equal("texture3", value.transform.Find("Text PS").GetComponent<Renderer>().material.GetTexture("_MainTex").name);
        Harness.Do("drag a1 b2", "wait 2");
        // a1 to b2 is not a rook move, so the rook snaps back and no mistake is counted, unlike a
        // legal wrong move in a puzzle.
        Assert.Equal("R.", Harness.At("a1 b2"));
        Assert.Equal(0, Game.numMistakes);
        string screen = Harness.Do("tap a1", "show");
        Assert.Contains("7 *n . . .", screen);
        Assert.Contains("1  R*.*.*.*.*. K .", screen);
        // With the rook selected, '*' marks its guide squares: a2 to a6 (5), the capture on a7 (1)
        // and b1 to f1 up to the king on g1 (5), for 11 active cells.
        Assert.Equal(11, Guide.guideArray.Cast<GameObject>().Count(cell => cell.activeSelf));
        Harness.Do("tap a7", "wait 2");
        // Tapping a7 while the rook is selected plays the capture, and the clean solve saves 3
        // stars.
        Assert.Equal(".R", Harness.At("a1 a7"));
        Assert.Equal(3, Harness.SavedProfile("demo").worlds[0].packages[2].levels[0]);
    }

    static int StarsOnClearedPanel()
    {
        Transform container = GameButtons.instance.levelCleared.transform.Find("Container");
        // Counts how many of Star0, Star1 and Star2 under the cleared panel's Container are
        // active.
        return Enumerable.Range(0, 3).Count(i => container.Find("Star" + i).gameObject.activeSelf);
    }

    [Fact]
    public void Overlays_LevelClearedShowsStarsNextReplayMenuAndAutoNext()
    {
        Harness.OpenLevel(0, 2, 0, "Puzzles");
        Harness.Do(Harness.ExpectedDrag(), "wait 5");
        Assert.True(Shows("LevelCleared"));
        Assert.Equal(3, StarsOnClearedPanel());
        Harness.Do("call GameButtons.CompleteReplayButton");
        Assert.False(Shows("LevelCleared"));
        Assert.Equal("Rn", Harness.At("a1 a7"));
        // One wrong drag before the right one leaves 2 stars on the replayed level.
        Harness.Do("drag a1 b1", "wait 1", Harness.ExpectedDrag(), "wait 5");
        Assert.Equal(2, StarsOnClearedPanel());
        Harness.Do("call GameButtons.CompleteNextButton");
        Assert.Equal(1, Game.numLevel);
        Harness.Do("set SettingsPanel.autoToggle on", Harness.ExpectedDrag(), "wait 5");
        Assert.True(Harness.SavedProfile("demo").autoNextLevelOn);
        // With autoNextLevelOn saved, clearing level 1 goes straight on to level 2 and the cleared
        // panel does not stay up.
        Assert.Equal(2, Game.numLevel);
        Assert.False(Shows("LevelCleared"));
        Harness.Do("set SettingsPanel.autoToggle off", Harness.ExpectedDrag(), "wait 5", "call GameButtons.CompleteMenuButton", "wait 1");
        Assert.Equal("SpaceMap", Harness.Scene);
        // Leaving through the menu button after clearing returns to SpaceMap with package 2
        // selected.
        Assert.Equal(2, Levels.numPackage);
    }

    [Fact]
    public void Overlays_EscapePausesAndThePauseButtonsContinueReplayAndLeave()
    {
        Harness.OpenLevel(1, 1, 2, "Puzzles"); // Qg3+ e5 dxe6+
        // Escape pauses the game, and the drag made while paused leaves the queen on d3.
        Harness.Do("key Escape", "drag d3 g3", "wait 1");
        Assert.True(Shows("LevelPaused"));
        Assert.Equal("Q", Harness.At("d3"));
        // A second Escape resumes play, so the drag then plays Qg3+ and the reply e5 follows.
        Harness.Do("key Escape", "drag d3 g3", "wait 2", "key Escape", "call GameButtons.PauseContinueButton");
        Assert.False(Shows("LevelPaused"));
        Assert.Equal("Qp", Harness.At("g3 e5"));
        Harness.Do("key Escape", "call GameButtons.PauseReplayButton");
        // PauseReplayButton restarts the level with the queen on d3 and the pawn on e7, and clears
        // the paused flag.
        Assert.Equal("Qp", Harness.At("d3 e7"));
        Assert.False(Game.paused);
        Harness.Do("key Escape", "call GameButtons.PauseLevelsButton", "wait 1");
        Assert.Equal("SpaceMap", Harness.Scene);
        Harness.OpenLevel(1, 1, 2, "Puzzles");
        Harness.Do("key Escape", "call GameButtons.PauseMenuButton", "wait 1");
        Assert.Equal("Menu", Harness.Scene);
        Harness.OpenLevel(1, 1, 2, "Puzzles");
        Harness.Do("key Escape", "call GameButtons.PauseSignOutButton", "wait 1");
        Assert.Equal("Login", Harness.Scene);
    }

    [Fact]
    public void Overlays_FiveMistakesFailHelpShowsInstructionsRetryAndExit()
    {
        Harness.OpenLevel(0, 2, 0, "Puzzles");
        for (int i = 0; i < 5; i++)
            Harness.Do("drag a1 b1", "wait 1");
        Harness.Do("wait 4");
        Assert.True(Shows("LevelFailed"));
        Assert.Equal("monster2", GameButtons.instance.FailedMonster.GetComponent<Image>().sprite.name);
        Harness.Do("call GameButtons.LoseReplayButton");
        Assert.False(Shows("LevelFailed"));
        // LoseReplayButton starts the level again with the mistake count back at 0.
        Assert.Equal(0, Game.numMistakes);
        Harness.Do("call GameButtons.HelpButton", "wait 1");
        Assert.True(Shows("InstructionsPanel1"));
        Harness.Do("call Instructions.PlayButton");
        // Returning from the instructions with PlayButton leaves the board as it was, with the
        // rook and the knight still in place.
        Assert.Equal("Rn", Harness.At("a1 a7"));
        Harness.Do("call GameButtons.ExitButton", "wait 1");
        Assert.Equal("SpaceMap", Harness.Scene);
        Harness.OpenLevel(1, 1, 12, "Maze");
        Harness.Do("drag a1 a4", "wait 1", "call GameButtons.GameReplayButton");
        // GameReplayButton puts the maze rook back on a1 after a move.
        Assert.Equal("R.", Harness.At("a1 a4"));
    }

    [Fact]
    public void Timers_GetReadyCountsDownThenTheClockRunsOut()
    {
        Harness.OpenLevel(0, 2, 0, "TimeTrial");
        foreach (string count in new[] { "3", "2", "1", "Go!" })
        {
            Assert.Equal(count, Harness.Shown("Countdown"));
            // The pieces stay inactive for each of the four countdown steps, which last one second
            // each.
            Assert.False(Game.piecesActive);
            Harness.Do("wait 1");
        }
        Harness.Do("wait 0.1");
        Assert.Null(Harness.Shown("Countdown"));
        Assert.Equal("R", Harness.At("a1"));
        Harness.Do(Harness.ExpectedDrag(), "wait 1");
        Assert.Equal(1, TimeTrialStars.numStars);
        // After one star, 53 more seconds run the clock out; the round saves 1 as its test score
        // and offers "try again".
        Harness.Do("wait 53");
        Assert.Equal("0.00", Harness.Shown("Time"));
        Assert.Contains("Text_time trial finished try again", Harness.Do("show"));
        Assert.Equal(1, Harness.SavedProfile("demo").worlds[0].packages[2].test);
        Harness.Do("call GameButtons.TimeTrialFinishedReplayButton");
        // TimeTrialFinishedReplayButton restarts the countdown at 3 with no stars.
        Assert.Equal("3", Harness.Shown("Countdown"));
        Assert.Equal(0, TimeTrialStars.numStars);
    }

    [Fact]
    public void Timers_MovesRunningOutLoseTheLevel()
    {
        Harness.OpenLevel(1, 1, 8, "HitAllTargets");
        Assert.Equal("3", Harness.Shown("Moves"));
        Harness.Do("drag a1 b1", "wait 1", "drag b1 b2", "wait 1");
        // Each move lowers the count from 3. With one move left and a target still unhit, the
        // level has not failed yet.
        Assert.Equal("1", Harness.Shown("Moves"));
        Assert.False(Shows("LevelFailed"));
        Harness.Do("drag b2 b3", "wait 3");
        Assert.Equal("0", Harness.Shown("Moves"));
        // The third move reaches 0 with a target still unhit, which fails the level.
        Assert.True(Shows("LevelFailed"));
    }

    [Fact]
    public void Progress_TheBestStarsOfALevelAreKeptAndItsNumberShown()
    {
        Harness.Start();
        Harness.Do("call Login.TryNowFreeButtonClicked");
        SaveLoad.savedUser.fullVersionNew = true;
        // These are set on the live saved user before entering, so the map lets level 1 of world 1
        // open.
        SaveLoad.savedUser.worlds[1].packages[0].test = 10;
        Harness.Do("call MenuScript.PlayButton", "call ChooseMap.ChooseMapButton 1", "call Map.LevelClick 1", "call Levels.PanelLevelClick 0", "call Instructions.PlayButton"); // 0-0
        // The first castling level of this package shows the number 104.
        Assert.Equal("104", Harness.Shown("NumLevelText"));
        Harness.Do("drag e1 f1", "wait 1", "drag e1 g1", "wait 5");
        // A wrong drag before castling saves 2 stars. The replay without a mistake raises the save
        // to 3, and a later 2-star clear leaves it at 3.
        Assert.Equal(2, Harness.SavedProfile("demo").worlds[1].packages[1].levels[0]);
        Harness.Do("call GameButtons.CompleteReplayButton", "drag e1 g1", "wait 5");
        Assert.Equal(3, Harness.SavedProfile("demo").worlds[1].packages[1].levels[0]);
        Harness.Do("call GameButtons.CompleteReplayButton", "drag e1 f1", "wait 1", "drag e1 g1", "wait 5");
        Assert.Equal(2, Game.numStars);
        Assert.Equal(3, Harness.SavedProfile("demo").worlds[1].packages[1].levels[0]);
    }

    [Fact]
    public void Progress_AWinPastTheNextRatingStepRaisesThePieceRankAndTheCounter()
    {
        Harness.OpenLevel(3, 0, -1, "PlayChess");
        // These values are set after the level is opened, so the Game scene is opened again and
        // shows the rating built from them.
        SaveLoad.savedUser.worlds[0].packages[3].test = 10; // rating 100 + 99 = 199, one short of 200
        SaveLoad.savedUser.worlds[0].packages[3].playChess = 99;
        Harness.Open("Game");
        Harness.Do("call Instructions.PlayButton");
        Assert.Equal("199", Harness.Shown("Rating"));
        Assert.Equal("piece0", PieceAndMonster.instance.piece.GetComponent<SpriteRenderer>().sprite.name);
        foreach (string move in new[] { "h1 h7", "e1 e2", "e2 e3", "e3 e4", "e4 e5", "e5 e6", "h7 e7" })
            Harness.Do("drag " + move, "wait 2");
        Harness.Do("wait 2");
        // The win adds 3 to playChess: 100 + 102 = 202 passes the 200 step, so the piece changes
        // from piece0 to piece1, and the slider shows piece1 reached and piece2 as the next
        // target.
        Assert.Equal("202", Harness.Shown("Rating"));
        Assert.Equal("piece1", PieceAndMonster.instance.piece.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("piece1", PieceSlider.slider.handle.GetComponent<Image>().sprite.name);
        Assert.Equal("piece2", PieceSlider.slider.target.GetComponent<Image>().sprite.name);
        Assert.Equal(202, Harness.SavedProfile("demo").GetRating());
    }
}
