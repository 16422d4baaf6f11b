/*
 * Puts a fade on a text and runs the engine in half-second steps. With a linear curve from black
 * to white, the red channel is expected at 0.5, then 1, then 0.5 again, which shows that the fade
 * goes back.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UiTextColorFadeTests
{
    [Fact]
    public void TextFadesToTheSecondColorAndBack()
    {
        Text text = null;
        Scene.Load(() =>
        {
            var go = new GameObject("PlayButton");
            text = go.AddComponent<Text>();
            var fade = go.AddComponent<UiTextColorFade>();
            fade.firstColor = Color.black;
            fade.secondColor = Color.white;
            fade.fadeCurve = AnimationCurve.Linear(0, 0, 1, 1);
        });

        // After 0.5 s, the linear curve gives 0.5, halfway from black's red of 0 to white's 1.
        Engine.RunFor(0.5f);
        Assert.Equal(0.5f, text.color.r, 2);
        Engine.RunFor(0.5f);
        Assert.Equal(1f, text.color.r, 2);
        Engine.RunFor(0.5f);
        Assert.Equal(0.5f, text.color.r, 2);
    }
}
