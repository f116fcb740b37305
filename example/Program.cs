// The start: the host's part that Unity would do. Builds the scenes (Scenes, below), runs frames, plays as a
// player would, and reports a contact when two bodies meet, as the engine's physics would.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The first command-line argument, if given, seeds Unity's Random; otherwise a fixed seed is used,
// so two runs without arguments spawn and play alike.
Random.InitState(args.Length > 0 ? int.Parse(args[0]) : 1957);
// Build index 0 has no build call, so loading it would only clear the scene; LoadScene indexes
// this array directly, so an index past 3 throws.
SceneManager.buildList = new (string, System.Action)[] { ("Boot", null), ("Menu", Scenes.Menu), ("Gameplay", Scenes.Gameplay), ("Credits", Scenes.Credits) };
// Because the handler exits the process, the run ends as soon as anything calls Application.Quit.
Application.quitting += () => { System.Console.WriteLine("The application quits."); System.Environment.Exit(0); };
// Holds the pairs that overlapped at the last check; Step reports a contact only when a pair is
// first added, not on every frame it stays overlapped.
HashSet<(GameObject, GameObject)> touching = new HashSet<(GameObject, GameObject)>();
// Both are looked up again at the start of each Step, since loading a scene replaces the objects.
PlayerController player = null;
GameManager game = null;

// Builds the menu scene at once through its build call; its scripts get Awake and Start on the
// first frame of the Run that follows.
SceneManager.LoadScene(1);
Run(1, "The menu");
Object.FindObjectOfType<MenuManager>().StartGame();
Run(1, "Start game");

Input.SetAxis("Vertical", 1);
Run(1, "Thrust with the up key");
Input.SetAxis("Vertical", 0);
Input.SetAxis("Horizontal", 1);
Run(0.5f, "Turn with the right key");
Input.SetAxis("Horizontal", 0);
player.UIAcceleratePushed();
Run(1, "Hold the thrust button");
player.UIAccelerateButtonUp();
player.OnLeftDown();
Run(0.5f, "Hold the left button");
player.OnLeftRightUp();
Run(1, "Let go");

// Picks the ship nearest the shuttle that has no Laika component; First throws if every live ship
// has one or none is live.
GameObject ship = Ships().Where(s => s.GetComponent<Laika>() == null).OrderBy(s => Vector2.Distance(s.transform.position, player.transform.position)).First();
// Without thrust, Fly only turns until the launcher points within one degree of the ship.
Fly(ship, false, () => System.Math.Abs(Aim(ship.transform.position)) < 1);
// Fire is held for about 0.1 s, then released; the extra Step lets the release be seen, since
// GetButtonUp compares this frame's buttons with the last frame's.
Input.SetButton("Jump", true);
Run(0.1f, "Aim at " + Name(ship) + " and hold fire");
Input.SetButton("Jump", false);
Step();
// Waits up to 15 s, about 750 frames, until no probe is live, then Run adds one more second before
// printing.
Until(() => !GameObject.FindGameObjectsWithTag("Probe").Any(), 15);
Run(1, "Release fire: the probe flies to the ship");
player.probePicture.GetComponent<ProbePictureDisplay>().CloseProbeDisplay();
Run(1, "Close the photo");

// Fly tests done before it closes the overlay, so the loop stops on the first frame the contact
// overlay is up and leaves it open here.
Fly(ship, true, () => game.shuttleContactUI.activeSelf);
Run(0.5f, "Touch " + Name(ship));
game.CloseShuttleContactUI();
Run(0.5f, "Close the contact overlay");

// Flies until the shuttle's Animator has recorded a Die trigger; meanwhile Step keeps the shuttle
// resting on the Earth's surface.
Fly(GameObject.FindGameObjectWithTag("Earth"), true, () => player.anim.triggers.Contains("Die"));
Input.SetAxis("Vertical", 0);
Run(1, "Crash into the Earth");
// Waits at most 3 s for the death overlay; Run(0) below then prints without stepping.
Until(() => game.youDiedUI.activeSelf, 3);
Run(0, "Two seconds later");
game.PlayAgain();
Run(1, "Play again");

