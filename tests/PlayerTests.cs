/*
 * Player tests check camera-relative movement, dashing, stun, mouse aiming, firing and the walk
 * animation flag. They drive the Player through Input axes and keys and read its Rigidbody
 * velocity. Expected vectors follow from MakePlayer's walk speed 5 and dash speed 15 and from the
 * gun's speed of 10.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class PlayerTests : Level {
    [Fact]
    public void MovesRelativeToTheCameraDashesAndIgnoresInputWhileStunned() {
        // Turning the camera 90° points screen-up along +x and screen-right along −z. Vertical
        // plus Horizontal gives (1, 0, −1), which normalised and multiplied by 5 is (3.54, 0,
        // −3.54). The y of 2 set below is expected to be kept.
        cam.transform.rotation = Quaternion.Euler(60f, 90f, 0f);
        Player player = MakePlayer();
        Rigidbody body = player.GetComponent<Rigidbody>();
        Character character = player.GetComponent<Character>();
        AudioSource audio = player.GetComponent<AudioSource>();
        character.StepClip = new AudioClip();
        body.velocity = new Vector3(0f, 2f, 0f);
        Input.Axes["Vertical"] = 1f;
        Input.Axes["Horizontal"] = 1f;
        Engine.Step(2);
        Near(new Vector3(3.54f, 2f, -3.54f), body.velocity);
        // Steps until a footstep clip plays, for at most 30 frames, then clears it so later checks
        // can tell whether a new step sound starts.
        for (int i = 0; i < 30 && audio.clip == null; i++) Engine.Step();
        audio.clip = null;

        // The dash scales the same direction by 15, giving 10.61 per axis. No footstep is expected
        // during the dash, and one plays again by 0.5 s.
        Input.Held.Add("Dash");
        Engine.Step();
        Near(new Vector3(10.61f, 2f, -10.61f), body.velocity);
        Seconds(0.3f);
        Near(new Vector3(3.54f, 2f, -3.54f), body.velocity);
        Assert.Null(audio.clip);
        Seconds(0.2f);
        Assert.Same(character.StepClip, audio.clip);

        // While the character is stunned, clearing the input has no effect: the old velocity holds
        // until the 0.5 s stun ends, and then the horizontal speed drops to 0.
        character.Stun(0.5f);
        Input.Axes.Clear();
        Seconds(0.4f);
        Near(new Vector3(3.54f, 2f, -3.54f), body.velocity);
        Seconds(0.2f);
        Near(new Vector3(0f, 2f, 0f), body.velocity);
    }

    [Fact]
    public void DashIsRefusedDuringItsCooldown() {
        Rigidbody body = MakePlayer().GetComponent<Rigidbody>();
        Input.Axes["Horizontal"] = 1f;
        Input.Held.Add("Dash");
        // Dash is held throughout: a 0.2 s dash, then walking at 5 by 0.6 s. 1.3 s falls inside a
        // second dash only if the 1 s cooldown counts from the end of the dash, at 0.2 + 1 = 1.2
        // s.
        Seconds(0.6f);
        Near(new Vector3(5f, 0f, 0f), body.velocity);
        Seconds(0.7f);
        Near(new Vector3(15f, 0f, 0f), body.velocity);
    }

    [Fact]
    public void AimsAtTheMouseAndFiresOneUnitAhead() {
        Player player = MakePlayer();
        Character character = player.GetComponent<Character>();
        character.Weapons.Add(Gun());
        character.ShootClip = new AudioClip();
        // Aiming at world point (5, 0, 0) turns the player toward +x and spawns the bullet one
        // unit ahead, moving at 10 units/s.
        Input.mousePosition = cam.WorldToScreenPoint(new Vector3(5f, 0f, 0f));
        Input.Held.Add("Fire1");
        Engine.Step();
        Input.Held.Clear();
        Damage shot = Object.FindObjectOfType<Damage>();
        Near(new Vector3(1f, 0f, 0f), player.transform.forward);
        Near(new Vector3(1f, 0f, 0f), shot.transform.position);
        Near(new Vector3(10f, 0f, 0f), shot.GetComponent<Rigidbody>().velocity);
        Assert.Same(character.ShootClip, player.GetComponent<AudioSource>().clip);
        // The bullet starts inside the shooter but never hits it, and lives Range / ShootSpeed.
        Seconds(0.3f);
        Assert.True(shot);
        Seconds(0.2f);
        Assert.False(shot);
    }

    [Fact]
    public void ShootRefusesWhileReloadingAndSpreadsProjectilesEvenly() {
        Character character = MakePlayer().GetComponent<Character>();
        Weapon gun = Gun();
        gun.NumProjectiles = 3;
        gun.SpreadRange = 30f;
        Engine.Step();
        // The second call in the same frame is refused because the gun is reloading.
        Assert.True(character.Shoot(new Vector3(0f, 0f, 5f), gun));
        Assert.False(character.Shoot(new Vector3(0f, 0f, 5f), gun));
        // Skip(1) leaves out the player's own Rigidbody, which the test expects to come first in
        // the list.
        var velocities = Object.FindObjectsOfType<Rigidbody>().Skip(1).Select(b => b.velocity).ToList();
        Assert.Equal(3, velocities.Count);
        // Three projectiles across a 30° spread go out at −30°, 0° and +30°: 10 × sin 30° = 5 and
        // 10 × cos 30° = 8.66.
        Near(new Vector3(-5f, 0f, 8.66f), velocities[0]);
        Near(new Vector3(0f, 0f, 10f), velocities[1]);
        Near(new Vector3(5f, 0f, 8.66f), velocities[2]);
        // 0.22 s is past the 0.2 s reload that ShootRate 5 sets.
        Seconds(0.22f);
        Assert.True(character.Shoot(new Vector3(0f, 0f, 5f), gun));
    }

    [Fact]
    public void WalkAnimationFollowsTheBody() {
        Player player = MakePlayer();
        Animator animator = Add<Animator>(player.gameObject);
        Add<PlayerAnimation>(player.gameObject, a => a.animator = animator);
        Engine.Step();
        // isWalking is expected to follow the body's movement one step after the input changes.
        Assert.False(animator.GetBool("isWalking"));
        Input.Axes["Vertical"] = 1f;
        Engine.Step();
        Assert.True(animator.GetBool("isWalking"));
    }
}
