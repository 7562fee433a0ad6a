/*
 * Drives the game through Player.Layout and Player.Click, the calls the console player uses, and
 * steps Engine.Frame by hand so countdowns and delays land at known times. The constructor runs
 * before each test and points SceneManager.layout at Player.Layout, which LoadScene calls
 * unchecked. Each test begins by loading a scene, which clears the old objects and pending waits.
 * PlayerPrefs, Player.mixer and the quitting handlers carry over from test to test.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The stand-in's state is static: the tests stay in this one class, which xunit runs in turn.
public class GameTests
{
    static readonly string[] choices = { "Rock", "Paper", "Scissors" };

    public GameTests()
    {
        SceneManager.layout = Player.Layout;
    }

    /// <summary>
    /// Throws when no active object has the name, since Find then gives null.
    /// </summary>
    static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();

    static string Text(string name) => Get<TextMeshProUGUI>(name).text;

    static float Db(string parameter)
    {
        Player.mixer.GetFloat(parameter, out float db);
        return db;
    }

    // Loads the scene and runs its first frame, then a frame a second.
    static void Load(string scene, int seconds = 0)
    {
        // The 0.1 s frame runs Awake and Start of the new scene's behaviours; each later frame
        // advances one second.
        SceneManager.LoadScene(scene);
        Engine.Frame(0.1f);
        for (int i = 0; i < seconds; i++)
        {
            Engine.Frame(1f);
        }
    }

    [Fact]
    public void CountdownCoversTheBoardUntilGo()
    {
        Load("GameScene");
        Assert.Equal("3", Text("Countdown"));
        Assert.Equal("0/5", Text("PlayerScores"));
        Assert.Equal("0/5", Text("EnemyScores"));
        Assert.Equal("Think", Get<Image>("EnemyChoice").sprite.name);
        // The countdown's cover blocks this click, so no round starts.
        Player.Click("Rock");
        Assert.Null(Text("RPSResult"));
        foreach (string shown in new[] { "2", "1", "Go!" })
        {
            Engine.Frame(1f);
            Assert.Equal(shown, Text("Countdown"));
        }
        Assert.Null(Get<Image>("CountdownBG"));
        Engine.Frame(1f);
        Assert.Null(GameObject.Find("Countdown"));
    }

    // The fox picks at random: rounds go on, each in a new scene, until every pair of choices is seen.
    [Fact]
    public void RoundFollowsTheRulesAndLocksTheButtons()
    {
        var seen = new HashSet<(int, int)>();
        // Nine pairs in all; 300 rounds cap the loop.
        for (int round = 0; round < 300 && seen.Count < 9; round++)
        {
            Load("GameScene", 3);
            int player = round % 3;
            Player.Click(choices[player]);
            int enemy = Array.IndexOf(choices, Get<Image>("EnemyChoice").sprite.name);
            seen.Add((player, enemy));
            // Rock, Paper, Scissors are 0, 1, 2: Paper against Rock gives (1 - 0 + 3) % 3 = 1, a
            // win; Rock against Paper gives 2, a loss; equal choices give 0, a tie.
            int outcome = (player - enemy + 3) % 3;
            Assert.Equal(new[] { "Tie", "Win!", "Lose!" }[outcome], Text("RPSResult"));
            Assert.Equal((outcome == 1 ? 1 : 0) + "/5", Text("PlayerScores"));
            Assert.Equal((outcome == 2 ? 1 : 0) + "/5", Text("EnemyScores"));
            Assert.Equal(new[] { null, "Attack", "Hit" }[outcome], Get<Animator>("Sparrow").trigger);
            Assert.Equal(new[] { null, "Hit", "Attack" }[outcome], Get<Animator>("Fox").trigger);

            // Clearing the text shows that a second click while the buttons are locked starts no
            // round.
            Get<TextMeshProUGUI>("RPSResult").text = null;
            Player.Click(choices[player]);
            Assert.Null(Text("RPSResult"));
            // 2.5 s later the round has reset: Think is shown and every choice is clickable again.
            Engine.Frame(2.5f);
            Assert.Equal("Think", Get<Image>("EnemyChoice").sprite.name);
            Assert.All(choices, choice => Assert.True(Get<Button>(choice).interactable));
        }
        Assert.Equal(9, seen.Count);
    }

    [Fact]
    public void MatchEndsAtFiveWithTheResultPopUp()
    {
        var results = new HashSet<string>();
        for (int match = 0; match < 30 && results.Count < 2; match++)
        {
            Load("GameScene", 3);
            // Stops once either side reaches five, with 2.5 s between rounds for the reset.
            for (int round = 0; round < 100 && Text("PlayerScores") != "5/5" && Text("EnemyScores") != "5/5"; round++)
            {
                Player.Click("Rock");
                Engine.Frame(2.5f);
            }
            bool won = Text("PlayerScores") == "5/5";
            Assert.Equal("Death", Get<Animator>(won ? "Fox" : "Sparrow").trigger);
            // Right after the fifth point the popup is still hidden; it shows 2.5 s later.
            Assert.Null(GameObject.Find("ResultPopUp"));
            Engine.Frame(2.5f);
            Assert.Equal(won ? "you win!" : "you lose!", Text("ResultPopUp"));
            results.Add(Text("ResultPopUp"));

            Get<TextMeshProUGUI>("RPSResult").text = null;
            // The active popup covers the choices, so only its own click gets through, and that
            // one returns to MainMenu.
            Player.Click("Rock");
            Assert.Null(Text("RPSResult"));
            Player.Click("ResultPopUp");
            Assert.NotNull(GameObject.Find("Play"));
        }
        Assert.Equal(2, results.Count);
    }

    [Fact]
    public void MenuPlaysAndQuits()
    {
        bool quit = false;
        Application.quitting += () => quit = true;
        Load("MainMenu");
        // Quit here only raises the event, so the menu stays and Play can still be clicked.
        Player.Click("Quit");
        Assert.True(quit);
        Player.Click("Play");
        Assert.NotNull(GameObject.Find("Manager"));
    }

    [Fact]
    public void VolumeIsSetInDecibelsAndShownAgain()
    {
        Load("MainMenu");
        Player.Click("MusicVolume 0.5");
        Player.Click("SFXVolume 0");
        // 0.5 maps to 20 * log10(0.5), about -6.02 dB, and 0 to the -80 dB floor.
        Assert.Equal(-6.02f, Db("MusicVolume"), 2);
        Assert.Equal(-80f, Db("SFXVolume"));
        // The reload rebuilds the sliders, which must show the saved values again.
        Load("MainMenu");
        Assert.Equal(0.5f, Get<Slider>("MusicVolume").value, 3);
        Assert.Equal(0f, Get<Slider>("SFXVolume").value);
    }

    [Fact]
    public void MuteIsSavedAndShownAgain()
    {
        Load("MainMenu");
        Player.Click("Mute");
        Assert.Equal(-80f, Db("MasterVolume"));
        Load("MainMenu");
        Assert.True(Get<Toggle>("Mute").isOn);
        Assert.Equal(-80f, Db("MasterVolume"));
        Player.Click("Mute");
        Assert.Equal(0f, Db("MasterVolume"));
    }
}