// First throws if no live ship has a Laika component.
GameObject laika = Ships().First(s => s.GetComponent<Laika>() != null);
Fly(laika, true, () => game.victoryUI.activeSelf);
Run(0.5f, "Fly into " + Name(laika));
game.Credits();
Run(1, "Credits");
Object.FindObjectOfType<MenuManager>().GoToMenu();
Run(1, "Menu");
Object.FindObjectOfType<MenuManager>().QuitGame();

GameObject[] Ships() => GameObject.FindGameObjectsWithTag("Satellite");

// Gives the sprite's name and the 2D position; it throws if the object has no SpriteRenderer or
// its sprite is null.
string Name(GameObject o) => o.GetComponent<SpriteRenderer>().sprite.name + " at " + (Vector2)o.transform.position;

// Degrees from the shuttle's heading to the point, seen from the launcher; counterclockwise positive.
float Aim(Vector2 point)
{
    Vector2 up = player.transform.up, to = point - (Vector2)player.probeLauncher.transform.position;
    // Atan2 of the cross and dot terms gives the signed angle. For heading (0, 1) and a point
    // straight to the right, to = (1, 0), the cross term is 0·0 − 1·1 = −1 and the dot is 0, so
    // the result is −90°, clockwise.
    return (float)(System.Math.Atan2(up.x * to.y - up.y * to.x, up.x * to.x + up.y * to.y) * 180 / System.Math.PI);
}

// Steers with the keys to the target, around the Earth unless it is the target; closes the contact overlay.
void Fly(GameObject target, bool thrust, System.Func<bool> done)
{
    // At most 3000 frames run, 60 s of game time at 0.02 s each, and done is checked before every
    // frame.
    for (int frame = 0; frame < 3000 && !done(); frame++)
    {
        Vector2 from = player.transform.position, to = target.transform.position, path = to - from;
        // along is how far along the path the point nearest the Earth's centre (the origin) lies,
        // clamped to the segment; closest is that point.
        float along = System.Math.Clamp(-(from.x * path.x + from.y * path.y) / (path.magnitude * path.magnitude), 0, 1);
        Vector2 closest = from + path * along;
        // A path that passes within 8 of the centre is replaced by a waypoint 12 out in the same
        // direction. From (2, −32) to (2, 32), along is 0.5 and closest is (2, 0), so the shuttle
        // aims at (12, 0).
        if (target.tag != "Earth" && closest.magnitude < 8) to = closest.normalized * 12;
        float aim = Aim(to);
        // The stick is proportional to the angle: an aim of +10° gives −0.5, and anything beyond
        // ±20° is clamped to ∓1.
        Input.SetAxis("Horizontal", System.Math.Clamp(-aim / 20, -1, 1));
        // Thrust is given only when it was asked for and the target lies within 30° of the
        // heading.
        Input.SetAxis("Vertical", thrust && System.Math.Abs(aim) < 30 ? 1 : 0);
        if (game.shuttleContactUI.activeSelf) game.CloseShuttleContactUI();
        Step();
    }
    // Leaves the keys released so later Runs do not keep steering.
    Input.SetAxis("Horizontal", 0);
    Input.SetAxis("Vertical", 0);
}

void Until(System.Func<bool> done, float seconds)
{
    // Steps of 0.02 s match Engine.Frame's default length, so one second is about 50 frames; done
    // is tested before each frame.
    for (float t = 0; t < seconds && !done(); t += 0.02f) Step();
}

void Run(float seconds, string what)
{
    // A condition that is never true makes this a plain wait for the full time.
    Until(() => false, seconds);
    System.Console.WriteLine($"{what}: scene {SceneManager.GetActiveScene().name}, time scale {Time.timeScale}, music {Object.FindObjectOfType<MusicManager>().audioSource.clip.name}");
    // The shuttle and game references are read only in the gameplay scene, where those objects
    // exist.
    if (SceneManager.GetActiveScene().name != "Gameplay") return;
    string overlays = string.Join(" ", new[] { game.shuttleContactUI, game.victoryUI, game.youDiedUI }.Where(o => o.activeSelf).Select(o => o.name));
    System.Console.WriteLine($"  fuel {player.fuelSlider.value:F1}, ammo {player.probeAmmoCounter.text}, shuttle at {player.rb.position} speed {player.rb.velocity.magnitude:F2}, rocket fire {(player.rocketFire.gameObject.activeSelf ? "on" : "off")}, reticle {(player.aimReticle.activeSelf ? "on" : "off")}");
    System.Console.WriteLine($"  photo {player.probePicture.GetComponentInChildren<ProbePicture>().GetComponent<Image>().sprite?.name ?? "none"}, panel scale {player.probePicture.transform.localScale}, overlays: {(overlays == "" ? "none" : overlays)}");
}

