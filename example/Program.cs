/*
 * Drives the game from text commands: Start registers Build as scene 0 and runs frames until the
 * scene is in, Run turns click, drag, wait and replay into mouse state and frames, and Screen
 * prints the visible texts, ship health, shown panels and enemy count. Commands reach the scripts
 * only through the static Input and Engine state they read each frame.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The engine's part: builds the scene, runs the frames and feeds the mouse.
public static class Program
{
    public static void Main()
    {
        Start();
        Console.WriteLine(Screen());
        for (string line; (line = Console.ReadLine()) != null;)
        {
            Console.WriteLine("> " + line + "\n" + Run(line));
        }
    }

    public static void Start()
    {
        // LoadScene only records the index; the next Engine.Frame ends by swapping in new object
        // and routine lists and calling Build, which also drops any scene left from an earlier
        // Start.
        SceneManager.Builders[0] = Build;
        SceneManager.LoadScene(0);
        // 0.1 s is five 0.02 s frames (t = 0.01 … 0.09): the first builds the scene and the other
        // four run its scripts from Awake on.
        Engine.Run(0.1f);
    }

    public static string Run(string line)
    {
        // The appended space makes Split give two parts even for one word, and Split stops at the
        // first space: "click Main Camera" gives "click" and "Main Camera ", trimmed below.
        string[] w = (line.Trim() + " ").Split(' ', 2);
        GameObject won = GameObject.Find("Won");
        bool replay = line.Trim() == "replay" && (won != null || GameObject.Find("Lost") != null);
        if (w[0] == "click" && GameObject.Find(w[1].Trim()) is GameObject target)
        {
            Input.mousePosition = Camera.main.WorldToScreenPoint(target.transform.position);
            Press(0);
        }
        else if (w[0] == "drag" && float.TryParse(w[1], out float dx)) { Press(dx); }
        else if (w[0] == "wait" && float.TryParse(w[1], out float seconds)) { Engine.Run(seconds); }
        else if (!replay) { return "not understood, or not on the screen: " + line; }
        else if (won != null) { won.GetComponent<WonScreenScript>().RePlay(); }
        else { GameObject.Find("EventSystem").GetComponent<Security>().RePlay(); }
        // Clicks and drags have already run their two frames in Press, and Run(0) runs none;
        // replay adds 0.5 s, that is 25 frames.
        Engine.Run(replay ? 0.5f : 0);
        return Screen();
    }

    // The button held for a frame while the mouse moves dx sideways.
    static void Press(float dx)
    {
        Input.mousePosition.x += dx;
        // Frame copies Held into Last at its end, so the first frame reads as a button press and
        // the second as a release.
        foreach (bool held in new[] { true, false })
        {
            Input.Held = held;
            Input.MoveX = held ? dx : 0;
            Engine.Frame();
        }
    }

    public static string Screen()
    {
        var texts = Engine.Shown<Text>().Select(t => t.name + ": " + t.text);
        // Child 3 of a ship is its Canvas, made after Gun, Hull and Engine in Build, and its child
        // 0 is the HealthBar slider.
        var ships = GameObject.FindGameObjectsWithTag("Player").Select(s => s.name + " " + s.transform.GetChild(3).GetChild(0).GetComponent<Slider>().value);
        var panels = new[] { "PointHelp", "UpgradeNotif", "Lost", "Won" }.Where(n => GameObject.Find(n) != null);
        return string.Join("\n", texts) + "\nships: " + string.Join(", ", ships) + "\nshown: " + string.Join(" ", panels) + "\nenemies: " + GameObject.FindGameObjectsWithTag("Enemy").Length;
    }

    static GameObject Make(string name, string tag = "Untagged", float radius = 0, GameObject parent = null, bool active = true)
    {
        GameObject g = new(name) { tag = tag, activeSelf = active };
        g.transform.SetParent(parent?.transform);
        if (radius > 0) { g.AddComponent<Collider>().radius = radius; }
        return g;
    }

    static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component, new() => Make(name, parent: parent, active: active).AddComponent<T>();

    // A prefab, kept out of the scene.
    static GameObject Flier(string name, string tag, float radius, float speed, float life = 0, GameObject ammo = null)
    {
        GameObject g = Make(name, tag, radius);
        // Off the engine's list the prefab is never updated, found or collided with; only its
        // Instantiate clones join the scene.
        Engine.Objects.Remove(g);
        MoveScript m = g.AddComponent<MoveScript>();
        (m.Speed, m.LifeTime) = (speed, life);
        if (ammo != null) { g.AddComponent<ShootingScript>().Bullet = ammo; }
        return g;
    }

    static void Build()
    {
        Security sec = Add<Security>("EventSystem");
        EnemySpawner es = sec.ES = Add<EnemySpawner>("EnemySpawner");
        es.Planet = sec.PlanetPref = Make("Earth", "Planet", 5).AddComponent<PlanetPrefs>();
        GameObject cam = Make("Main Camera", "MainCamera");
        cam.transform.position = new(0, 0, -60);
        cam.AddComponent<Camera>();
        CameraMoves moves = cam.AddComponent<CameraMoves>();
        moves.enabled = false;

        GameObject bullet = Flier("Bullet", "Bullet", 0.2f, 20, 0.8f);
        GameObject enemyBullet = Flier("EnemyBullet", "EnemyBullet", 0.2f, 15, 0.4f);
        es.Blue = Flier("Blue", "Enemy", 0.6f, 1, ammo: enemyBullet);
        es.Green = Flier("Green", "Enemy", 0.6f, 1, ammo: enemyBullet);
        es.Red = Flier("Red", "Enemy", 0.6f, 1, ammo: enemyBullet);
        for (int i = 1; i <= 3; i++)
        {
            GameObject ship = Make("Ship" + i, "Player", 0.6f);
            // Angles 60°, 180° and 300° about z put the ships 8 units out: Ship1 near (−6.9, 4),
            // Ship2 at (0, −8), Ship3 near (6.9, 4).
            ship.transform.position = Quaternion.AngleAxis(120 * i - 60, Vector3.forward) * Vector3.up * 8;
            ship.AddComponent<ShootingScript>().Bullet = bullet;
            foreach (string part in new[] { "Gun", "Hull", "Engine" }) { Make(part, parent: ship); }
            Add<Slider>("HealthBar", Make("Canvas", parent: ship));
        }

        StartPanelScript sps = Add<StartPanelScript>("Canvas");
        sps.PanelIMG = Add<Image>("StartPanel");
        sps.PanelIMG.color = new(0, 0, 0, 1);
        sps.AR = new[] { Add<Animator>("Intro"), Add<Animator>("Menu") };
        sps.CamMov = moves;
        sps.PointHelp = Add<PointerHelper>("PointHelp", active: false).gameObject;
        sps.Sec = sec;
        sps.LaunchButt = Add<Animation>("LaunchButt");

        sec.BestValue = Add<Text>("Best");
        sec.text = Add<Text>("Score", active: false);
        sec.Showtime = Add<Text>("Time", active: false);
        sec.UpgradeNotif = Make("UpgradeNotif", active: false);
        sec.Lost = Make("Lost", active: false);
        GameObject won = es.Won = Make("Won", active: false);
        WonScreenScript wss = won.AddComponent<WonScreenScript>();
        wss.RateApp = Make("RateApp", parent: won);
        wss.Fader = Add<Image>("Fader", won);
        wss.Result = Add<Text>("Result", won);
    }
}
