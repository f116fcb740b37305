/*
 * Drives the game's Menu, Gameplay and Credits scenes frame by frame and checks menus, music,
 * shuttle flight, probes, ship spawning, gravity, orbits and parallax. Each test starts from the
 * constructor's fresh engine, fixed random seed and loaded Menu, and reaches play through Play().
 * Time advances only through Engine.Frame, either directly or through Run. Collisions are forced
 * with Engine.Contact. Sounds are checked by reading the "X plays Y" lines written to the captured
 * console.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The game, through the example's scenes, driven as the example drives them.
public class GameTests
{
    /// <summary>
    /// Collects console output so tests can search it for sound lines such as "Shuttle plays
    /// boost".
    /// </summary>
    readonly StringWriter log = new StringWriter();

    public GameTests()
    {
        Engine.Reset();
        // A fixed seed makes the spawner's shuffles and positions the same on every run, so
        // ShipSpawning's quadrant and order checks are repeatable.
        Random.InitState(3);
        // Build index 1 is Menu, 2 is Gameplay and 3 is Credits, which is what LoadScene(1), (2)
        // and (3) in the tests refer to.
        SceneManager.buildList = new (string, System.Action)[] { ("Boot", null), ("Menu", Scenes.Menu), ("Gameplay", Scenes.Gameplay), ("Credits", Scenes.Credits) };
        System.Console.SetOut(log);
        SceneManager.LoadScene(1);
        // One frame lets the Menu scene's objects start before any test looks them up.
        Engine.Frame();
    }

    /// <summary>
    /// Counts frames at 0.02 seconds each. For example, Run(1) steps t through 0.0001, 0.0201, …,
    /// 0.9801, which is 50 frames, and Run(0.04f) is two frames.
    /// </summary>
    static void Run(float seconds)
    {
        for (float t = 0.0001f; t < seconds; t += 0.02f) Engine.Frame();
    }

    static PlayerController Play()
    {
        // The two frames after StartGame let the Gameplay scene load and start before its shuttle
        // is looked up.
        Object.FindObjectOfType<MenuManager>().StartGame();
        Run(0.04f);
        return Object.FindObjectOfType<PlayerController>();
    }

    static GameObject[] Ships => GameObject.FindGameObjectsWithTag("Satellite");
    static string Scene => SceneManager.GetActiveScene().name;
    static Sprite Picture(GameObject ship) => ship.GetComponent<ProbeCollision>().probePicture;
    static Sprite Photo(PlayerController player) => player.probePicture.GetComponentInChildren<ProbePicture>().GetComponent<Image>().sprite;

    [Fact]
    public void MainMenu()
    {
        bool quit = false;
        Application.quitting += () => quit = true;
        Object.FindObjectOfType<MenuManager>().QuitGame();
        Assert.True(quit);
        Play();
        // Pausing before going back to the menu checks that loading the Menu scene sets time back
        // to normal.
        Time.timeScale = 0;
        SceneManager.LoadScene(1);
        Engine.Frame();
        MusicManager music = MusicManager.musicManager;
        Assert.Equal(1, Time.timeScale);
        Assert.Same(music.introNoBuild, music.audioSource.clip);
        SceneManager.LoadScene(3);
        Engine.Frame();
        Assert.Same(music.creditsMusic, music.audioSource.clip);
        Object.FindObjectOfType<MenuManager>().GoToMenu();
        Assert.Equal("Menu", Scene);
    }

    [Fact]
    public void OneMusicPlayerAcrossScenes()
    {
        MusicManager first = MusicManager.musicManager;
        Play();
        // The replay and the return to the menu must keep the first music player and not play the
        // gameplay track a second time, so the log holds exactly one such line.
        GameManager.gameManager.PlayAgain();
        Engine.Frame();
        SceneManager.LoadScene(1);
        Engine.Frame();
        Assert.Same(first, Object.FindObjectOfType<MusicManager>());
        Assert.Single(GameObject.FindGameObjectsWithTag("Untagged"), g => g.name == "MusicPlayer");
        Assert.Single(log.ToString().Split('\n'), line => line.Contains("plays gameplay"));
    }

    [Fact]
    public void GameplayFlow()
    {
        Object.FindObjectOfType<MenuManager>().StartGame();
        Time.timeScale = 0;
        Engine.Frame();
        GameManager game = GameManager.gameManager;
        Assert.Equal(1, Time.timeScale);
        Assert.Same(MusicManager.musicManager.gameplayMusic, MusicManager.musicManager.audioSource.clip);
        game.FoundLaika();
        Assert.True(game.victoryUI.activeSelf && Time.timeScale == 0);
        game.YouDied();
        Assert.True(game.youDiedUI.activeSelf);
        game.QuitToMenu();
        Assert.Equal("Menu", Scene);
        game.PlayAgain();
        Assert.Equal("Gameplay", Scene);
        game.Credits();
        Assert.Equal("Credits", Scene);
    }

    [Fact]
    public void FlyingTheShuttle()
    {
        PlayerController player = Play();
        Run(1);
        Assert.True(player.transform.position.x > 0);
        Assert.Equal(0, player.transform.up.x, 5);
        Input.SetAxis("Vertical", 1);
        Run(1);
        Assert.Equal(95, player.fuelAmount, 0);
        Assert.Equal(player.fuelAmount, player.fuelSlider.value);
        Assert.True(player.rocketFire.gameObject.activeSelf && player.rb.velocity.y > 1);
        Assert.Contains("Shuttle plays boost", log.ToString());
        Input.SetAxis("Vertical", 0);
        Input.SetAxis("Horizontal", 1);
        Run(0.2f);
        // A positive Horizontal axis spins the shuttle clockwise (negative angular velocity), and
        // the left button spins it the other way.
        Assert.True(player.rb.angularVelocity < 0);
        Input.SetAxis("Horizontal", 0);
        player.OnLeftDown();
        player.UIAcceleratePushed();
        Run(1);
        Assert.True(player.rb.angularVelocity > 0);
        Assert.Equal(90, player.fuelAmount, 0);
        // Two frames are enough to burn this last bit of fuel, and an empty tank then shows the
        // death screen.
        player.fuelAmount = 0.01f;
        Run(0.04f);
        Assert.True(GameManager.gameManager.youDiedUI.activeSelf);
    }

    [Fact]
    public void LaunchingProbes()
    {
        PlayerController player = Play();
        Input.SetButton("Jump", true);
        Engine.Frame();
        Assert.True(player.aimReticle.activeSelf);
        Input.SetButton("Jump", false);
        Engine.Frame();
        Assert.False(player.aimReticle.activeSelf);
        Rigidbody2D probe = GameObject.FindGameObjectWithTag("Probe").GetComponent<Rigidbody2D>();
        Assert.Equal(player.probeLauncher.transform.position.y, probe.position.y, 4);
        // The probe starts with the shuttle's own velocity plus probeSpeed along y.
        Assert.Equal(player.probeSpeed + player.rb.velocity.y, probe.velocity.y, 4);
        // The counter reads 2 after the first shot and 1 after the second.
        Assert.Equal("2", player.probeAmmoCounter.text);
        Assert.Contains("Shuttle plays shoot", log.ToString());
        player.OnFireDown();
        Assert.True(player.aimReticle.activeSelf);
        player.OnFireUp();
        Assert.Equal("1", player.probeAmmoCounter.text);
    }

    [Fact]
    public void ProbePhotos()
    {
        PlayerController player = Play();
        player.OnFireUp();
        Engine.Frame();
        // Index 2 is an ordinary ship, because ShipSpawning shows that only index 7 carries Laika.
        GameObject probe = GameObject.FindGameObjectWithTag("Probe"), ship = Ships[2];
        Engine.Contact(probe, ship);
        Run(0.6f);
        Assert.True(probe == null);
        // After 0.6 seconds (30 frames) the photo panel has grown to a y scale of 15 and shows the
        // hit ship's picture. Closing it shrinks it back to 0 over the same time.
        Assert.Equal(15, player.probePicture.transform.localScale.y, 4);
        Assert.Same(Picture(ship), Photo(player));
        Assert.Contains("PhotoPanel plays photo", log.ToString());
        player.probePicture.GetComponent<ProbePictureDisplay>().CloseProbeDisplay();
        Run(0.6f);
        Assert.Equal(0, player.probePicture.transform.localScale.y, 4);
    }

    [Fact]
    public void CrashIntoTheEarth()
    {
        PlayerController player = Play();
        Engine.Contact(player.gameObject, GameObject.FindGameObjectWithTag("Earth"));
        Assert.Contains("Shuttle plays explosion", log.ToString());
        Assert.False(player.rocketFire.enabled);
        Assert.Equal(new[] { "Die" }, player.anim.triggers);
        // The death screen appears between 1.9 seconds (95 frames) and 2.1 seconds (105 frames)
        // after the crash.
        Run(1.9f);
        Assert.False(GameManager.gameManager.youDiedUI.activeSelf);
        Run(0.2f);
        Assert.True(GameManager.gameManager.youDiedUI.activeSelf);
    }

    [Fact]
    public void SatelliteContact()
    {
        PlayerController player = Play();
        Engine.Contact(player.gameObject, Ships.First(s => s.GetComponent<Laika>() == null));
        Assert.True(player.exploreSatelliteUI.activeSelf && Time.timeScale == 0);
        GameManager.gameManager.CloseShuttleContactUI();
        Assert.False(player.exploreSatelliteUI.activeSelf || Time.timeScale == 0);
    }

    [Fact]
    public void FindingLaikaTakesAGravityBody()
    {
        PlayerController player = Play();
        GameObject laika = Ships.Single(s => s.GetComponent<Laika>() != null);
        player.OnFireUp();
        Engine.Frame();
        // Hitting Laika with a probe is not enough. Only the shuttle touching Laika wins, and it
        // does so without opening the satellite UI.
        Engine.Contact(GameObject.FindGameObjectWithTag("Probe"), laika);
        Assert.False(GameManager.gameManager.victoryUI.activeSelf);
        Engine.Contact(player.gameObject, laika);
        Assert.True(GameManager.gameManager.victoryUI.activeSelf && Time.timeScale == 0);
        Assert.False(player.exploreSatelliteUI.activeSelf);
    }

    [Fact]
    public void ShipSpawning()
    {
        Play();
        HashSet<(bool, bool)> quadrants = new HashSet<(bool, bool)>();
        for (int round = 0; round < 3; round++)
        {
            ShipSpawner spawner = Object.FindObjectOfType<ShipSpawner>();
            GameObject[] ships = Ships;
            Assert.Equal(8, ships.Length);
            foreach (Vector2 p in ships.Select(s => (Vector2)s.transform.position))
            {
                // The larger of |x| and |y| is checked, so each ship lies in a square ring between
                // earthBound and maxSpawnDistance. The smaller coordinate only has to stay inside
                // the outer square.
                Assert.InRange(System.Math.Max(System.Math.Abs(p.x), System.Math.Abs(p.y)), spawner.earthBound, spawner.maxSpawnDistance);
                Assert.InRange(System.Math.Min(System.Math.Abs(p.x), System.Math.Abs(p.y)), 0, spawner.maxSpawnDistance);
                // Across three spawn rounds, ships must appear in all four quadrants.
                quadrants.Add((p.x > 0, p.y > 0));
            }
            Assert.All(ships, s => Assert.True(s.GetComponent<Collider2D>().isTrigger));
            Shuffled(spawner.shipsToSpawn, ships.Select(s => s.GetComponent<SpriteRenderer>().sprite));
            // The first seven ships carry a shuffled copy of probePictures. The eighth is always
            // Laika with laikaPicture.
            Shuffled(spawner.probePictures, ships.Take(7).Select(Picture));
            Assert.NotNull(ships[7].GetComponent<Laika>());
            Assert.Same(spawner.laikaPicture, Picture(ships[7]));
            GameManager.gameManager.PlayAgain();
            Run(0.04f);
        }
        Assert.Equal(4, quadrants.Count);
    }

    static void Shuffled(Sprite[] given, IEnumerable<Sprite> shown)
    {
        // Sorting both sides by name checks that the same sprites were used. The second assertion
        // then requires that the shown order is not already name order.
        Assert.Equal(given.OrderBy(s => s.name), shown.OrderBy(s => s.name));
        Assert.NotEqual(shown.OrderBy(s => s.name), shown);
    }

    [Fact]
    public void PlanetGravity()
    {
        PlayerController player = Play();
        // Clears velocity, places the shuttle on the y axis and runs one frame, so the returned
        // velocity is the pull at that height.
        float Pull(float y)
        {
            player.rb.velocity = Vector2.zero;
            player.transform.position = new Vector3(0, y, 0);
            Engine.Frame();
            return player.rb.velocity.y;
        }
        Assert.Equal(4, Pull(-10) / Pull(-20), 3);
        Assert.True(Pull(10) < 0);
    }

    [Fact]
    public void OrbitingBodies()
    {
        // Loading Gameplay fresh on each pass, the orbiter turns 6.25° in one second when untagged
        // and 2.5° when tagged Probe. The angle is measured from the +x axis.
        foreach ((string tag, float degrees) in new[] { ("Untagged", 250f / 40), ("Probe", 100f / 40) })
        {
            SceneManager.LoadScene(2);
            Transform moon = Object.FindObjectOfType<OrbitingObject>().transform;
            moon.gameObject.tag = tag;
            Run(1);
            Assert.Equal(degrees, System.Math.Atan2(moon.position.y, moon.position.x) * 180 / System.Math.PI, 2);
        }
    }

    [Fact]
    public void Parallax()
    {
        Play();
        Transform background = Object.FindObjectOfType<ParallaxEffect>().transform;
        Camera.main.transform.position = new Vector3(2, -4, 0);
        Run(0.04f);
        // A camera at (2, -4) puts the background at (1, -2), half the camera's offset.
        Assert.Equal(1, background.position.x, 4);
        Assert.Equal(-2, background.position.y, 4);
    }

    [Fact]
    public void NoAmmoFiresNothingAndAnEmptyTankStopsThrust()
    {
        PlayerController player = Play();
        player.probeAmmo = 0;
        player.OnFireDown();
        player.OnFireUp();
        Assert.Null(GameObject.FindGameObjectWithTag("Probe"));
        Assert.False(player.aimReticle.activeSelf);
        // With no ammo, firing shows no reticle, launches nothing and leaves the counter text
        // unchanged.
        Assert.Equal("3", player.probeAmmoCounter.text);
        player.fuelAmount = 0;
        Input.SetAxis("Vertical", 1);
        player.UIAcceleratePushed();
        Engine.Frame();
        Assert.Equal(0, player.acceleration);
    }

    [Fact]
    public void ProbeDiesOnAnyContactAndAtRestOrbitsUntilItsLifetimeEnds()
    {
        PlayerController player = Play();
        player.OnFireUp();
        Engine.Frame();
        // A probe dies on any contact. Hitting Earth leaves no photo.
        Engine.Contact(GameObject.FindGameObjectWithTag("Probe"), GameObject.FindGameObjectWithTag("Earth"));
        Assert.Null(GameObject.FindGameObjectWithTag("Probe"));
        Assert.Null(Photo(player));
        // A zero probeSpeed launches the probe with only the shuttle's velocity, so it orbits.
        player.probeSpeed = 0;
        player.OnFireUp();
        Engine.Frame();
        Probe probe = Object.FindObjectOfType<Probe>();
        Vector2 start = probe.transform.position;
        Run(1);
        Vector2 end = probe.transform.position;
        // The dot product gives the angle swept in one second, which must equal 100 divided by the
        // starting distance in degrees. For example, at distance 20 the angle is 5°.
        Assert.Equal(100 / start.magnitude, System.Math.Acos((start.x * end.x + start.y * end.y) / start.magnitude / end.magnitude) * 180 / System.Math.PI, 2);
        // About 20.1 seconds after launch in all, the probe has been destroyed.
        Run(19.1f);
        Assert.True(probe == null);
    }

    [Fact]
    public void ButtonsHandControlBackToTheKeys()
    {
        PlayerController player = Play();
        Input.SetAxis("Horizontal", 0.5f);
        player.OnLeftDown();
        player.UIAcceleratePushed();
        Engine.Frame();
        // While buttons are held they override the keys, so Left gives -1 despite the 0.5 axis and
        // Accelerate gives 1. Releasing Accelerate returns both rotation and thrust to the keys.
        Assert.Equal((-1f, 1f), (player.rotate, player.acceleration));
        player.UIAccelerateButtonUp();
        Engine.Frame();
        Assert.Equal((0.5f, 0f), (player.rotate, player.acceleration));
        player.OnRightDown();
        Engine.Frame();
        Assert.Equal(1, player.rotate);
        // Releasing Left or Right hands rotation back to the Horizontal axis value.
        player.OnLeftRightUp();
        Engine.Frame();
        Assert.Equal(0.5f, player.rotate);
    }
}