// One frame, then the contacts that began in it: the shuttle and the probes against the Earth and the ships.
void Step()
{
    // These are looked up every frame, since a scene load destroys the old objects; each is null
    // while its scene has none.
    player = Object.FindObjectOfType<PlayerController>();
    game = Object.FindObjectOfType<GameManager>();
    // The camera is moved onto the shuttle before the frame, so scripts running in that frame see
    // it there.
    if (player != null) Camera.main.transform.position = player.transform.position;
    Engine.Frame();
    // While the game is paused, no contacts are checked and no body is held on the surface.
    if (Time.timeScale == 0) return;
    // Each moving body (the shuttle, tagged affectedByPlanetGravity, or a probe) is tested against
    // each ship and the Earth as two circles sized by Radius.
    foreach (GameObject a in GameObject.FindGameObjectsWithTag("affectedByPlanetGravity").Concat(GameObject.FindGameObjectsWithTag("Probe")))
        foreach (GameObject b in Ships().Append(GameObject.FindGameObjectWithTag("Earth")))
        {
            bool meet = Vector2.Distance(a.transform.position, b.transform.position) < Radius(a) + Radius(b);
            // Dropping a pair that has separated lets a later overlap report a new contact.
            if (!meet) touching.Remove((a, b));
            else if (touching.Add((a, b))) Engine.Contact(a, b);
            // The Earth, at the origin, is solid: a body that reaches it rests on its surface.
            if (meet && b.tag == "Earth" && a.GetComponent<Rigidbody2D>() is Rigidbody2D body)
            {
                body.velocity = Vector2.zero;
                // The body is placed 0.01 inside the touching distance, so the pair keeps
                // overlapping and its contact is not reported again; the shuttle, for example,
                // rests 4.99 from the centre.
                body.position = body.position.normalized * (Radius(a) + Radius(b) - 0.01f);
            }
        }
}

// The circle radii are Earth 4, ship 1.5, probe 0.5, and 1 for anything else, such as the shuttle,
// so the shuttle meets a ship within 2.5.
float Radius(GameObject o) => o.tag == "Earth" ? 4 : o.tag == "Satellite" ? 1.5f : o.tag == "Probe" ? 0.5f : 1;

/// <summary>
/// The scenes, as the engine would load them: index 1 the menu, 2 the gameplay, 3 the credits.
/// </summary>
public static class Scenes
{
    public static void Menu()
    {
        // This object carries the AudioSource whose clip Run prints; Play below prints the intro
        // as playing.
        GameObject musicPlayer = new GameObject("MusicPlayer");
        AudioSource source = musicPlayer.AddComponent<AudioSource>();
        MusicManager music = musicPlayer.AddComponent<MusicManager>();
        music.introMusic = Clip("intro");
        music.introNoBuild = Clip("introNoBuild");
        music.gameplayMusic = Clip("gameplay");
        music.creditsMusic = Clip("credits");
        source.clip = music.introMusic;
        source.Play();
        new GameObject("Menu").AddComponent<MenuManager>();
    }

