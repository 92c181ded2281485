/*
 * Runs the whole game through Program. The constructor points PERSISTENT_DATA_PATH at a new
 * temporary directory, sets a 1920 by 1080 screen, starts the program and lets two frames pass.
 * Each test then feeds Program.Execute text commands: clicks by object name, touches with finger
 * id, phase and pixel position, presses and frame counts. It reads the results back from the scene
 * and from the game object of Game.GetInstance. Animator parameters, UI texts, sprite names,
 * positions and Engine's recorded labels and buttons all serve as evidence. Calling Program.Start
 * again restarts on the same data directory, which is how saved progress is checked.
 */
using System;
using System.IO;
using System.Linq;
using Core;
using UnityEngine;
using Xunit;

// One test for each thing the game offers, through the scripts as the example joins them, driven by the example's own commands.
public class SessionTests
{
    #region fields

    /// <summary>
    /// Handed to the game through PERSISTENT_DATA_PATH; settings.bin is expected to appear here.
    /// </summary>
    private readonly string dataPath = Directory.CreateTempSubdirectory().FullName;
    private readonly Game game = Game.GetInstance();

    #endregion fields

    #region methods

    public SessionTests()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", this.dataPath);
        // Starts with the scene menu rather than the OnGUI menu; only the last test switches over.
        Program.UseMenuMain = false;
        // Swipe's pixel numbers are worked out for this screen size.
        Screen.width = 1920;
        Screen.height = 1080;
        Program.Start();
        // Two frames take start-up to the main menu, after which the Initializer object is gone.
        Run("frames 2");
    }

    private static void Run(params string[] commands)
    {
        foreach (var command in commands)
        {
            Program.Execute(command);
        }
    }

    // Swipes along level 1's row 1, from tile `from` to tile `to`, a tile a frame; the camera shows a tile as 200 pixels.
    private static void Swipe(int from, int to)
    {
        // Worked: tile 0 is touched at x 460 and tile 3 at 1060, so the screen centre, 960, falls
        // on tile 2.5 of the row.
        for (var x = from; x <= to; x++)
        {
            // The first touch begins and the rest move, with one frame after each, so each tile is
            // crossed in its own frame.
            Run("touch 0 " + (x == from ? "Began " : "Moved ") + (460 + 200 * x) + " 440", "frames 1");
        }
    }

    // Level 1 swiped from start to finish, walked, and back to the menu.
    private static void PlayLevelOne()
    {
        // Two frames let the level load, 110 frames walk to the finish and 260 more return to the
        // menu, as PlayLevelOneToTheFinish checks step by step.
        Run("click normalModeButton", "click 1", "frames 2");
        Swipe(0, 5);
        Run("frames 110", "frames 260");
    }

    private static bool Shown(string name)
    {
        // Reads the isShown flag the Animator stub records; the dictionary indexer throws if that
        // flag was never set.
        return GameObject.Find(name).GetComponent<Animator>().parameters["isShown"];
    }

    private static string Text(string name)
    {
        // The first UI Text under the object, such as a button's label.
        return GameObject.Find(name).GetComponentInChildren<UnityEngine.UI.Text>().text;
    }

    private static string Sprite(string name)
    {
        return GameObject.Find(name).GetComponent<SpriteRenderer>().sprite.name;
    }

    private static float PlayerX()
    {
        return GameObject.Find("Player").transform.position.x;
    }

    [Fact]
    public void StartReachesTheMenuWithTheTileSpritesInData()
    {
        // Start-up fills Data with floor, current and marked sprite lists, six floor sprites in
        // all, before the menu shows.
        var data = GameObject.Find("Data").GetComponent<Data>();
        Assert.Equal(6, data.FloorSprites.Count);
        Assert.Equal("deadend_4floor", data.FloorSprites[1].name);
        Assert.Equal("2side_2current", data.CurrentSprites[2].name);
        Assert.Equal("closed_1marked", data.MarkedSprites[0].name);
        Assert.Null(GameObject.Find("Initializer"));
        Assert.True(Shown("normalModeButton"));
    }

    [Fact]
    public void MainMenuAndOptionsButtons()
    {
        // The options panel replaces the main menu; deButton swaps itself for enButton.
        Run("click optionsButton");
        Assert.True(Shown("optionsPanel") && Shown("deButton") && Shown("musicOnToggle") && !Shown("normalModeButton"));

        Run("click deButton");
        Assert.Equal("Normal Mode", Text("normalModeButton"));
        Assert.True(Shown("enButton") && !Shown("deButton"));

        var music = GameObject.Find("MusicSource").GetComponent<AudioSource>();
        // Clicking musicOnToggle stops the music and soundOnToggle sets the listener volume to 0;
        // the Off toggles undo both.
        Run("click musicOnToggle");
        Assert.False(music.isPlaying);
        Run("click musicOffToggle", "click soundOnToggle");
        Assert.True(music.isPlaying);
        Assert.Equal(0, AudioListener.volume);

        Run("click soundOffToggle", "click optionsBackButton", "click creditsButton");
        Assert.Equal(1, AudioListener.volume);
        Assert.True(Shown("creditsPanel") && !Shown("optionsPanel"));

        // quitButton stops the engine loop while the menu stays shown.
        Run("click creditsBackButton", "click quitButton");
        Assert.True(Shown("normalModeButton"));
        Assert.False(Engine.Running);
    }

    [Fact]
    public void LevelSelectShowsUnlockedLevelsAndStartsThem()
    {
        // Only unlocked levels get a button: 1 shows and 2 does not, and with no upgrade owned
        // there is no upgradeOneButton.
        Run("click normalModeButton");
        Assert.True(Shown("normal"));
        Assert.NotNull(GameObject.Find("1"));
        Assert.Null(GameObject.Find("2"));
        Assert.Null(GameObject.Find("upgradeOneButton"));

        // A 20-pixel upward drag sets the Levels2 parameter on the Levels1 animator, in both
        // normal and endless mode.
        Run("touch 0 Began 500 500", "frames 1", "touch 0 Moved 500 520", "frames 1");
        Assert.True(GameObject.Find("Levels1").GetComponent<Animator>().parameters["Levels2"]);

        Run("click 1", "frames 2");
        Assert.NotNull(GameObject.Find("GameManager"));
        Assert.Equal(GameMode.SINGLE, this.game.Mode);

        // Restarts the program to reach endlessModeButton, which starts the same level in DOUBLE
        // mode.
        Program.Start();
        Run("frames 2", "click endlessModeButton", "touch 0 Began 500 500", "frames 1", "touch 0 Moved 500 520", "frames 1");
        Assert.True(GameObject.Find("Levels1").GetComponent<Animator>().parameters["Levels2"]);

        Run("click 1", "frames 2");
        Assert.Equal(GameMode.DOUBLE, this.game.Mode);
    }

    [Fact]
    public void ShopRefusesWithoutCoinsAndBuys()
    {
        // With no coins the buy does nothing and shopButtonOne reads 0; after level one it reads
        // 3, as the highscores test's Coins: 3.
        Run("click shopButton", "click shopButtonOne");
        Assert.True(Shown("shopPanel"));
        Assert.Equal("0", Text("shopButtonOne"));
        Assert.Empty(this.game.GetUpgrades());

        Run("click shopBackButton");
        PlayLevelOne();
        Run("click shopButton");
        Assert.Equal("3", Text("shopButtonOne"));

        // After clicking both buttons, only upgrade 0 is owned.
        Run("click shopButtonTwo", "click shopButtonOne");
        Assert.Equal(new[] { 0 }, this.game.GetUpgrades().Select(u => u.Id));
    }

    [Fact]
    public void HighscoresListTheStoredScores()
    {
        PlayLevelOne();
        Run("click highscoresButton");
        Assert.True(Shown("highscoresPanel"));
        // One pass of level one gives 130 points and three coins, without the chest.
        Assert.Equal("Level: 1 - Score: 130 - Chest: False - Coins: 3\n", Text("highscoresPanel"));
    }

    [Fact]
    public void PlayLevelOneToTheFinish()
    {
        Run("click normalModeButton", "click 1", "frames 2");
        // The START and FINISH objects stand one tile beyond the swiped tiles 0 and 5.
        Assert.Equal("2side_4floor", Sprite("(3, 1)"));
        Assert.Equal(-1, GameObject.Find("START").transform.position.x);
        Assert.Equal(6, GameObject.Find("FINISH").transform.position.x);

        Swipe(0, 2);
        // After three swiped tiles and 40 frames the character stands at x 0, and (2, 1) shows a
        // current sprite.
        Run("frames 40");
        Assert.Equal("2corner_2current", Sprite("(2, 1)"));
        Assert.Equal(0, PlayerX());

        Swipe(2, 5);
        Run("frames 110");
        Assert.Equal(5, PlayerX());
        Assert.Equal("2side_1marked", Sprite("(3, 1)"));
        // The walk leaves exactly one small treasure object and draws the OnGUI score label.
        Assert.Single(Engine.Objects, o => o.name == "TREASURE_SMALL");
        Assert.Contains("Score: 130", Engine.Labels);

        // After 260 more frames the menu is back, level 2 is unlocked and the save file exists.
        Run("frames 260", "click normalModeButton");
        Assert.NotNull(GameObject.Find("2"));
        Assert.True(File.Exists(Path.Combine(this.dataPath, "settings.bin")));
    }

    [Fact]
    public void TwoFingersZoomWithinBoundsAndPan()
    {
        Run("click normalModeButton", "click 1", "frames 2");
        // Pinching from 300 to 100 pixels apart zooms out to size 20. Moving both fingers 100
        // pixels right pans the camera to x -2.5, and spreading them 900 apart zooms in to size 3.
        Run("touch 0 Began 800 540", "touch 1 Began 1100 540", "frames 1", "touch 0 Moved 900 540", "touch 1 Moved 1000 540", "frames 1");
        Assert.Equal(20, Camera.main.orthographicSize);

        Run("touch 0 Moved 1000 540", "touch 1 Moved 1100 540", "frames 1");
        Assert.Equal(-2.5, Camera.main.transform.position.x, 3);

        Run("touch 0 Moved 600 540", "touch 1 Moved 1500 540", "frames 1");
        Assert.Equal(3, Camera.main.orthographicSize);
    }

    [Fact]
    public void TheCooldownButtonSlowsTheCharacter()
    {
        PlayLevelOne();
        // Buying upgrade one adds an upgradeOneButton to level select, but no upgradeTwoButton.
        Run("click shopButton", "click shopButtonOne", "click shopBackButton", "click normalModeButton");
        Assert.Null(GameObject.Find("upgradeTwoButton"));

        Run("click upgradeOneButton", "click 1", "frames 2");
        Swipe(0, 2);
        // After 55 frames the character is walking; pressing Cooldown slows it so ten frames cover
        // 0.25.
        Run("frames 55", "press Cooldown", "frames 1");
        var x = PlayerX();
        Run("frames 10");
        Assert.Equal(0.25, PlayerX() - x, 3);
    }

    [Fact]
    public void ProgressComesBackAfterARestart()
    {
        PlayLevelOne();
        Run("click shopButton", "click shopButtonOne");
        // A restart on the same data directory must read scores, the upgrade and unlocks back from
        // settings.bin.
        Program.Start();
        Run("frames 2", "click normalModeButton");
        Assert.Equal(130, this.game.GetScores().Single().TotalScore);
        Assert.Equal(0, this.game.GetUpgrades().Single().Id);
        Assert.NotNull(GameObject.Find("2"));
        Assert.NotNull(GameObject.Find("upgradeOneButton"));
    }

    [Fact]
    public void TheLogIsPrintedAndTheOverlayListsTheScores()
    {
        var output = new StringWriter();
        var console = Console.Out;
        // Captures what the game prints; the console is restored before the asserts so a failure
        // leaves it as it was.
        Console.SetOut(output);
        PlayLevelOne();
        // The next frame's OnGUI draws the overlay label checked below.
        Debugging.ShowScores();
        Run("frames 1");
        Console.SetOut(console);
        Assert.Contains("Level 1 finished with 130 points", output.ToString());
        Assert.Contains("1 - 130", Engine.Labels);
    }

    [Fact]
    public void PauseStopsTheLevelAndGoesOn()
    {
        Run("click normalModeButton", "click 1", "frames 2");
        Swipe(0, 2);
        Run("frames 55");
        // Pausing mid-walk freezes the character for ten frames; toggling again lets it move on.
        GameManager.TogglePause();
        var x = PlayerX();
        Run("frames 10");
        Assert.Equal(x, PlayerX());

        GameManager.TogglePause();
        Run("frames 10");
        Assert.True(PlayerX() > x);
    }

    [Fact]
    public void MenuMainQuitsAndStartsAnUnlockedLevel()
    {
        // On the OnGUI menu, Exit stops the engine. After a restart at 3840 by 2160, Normal Mode 0
        // and Select Level list only level 1's button.
        Program.UseMenuMain = true;
        Program.Start();
        Run("frames 2", "press Exit", "frames 1");
        Assert.False(Engine.Running);

        Screen.width = 3840;
        Screen.height = 2160;
        Program.Start();
        Run("frames 2", "press Normal Mode 0", "frames 1", "press Select Level", "frames 2");
        Assert.Equal(new[] { "1" }, Engine.Buttons);

        Run("press 1", "frames 2");
        Assert.NotNull(GameObject.Find("GameManager"));
        Assert.Equal(GameMode.SINGLE, this.game.Mode);
    }

    [Fact]
    public void TheTouchButtonRunsItsCallback()
    {
        var called = 0;
        var gameObject = new GameObject("TouchButton");
        // The GUITexture stub hit-tests against pixelInset alone, so (50, 50) hits and (500, 500)
        // misses.
        gameObject.AddComponent<GUITexture>().pixelInset = new Rect(0, 0, 100, 100);
        var button = gameObject.AddComponent<Button>();
        button.Callback(() => called++);
        Run("touch 0 Began 50 50", "frames 1", "touch 0 Began 500 500", "frames 1");
        Assert.Equal(1, called);

        // With disableTouches set, a touch inside the texture no longer runs the callback.
        button.disableTouches = true;
        Run("touch 0 Began 50 50", "frames 1");
        Assert.Equal(1, called);
    }

    #endregion methods
}
