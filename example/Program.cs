// Example: the host's part; builds both scenes, turns typed lines into clicks, prints what changed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Filled by BuildStory, so it is empty until scene 1 is built. Main maps a typed "1" to "4" to
    /// index 0 to 3. After a return to the title it still holds the story's destroyed objects.
    /// </summary>
    public static GameObject[] Storytellers = new GameObject[4];
    /// <summary>
    /// Set by BuildStory; Look reads its x scale to report the fire.
    /// </summary>
    public static FireLight Fire;

    public static void Register()
    {
        // The host calls these builders when a scene loads. Scene 0 holds only one object carrying
        // StartGame; scene 1 is everything BuildStory creates.
        Host.RegisterScene(0, () => new GameObject("Title").AddComponent<StartGame>());
        Host.RegisterScene(1, BuildStory);
    }

    static void BuildStory()
    {
        StoryMaster master = new GameObject("Story Master").AddComponent<StoryMaster>();
        master.BaseDuration = 3;
        master.DurationRandom = 1;
        master.Monsters = new string[] { "El Titán de Tortafritas", "La Serpiente Gigante", "La Cabeza del Mono" };
        master.Characters = new string[] { "El Guerrero", "El Capitán" };
        // One Text per sentence of the story, sized by StoryLength as it stands before the host
        // sends Awake.
        master.Labels = new Text[master.StoryLength];
        for (int i = 0; i < master.Labels.Length; i++)
            master.Labels[i] = new GameObject("Label " + (i + 1)).AddComponent<Text>();
        master.Scrollbar = new GameObject("Scrollbar").AddComponent<Scrollbar>();
        master.Outro = new GameObject("Outro").AddComponent<Image>();
        // Starts fully transparent, because an Image in this host defaults to alpha 1.
        master.Outro.color = new Color { a = 0 };
        BuildMate();
        for (int i = 0; i < Storytellers.Length; i++)
        {
            Storytellers[i] = new GameObject("Storyteller " + (i + 1));
            Storytellers[i].AddComponent<Storyteller>().Number = i + 1;
            // Look and the tests find these two children by name. "Head Talking" starts inactive,
            // so no storyteller is reported talking at the start.
            new GameObject("Head Idle").transform.SetParent(Storytellers[i].transform);
            GameObject talking = new GameObject("Head Talking");
            talking.transform.SetParent(Storytellers[i].transform);
            talking.SetActive(false);
        }
        Fire = new GameObject("Fire Light").AddComponent<FireLight>();
    }

    static void BuildMate()
    {
        Mate mate = new GameObject("Mate").AddComponent<Mate>();
        mate.TweenDuration = 1;
        mate.Easing = Ease.InOutQuad;
        // Point 0 at (1, -1) is where the mate starts (see below). Points 1 to 4 lie left, above,
        // right and below the origin, each 2 units away.
        Vector3[] points = { new Vector3(1, -1, 0), new Vector3(-2, 0, 0), new Vector3(0, 2, 0), new Vector3(2, 0, 0), new Vector3(0, -2, 0) };
        mate.PathPoints = new Transform[points.Length];
        for (int i = 0; i < points.Length; i++)
        {
            mate.PathPoints[i] = new GameObject("Mate Point " + i).transform;
            mate.PathPoints[i].position = points[i];
        }
        mate.transform.position = points[0];
    }
}

public static class Program
{
    static HashSet<string> _shown = new HashSet<string>();

    public static void Main(string[] args)
    {
        // Seconds of simulated time per typed line, parsed with the invariant culture so "7.5"
        // reads the same in every locale. The default 15 is 750 frames of 0.02 s.
        float span = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 15;
        Scenes.Register();
        // LoadScene only queues the load; the one frame run next performs it at the frame's end,
        // building scene 0.
        SceneManager.LoadScene(0);
        Host.Run(Host.DeltaTime);
        Show();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Any other input, such as an empty line, gives -1 and so a click with no target. That
            // still raises the host's click flag for one frame.
            int number = Array.IndexOf(new string[] { "1", "2", "3", "4" }, line.Trim());
            // A destroyed target left over from an earlier story is skipped by the host, so
            // clicking it only raises the flag.
            Host.Click(number < 0 ? null : Scenes.Storytellers[number]);
            Host.Run(span);
            Show();
        }
    }

    /// <summary>
    /// Prints only the lines of the current view that were not in the previous one. For example, if
    /// label 1 grows by a few letters, only its new line and any other changed lines appear.
    /// </summary>
    static void Show()
    {
        List<string> view = Look();
        // A scene line that was not seen before means the scene changed, so the memory is dropped
        // and the whole view prints.
        if (!_shown.Contains(view[0]))
            _shown.Clear();
        foreach (string line in view.Where(line => !_shown.Contains(line)))
            Console.WriteLine(line);
        // The memory becomes exactly the current view, so a line that vanishes and later returns
        // is printed again.
        _shown = new HashSet<string>(view);
    }

    /// <summary>
    /// The first entry is always the scene line, which Show relies on. Only scene 1 adds the
    /// story's state.
    /// </summary>
    static List<string> Look()
    {
        List<string> view = new List<string> { "scene: " + Host.Scene };
        if (Host.Scene != 1)
            return view;
        Text[] labels = StoryMaster.Instance.Labels;
        // Labels still empty are skipped, so sentences not yet told do not show.
        for (int i = 0; i < labels.Length; i++)
            if (labels[i].text != "")
                view.Add($"label {i + 1}: {labels[i].text}");
        // Lazy; it is evaluated when the names are joined below, after the mate line is added.
        IEnumerable<GameObject> talking = Scenes.Storytellers.Where(s => s.transform.Find("Head Talking").gameObject.activeSelf);
        view.Add("mate: " + Mate.Instance.transform.position);
        view.Add("talking: " + string.Join(", ", talking.Select(s => s.name)));
        view.Add($"fire: {Scenes.Fire.transform.localScale.x:0.00}");
        view.Add($"outro: {StoryMaster.Instance.Outro.color.a:0.00}");
        return view;
    }
}
