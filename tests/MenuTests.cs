/*
 * Drives the menu scene as a player would and checks what results. Each test starts the game
 * through Play, either with Start or with ToMainMenu to skip the title. It then feeds key names,
 * waits, java messages and png picks through Run or Choose. Results are read from the text dump in
 * Play.Screen, from Play.Log and from a few live components. Play.Restart starts the game again,
 * so the tests can check that saved settings and pictures outlast it.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The menu scene as a player meets it: title, navigation, sound, difficulty and custom pictures.
/// </summary>
public class MenuTests
{
    [Fact]
    public void AnyKeyLeavesTheTitleForTheMainMenuWithMusicAndDeviceId()
    {
        Play.Start();
        // Right after Start the main menu is not yet shown; half a second later the title is.
        Assert.DoesNotContain("MainMenuMain", Play.Screen);
        Play.Run("wait 0.5");
        Assert.Contains("TitleScreen", Play.Screen);

        Play.Run("return", "wait 1");
        string screen = Play.Screen;
        Assert.DoesNotContain("TitleScreen", screen);
        Assert.Contains("CampeonatoButton <highlighted>", screen);
        Assert.Contains("Music (0.0, 0.0) plays menu", screen);
        // The device id is checked only as seven or eight word characters after the label, so any
        // generated id passes.
        Assert.Matches("DeviceIdText \"ID dispositivo: \\w{7,8}\"", screen);
    }

    [Fact]
    public void BigButtonsAndKeysMoveTheHighlightAndClickIt()
    {
        Play.ToMainMenu();
        // The java message b1s moves the highlight to SurvivalButton; b1l later lands on
        // PersonalizarButton after a wait.
        Play.Run("java b1s");
        Assert.Contains("SurvivalButton <highlighted>", Play.Screen);
        Play.Run("space", "k");
        Assert.Contains("AjustesButton <highlighted>", Play.Screen);

        Play.Run("java b1l", "wait 1");
        Assert.Contains("PersonalizarButton <highlighted>", Play.Screen);
        Play.Run("k", "k", "c", "wait 1");
        Assert.Contains("CampeonatoButton <highlighted>", Play.Screen);

        Play.Run("return", "wait 1");
        Assert.Contains("CampeonatoSeleccionVehiculo", Play.Screen);
        Assert.Contains("FlechaButton <highlighted>", Play.Screen);

        Play.Run("k", "l", "wait 0");
        // Once the car is chosen, a Car object stands at x 0.0; the pattern anchors at a line
        // start so only that object's line counts.
        Assert.Matches("(?m)^Car \\(0\\.0, ", Play.Screen);
    }

    [Fact]
    public void HighlightingASurvivalTrackPreviewsItsRoad()
    {
        Play.ToMainMenu();
        Play.Choose(1);
        Play.Choose(1);
        Play.Run("k", "wait 0");
        Assert.Contains("Fase1Button <highlighted>", Play.Screen);
        Assert.Matches("Road0 .* \\[road1\\]", Play.Screen);
    }

    [Fact]
    public void SoundAndMusicSwitchOffAndOnWithTheirIcons()
    {
        Play.ToMainMenu();
        Play.Choose(4);
        Assert.Contains("OffImage [Sonido off]", Play.Screen);
        Assert.DoesNotContain("OnImage [Sonido on]", Play.Screen);
        // AudioListener.pause is a static field that the sound icon drives, and it stays set until
        // sound is switched back on at the end of the test.
        Assert.True(AudioListener.pause);

        Play.Run("k", "l");
        Assert.Contains("OffImage [Música off]", Play.Screen);
        // With music off, the Music source still plays the menu track and only reports itself
        // silent.
        Assert.Matches("Music .* plays menu at .* \\(silent\\)", Play.Screen);

        Play.Run("l", "k", "k", "k", "k", "k", "l");
        Assert.Contains("OnImage [Música on]", Play.Screen);
        Assert.Contains("OnImage [Sonido on]", Play.Screen);
        Assert.False(AudioListener.pause);
    }

    [Fact]
    public void DifficultyIsSavedWhenARaceStartsAndShownAfterARestart()
    {
        Play.ToMainMenu();
        Play.Choose(3);
        Play.Choose(1);
        Play.Run("l");
        Assert.Contains("ValueText \"5\"", Play.Screen);
        Play.Run("l", "k", "l", "k", "l", "k", "k", "k", "l");
        string screen = Play.Screen;
        Assert.Contains("ValueText \"2\"", screen);
        Assert.Contains("ValueText \"Si\"", screen);
        Assert.Contains("RedOn", screen);

        Play.Run("k", "k", "l", "wait 1");
        Play.Choose(2);
        Play.Choose(1);
        Play.Run("l");
        Play.Choose(1);
        Play.Choose(0);
        // After the race has started, the chosen difficulty is read back from live components: two
        // rails, a start scroll velocity of 16 and 5 lives at the chosen index.
        RoadController road = Play.Get<RoadController>("Road Manager");
        Assert.Equal(2, road.railsX.Length);
        Assert.Equal(16, road.startScrollVelocity);
        Assert.Equal(5, Play.Get<Parameters>("Parameters").vidas[Play.Get<Parameters>("Parameters").vidasInd]);

        // After Restart the settings screen must show the same 2 and Si, and Parameters keeps
        // velocidadInd 2, so the choice was saved.
        Play.Restart();
        Play.Run("j", "wait 1");
        Play.Choose(0);
        Assert.Contains("Sprite (0.0, -2.0) [car1]", Play.Screen);
        Assert.Contains("CocheImage [car1]", Play.Screen);
        Play.Choose(2);
        Play.Choose(3);
        Play.Choose(1);
        screen = Play.Screen;
        Assert.Contains("ValueText \"2\"", screen);
        Assert.Contains("ValueText \"Si\"", screen);
        Assert.Equal(2, Play.Get<Parameters>("Parameters").velocidadInd);
    }

    [Fact]
    public void ACustomCarPictureFillsItsSlotAndComesBackAfterARestartUntilReset()
    {
        Play.ToMainMenu();
        Play.Choose(3);
        Play.Choose(0);
        Play.Run("l", "png " + Play.CarPicture);
        // The picture from Play.CarPicture is decoded for its size, so the slot's image shows as
        // picture 30x20.
        Assert.Matches("Coche0Button\\s+Text \"Coche 1\"\\s+Image \\[picture 30x20\\]", Play.Screen);

        Play.Restart();
        Play.Run("j", "wait 1");
        Play.Choose(1);
        Assert.Contains("Sprite (0.0, -2.0) [picture 30x20]", Play.Screen);
        Play.Run("k", "k", "l", "wait 1");
        Play.Choose(3);
        Play.Choose(0);
        Assert.Contains("Image [picture 30x20]", Play.Screen);

        // Ten steps down and a click open Confirmacion; the answer reached with two more steps
        // closes it and keeps the picture.
        for (int i = 0; i < 10; i++) Play.Run("k");
        Play.Run("l");
        Assert.Contains("Confirmacion", Play.Screen);
        Play.Run("k", "k", "l");
        Assert.DoesNotContain("Confirmacion", Play.Screen);
        Assert.Contains("Image [picture 30x20]", Play.Screen);
        // Eleven steps down reach the control whose confirmation, answered one step down, drops
        // the picture and brings back car0, and the later restart shows that this reset was saved
        // too.
        for (int i = 0; i < 11; i++) Play.Run("k");
        Play.Run("l", "k", "l");
        Assert.DoesNotContain("Confirmacion", Play.Screen);
        Assert.Matches(DefaultIcon, Play.Screen);
        Play.Run("space");
        Assert.Contains("Coche0Button <highlighted>", Play.Screen);

        Play.Restart();
        Play.Run("j", "wait 1");
        Play.Choose(3);
        Play.Choose(0);
        Assert.Matches(DefaultIcon, Play.Screen);
    }

    const string DefaultIcon = "Coche0Button.*\\s+Text \"Coche 1\"\\s+Image \\[car0\\]";

    [Fact]
    public void ThePickersErrorCodesShowTheErrorDialogUntilOk()
    {
        Play.ToMainMenu();
        Play.Choose(3);
        Play.Choose(0);
        Play.Run("k", "k", "k", "k", "l", "png err_2");
        // Picker code err_2 opens TextureLoadError naming (data == null); k then l dismisses it.
        Assert.Contains("TextureLoadError", Play.Screen);
        Assert.Contains("(data == null)", Play.Screen);
        Play.Run("k", "l");
        Assert.DoesNotContain("TextureLoadError", Play.Screen);

        Play.Run("png io_excp_denied");
        Assert.Contains("(io_excp_denied)", Play.Screen);
        // io_excp_denied is shown in the dialog and also written to the log as an unexpected
        // error.
        Assert.Contains("Unexpected error in java: io_excp_denied", Play.Log.ToString());
        Play.Run("png err_3");
        Assert.Contains("Image [obstacle0]", Play.Screen);
    }

    [Fact]
    public void JavaTextIsShownAndEscapeQuitsFromTheMenu()
    {
        Play.ToMainMenu();
        Play.Run("java hola");
        Assert.Contains("JavaText \"Java sais: hola\"", Play.Screen);
        // Run returns false once escape is pressed from the menu, and the log records
        // Application.Quit.
        Assert.False(Play.Run("escape"));
        Assert.Contains("Application.Quit", Play.Log.ToString());
    }
}
