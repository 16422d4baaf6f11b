using System;
using UnityEngine;

// Loads a one-scene world built by the test, as the host would.
static class Scene
{
    public static void Load(Action build)
    {
        Engine.Reset();
        Engine.Scenes.Add("Test");
        Engine.SceneBuilder = _ => build();
        Engine.LoadScene("Test");
    }
}
