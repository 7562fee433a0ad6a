// Plays the part of the Unity player and of the editor's scenes: lays out MainMenu and GameScene,
// wires their controls, runs the frames, takes clicks by name and shows the screen as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Player
{
    /// <summary>
    /// Static, so it outlives LoadScene, which clears only the engine's objects and waits; each
    /// MainMenu layout hands this same mixer to its toggle and sliders.
    /// </summary>
    public static AudioMixer mixer = new();
    static string[] parameters = { "MasterVolume", "MusicVolume", "SFXVolume" };
    /// <summary>
    /// Holds the text last printed for each name, so Show prints only what changed; Layout empties
    /// it so a new scene is printed in full.
    /// </summary>
    static Dictionary<string, string> shown = new();

    public static void Main()
    {
        bool quit = false;
        Application.quitting += () => quit = true;
        // Must be set before the first LoadScene, which calls layout without a null check.
        SceneManager.layout = Layout;
        SceneManager.LoadScene("MainMenu");
        string line = "";
        while (!quit && line != null)
        {
            // Before each prompt, 50 frames of 0.1 s run, so five seconds of game time pass
            // between inputs.
            for (int i = 0; i < 50; i++)
            {
                Engine.Frame(0.1f);
                Show();
            }
            Console.Write("> ");
            if ((line = Console.ReadLine()) != null && !Click(line))
            {
                Console.WriteLine("type a control's name (Play, Quit, Mute, Rock, Paper, Scissors, ResultPopUp) or a slider's name and a number (MusicVolume 0.5)");
            }
        }
    }

    /// <summary>
    /// Called by SceneManager.LoadScene once the old objects are cleared; behaviours added here get
    /// Awake and Start only in the next Engine.Frame, so fields filled after AddComponent are in
    /// place by then.
    /// </summary>
    public static void Layout(string scene)
    {
        shown.Clear();
        Console.WriteLine("-- " + scene + " --");
        if (scene == "MainMenu")
        {
            // Find returns the object Add just made, since a new object is active and registered
            // at once.
            Add<Button>("Play").onClick.AddListener(GameObject.Find("Play").AddComponent<PlayButton>().OnClick);
            Add<Button>("Quit").onClick.AddListener(GameObject.Find("Quit").AddComponent<QuitButton>().OnClick);
            Toggle toggle = Add<Toggle>("Mute");
            Set(toggle.gameObject.AddComponent<MuteToggle>(), ("muteToggle", toggle), ("mixer", mixer), ("parameter", "MasterVolume"));
            // Sliders come out in the order of parameters, so index 0 is master, 1 music and 2
            // effects.
            Slider[] sliders = parameters.Select(parameter =>
            {
                Slider slider = Add<Slider>(parameter);
                // Set before the listener is added: the slider goes from 0 to 1 and fires
                // onValueChanged with nobody listening, so the mixer is not written here.
                slider.value = 1f;
                VolumeSlider volume = slider.gameObject.AddComponent<VolumeSlider>();
                Set(volume, ("mixer", mixer), ("parameter", parameter), ("slider", slider));
                slider.onValueChanged.AddListener(volume.SetAttenuation);
                return slider;
            }).ToArray();
            VolumeSettings settings = Add<VolumeSettings>("Settings");
            settings.masterSlider = sliders[0];
            settings.bgmSlider = sliders[1];
            settings.sfxSllider = sliders[2];
            settings.muteToggle = toggle;
        }
        else if (scene == "GameScene")
        {
            Manager manager = Add<Manager>("Manager");
            manager.Choices = new[] { "Rock", "Paper", "Scissors" };
            // The sprite fields are named Rock, Paper, Scissors and Think, and each Sprite carries
            // its field's name, which State and the tests read back.
            foreach (string sprite in manager.Choices.Append("Think"))
            {
                Set(manager, (sprite, new Sprite { name = sprite }));
            }
            Set(manager, ("countdownBG", Add<Image>("CountdownBG")), ("countdownText", Add<TextMeshProUGUI>("Countdown")),
                ("PlayerScores", Add<TextMeshProUGUI>("PlayerScores")), ("EnemyScores", Add<TextMeshProUGUI>("EnemyScores")),
                ("RPSResult", Add<TextMeshProUGUI>("RPSResult")), ("EnemyChoice", Add<Image>("EnemyChoice")));
            foreach (string choice in manager.Choices)
            {
                Button button = Add<Button>(choice);
                // The foreach variable is fresh in each pass, so each button's lambda plays its
                // own choice.
                button.onClick.AddListener(() => manager.Play(choice));
                Set(manager, (choice + "Btn", button));
            }
            Add<Animator>("Sparrow");
            Add<Animator>("Fox");
            TextMeshProUGUI result = Add<TextMeshProUGUI>("ResultPopUp");
            GameObject popUp = result.gameObject;
            Set(popUp.AddComponent<Result>(), ("RPSResult", result));
            popUp.AddComponent<Button>().onClick.AddListener(popUp.AddComponent<TitleButton>().OnClick);
            // While inactive, the popup is skipped by Find, by Show and by the frames.
            popUp.SetActive(false);
            manager.resultPopUp = popUp;
        }
    }

    // Clicks a Button or flips a Toggle by its name, or sets a Slider: "MusicVolume 0.5". False when the line names none.
    public static bool Click(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Only one or two words name a target; any other count leaves it null and the line is
        // rejected. Two words reach only a slider, so "Play 1" returns false.
        GameObject target = words.Length is 1 or 2 ? GameObject.Find(words[0]) : null;
        if (words.Length == 2)
        {
            Slider slider = target?.GetComponent<Slider>();
            // Invariant parsing reads "0.5" in any locale; the Slider clamps, so "MusicVolume 2"
            // sets 1.
            if (slider == null || !float.TryParse(words[1], CultureInfo.InvariantCulture, out float value))
            {
                return false;
            }
            slider.value = value;
        }
        else if (target?.GetComponent<Toggle>() is Toggle toggle)
        {
            toggle.isOn = !toggle.isOn;
        }
        else if (target?.GetComponent<Button>() is Button button)
        {
            // The countdown's overlay and the result popup cover the other controls.
            bool covered = GameObject.Find("CountdownBG")?.GetComponent<Image>() != null || GameObject.Find("ResultPopUp") != null;
            // A blocked click still returns true, as the name was recognised. CountdownBG counts
            // as cover only while it still has its Image.
            if (button.interactable && (!covered || target.name == "ResultPopUp"))
            {
                button.onClick.Invoke();
            }
        }
        else
        {
            return false;
        }
        return true;
    }

    // Prints what changed on the screen since the last frame: each shown object's state, and the mixer's values.
    static void Show()
    {
        Dictionary<string, string> now = new();
        foreach (GameObject o in Engine.objects.Where(o => o.activeSelf))
        {
            // Objects with no component that State recognises get no entry.
            string[] parts = o.components.Select(State).Where(part => part != null).ToArray();
            if (parts.Length > 0)
            {
                now[o.name] = string.Join(" ", parts);
            }
        }
        foreach (string parameter in parameters)
        {
            // GetFloat is false until the parameter has first been set, so no mixer line shows
            // before then.
            if (mixer.GetFloat(parameter, out float db))
            {
                now["mixer " + parameter] = db.ToString("0.0") + " dB";
            }
        }
        foreach (string gone in shown.Keys.Except(now.Keys))
        {
            Console.WriteLine($"{Engine.time:0.0}s {gone} gone");
        }
        foreach (var (name, state) in now.Where(entry => shown.GetValueOrDefault(entry.Key) != entry.Value))
        {
            Console.WriteLine($"{Engine.time:0.0}s {name}: {state}");
        }
        shown = now;
    }

    /// <summary>
    /// Gives null for anything not listed, such as the game's behaviours, and for a null text; Show
    /// drops those parts.
    /// </summary>
    static string State(Component component) => component switch
    {
        TextMeshProUGUI text => text.text,
        Image image => image.sprite?.name ?? "image",
        Animator animator => animator.trigger ?? "idle",
        Button button => button.interactable ? "button" : "locked",
        Toggle toggle => toggle.isOn ? "on" : "off",
        Slider slider => slider.value.ToString("0.00"),
        _ => null
    };

    static T Add<T>(string name) where T : Component, new() => new GameObject(name).AddComponent<T>();

    // Sets fields as the editor's scene does, private [SerializeField] ones too.
    static void Set(object target, params (string field, object value)[] fields)
    {
        foreach (var (field, value) in fields)
        {
            // GetField returns null for a misspelled name or for a private field declared only in
            // a base class, and SetValue on that null then throws.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }
    }
}
