using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HudTests : Level {
    [Fact]
    public void J22_DialogShowsEachLineForItsTimeAndThenTheQueuedOnes() {
        Text text = Label("DialogText");
        Dialog dialog = Add<Dialog>(text.gameObject, d => d.DISPLAY_TIME = 0.5f);
        Engine.Step();
        dialog.SetText("Hello");
        Seconds(0.3f);
        dialog.SetText("Again");
        Seconds(0.3f);
        Assert.Equal("Again", text.text);
        Seconds(0.3f);
        Assert.Equal("", text.text);

        dialog.AddDialog(new[] { "first", "second" });
        Engine.Step();
        Assert.Equal("first", text.text);
        Seconds(0.54f);
        Assert.Equal("second", text.text);
        Seconds(0.54f);
        Assert.Equal("", text.text);
    }
}
