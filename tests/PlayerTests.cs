using UnityEngine;
using Xunit;

public class PlayerTests : Level {
    [Fact]
    public void J1_MovesRelativeToTheCameraDashesAndIgnoresInputWhileStunned() {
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
        for (int i = 0; i < 30 && audio.clip == null; i++) Engine.Step();
        audio.clip = null;

        Input.Held.Add("Dash");
        Engine.Step();
        Near(new Vector3(10.61f, 2f, -10.61f), body.velocity);
        Seconds(0.3f);
        Near(new Vector3(3.54f, 2f, -3.54f), body.velocity);
        Assert.Null(audio.clip);
        Seconds(0.2f);
        Assert.Same(character.StepClip, audio.clip);

        character.Stun(0.5f);
        Input.Axes.Clear();
        Seconds(0.4f);
        Near(new Vector3(3.54f, 2f, -3.54f), body.velocity);
        Seconds(0.2f);
        Near(new Vector3(0f, 2f, 0f), body.velocity);
    }
}
