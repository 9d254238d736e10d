// The game modes, each played from the Game scene as the player plays it.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ModeTests
{
    /// <summary>
    /// Each access calls Harness.SavedProfile("demo") again, so an assert sees the stored profile
    /// as it stands after the steps that came before it, not as it stood when the test began.
    /// </summary>
    static User Saved { get { return Harness.SavedProfile("demo"); } }

    /// <summary>
    /// This is a substring test on the text that the "show" command returns, so a panel name that
    /// is part of a longer name also counts as shown.
    /// </summary>
    static bool Shows(string panel)
    {
        return Harness.Do("show").Contains(panel);
    }

    [Fact]
    public void Puzzles_AWrongMoveCostsAStarThenTheReplyComesAndEnPassantClears()
    {
        Harness.OpenLevel(1, 1, 2, "Puzzles"); // Qg3+ e5 dxe6+
        // The drag d3 d4 is not the expected Qg3+, so the queen stays on d3, one mistake is
        // counted and the star count drops to 2.
        Harness.Do("drag d3 d4", "wait 1");
        Assert.Equal("Q.", Harness.At("d3 d4"));
        Assert.Equal(1, Game.numMistakes);
        Assert.Equal(2, PuzzlesStars.numStars);
        // The two-second wait lets the scripted reply e7-e5 play after the right move, which the
        // next assert checks.
        Harness.Do("drag d3 g3", "wait 2");
        Assert.Equal("Q.p", Harness.At("g3 e7 e5"));
        // dxe6 is en passant, so the pawn lands on e6 and the black pawn on e5 is removed, leaving
        // both e5 and d5 empty.
        Harness.Do("drag d5 e6", "wait 1");
        Assert.Equal("P..", Harness.At("e6 e5 d5"));
        Harness.Do("wait 4");
        Assert.True(Shows("LevelCleared"));
        // The saved stars for world 1, package 1, level 2 match the in-game count of 2 left by the
        // single mistake.
        Assert.Equal(2, Saved.worlds[1].packages[1].levels[2]);
        // Any exception collected in Frames.Exceptions while the frames ran fails the test.
        Assert.Empty(Frames.Exceptions);
    }

    [Fact]
    public void Puzzles_CastlingMovesTheRookOnBothSidesAlsoAfterAnUnfinishedPromotion()
    {
        Harness.OpenLevel(1, 1, 0, "Puzzles"); // 0-0
        Harness.Do("drag e1 g1", "wait 1");
        Assert.Equal(".RK.", Harness.At("e1 f1 g1 h1"));
        // CompleteNextButton moves on to level 1, which expects queenside castling with check; the
        // rook has to end on d1 and the king on c1.
        Harness.Do("wait 4", "call GameButtons.CompleteNextButton", "drag e1 c1", "wait 1"); // 0-0-0+
        Assert.Equal(".KR.", Harness.At("a1 c1 d1 e1"));
        // Both castling levels were played without a mistake, so the first two stored star counts
        // are 3 and 3.
        Assert.Equal(new[] { 3, 3 }, Saved.worlds[1].packages[1].levels.Take(2));
        // The drag e7 e8 opens the promotion choice, and the test exits while that choice is still
        // open; the castling level reached through the map afterwards must still move its rook.
        Harness.OpenLevel(1, 1, 3, "Puzzles"); // left at the promotion choice for the map and 0-0
        SaveLoad.savedUser.fullVersionNew = true;
        // As the EatAll2 test shows, a test score of 10 on package 0 of world 1 is what opens
        // package 1, so the map click can reach the castling level.
        SaveLoad.savedUser.worlds[1].packages[0].test = 10;
        Harness.Do("drag e7 e8", "call GameButtons.ExitButton", "wait 1", "call ChooseMap.ChooseMapButton 1", "call Map.LevelClick 1");
        Harness.Do("call Levels.PanelLevelClick 0", "call Instructions.PlayButton", "drag e1 g1", "wait 5");
        Assert.Equal(".RK.", Harness.At("e1 f1 g1 h1"));
        Assert.True(Shows("LevelCleared"));
    }

    [Fact]
    public void Puzzles_PromotionToTheWrongPieceIsAMistakeAndMateCagesBlack()
    {
        Harness.OpenLevel(1, 1, 3, "Puzzles"); // e8=N+ Kg6 Nxc7
        Harness.Do("drag e7 e8", "wait 1");
        Assert.True(Shows("PromotionPanel"));
        // Promoting to a queen is the wrong piece, so the pawn goes back to e7 and one mistake is
        // counted; the knight is then chosen to continue.
        Harness.Do("call GameButtons.PromotionChoose q", "wait 1");
        Assert.Equal("P.", Harness.At("e7 e8"));
        Assert.Equal(1, Game.numMistakes);
        Harness.Do("drag e7 e8", "call GameButtons.PromotionChoose n", "wait 2");
        Assert.Equal("Nk", Harness.At("e8 g6"));
        // After Nxc7 clears level 3, CompleteNextButton opens level 4, whose line is Re8+ Rxe8
        // Rxe8#.
        Harness.Do("drag e8 c7", "wait 5", "call GameButtons.CompleteNextButton"); // Re8+ Rxe8 Rxe8#
        Harness.Do("drag e2 e8", "wait 3", "drag e1 e8", "wait 2");
        Assert.True(Game.isMate);
        // Once mate is set, the test looks for exactly four objects named "Cage(Clone)".
        Assert.Equal(4, Object.FindObjectsOfType<Transform>().Count(t => t.name == "Cage(Clone)"));
        // Level 3 keeps 2 stars because of the queen mistake, and level 4, played cleanly, keeps
        // 3.
        Assert.Equal(new[] { 2, 3 }, Saved.worlds[1].packages[1].levels.Skip(3).Take(2));
    }

    [Fact]
    public void TimeTrial_TenSolvedProblemsFinishAndSaveTheStarsAndTime()
    {
        Harness.OpenLevel(0, 2, 0, "TimeTrial");
        // The five-second wait covers the start countdown; the wrong drag a1 b1 leaves the rook on
        // a1.
        Harness.Do("wait 5", "drag a1 b1", "wait 1"); // the first problem wants Rxa7
        Assert.Equal("R.", Harness.At("a1 b1"));
        // Harness.ExpectedDrag gives the right move for whichever problem is showing, so ten loops
        // answer ten problems and bring the star count to 10.
        for (int i = 0; i < 10; i++)
            Harness.Do(Harness.ExpectedDrag(), "wait 1");
        Assert.Equal(10, TimeTrialStars.numStars);
        string screen = Harness.Do("wait 2", "show");
        Assert.Contains("Text_time trial finished great", screen);
        // With a full score of 10, the finished screen has no replay button.
        Assert.DoesNotContain("TimeTrialFinishedReplayButton", screen);
        Assert.Equal(10, Saved.worlds[0].packages[2].test);
        // The live timer is compared with the saved testTime after the round has ended, so the
        // assert only holds if the clock no longer moves once the tenth problem is solved.
        Assert.Equal((int)System.Math.Round(CountDownTime.timer), Saved.worlds[0].packages[2].testTime);
        Harness.Do("call GameButtons.TimeTrialFinishedMenuButton", "wait 1");
        Assert.Equal("SpaceMap", Harness.Scene);
    }

    [Fact]
    public void EatAll_EatingEveryMonsterEarnsAStarAndTheNextBoard()
    {
        Harness.OpenLevel(0, 0, 0, "EatAll");
        Assert.All(Enumerable.Range(0, Files.GetNumProblems()), i => Assert.Equal("EatAll", Files.GetMode(i))); // a replay keeps the round's mode
        Harness.Do("wait 5");
        // The first board has the rook on a1 and three 'm' squares at a5, e5 and e1.
        Assert.Equal("mmRm", Harness.At("a5 e5 a1 e1"));
        // After two of the three captures no star is given yet.
        Harness.Do("drag a1 e1", "wait 1", "drag e1 e5", "wait 1");
        Assert.Equal(0, TimeTrialStars.numStars);
        Harness.Do("drag e5 a5", "wait 1");
        Assert.Equal(1, TimeTrialStars.numStars);
        // The third capture gives the star, and the next board, with a bishop on c1, is already in
        // place.
        Assert.Equal("Bmm", Harness.At("c1 e3 g1"));
    }

    [Fact]
    public void EatAll2_WorldTwosChallengeIsAnUntimedRoundOfItsOwnBoardsThatOpensTheNextPackage()
    {
        Harness.DemoMap(1);
        Harness.Do("call Map.LevelClick 0", "call Levels.PanelTimeTrialClick", "call Instructions.PlayButton");
        Assert.Equal("EatAll2", Game.mode);
        // Harness.Shown gives null here because the round has no visible "Time" element.
        Assert.Null(Harness.Shown("Time"));
        // After one capture, PauseReplayButton puts the board back to its start, with the bishop
        // on d2 and the 'm' on d4 again, and the mode stays EatAll2.
        Harness.Do("drag d2 e3", "key Escape", "call GameButtons.PauseReplayButton");
        Assert.Equal("EatAll2", Game.mode);
        Assert.Equal("Bm", Harness.At("d2 d4"));
        // Each string is one board as a chain of squares: the first is where the piece starts and
        // each next one is a capture. For example, "d2 e3 d4" becomes drag d2 e3, then drag e3 d4.
        string[] boards = { "d2 e3 d4", "h1 h6 c6 c2", "b1 c3 e4 f6", "d1 d7 a4 h4", "e1 e2 f3 g3", "c1 f4 h6 f8", "a8 a1 h1 h8", "g1 f3 d4 b5 a7", "a1 h8 h1 d5", "d4 a4 h4 h8 d8 d1" };
        foreach (string board in boards)
        {
            string[] squares = board.Split(' ');
            for (int i = 1; i < squares.Length; i++)
                Harness.Do("drag " + squares[i - 1] + " " + squares[i], "wait 1");
        }
        Harness.Do("wait 3");
        // Clearing all ten boards stores 10 as the test score of world 1, package 0.
        Assert.Equal(10, Saved.worlds[1].packages[0].test);
        Assert.Contains("Text_time trial finished great", Harness.Do("show"));

        SaveLoad.savedUser.fullVersionNew = true;
        Harness.Do("call GameButtons.TimeTrialFinishedMenuButton", "wait 1", "call ChooseMap.ChooseMapButton 1", "call Map.LevelClick 1");
        // With fullVersionNew set and the score saved, level 1 of world 1 opens and shows its
        // package title.
        Assert.Equal("Special moves and mini games", Harness.Shown("Text_level1-1"));
    }

    [Fact]
    public void HitAllTargets_HittingBothTargetsWithTheLastMoveClearsTheLevel()
    {
        Harness.OpenLevel(1, 1, 8, "HitAllTargets"); // three moves
        // The two 't' squares at g8 and c5 are the targets; the level allows three moves.
        Assert.Equal("tt", Harness.At("g8 c5"));
        Harness.Do("drag a1 b1", "wait 1", "drag b1 b5", "wait 1");
        // Neither move landed on c5 or g8, yet one target already counts as hit, and the "Moves"
        // text reads 1.
        Assert.Equal(1, HitAllTargets.numTargetsHit);
        Assert.Equal("1", Harness.Shown("Moves"));
        Harness.Do("drag b5 b8", "wait 3");
        // The third move counts the second target and clears the level with 3 stars.
        Assert.Equal(3, Game.numStars);
        Assert.True(Shows("LevelCleared"));
        Assert.Equal(3, Saved.worlds[1].packages[1].levels[8]);
    }

    [Fact]
    public void CollectPoints_NoPointsFailSomeGiveTheirStarsAndAReplayStartsFromZero()
    {
        Harness.OpenLevel(1, 1, 10, "CollectPoints"); // pawn 1, knight 3, rook 5 of 9 points, 3 moves
        // This route collects none of the points, and running out of moves shows the failed panel.
        Harness.Do("drag d1 c3", "wait 1", "drag c3 a4", "wait 1", "drag a4 b2", "wait 3");
        Assert.True(Shows("LevelFailed"));
        // The second try collects the knight on d5 and the rook on b6: 3 + 5 = 8 of 9 points,
        // which gives 2 stars.
        Harness.Do("call GameButtons.LoseReplayButton", "drag d1 c3", "wait 1", "drag c3 d5", "wait 1", "drag d5 b6", "wait 3");
        Assert.Equal(2, Game.numStars);
        Assert.True(Shows("LevelCleared"));
        Harness.Do("call GameButtons.CompleteReplayButton");
        // CompleteReplayButton resets the move count to 3 and puts the pawn, rook and knight back
        // on their squares.
        Assert.Equal("3", Harness.Shown("Moves"));
        Assert.Equal("prnN", Harness.At("e3 b6 d5 d1"));
        // Going through e3 takes the pawn as well: 1 + 3 + 5 = 9 points, which gives 3 stars, and
        // the saved level keeps 3.
        Harness.Do("drag d1 e3", "wait 1", "drag e3 d5", "wait 1", "drag d5 b6", "wait 1");
        Assert.Equal(3, Game.numStars);
        Assert.Equal("1", Harness.Shown("Moves"));
        Assert.Equal(3, Saved.worlds[1].packages[1].levels[10]);
    }

    [Fact]
    public void Maze_HolesBlockAndTakingEveryCupClearsTheLevel()
    {
        Harness.OpenLevel(1, 1, 12, "Maze");
        // The rook cannot reach the 'o' square on h1, so it stays on a1.
        Harness.Do("drag a1 h1", "wait 2");
        Assert.Equal("Ro", Harness.At("a1 h1"));
        Harness.Do("drag a1 a8", "wait 1");
        Assert.Equal("Rc", Harness.At("a8 h8"));
        // One 'c' square is still left on h8, so the level is not cleared yet.
        Assert.False(Shows("LevelCleared"));
        Harness.Do("drag a8 h8", "wait 1");
        Assert.True(Shows("LevelCleared"));
        Assert.Equal(3, Saved.worlds[1].packages[1].levels[12]);
    }

    [Fact]
    public void DarkMaze_ThePressedPieceDarkensTheBoardAndTheCupsGiveAStar()
    {
        Harness.OpenLevel(0, 9, 0, "DarkMaze");
        Harness.Do("wait 5", "tap a1", "wait 1");
        SpriteRenderer dark = GameObject.Find("DarkBoard").GetComponent<SpriteRenderer>();
        // Tapping the piece on a1 sets the DarkBoard alpha to 1; the guide cell for (0,0) is in
        // the guide, but its sprite is not shown.
        Assert.Equal(1f, dark.material.color.a);
        Assert.True(Guide.IsInGuide(0, 0) && !Guide.guideArray[0, 0].GetComponent<SpriteRenderer>().enabled);
        Harness.Do("drag a1 a8", "wait 1", "drag a8 h8", "wait 1", "drag h8 h1", "wait 2");
        Assert.Equal(1, TimeTrialStars.numStars);
        // Taking the cups gives the star, sets the board alpha back to 0 and loads the next board,
        // with a bishop on b1 and a cup on f1.
        Assert.Equal(0f, dark.material.color.a);
        Assert.Equal("Bc", Harness.At("b1 f1"));
    }

    [Fact]
    public void ArrangePieces_DroppedPiecesSwapAndTheStartingRowsEarnAStar()
    {
        Harness.OpenLevel(0, 1, 0, "ArrangePieces"); // a pawn on e4
        Harness.Do("wait 5", "drag e4 d1", "wait 2");
        // Dropping the e4 pawn on d1 swaps it with the queen there, instead of the drop being
        // refused.
        Assert.Equal("QP", Harness.At("e4 d1"));
        // The second drag swaps them back; the pawn then goes to e2, and that arrangement earns
        // the star.
        Harness.Do("drag e4 d1", "wait 2", "drag e4 e2", "wait 1");
        Assert.Equal(1, TimeTrialStars.numStars);
    }

    /// <summary>
    /// A breadth-first search over knight moves that returns the drag commands for a shortest
    /// route. If to equals from, the route is empty. If to is not a square that can be reached, the
    /// queue runs dry and Dequeue throws.
    /// </summary>
    static IEnumerable<string> KnightPath(string from, string to)
    {
        // back maps each reached square to the square it was reached from; from maps to null,
        // which marks the start for the walk back.
        Dictionary<string, string> back = new Dictionary<string, string> { { from, null } };
        Queue<string> queue = new Queue<string>(new[] { from });
        while (!back.ContainsKey(to))
        {
            string square = queue.Dequeue();
            foreach (int[] d in new[] { new[] { 1, 2 }, new[] { 2, 1 }, new[] { 2, -1 }, new[] { 1, -2 }, new[] { -1, -2 }, new[] { -2, -1 }, new[] { -2, 1 }, new[] { -1, 2 } })
            {
                // A square is two chars, so the offset is added to the file letter and the rank
                // digit. For example, g1 with (-1,2) gives f3, and with (2,1) gives i2, which the
                // bounds check drops.
                string next = "" + (char)(square[0] + d[0]) + (char)(square[1] + d[1]);
                if (next[0] >= 'a' && next[0] <= 'h' && next[1] >= '1' && next[1] <= '8' && !back.ContainsKey(next))
                {
                    back[next] = square;
                    queue.Enqueue(next);
                }
            }
        }
        List<string> path = new List<string>();
        // The walk goes from to back to the start and inserts at the front, so the drags come out
        // in playing order. For g1 to f3 the result is the single drag "drag g1 f3".
        for (string square = to; back[square] != null; square = back[square])
            path.Insert(0, "drag " + back[square] + " " + square);
        return path;
    }

    [Fact]
    public void Coordinates_TheKnightReachingTheNamedSquareEarnsAStar()
    {
        Harness.OpenLevel(0, 8, 0, "Coordinates");
        Harness.Do("wait 5");
        string target = Harness.Shown("CoordinatesText");
        foreach (string drag in KnightPath("g1", target))
        {
            Assert.Equal(0, TimeTrialStars.numStars);
            Harness.Do(drag, "wait 1");
        }
        Assert.Equal(1, TimeTrialStars.numStars);
        // After the star, a new square name is shown.
        Assert.NotEqual(target, Harness.Shown("CoordinatesText"));
    }

    [Fact]
    public void SpecialAgent_CupsEarnAStarAStepIntoCheckIsSentBackAndATakenGuardGoes()
    {
        Harness.OpenLevel(0, 5, 0, "SpecialAgent");
        // Two king steps reach the cup and earn the star; the next board has the king on d1, an
        // 'n' on d4 and a cup on e3.
        Harness.Do("wait 5", "drag e1 f1", "wait 1", "drag f1 g1", "wait 1");
        Assert.Equal(1, TimeTrialStars.numStars);
        Assert.Equal("Knc", Harness.At("d1 d4 e3"));
        Harness.Do("drag d1 d2", "wait 1", "drag d2 e2", "wait 2"); // the knight on d4 guards e2
        Assert.Equal(".K.", Harness.At("d1 d2 e2"));
        // The step into the knight's guard on e2 sends the king back to d2 and counts one mistake.
        Assert.Equal(1, Game.numMistakes);
        Harness.Do("drag d2 d3", "wait 1", "drag d3 d4", "wait 2");
        Assert.Equal("K", Harness.At("d4"));
        // Moving onto d4 takes the knight, and no piece with color "Black" is left.
        Assert.DoesNotContain(Object.FindObjectsOfType<Piece>(), piece => piece.color == "Black"); // the taken knight is gone

        TimeTrialStars.numStars = 5;
        // The star count is set to 5 before a new problem is built, so the assert below checks
        // that the walk gave no star.
        SpecialAgent.CreateRandomProblem(); // the bishop on e4 guards the cup on c6
        Harness.Do("drag e1 d2", "wait 1", "drag d2 c3", "wait 1", "drag c3 c4", "wait 1", "drag c4 c5", "wait 1", "drag c5 c6", "wait 2");
        Assert.Equal("Kc", Harness.At("c5 c6"));
        // The king ends on c5 with the cup still on c6, and the count stays at 5.
        Assert.Equal(5, TimeTrialStars.numStars);
    }
}
