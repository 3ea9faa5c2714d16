/*
 * Each test starts from a fresh main menu through Play.ToMainMenu, which gives it an empty
 * PlayerPrefs file, and steers the menus with Play's key presses. StartRace(1) opens survival, 0 a
 * championship and 2 versus. The tests then judge the game by the printed screen, by the analytics
 * lines in Play.Log, by PlayerPrefs and by public fields of the scene's components. HitBy and
 * CrashUntilGameOver force collisions, so the tests don't have to wait for the game to steer the
 * car into something.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The four races and their results screens, reached from the menu as a player reaches them.
/// </summary>
public class RaceTests
{
    static bool IsObstacle(GameObject o) { return o.tag == "Obstacle"; }
    /// <summary>
    /// The component converts to bool, so this is true only when the object carries a
    /// StarController.
    /// </summary>
    static bool IsStar(GameObject o) { return o.GetComponent<StarController>(); }

    /// <summary>Waits, out of harm's way, for the game's next obstacle or star that matches, and puts
    /// it on the car.</summary>
    static void HitBy(Func<GameObject, bool> what, string carName = "PlayerCar")
    {
        // The car is looked up by name because the second car's name differs between a plain and a
        // personalized versus race.
        var car = Play.Get<PlayerCar>(carName);
        bool inmortal = car.inmortal;
        // Immortality keeps the car alive while the wait runs, which can take up to 1800 frames;
        // its earlier value is put back before the hit.
        car.SetInmortal(true);
        GameObject thing = null;
        // The closure stores the match in thing. Requiring y above 0 picks an object that is still
        // ahead and not one already passing off screen.
        Play.WaitFor(() => (thing = Engine.Objects.FirstOrDefault(o => what(o) && o.transform.position.y > 0)) != null);
        // Restoring the flag before the move makes the hit count, unless the car was already
        // immortal.
        car.SetInmortal(inmortal);
        thing.transform.position = car.transform.position;
        // One frame lets the overlap register as a collision.
        Play.Run("wait 0");
    }

    /// <summary>
    /// Everything printed since the last Play.Restart, analytics lines included.
    /// </summary>
    static string Log { get { return Play.Log.ToString(); } }

    /// <summary>Crashes the survival car until the game is over, each time once it drives again.</summary>
    static void CrashUntilGameOver()
    {
        while (!GameObject.Find("Results"))
        {
            // After each crash the car is not controlable until it recovers, so each hit waits for
            // control first.
            Play.WaitFor(() => Play.Get<PlayerCar>("PlayerCar").controlable);
            HitBy(IsObstacle);
            // Either the results panel shows up, which ends the loop, or the car recovers for the
            // next crash.
            Play.WaitFor(() => GameObject.Find("Results") || Play.Get<PlayerCar>("PlayerCar").controlable);
        }
    }

    [Fact]
    public void SurvivalMovesByOneAndTwoButtonsCollectsCoinsAndEndsInTheScore()
    {
        Play.ToMainMenu();
        Play.StartRace(1);
        Assert.Contains("CountDown", Play.Screen);
        // The countdown is gone after 2.5 seconds.
        Play.Run("wait 2.5");
        Assert.DoesNotContain("CountDown", Play.Screen);
        var car = Play.Get<PlayerCarSurvival>("PlayerCar");
        Transform arrow = GameObject.Find("DirectionArrow").transform;
        // At the start the arrow points one lane left of the car.
        Assert.Equal(-2, arrow.position.x);

        car.SetInmortal(true);
        Play.Run("j", "wait 1");
        Assert.Equal(-2, car.transform.position.x);
        Assert.Equal(0, arrow.position.x);
        // The second button moves the car back to 0, and the arrow then leaves the screen.
        Play.Run("c", "wait 1");
        Assert.Equal(0, car.transform.position.x);
        Assert.DoesNotContain("DirectionArrow", Play.Screen);
        car.SetInmortal(false);

        HitBy(IsStar);
        Assert.Equal(1, Play.Get<GameControllerSurvival>("GameManager").coinsCollected);
        HitBy(IsObstacle);
        // One obstacle removes one heart: Heart1 stays and Heart2 goes.
        Assert.Contains("Heart1", Play.Screen);
        Assert.DoesNotContain("Heart2", Play.Screen);
        Assert.True(car.drifting);
        // While the car is drifting, the button does not move it, so x stays 0.
        Play.Run("c", "wait 0.5");
        Assert.Equal(0, car.transform.position.x);
        Play.WaitFor(() => car.controlable);
        // Once control returns, the car is back at its start spot and is no longer immortal.
        Assert.Equal(new Vector3(0, -6, 0).ToString(), car.transform.position.ToString());
        Assert.False(car.inmortal);

        CrashUntilGameOver();
        var game = Play.Get<GameControllerSurvival>("GameManager");
        // Score, time and the saved record are all the whole seconds of game.time, truncated.
        int seconds = (int)game.time;
        string screen = Play.Screen;
        Assert.Contains("ScoreText \"" + seconds + "\"", screen);
        Assert.Contains("CoinsText \"1\"", screen);
        Assert.Contains("TimeText \"" + seconds + "s\"", screen);
        // A first game in a fresh prefs file shows no NewRecord mark.
        Assert.DoesNotContain("NewRecord", screen);
        Assert.Contains("Analytics event Survival: ", Log);
        Assert.Contains("Monedas recogidas=1", Log);
        Assert.Equal(seconds, PlayerPrefs.GetInt("ScoreSurvival"));
    }

    [Fact]
    public void ResultsPlayAgainReloadsTheRaceMarksARecordAndExitGoesToTheMenu()
    {
        Play.ToMainMenu();
        Play.StartRace(1);
        CrashUntilGameOver();
        int first = PlayerPrefs.GetInt("ScoreSurvival");

        // One press down highlights the play again button.
        Play.Run("k");
        Assert.Contains("PlayAgainButton <highlighted>", Play.Screen);
        Play.Run("l");
        Assert.DoesNotContain("resultsPanel", Play.Screen);
        Play.Run("wait 1");
        // Splitting on the text gives one more piece than it has occurrences: one load of Scene02
        // for the first race and one for the replay.
        Assert.Equal(2, Log.Split("Loading scene Scene02").Length - 1);
        // The replay starts with full hearts again.
        Assert.Contains("Heart2", Play.Screen);
        Play.Get<PlayerCar>("PlayerCar").SetInmortal(true);
        // Twenty immortal seconds make this game outlast the first one, so the score beats the
        // record and NewRecord shows.
        Play.Run("wait 20");
        Play.Get<PlayerCar>("PlayerCar").SetInmortal(false);
        CrashUntilGameOver();
        Assert.True(PlayerPrefs.GetInt("ScoreSurvival") > first);
        Assert.Contains("NewRecord", Play.Screen);

        // Two presses reach the exit button, which loads the main menu and its music.
        Play.Run("k", "k", "l", "wait 1");
        Assert.Equal("MainMenu", Engine.LoadedLevel);
        Assert.Contains("TitleScreen", Play.Screen);
        Assert.Contains("Music (0.0, 0.0) plays menu", Play.Screen);
    }

    [Fact]
    public void ScoresGetAThousandsDotAndVersusTimesHundredths()
    {
        Play.ToMainMenu();
        Play.StartRace(1);
        ResultsMenu results = Play.Get<GameController>("GameManager").resultsMenu;
        results.SetParameters(12345, 7, 411);
        // Thousands get a dot: 12345 prints as "12.345", and 1005 as "1.005" with the zeros kept.
        // Scores under 1000 get no dot.
        Assert.Equal("12.345", results.scoresText[0].text);
        Assert.Equal("411s", results.scoresText[2].text);
        results.SetParameters(999, 7, 411);
        Assert.Equal("999", results.scoresText[0].text);
        results.SetParameters(1005, 7, 411);
        Assert.Equal("1.005", results.scoresText[0].text);
        results.SetParametersVersus("Jugador\n1", 63.457f);
        // Versus time prints seconds, a colon and the hundredths cut off rather than rounded:
        // 63.457 gives 63 and 45.7, printed "63:45".
        Assert.Equal("63:45", results.scoresText[2].text);
    }

    [Fact]
    public void DirectionArrowShowsTheNextLaneAndTurnsBackAtTheEdges()
    {
        Play.ToMainMenu();
        Play.Choose(3);
        Play.Choose(1);
        Play.Run("l", "k", "k", "k", "k", "k", "k", "k", "l", "wait 1");
        Play.Choose(2);
        Play.StartRace(1);
        Play.Run("wait 2.5");
        var car = Play.Get<PlayerCar>("PlayerCar");
        car.SetInmortal(true);
        Transform arrow = GameObject.Find("DirectionArrow").transform;
        Assert.Equal(new[] { -4f, -2f, 0f, 2f, 4f }, car.road.railsX);
        Assert.Equal(-2, arrow.position.x);

        float[] arrowX = new float[6];
        for (int i = 0; i < arrowX.Length; i++)
        {
            Play.Run("j", "wait 1");
            arrowX[i] = arrow.position.x;
        }
        // The car moves to where the arrow pointed, and the arrow then shows the next lane. From 0
        // the steps go: car -2, arrow -4; car -4, arrow turns back to -2; then 0, 2 and 4, and at
        // 4 the arrow turns back to 2.
        Assert.Equal(new[] { -4f, -2f, 0f, 2f, 4f, 2f }, arrowX);
        Assert.Equal(4, car.transform.position.x);
        // When the arrow points left it is turned 90 degrees.
        Assert.Equal(90, arrow.localEulerAngles.z);

        // Setting the rail by hand shows that at each edge the arrow points inward and movingLeft
        // follows it.
        car.rail = 0;
        car.SetDirectionArrow(arrow);
        Assert.Equal(-2, arrow.position.x);
        Assert.False(car.movingLeft);
        car.rail = 4;
        car.SetDirectionArrow(arrow);
        Assert.Equal(2, arrow.position.x);
        Assert.True(car.movingLeft);
    }

    [Fact]
    public void AnInmortalCarIgnoresObstaclesButNotStars()
    {
        Play.ToMainMenu();
        Play.StartRace(1);
        Play.Run("wait 2.5");
        var car = Play.Get<PlayerCar>("PlayerCar");
        car.SetInmortal(true);
        // HitBy keeps the car immortal here, so the obstacle takes no heart and causes no drift,
        // but the star still adds a coin.
        HitBy(IsObstacle);
        HitBy(IsStar);
        Assert.Contains("Heart2", Play.Screen);
        Assert.False(car.drifting);
        Assert.Equal(1, Play.Get<GameControllerSurvival>("GameManager").coinsCollected);
    }

    [Fact]
    public void ChampionshipRunsThreeCircuitsWithPositionsStandingsAndTheCup()
    {
        Play.ToMainMenu();
        Play.StartRace(0);
        Assert.Equal("Scene05", Engine.LoadedLevel);
        Play.Run("wait 2.5");
        var championship = Play.Get<ChampionshipController>("Championship Manager");

        for (int circuit = 0; circuit < 3; circuit++)
        {
            Assert.Equal(circuit, championship.actualCircuit);
            bool finishLineSeen = false;
            // The |= runs on every frame and keeps the sighting, because the finish line need not
            // still be there when the circuit results show.
            Play.Drive(() => (finishLineSeen |= GameObject.Find("FinishLine") != null) && GameObject.Find("CircuitResults"));
            Assert.True(finishLineSeen);
            Assert.Contains("PositionText \"1\"", Play.Screen);
            Assert.Matches("Row0\\s+Name \"Jugador\"\\s+Points \"\\+10\"", Play.Screen);
            Assert.Contains("Analytics event Championship_Circuit: ", Log);

            // This opens the standings, where the points are the running total of 10 per win.
            Play.Run("wait 0.5", "k", "l");
            Assert.Matches("Row0\\s+Name \"Jugador\"\\s+Points \"" + 10 * (circuit + 1) + "\"\\s+Arrow \\[" + (circuit == 0 ? "arrowUp" : "arrowSame") + "\\]", Play.Screen);
            if (circuit == 0)
            {
                // On the first standings only, extra presses are made that must end with no
                // Confirmation on screen.
                Play.Run("k", "l", "k", "k", "l");
                Assert.DoesNotContain("Confirmation", Play.Screen);
                Play.Run("k");
            }
            Play.Run("l", "wait 3.5");
        }

        // Three wins give 30. The order 30, 18, 9, 3 fits 10, 6, 3 and 1 points per finishing
        // place.
        Assert.Equal(new[] { 30, 18, 9, 3 }, championship.playerIndices.Select(i => championship.playerScore[i]));
        Assert.Contains("PositionImage [position0]", Play.Screen);
        Assert.Contains("CupImage [cup0]", Play.Screen);
        Assert.Contains("Analytics event Championship_Finish: ", Log);
    }

    [Fact]
    public void ChampionshipStandingsMarkWhoMovedAheadAndWhoFellBack()
    {
        Play.ToMainMenu();
        Play.StartRace(0);
        Play.Run("wait 0");
        var championship = Play.Get<ChampionshipController>("Championship Manager");
        // Each argument is that player's place, 0 for first. Player 3 gets 10, player 0 gets 6,
        // player 1 gets 3 and player 2 gets 1, so the ranking is 3, 0, 1, 2.
        championship.InsertNewScores(1, 2, 3, 0);
        Assert.Equal(new[] { 3, 0, 1, 2 }, championship.playerIndices);
        // The values are per player. The trace fits a starting order of 0, 1, 2, 3, with 0 for
        // moved up, 1 for fell back and 2 for unchanged.
        Assert.Equal(new[] { 1, 1, 1, 0 }, championship.playerUpDown);
        championship.InsertNewScores(0, 1, 3, 2);
        Assert.Equal(new[] { 0, 3, 1, 2 }, championship.playerIndices);
        // Second round: 6+10=16, 3+6=9, 1+1=2, 10+3=13, so player 0 passes player 3. Players 1 and
        // 2 keep their rows and get 2.
        Assert.Equal(new[] { 16, 9, 2, 13 }, championship.playerScore);
        Assert.Equal(new[] { 0, 2, 2, 1 }, championship.playerUpDown);
    }

    [Fact]
    public void AnEnemyHitSlowsTheChampionshipCarWhichThenSpeedsBackUp()
    {
        Play.ToMainMenu();
        Play.StartRace(0);
        Play.Run("wait 3");
        var road = Play.Get<RoadController>("Road Manager");
        GameObject enemy = GameObject.Find("Enemy2");
        enemy.transform.position = GameObject.Find("PlayerCar").transform.position;
        Play.Run("wait 2");
        // After an enemy hit the road scrolls at less than half speed, and the car is immortal for
        // a while.
        Assert.True(road.scrollVelocity < road.startScrollVelocity / 2);
        Assert.True(Play.Get<PlayerCar>("PlayerCar").inmortal);
        Play.Run("wait 6");
        // Six seconds later the speed is back to exactly its starting value.
        Assert.Equal(road.startScrollVelocity, road.scrollVelocity);
    }

    [Fact]
    public void AnObstacleTakesBothButtonsFromTheChampionshipCarUntilItsSpinEnds()
    {
        Play.ToMainMenu();
        Play.StartRace(0);
        Play.Run("wait 2.5");
        var car = Play.Get<PlayerCar>("PlayerCar");
        GameObject obstacle = Play.Get<GameController>("GameManager").obstaclesPrefabs[0];
        UnityEngine.Object.Instantiate(obstacle, car.transform.position, new Quaternion());
        // The right button is pressed one frame after the hit, yet the car stays at x 0 and not
        // controlable.
        Play.Run("wait 0", "c", "wait 0.5");
        Assert.False(car.controlable);
        Assert.Equal(0, car.transform.position.x);
    }

    [Fact]
    public void AutowinChampionshipIsWonByButtonOneOverThreeCircuits()
    {
        Play.ToMainMenu();
        Play.Choose(3);
        Play.Choose(1);
        // This settings sequence is the one that lets one button win; the championship then loads
        // Scene04 and not Scene05.
        Play.Run("k", "l", "k", "k", "k", "k", "k", "k", "l", "wait 1");
        Play.Choose(2);
        Play.StartRace(0);
        Assert.Equal("Scene04", Engine.LoadedLevel);

        for (int circuit = 0; circuit < 3; circuit++)
        {
            // One press of the first button after the countdown is enough for first place.
            Play.Run("wait 3", "j");
            Play.WaitFor(() => GameObject.Find("CircuitResults"));
            Assert.Contains("PositionText \"1\"", Play.Screen);
            Play.Run("wait 0.5", "k", "l");
            Assert.Matches("Row0\\s+Name \"Jugador\"\\s+Points \"" + 10 * (circuit + 1) + "\"", Play.Screen);
            Play.Run("l", "wait 0.5");
        }

        Assert.Contains("PositionImage [position0]", Play.Screen);
        Assert.Contains("CupImage [cup0]", Play.Screen);
    }

    [Fact]
    public void VersusPlayersMoveByTheirButtonsAndTouchesUntilOneLosesEveryHeart()
    {
        Play.ToMainMenu();
        Play.StartRace(2);
        Assert.Equal("Scene03", Engine.LoadedLevel);
        Play.Run("wait 2.5");
        Transform car1 = GameObject.Find("PlayerCar").transform, car2 = GameObject.Find("PlayerCar P2").transform;
        Assert.Equal(-3, car1.position.x);
        Assert.Equal(1, car2.position.x);

        foreach (Transform car in new[] { car1, car2 }) car.GetComponent<PlayerCar>().SetInmortal(true);
        // A touch at x 100 moves player one right and a touch at 600 moves player two right. The
        // keys j and c move them left.
        Play.Run("touch 100", "touch 600", "wait 1");
        Assert.Equal(-1, car1.position.x);
        Assert.Equal(3, car2.position.x);
        Play.Run("j", "c", "wait 1");
        Assert.Equal(-3, car1.position.x);
        Assert.Equal(1, car2.position.x);
        // A touch that stays held moves nothing, while the new touch at 600 still moves player
        // two.
        Input.AddTouch(100, TouchPhase.Stationary);
        Play.Run("touch 600", "wait 1");
        Assert.Equal(-3, car1.position.x);
        Assert.Equal(3, car2.position.x);

        Play.Run("wait 2");
        // Player two loses a heart to an obstacle on the right half.
        HitBy(o => IsObstacle(o) && o.transform.position.x > 0, "PlayerCar P2");
        Assert.DoesNotContain("HeartP22", Play.Screen);
        while (!GameObject.Find("Results"))
        {
            // Each wait gives player one time to recover before the next hit on the left half,
            // until the results show player two as the winner.
            Play.Run("wait 3.5");
            HitBy(o => IsObstacle(o) && o.transform.position.x < 0);
        }
        string screen = Play.Screen;
        Assert.Contains("ScoreText \"Jugador\\n2\"", screen);
        Assert.Matches("TimeText \"\\d+:\\d\\d\"", screen);
        Assert.Contains("Ganador=2", Log);
        Assert.True(PlayerPrefs.HasKey("ScoreVersus"));
    }

    [Fact]
    public void APersonalizedPlayerTwoGetsTheChosenLivesToo()
    {
        Play.ToMainMenu();
        Play.PersonalizeFirstCar();
        Play.Choose(1);
        // After these menu steps the personalized second car loses the race at its first hit, so
        // player one wins.
        Play.Run("k", "k", "k", "k", "k", "l", "l", "k", "k", "l", "wait 1");
        Play.Choose(2);
        Play.StartRace(2);
        Play.Run("wait 2.5");
        Play.Get<PlayerCar>("PlayerCar").SetInmortal(true);
        HitBy(o => IsObstacle(o) && o.transform.position.x > 0, "PlayerCarP2");
        Assert.Contains("ScoreText \"Jugador\\n1\"", Play.Screen);
    }

    [Fact]
    public void RGivesThePersonalizedCarItsSpriteBackAndEscapeLeavesTheRace()
    {
        Play.ToMainMenu();
        Play.PersonalizeFirstCar();
        Play.Choose(2);
        Play.StartRace(1);
        // The personalized car shows the shipped 30 by 20 picture and has no trail.
        Assert.Contains("Sprite (0.0, -6.0) [picture 30x20]", Play.Screen);
        Assert.DoesNotContain("Trail", Play.Screen);
        // The r key swaps the picture back to the plain car sprite.
        Play.Run("r");
        Assert.Contains("Sprite (0.0, -6.0) [car]", Play.Screen);

        // Escape leaves the race for the main menu and its music.
        Play.Run("escape", "wait 0.5");
        Assert.Equal("MainMenu", Engine.LoadedLevel);
        Assert.Contains("Music (0.0, 0.0) plays menu", Play.Screen);
    }
}
