/*
 * Checks start-up and GameMgr's window helpers under xUnit. StartTests sets an unlock preference,
 * registers scenes and loads Launcher. It checks that Home becomes active between 4.9 s and 6.0 s,
 * that the same LaunchPic object survives the switch, and that the unlock flags and background
 * music were read. WindowHelperTests times GameMgr's drop-down, scale, click and floating tweens,
 * checking where each settles and how often its callbacks fire.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : World
{
    [Fact]
    public void LauncherReachesHomeAndReadsTheLockFlags()
    {
        // Set before any scene loads. The test later expects all food unlocked and versions still
        // locked.
        PlayerPrefsX.SetBool("net.weltanor.foodie.world.travels.food", true);
        Scenes.Register();
        SceneManager.LoadSceneAsync("Launcher");
        Engine.Step(1f / 60f);
        GameObject launch = GameObject.Find("LaunchPic");

        Engine.Run(4.9f);
        Assert.Equal("Launcher", SceneManager.GetActiveScene().name);
        Engine.Run(1.1f);

        Assert.Equal("Home", SceneManager.GetActiveScene().name);
        // Unity's bool conversion is false for a destroyed object, so this proves the original
        // LaunchPic object itself carried over into Home.
        Assert.True(launch && GameObject.Find("LaunchPic") == launch);
        Assert.Null(GameObject.Find("LauncherPage"));
        Assert.True(IAPManager.GetIAPMgr._unLockAllFood);
        Assert.False(IAPManager.GetIAPMgr._unLockAllVersion);
        Assert.Equal("LANVORO1082/Sound/BGM/Fun energetic", AudioManager.Instance.bgMusic);
        Assert.Empty(Engine.Errors);
    }
}

public class WindowHelperTests : World
{
    [Fact]
    public void WindowTweensSettleWhereTheySay()
    {
        Transform panel = UI("panel", null).transform;
        panel.localPosition = new Vector3(0, 1200, 0);
        int shown = 0, hidden = 0;
        // Showing from y = 1200 has not called back by 1.1 s. By 1.6 s the callback has fired once
        // and the panel rests at y = 0.
        GameMgr.ShowWinDropDown(panel, () => shown++, () => hidden++, true);
        Engine.Run(1.1f);
        Assert.Equal(0, shown);
        Engine.Run(0.5f);
        Assert.Equal(1, shown);
        Assert.Equal(0f, panel.localPosition.y, 3);

        // Hiding moves the panel to y = 1500 and calls only the hide callback.
        GameMgr.ShowWinDropDown(panel, () => shown++, () => hidden++, false);
        Engine.Run(2f);
        Assert.Equal(1500f, panel.localPosition.y, 3);
        Assert.Equal(1, shown);
        Assert.Equal(1, hidden);

        Transform box = UI("box", null).transform;
        int closed = 0;
        GameMgr.ShowWinScale(box, () => closed++, false);
        Engine.Run(0.6f);
        Assert.Equal(Vector3.zero, box.localScale);
        Assert.Equal(1, closed);

        Transform button = UI("button", null).transform;
        // The press tween has changed the scale at 0.3 s, and it is back to one by 1.0 s.
        GameMgr.BtnOnClickAnimation(button);
        Engine.Run(0.3f);
        Assert.NotEqual(Vector3.one, button.localScale);
        Engine.Run(0.7f);
        Assert.Equal((Vector3)Vector2.one, button.localScale);

        Transform logo = UI("logo", null).transform;
        // The value halfway is between 1 and 49 of the 50 range. DOTween.Kill returns the number
        // of tweens it killed, so 1 means exactly one tween was still running after 21.5 s.
        GameMgr.StandbyAnimationFloat(logo, 50, false);
        Engine.Run(1.5f);
        float mid = logo.localPosition.y;
        Engine.Run(20f);
        Assert.InRange(mid, 1f, 49f);
        Assert.Equal(1, DOTween.Kill(logo));
    }
}
