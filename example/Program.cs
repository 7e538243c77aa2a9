using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: does the host's part of Unity. It loads the launcher scene, runs frames until Home is
/// up and prints what the stand-ins recorded.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        SceneManager.LoadSceneAsync("Launcher");
        for (int i = 0; i < 60 * 10 && SceneManager.GetActiveScene().name != "Home"; i++) Engine.Step(1f / 60f);
        Engine.Run(1f);
        Console.WriteLine("Active scene: " + SceneManager.GetActiveScene().name);
        Console.WriteLine("Background music: " + AudioManager.Instance.bgMusic);
        Console.WriteLine("Modules entered: " + string.Join(", ", ModuleManager.Instance.entered));
    }
}
