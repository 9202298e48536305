/*
 * Update prompt window that restores the HUD with ShowHUD(true, false) after the base close runs.
 */
using UnityEngine;

public class UpdateGameWindow : Window
{

    public static UpdateGameWindow instance;
    protected override void Awake()
    {
        instance = this;

        base.Awake();
    }

    public override void Close()
    {
        base.Close();
        HUDManager.instance.ShowHUD(true, false);
    }

}
