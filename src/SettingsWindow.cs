/*
 * Settings panel that publishes its static instance in Awake and binds its buttons to public
 * handlers; the Facebook button starts a login through the shared Facebook manager.
 */
using UnityEngine;
using UnityEngine.UI;


public class SettingsWindow : Window
{
    public static SettingsWindow instance;

    protected override void Awake()
    {
        // Assigned before base.Awake, so the static reference already exists while the base setup
        // runs.
        instance = this;

        base.Awake();
    }

    public void Setting()
    {

    }

    public void News()
    {

    }

    public void Community()
    {

    }

    public void MoreGames()
    {

    }

    public void Facebook()
    {
        FacebookManager.Instance.Login();
    }

    public void HelpAndSupport()
    {

    }

    public void RateUs()
    {

    }

    public void ChangeName()
    {

    }

    public void Notification()
    {

    }

    public void Language()
    {

    }

    public void Info()
    {

    }

    public void Music()
    {

    }

    public void Sound()
    {

    }

}
