/*
 * HUD and scene-flow tests attach UI components to bare GameObjects and drive them with
 * Input.Held, Input.Axes and Seconds. Some objects, such as "HintText" and the HUD list in the
 * end-screen test, are created only by name and never passed to the component under test, so the
 * name is what links them. Scene changes are checked through the active scene's name.
 * Engine.Scenes maps each name to a builder that runs when the scene loads.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class HudTests : Level {
    [Fact]
    public void DialogShowsEachLineForItsTimeAndThenTheQueuedOnes() {
        Text text = Label("DialogText");
        Dialog dialog = Add<Dialog>(text.gameObject, d => d.DISPLAY_TIME = 0.5f);
        Engine.Step();
        // With DISPLAY_TIME 0.5, SetText at 0.3 s replaces "Hello" and restarts the timer. "Again"
        // is therefore still shown at 0.6 s and cleared by 0.9 s.
        dialog.SetText("Hello");
        Seconds(0.3f);
        dialog.SetText("Again");
        Seconds(0.3f);
        Assert.Equal("Again", text.text);
        Seconds(0.3f);
        Assert.Equal("", text.text);

        // Queued lines show one after another, each for about DISPLAY_TIME. The 0.54 s waits land
        // just past each slot.
        dialog.AddDialog(new[] { "first", "second" });
        Engine.Step();
        Assert.Equal("first", text.text);
        Seconds(0.54f);
        Assert.Equal("second", text.text);
        Seconds(0.54f);
        Assert.Equal("", text.text);
    }

    static string Scene() => SceneManager.GetActiveScene().name;

    /// <summary>
    /// Builds the full-screen fade Image with a 0.5 s FadeSwitch on the same object.
    /// </summary>
    static Image Fade() {
        Image image = Add<Image>(new GameObject("Fade"));
        Add<FadeSwitch>(image.gameObject, f => f.FadeTime = 0.5f);
        return image;
    }

    [Fact]
    public void MoneyLabelCountsTowardTheMoneyAndSwells() {
        Player player = MakePlayer();
        Text text = Label("Money Label");
        Add<MoneyLabel>(text.gameObject);
        Engine.Step();
        int start = player.Money;
        // A jump of 20 is expected to count up on the label: 16 of it after 0.5 s and all 20 after
        // 1 s. The label scales to 1.5 at once.
        player.Money += 20;
        Engine.Step();
        Near(new Vector3(1.5f, 1.5f, 1.5f), text.transform.localScale);
        Seconds(0.5f);
        Assert.Equal((start + 16).ToString(), text.text);
        Seconds(0.5f);
        Assert.Equal((start + 20).ToString(), text.text);
    }

    [Fact]
    public void HealthBarShowsTheFractionAndEmptiesWhenThePlayerIsGone() {
        Health health = MakePlayer().GetComponent<Health>();
        RectTransform bar = Add<RectTransform>(new GameObject("Health Bar"), r => r.sizeDelta = new Vector2(200f, 20f));
        Add<HealthBar>(bar.gameObject);
        Engine.Step();
        // Max health 10 minus 3 leaves 0.7 of the 200-wide bar, which is 140.
        health.Hit(3, Health.Faction.Enemy);
        Engine.Step();
        Assert.Equal(140f, bar.sizeDelta.x, 2);
        // Destroy takes effect at the end of the frame, so the bar sees the player gone only on a
        // later step, and it is then expected to empty.
        Object.Destroy(health.gameObject);
        Engine.Step(2);
        Assert.Equal(0f, bar.sizeDelta.x);
    }

    [Fact]
    public void WeaponBarHasAButtonPerShownWeaponAndShowsItsReload() {
        Character character = MakePlayer().GetComponent<Character>();
        // The "Fire3" gun has ShowButton false, so only the "Fire1" button and its key label are
        // expected.
        Weapon hidden = Gun("Fire3");
        hidden.ShowButton = false;
        character.Weapons.Add(Gun());
        character.Weapons.Add(hidden);
        GameObject button = Engine.Prefab("Button");
        // The button prefab holds a key Text and a 40-high "Reload" Image. Index 1 in
        // GetComponentsInChildren<Image>() below is that overlay, after the button's own Image.
        Add<Image>(Add<RectTransform>(button).gameObject);
        Text key = Label("Key");
        key.transform.SetParent(button.transform);
        Image fade = Add<Image>(Add<RectTransform>(new GameObject("Reload"), r => r.sizeDelta = new Vector2(40f, 40f)).gameObject);
        fade.transform.SetParent(button.transform);
        GameObject bar = new GameObject("Weapon Bar");
        Add<WeaponBar>(bar, w => w.WeaponButtonPrefab = button);
        Engine.Step();
        Assert.Equal(new[] { "Fire1" }, bar.GetComponentsInChildren<Text>().Select(t => t.text));

        // Holding Fire1 for one step fires and starts a 0.2 s reload (ShootRate 5). The overlay
        // shrinks from 40 to 20 by 0.1 s and to 0 by 0.3 s.
        Input.Held.Add("Fire1");
        Engine.Step();
        Input.Held.Clear();
        RectTransform reload = bar.GetComponentsInChildren<Image>()[1].rectTransform;
        Assert.Equal(40f, reload.sizeDelta.y, 2);
        Seconds(0.1f);
        Assert.Equal(20f, reload.sizeDelta.y, 1);
        Seconds(0.2f);
        Assert.Equal(0f, reload.sizeDelta.y);

        // A weapon added later is expected to get its own button.
        character.Weapons.Add(Gun("Fire2"));
        Engine.Step();
        Assert.Equal(new[] { "Fire1", "Fire2" }, bar.GetComponentsInChildren<Text>().Select(t => t.text));
    }

    [Fact]
    public void ShakeJittersTheCameraAndSettlesExactlyAtRest() {
        ScreenShake shake = Add<ScreenShake>(cam.gameObject, s => { s.ShakeTime = 0.5f; s.ShakeIntensity = 10f; });
        Engine.Step();
        Quaternion rest = cam.transform.localRotation;
        Vector3 forward = cam.transform.forward;
        // With ShakeTime 0.5, the jitter has nearly died away at 0.44 s, and by 0.54 s the
        // rotation is expected to equal the captured rest exactly.
        shake.Shake();
        Engine.Step();
        Assert.NotEqual(rest, cam.transform.localRotation);
        Seconds(0.44f);
        Assert.True(Vector3.Distance(forward, cam.transform.forward) < 0.05f);
        Seconds(0.1f);
        Assert.Equal(rest, cam.transform.localRotation);
    }

    [Fact]
    public void CameraClosesItsGapEachPhysicsStepAndStopsWhenThePlayerIsGone() {
        Player player = MakePlayer(10f, 0f);
        cam.transform.position = Vector3.zero;
        Add<CameraFollow>(cam.gameObject);
        // Each step closes 20% of the gap: 10 × 0.2 = 2, then 8 × 0.2 = 1.6, which gives 3.6 after
        // two steps.
        Engine.Step(2);
        Near(new Vector3(3.6f, 0f, 0f), cam.transform.position);
        // Once the player is destroyed, the camera is expected to hold its position.
        Object.Destroy(player.gameObject);
        Engine.Step();
        Vector3 rest = cam.transform.position;
        Seconds(0.2f);
        Near(rest, cam.transform.position);
    }

    [Fact]
    public void FadesInAndADoorFadesOutToItsScene() {
        Engine.Scenes["Next"] = () => { };
        Image fade = Fade();
        MakePlayer();
        Add<SwitchScene>(Body("Door", 3f, 0f, 1f, true), s => s.NextScene = "Next");
        Engine.Step();
        // One step into the 0.5 s fade-in, alpha has dropped from fully opaque by about one
        // frame's share, and it reaches 0 by 0.5 s.
        Assert.Equal(0.96f, fade.color.a, 2);
        Seconds(0.5f);
        Assert.Equal(0f, fade.color.a);
        // Walking right at 5 units/s brings the player to the door trigger at x 3 (radius 1)
        // within 0.5 s. The scene changes only when the fade-out finishes, 0.5 s later.
        Input.Axes["Horizontal"] = 1f;
        Seconds(0.5f);
        Assert.True(fade.color.a > 0f);
        Assert.Equal("Test", Scene());
        Seconds(0.5f);
        Assert.Equal("Next", Scene());
    }

    [Fact]
    public void FadeToSceneKeepsTheFirstRequest() {
        Engine.Scenes["First"] = () => { };
        FadeSwitch fade = Fade().GetComponent<FadeSwitch>();
        Engine.Step();
        // The later, shorter request is ignored, and "First" is the scene that loads.
        fade.FadeToScene("First", 5f);
        fade.FadeToScene("Second", 0.1f);
        Engine.Step(2);
        Assert.Equal("First", Scene());
    }

    [Fact]
    public void EndScreenHidesTheHudAndFadesToTheEndOnce() {
        Engine.Scenes["EndScene"] = () => { };
        // These five objects are created only by name and never passed to EndScreen.
        var hud = new[] { "Health Bar Background", "Health Bar", "Weapon Bar", "Money Label", "HP" }.Select(n => new GameObject(n)).ToList();
        Fade();
        Player player = MakePlayer(5f, 0f);
        Add<EndScreen>(Body("Exit", 0f, 0f, 1f, true));
        Seconds(0.6f);
        // Leaving and re-entering the exit twice checks that re-entering does not start the end
        // sequence again.
        for (int i = 0; i < 2; i++) {
            player.transform.position = Vector3.zero;
            Engine.Step();
            player.transform.position = new Vector3(5f, 0f, 0f);
            Engine.Step();
        }
        Assert.All(hud, h => Assert.False(h.activeSelf));
        // The scene is expected to switch to "EndScene" between 0.9 s and 1.1 s after this point.
        Seconds(0.9f);
        Assert.Equal("Test", Scene());
        Seconds(0.2f);
        Assert.Equal("EndScene", Scene());
    }

    [Fact]
    public void RespawnReloadsTheSceneAndKeepsTheMoney() {
        // The "Arena" builder recreates the camera, fade, respawner and player, so it runs both on
        // this load and on the reload.
        Engine.Scenes["Arena"] = () => {
            MakeCamera();
            Fade();
            Add<PlayerRespawn>(new GameObject("Respawn"), r => r.Delay = 0.5f);
            MakePlayer();
        };
        Engine.Load("Arena");
        Player player = Object.FindObjectOfType<Player>();
        player.Money = 42;
        Seconds(0.6f);
        Object.Destroy(player.gameObject);
        // 0.5 s after the player is removed there is still no player, and the respawner has
        // disabled itself. 0.3 s later the rebuilt scene has a new player whose Money is still 42.
        Seconds(0.5f);
        Assert.Null(Object.FindObjectOfType<Player>());
        Assert.False(Object.FindObjectOfType<PlayerRespawn>().enabled);
        Seconds(0.3f);
        Assert.Equal(42, Object.FindObjectOfType<Player>().Money);
    }

    [Fact]
    public void WallTextShowsItsTabletAndRunsTheExitEventOnFirstCloseOnly() {
        Player player = MakePlayer(10f, 0f);
        Text hint = Label("HintText");
        Text said = Label("DialogText");
        Add<Dialog>(said.gameObject);
        GameObject tablet = new GameObject("Tablet");
        Text page = Label("Page");
        page.transform.SetParent(tablet.transform);
        tablet.SetActive(false);
        Light lamp = Add<Light>(new GameObject("Lamp"), l => l.enabled = false);
        Weapon gun = Gun("Fire2");
        Add<WallText>(Body("Wall", 0f, 0f, 1f, true), w => {
            w.text = "Old news";
            w.tablet_overlay = tablet;
            w.event_light = lamp.gameObject;
            w.event_exit = "found";
            w.event_exit_dialog = "A weapon!";
            w.event_exit_weapon = gun;
        });
        Engine.Step();
        // Moving the player onto the wall trigger shows the examine hint.
        player.transform.position = Vector3.zero;
        Engine.Step();
        Assert.Equal("Press <Space> to examine", hint.text);
        // Each loop presses and then releases Submit. The first press opens the tablet. The second
        // closes it and runs the exit event: the dialog line, the lamp and the weapon.
        for (int i = 0; i < 2; i++) {
            Input.Held.Add("Submit");
            Engine.Step();
            Input.Held.Clear();
            Engine.Step();
            Assert.Equal(i == 0, tablet.activeSelf);
        }
        Assert.Equal("Old news", page.text);
        Assert.Equal("", hint.text);
        Assert.Equal("A weapon!", said.text);
        Assert.True(lamp.enabled);

        // A third Submit reopens the tablet, and walking away closes it without running the event
        // again, so the character still holds exactly one weapon.
        Input.Held.Add("Submit");
        Engine.Step();
        Assert.True(tablet.activeSelf);
        player.transform.position = new Vector3(10f, 0f, 0f);
        Engine.Step();
        Assert.False(tablet.activeSelf);
        Assert.Single(player.GetComponent<Character>().Weapons);
    }

    [Fact]
    public void SubmitHidesTheIntro() {
        GameObject intro = new GameObject("Intro");
        Add<Intro>(intro);
        Engine.Step();
        Assert.True(intro.activeSelf);
        Input.Held.Add("Submit");
        Engine.Step();
        Assert.False(intro.activeSelf);
    }
}
