/*
 * Drives the main menu. Boolean flags record which panels are visible; each button handler flips
 * them and calls Shown, which pushes every flag to its Animator's isShown parameter and reapplies
 * the button labels for the current language. The level-select pages are filled once in Start from
 * the shared Core.Game instance, and Update pages through them with vertical touch swipes gated by
 * pageLock. Music, sound and language are stored as the strings "ON"/"OFF" and "DE"/"EN", and only
 * those exact values change anything.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using Core;

public class UIManagerScript : MonoBehaviour
{
    public Animator logo;

    public Animator normalModeButton;
    public Animator darkModeButton;
    public Animator endlessModeButton;
    public Animator shopButton;
    public Animator optionsModeButton;
    public Animator highscoresModeButton;
    public Animator creditsButton;
    public Animator quitButton;

    public Animator normal;
    public Animator normalBackButton;
    public Animator upgradeOneButton;
    public Animator upgradeTwoButton;
    public Animator upgradeThreeButton;
    public List<Animator> levels;

    public Animator shopPanel;
    public Animator shopButtonOne;
    public Animator shopButtonTwo;
    public Animator shopButtonThree;
    public Animator shopButtonFour;
    public Animator shopBackButton;

    public Animator optionsPanel;
    public Animator musicOnToggle;
    public Animator musicOffToggle;
    public Animator soundOnToggle;
    public Animator soundOffToggle;
    public Animator deButton;
    public Animator enButton;
    public Animator optionsBackButton;

    public Animator highscoresPanel;
    public Animator highscoresBackButton;

    public Animator creditsPanel;
    public Animator creditsBackButton;

    public bool mainShown;
    public bool shopShown;
    public bool optionsShown;
    public bool highscoresShown;
    public bool creditsShown;
    public bool normalShown;
    public bool logoShown;

    string normalModeButtonTextString;
    string upgradeOneButtonTextString;
    string upgradeTwoButtonTextString;
    string upgradeThreeButtonTextString;
    string darkModeButtonTextString;
    string endlessModeButtonTextString;
    string shopButtonTextString;
    string optionsButtonTextString;
    string highscoresButtonTextString;
    string creditsButtonTextString;
    string quitButtonTextString;
    string backButtonTextString;
    /// <summary>
    /// One-based index of the visible level page, kept between 1 and levels.Count by Update.
    /// </summary>
    int currentPage = 1;

    public string lang;
    public string music;
    public string sound;
    /// <summary>
    /// Minimum summed vertical touch movement, in screen pixels, before a swipe turns the page.
    /// </summary>
    const int minSwipeDistance = 10;

    AudioSource musicClip;

    Core.Game game;
    /// <summary>
    /// Empty object kept across scene loads; its tag carries the chosen mode ("Single" or
    /// "Endless") into later scenes.
    /// </summary>
    GameObject gameMode;
    /// <summary>
    /// Running sum of the first touch's vertical movement, reset to 0 after each page change.
    /// </summary>
    float swipeDistance = 0;
    /// <summary>
    /// Swipe state: -1 means swipes are off, 0 means a swipe is accepted, and a positive value
    /// counts seconds of cooldown after a page change.
    /// </summary>
    float pageLock = 0;

    void Start()
    {   

        lang = "DE";
        music = "ON";
        sound = "ON";

        GameObject musicObj = GameObject.Find("Music");
        musicClip = musicObj.GetComponentInChildren<AudioSource>();
        musicClip.ignoreListenerVolume = true;

        mainShown = true;
        logoShown = true;
        shopShown = false;
        optionsShown = false;
        highscoresShown = false;
        creditsShown = false;
        normalShown = false;
        // Applies the initial "ON" music value so playback matches the toggle that Shown is about
        // to display.
        musicSettings();
        // Shown also calls Language, so the buttons get their German labels here.
        Shown();

        this.gameMode = new GameObject("GameMode");
        DontDestroyOnLoad(this.gameMode);

        // Swipes stay off while the main menu is up; the mode buttons set this to 0 when the level
        // pages appear.
        this.pageLock = -1;

        this.game = Core.Game.GetInstance();

        // Needs this.game, so it must come after GetInstance.
        InitializeButtons();
    }
    void Update(){
        if (pageLock == 0)
        {
            if (Input.touchCount > 0)
            {
                // Only the first touch counts; movement is summed across frames until it passes
                // the threshold.
                swipeDistance += Input.GetTouch(0).deltaPosition.y;
                if (Mathf.Abs(swipeDistance) >= minSwipeDistance)
                {
                    // Upward movement goes forward, downward goes back, clamped to the page range.
                    // With 3 pages on page 2, a summed +12 gives page 3; a further swipe up stays
                    // on 3.
                    currentPage = swipeDistance > 0 ? Mathf.Min(currentPage + 1, this.levels.Count) : Mathf.Max(currentPage - 1, 1);
                    ChangePage();
                    swipeDistance = 0;
                    // Adding one frame's time makes pageLock positive, so the next frames take the
                    // cooldown branch and ignore touches.
                    pageLock += Time.deltaTime;
                }
            }
        }
        else if (pageLock > 0)
        {
            pageLock += Time.deltaTime;

            // After about one second of accumulated frame time, swipes are accepted again.
            if (pageLock >= 1)
            {
                pageLock = 0;
            }
        }
        Debugging.Log(this.pageLock);
    }
    
    void InitializeButtons()
    {
        var levels = new List<Level>(this.game.GetAllLevels());
        // The index runs across all pages, so the first button of a page continues from the last
        // level of the page before. The game must report at least as many levels as there are
        // buttons.
        var index = 0;

        foreach (var page in this.levels)
        {
            var buttons = page.GetComponentsInChildren<UnityEngine.UI.Button>();

            foreach (var button in buttons)
            {
                // The id is copied into a variable declared inside the loop, so each listener
                // captures its own level id rather than a value shared by all buttons.
                var levelId = levels[index].Id;

                var buttonText = button.transform.GetComponentInChildren<Text>();
                buttonText.text = levelId.ToString();

                button.onClick.AddListener(() => { LoadLevel(levelId); });
                // A locked level's button is hidden but still consumes its level, so later buttons
                // keep their positions.
                button.gameObject.SetActive(levels[index].Unlocked);

                index++;
            }
        }
    }

    void LoadLevel(int id)
    {
        this.game.LoadLevel(id);
        // The game is told the level first, then the game scene (build index 2) is loaded.
        Application.LoadLevel(2);
    }

    void ChangePage()
    {
        if (this.currentPage <= this.levels.Count && this.currentPage >= 0)
        {
            foreach (var item in this.levels)
            {
                for (int i = 1; i < this.levels.Count + 1; i++)
                {
                    // Every page Animator receives all parameters Levels1 to LevelsN, with only
                    // the current page true. With 3 pages and page 2 current, each page gets
                    // Levels1 false, Levels2 true and Levels3 false.
                    item.SetBool("Levels" + i, i == this.currentPage);
                }
            }
        }
    }

    void musicSettings()
    {
        // The Music object is looked up again on each call, and the clip is paused rather than
        // stopped, so "ON" resumes it.
        if (music == "OFF")
        {
            GameObject musicObj = GameObject.Find("Music");
            musicClip = musicObj.GetComponentInChildren<AudioSource>();
            musicClip.Pause();
        }
        if (music == "ON")
        {
            GameObject musicObj = GameObject.Find("Music");
            musicClip = musicObj.GetComponentInChildren<AudioSource>();
            musicClip.Play();
        }
    }

    void soundSettings()
    {
        if (sound == "OFF")
        {
            // AudioListener.volume is global; the music clip ignores it because Start set
            // ignoreListenerVolume, so this silences only the other sounds.
            AudioListener.volume = 0.0f;
        }
        if (sound == "ON")
        {
            AudioListener.volume = 1.0f;
        }
    }

    void Language()
    {
        // A value other than "DE" or "EN" leaves the label strings as they were, which are null
        // before the first successful call.
        if (lang == "DE")
        {
            normalModeButtonTextString = "Normaler Modus";
            darkModeButtonTextString = "Dunkler Modus";
            endlessModeButtonTextString = "Endloser Modus";
            shopButtonTextString = "Shop";
            optionsButtonTextString = "Optionen";
            highscoresButtonTextString = "Rangliste";
            creditsButtonTextString = "Credits";
            quitButtonTextString = "Beenden";
            backButtonTextString = "Zurück";
            upgradeOneButtonTextString = "Üpgrade 1";
            upgradeTwoButtonTextString = "Üpgrade 2";
            upgradeThreeButtonTextString = "Üpgrade 3";
        }
        if (lang == "EN")
        {
            normalModeButtonTextString = "Normal Mode";
            darkModeButtonTextString = "Dark Mode";
            endlessModeButtonTextString = "Endless Mode";
            shopButtonTextString = "Shop";
            optionsButtonTextString = "Options";
            highscoresButtonTextString = "Highscores";
            creditsButtonTextString = "Credits";
            quitButtonTextString = "Quit";
            backButtonTextString = "Back";
            upgradeOneButtonTextString = "Upgrade 1";
            upgradeTwoButtonTextString = "Upgrade 2";
            upgradeThreeButtonTextString = "Upgrade 3";
        }
        // GameObject.Find matches only active objects by name, so every labelled button must be
        // active and named exactly as written here when Language runs.
        GameObject normalModeButtonText = GameObject.Find("normalModeButton");
        normalModeButtonText.GetComponentInChildren<Text>().text = normalModeButtonTextString;

        GameObject darkModeButtonText = GameObject.Find("darkModeButton");
        darkModeButtonText.GetComponentInChildren<Text>().text = darkModeButtonTextString;

        GameObject endlessModeButtonText = GameObject.Find("endlessModeButton");
        endlessModeButtonText.GetComponentInChildren<Text>().text = endlessModeButtonTextString;

        GameObject shopButtonText = GameObject.Find("shopButton");
        shopButtonText.GetComponentInChildren<Text>().text = shopButtonTextString;

        GameObject optionsButtonText = GameObject.Find("optionsButton");
        optionsButtonText.GetComponentInChildren<Text>().text = optionsButtonTextString;

        GameObject highscoresButtonText = GameObject.Find("highscoresButton");
        highscoresButtonText.GetComponentInChildren<Text>().text = highscoresButtonTextString;

        GameObject creditsButtonText = GameObject.Find("creditsButton");
        creditsButtonText.GetComponentInChildren<Text>().text = creditsButtonTextString;

        GameObject quitButtonText = GameObject.Find("quitButton");
        quitButtonText.GetComponentInChildren<Text>().text = quitButtonTextString;

        GameObject normalBackButtonText = GameObject.Find("normalBackButton");
        normalBackButtonText.GetComponentInChildren<Text>().text = backButtonTextString;

        GameObject upgradeOneButtonText = GameObject.Find("upgradeOneButton");
        upgradeOneButtonText.GetComponentInChildren<Text>().text = upgradeOneButtonTextString;

        GameObject upgradeTwoButtonText = GameObject.Find("upgradeTwoButton");
        upgradeTwoButtonText.GetComponentInChildren<Text>().text = upgradeTwoButtonTextString;

        GameObject upgradeThreeButtonText = GameObject.Find("upgradeThreeButton");
        upgradeThreeButtonText.GetComponentInChildren<Text>().text = upgradeThreeButtonTextString;

        GameObject shopBackButtonText = GameObject.Find("shopBackButton");
        shopBackButtonText.GetComponentInChildren<Text>().text = backButtonTextString;

        GameObject optionsBackButtonText = GameObject.Find("optionsBackButton");
        optionsBackButtonText.GetComponentInChildren<Text>().text = backButtonTextString;

        GameObject highscoresBackButtonText = GameObject.Find("highscoresBackButton");
        highscoresBackButtonText.GetComponentInChildren<Text>().text = backButtonTextString;

        GameObject creditsBackButtonText = GameObject.Find("creditsBackButton");
        creditsBackButtonText.GetComponentInChildren<Text>().text = backButtonTextString;
    }

    void Shown()
    {
        // Labels are rewritten on every visibility change, so a language switch shows up as soon
        // as the options handlers call Shown.
        Language();
        logo.SetBool("isShown", logoShown);

        normalModeButton.SetBool("isShown", mainShown);
        darkModeButton.SetBool("isShown", mainShown);
        endlessModeButton.SetBool("isShown", mainShown);
        shopButton.SetBool("isShown", mainShown);
        optionsModeButton.SetBool("isShown", mainShown);
        highscoresModeButton.SetBool("isShown", mainShown);
        creditsButton.SetBool("isShown", mainShown);
        quitButton.SetBool("isShown", mainShown);

        normal.SetBool("isShown", normalShown);
        normalBackButton.SetBool("isShown", normalShown);
        upgradeOneButton.SetBool("isShown", normalShown);
        upgradeTwoButton.SetBool("isShown", normalShown);
        upgradeThreeButton.SetBool("isShown", normalShown);

        shopPanel.SetBool("isShown", shopShown);
        shopButtonOne.SetBool("isShown", shopShown);
        shopButtonTwo.SetBool("isShown", shopShown);
        shopButtonThree.SetBool("isShown", shopShown);
        shopButtonFour.SetBool("isShown", shopShown);
        shopBackButton.SetBool("isShown", shopShown);

        // Only one toggle of each pair is shown, the one matching the current setting.
        if (optionsShown)
        {
            if (lang == "DE"){
                deButton.SetBool("isShown", true);
                enButton.SetBool("isShown", false);
            }
            if (lang == "EN"){
                enButton.SetBool("isShown", true);
                deButton.SetBool("isShown", false);
            }
            if (music == "ON"){
                musicOnToggle.SetBool("isShown", true);
                musicOffToggle.SetBool("isShown", false);
            }
            if (music == "OFF"){
                musicOffToggle.SetBool("isShown", true);
                musicOnToggle.SetBool("isShown", false);
            }
            if (sound == "ON"){
                soundOnToggle.SetBool("isShown", true);
                soundOffToggle.SetBool("isShown", false);
            }
            if (sound == "OFF"){
                soundOffToggle.SetBool("isShown", true);
                soundOnToggle.SetBool("isShown", false);
            }
        }
        // When the options panel is hidden, all six toggles are hidden, whatever the settings.
        if (!optionsShown){
            enButton.SetBool("isShown", false);
            deButton.SetBool("isShown", false);
            soundOffToggle.SetBool("isShown", false);
            soundOnToggle.SetBool("isShown", false);
            musicOffToggle.SetBool("isShown", false);
            musicOnToggle.SetBool("isShown", false);
        }
        optionsPanel.SetBool("isShown", optionsShown);
        optionsBackButton.SetBool("isShown", optionsShown);

        highscoresPanel.SetBool("isShown", highscoresShown);
        highscoresBackButton.SetBool("isShown", highscoresShown);

        creditsPanel.SetBool("isShown", creditsShown);
        creditsBackButton.SetBool("isShown", creditsShown);
    }

    public void normalModeButtonFunction(){
        mainShown = false;
        logoShown = false;
        normalShown = true;
        Shown();

        // Enables swipe paging for the level pages shown by this mode.
        pageLock = 0;

        // Each upgrade button is shown only if the game's upgrade list holds an upgrade with the
        // matching id.
        var upgrades = new List<IUpgrade>(this.game.GetUpgrades());

        this.upgradeOneButton.gameObject.SetActive(upgrades.Any(u => u.Id == 0));
        this.upgradeTwoButton.gameObject.SetActive(upgrades.Any(u => u.Id == 1));

        // The tag must exist in the project's tag list for this assignment to succeed.
        this.gameMode.tag = "Single";
    }

    public void darkModeButtonFunction(){
        mainShown = false;
        logoShown = false;
        normalShown = true;
        Shown();

        // The GameMode tag is left as it was.
        pageLock = 0;
    }

    public void endlessModeButtonFunction(){
        mainShown = false;
        logoShown = false;
        normalShown = true;
        Shown();

        pageLock = 0;

        this.gameMode.tag = "Endless";
    }

    public void shopButtonFunction()
    {
        this.mainShown = false;
        this.shopShown = true;

        var buttonText = this.shopButtonOne.GetComponentInChildren<Text>();
        // The first shop button's label shows the current coin count, refreshed each time the shop
        // opens.
        buttonText.text = this.game.GetCoins().ToString();

        Shown();
    }

    public void optionsButtonFunction(){
        mainShown = false;
        optionsShown = true;
        Shown();
    }

    public void highscoresButtonFunction(){
        mainShown = false;
        highscoresShown = true;

        var completeScores = new List<string>();
        foreach (var score in this.game.GetScores())
        {
            // Coins are reported as the number of coin ids collected in that level.
            var scoreString = string.Format("Level: {0} - Score: {1} - Chest: {2} - Coins: {3}",
                score.LevelId, score.TotalScore, score.FoundChest, score.FoundCoinIds.Count);
            completeScores.Add(scoreString);
        }

        var textBox = this.highscoresPanel.GetComponentInChildren<Text>();
        // The text is cleared first, so reopening the panel does not stack old lines; each score
        // then ends with a newline.
        textBox.text = string.Empty;
        foreach (var score in completeScores)
            textBox.text += score + '\n';

        Shown();
    }

    public void creditsButtonFunction(){
        mainShown = false;
        creditsShown = true;
        Shown();
    }

    public void quitButtonFunction(){
        // Blocks the main thread for 200 ms before asking the application to quit.
        System.Threading.Thread.Sleep(200);
        Application.Quit();
    }

    public void upgradeOneButtonFunction()
    {
        // The three upgrade buttons pass ids 0, 1 and 2 to the game.
        this.game.SelectUpgrade(0);
    }

    public void upgradeTwoButtonFunction()
    {
        this.game.SelectUpgrade(1);
    }

    public void upgradeThreeButtonFunction()
    {
        this.game.SelectUpgrade(2);
    }

    public void normalBackButtonFunction(){
        normalShown = false;
        mainShown = true;
        logoShown = true;

        // Both upgrade buttons are reactivated so the next mode that opens the panel starts with
        // them visible; the normal mode then hides any it lacks.
        this.upgradeOneButton.gameObject.SetActive(true);
        this.upgradeTwoButton.gameObject.SetActive(true);

        Shown();

        // Back on the main menu, swipe paging is turned off again.
        pageLock = -1;
    }

    public void shopButtonOneFunction()
    {
        // The first two shop buttons unlock upgrades 0 and 1; the coin label is not refreshed
        // afterwards.
        this.game.UnlockUpgrade(0);
    }

    public void shopButtonTwoFunction()
    {
        this.game.UnlockUpgrade(1);
    }

    public void shopButtonThreeFunction()
    {
    }

    public void shopButtonFourFunction()
    {
    }

    public void shopBackButtonFunction(){
        shopShown = false;
        mainShown = true;
        Shown();
    }

    public void musicOnToggleFunction(){
        // The On toggle is the one displayed while music is on, so pressing it turns music off;
        // Shown then swaps in the Off toggle.
        music = "OFF";
        musicSettings();
        Shown();
    }
    public void musicOffToggleFunction()
    {
        music = "ON";
        musicSettings();
        Shown();
    }
    public void soundOnToggleFunction(){
        // Same pattern as music: pressing the visible On toggle mutes the other sounds through the
        // listener volume.
        sound = "OFF";
        soundSettings();
        Shown();
    }
    public void soundOffToggleFunction()
    {
        sound = "ON";
        soundSettings();
        Shown();
    }
    public void deButtonFunction()
    {
        // The DE button is visible while the language is German, so pressing it switches to
        // English; Shown relabels every button and swaps to the EN button.
        lang = "EN";
        Shown();
    }
    public void enButtonFunction()
    {
        lang = "DE";
        Shown();
    }

    public void optionsBackButtonFunction(){
        optionsShown = false;
        mainShown = true;
        Shown();
    }

    public void highscoresBackButtonFunction(){
        highscoresShown = false;
        mainShown = true;
        Shown();
    }

    public void creditsBackButtonFunction(){
        creditsShown = false;
        mainShown = true;
        Shown();
    }
}