    public static void Gameplay()
    {
        // The MainCamera tag lets Camera.main, which Step moves, find it.
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        new GameObject("Background").AddComponent<ParallaxEffect>();
        // The Earth stays at the origin, where Fly and Step take its centre to be.
        GameObject earth = new GameObject("Earth") { tag = "Earth" };
        earth.AddComponent<Rigidbody2D>();
        OrbitalGravityObject gravity = earth.AddComponent<OrbitalGravityObject>();
        gravity.gravityScale = 1;
        gravity.earthMass = 100;
        earth.AddComponent<PolygonCollider2D>();

        // Step uses this tag to pick the shuttle as a body to test against the Earth and the
        // ships.
        GameObject shuttle = new GameObject("Shuttle") { tag = "affectedByPlanetGravity" };
        Rigidbody2D body = shuttle.AddComponent<Rigidbody2D>();
        body.mass = 0.2f;
        body.drag = 1;
        body.angularDrag = 10;
        shuttle.AddComponent<Animator>();
        shuttle.AddComponent<AudioSource>();
        shuttle.AddComponent<PolygonCollider2D>();
        PlayerController player = shuttle.AddComponent<PlayerController>();
        player.probeAmmo = 3;
        player.probeSpeed = 15;
        player.shoot = Clip("shoot");
        player.explosion = Clip("explosion");
        player.boost = Clip("boost");
        // The children are placed while the shuttle is still at the origin, so their offsets
        // become local ones and follow the shuttle when it moves to (0, −32) below.
        Child(shuttle, "Reticle", 3).AddComponent<AimReticle>();
        Child(shuttle, "Launcher", 1).AddComponent<ProbeLauncher>();
        player.rocketFire = Child(shuttle, "RocketFire", -1).AddComponent<Animator>();
        player.rocketFire.gameObject.SetActive(false);
        shuttle.transform.position = new Vector3(0, -32, 0);
        player.fuelSlider = new GameObject("FuelSlider").AddComponent<Slider>();
        player.fuelSlider.value = player.fuelAmount;
        player.probeAmmoCounter = new GameObject("AmmoCounter").AddComponent<TextMeshProUGUI>();

        GameObject panel = new GameObject("PhotoPanel");
        panel.AddComponent<RectTransform>();
        player.probePicture = panel.AddComponent<Image>();
        panel.AddComponent<ProbePictureDisplay>();
        panel.AddComponent<AudioSource>().clip = Clip("photo");
        Child(panel, "Picture", 0).AddComponent<Image>().gameObject.AddComponent<ProbePicture>();

        GameManager game = new GameObject("GameManager").AddComponent<GameManager>();
        // One overlay object serves as both the player's satellite UI and the game's shuttle
        // contact UI.
        player.exploreSatelliteUI = game.shuttleContactUI = Overlay("ShuttleContactUI");
        game.victoryUI = Overlay("VictoryUI");
        game.youDiedUI = Overlay("YouDiedUI");

        GameObject ship = new GameObject("Ship") { tag = "Satellite" };
        ship.AddComponent<SpriteRenderer>();
        ship.AddComponent<ProbeCollision>();
        // MakePrefab takes the template out of the scene, so tag searches and frames see only the
        // spawner's clones.
        Engine.MakePrefab(ship);
        ShipSpawner spawner = new GameObject("ShipSpawner").AddComponent<ShipSpawner>();
        spawner.pfShip = ship;
        spawner.shipsToSpawn = Enumerable.Range(1, 8).Select(i => new Sprite { name = "ship" + i }).ToArray();
        spawner.probePictures = Enumerable.Range(1, 7).Select(i => new Sprite { name = "photo" + i }).ToArray();
        spawner.laikaPicture = new Sprite { name = "Laika" };

        GameObject probe = new GameObject("Probe") { tag = "Probe" };
        probe.AddComponent<Rigidbody2D>().drag = 0.4f;
        // A trigger collider makes Engine.Contact send trigger messages for a probe's contacts.
        probe.AddComponent<PolygonCollider2D>().isTrigger = true;
        probe.AddComponent<Probe>().timeBeforeDying = 20;
        Engine.MakePrefab(probe);
        player.pfProbe = probe;

        new GameObject("Moon").AddComponent<OrbitingObject>().transform.position = new Vector3(40, 0, 0);
    }

    public static void Credits()
    {
        new GameObject("Credits").AddComponent<MenuManager>();
    }

    static AudioClip Clip(string name) => new AudioClip { name = name };

    static GameObject Child(GameObject parent, string name, float y)
    {
        GameObject child = new GameObject(name);
        // The world position is set before parenting, and the parent setter keeps it.
        child.transform.position = new Vector3(0, y, 0);
        child.transform.parent = parent.transform;
        return child;
    }

    static GameObject Overlay(string name)
    {
        GameObject overlay = new GameObject(name);
        // The overlay starts inactive, so Live() skips it, along with its scripts and children,
        // until it is shown.
        overlay.SetActive(false);
        return overlay;
    }
}
