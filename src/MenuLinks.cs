using UnityEngine;

/// <summary>
/// A class to hold all of our links to our social medias!
/// </summary>
public class MenuLinks : MonoBehaviour
{
    /// <summary>
    /// A public function to make the discord button on each menu work!
    /// </summary>
    public void DiscordLink()
    {
        // Each link opens through Application.OpenURL. These methods are wired to menu buttons and
        // return nothing, so a failed open is not reported here.
        Application.OpenURL("https://discord.gg/examplestudio");
    }
    /// <summary>
    /// A public function to make the twitter button on each menu work!
    /// </summary>
    public void TwitterLink()
    {
        Application.OpenURL("https://twitter.com/ExampleStudio");
    }
    /// <summary>
    /// A public function to make the facebook button on each menu work!
    /// </summary>
    public void FacebookLink()
    {
        Application.OpenURL("https://facebook.com/ExampleStudio");
    }
}
