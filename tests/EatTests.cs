/*
 * Exercises eating through simulated frames and screen taps. ReadyToEat builds the kitchen, sets
 * the eat box and a low finish threshold, and steps one frame for the screenshot coroutine to
 * allow eating. The tests then tap inside and outside that box and check progress, paint points,
 * tips and effects.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EatTests : KitchenWorld
{
    void ReadyToEat()
    {
        Kitchen(0, 6);
        Engine.Step(1f / 60f);
        eat.SetBoxInfo(new Vector2(0, -0.25f), new Vector2(4.5f, 2));
        // With the threshold at 0.1 and one tap adding between 0.03 and 0.09, three taps in the
        // box reach it.
        eat.eatOverValue = 0.1f;
        eat.StartCoroutine(eat.ScreenshotToEat());
        Assert.False(eat._canEat);
        Engine.Step(1f / 60f);
        Assert.True(eat._canEat);
    }

    [Fact]
    public void TapsEatTheDishUntilEatAgain()
    {
        ReadyToEat();
        Assert.True(eat.paint.gameObject.activeSelf);
        Assert.Equal(1280, eat.paint.sourceTexture.width);
        Assert.False(eat.eatTips.GetComponent<Button>().interactable);

        Tap(-200, -25);
        Assert.InRange(eat.checkEatOver.Progress, 0.03f, 0.09f);
        Assert.Single(eat.paint.points);
        Assert.NotNull(GameObject.Find("eatParticle(Clone)"));
        Assert.False(eat.eatTips.gameObject.activeSelf);
        Engine.Run(1f);
        Tap(0, -25);
        Tap(200, -25);
        Assert.True(eat.checkEatOver.Progress >= 0.1f);
        Assert.Equal("LANVORO1082/Comm/eat_Again.png", eat.eatTips.url);
        Assert.True(eat.eatTips.GetComponent<Button>().interactable);
        // A tap after the dish is finished is expected to add exactly one Burp effect.
        Tap(100, -25);
        Assert.Single(Effects().FindAll(e => e.EndsWith("Burp")));

        eat.BtnEvent_EatAgin();
        Assert.Equal(0f, eat.checkEatOver.Progress);
        Assert.Empty(eat.paint.points);
        Assert.Equal("LANVORO1082/Comm/tap_to_eat.png", eat.eatTips.url);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TapOutsideTheBoxEatsNothing()
    {
        ReadyToEat();
        Tap(400, 200);
        Tap(0, -200);
        Assert.Equal(0f, eat.checkEatOver.Progress);
        Assert.Empty(eat.paint.points);
    }
}
