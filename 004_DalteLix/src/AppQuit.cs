/*
 * Debug-layer tab whose only content is a "quit" button that closes the application. During
 * create() it registers two unlock modules: a screen-tap module over a region set by two vectors
 * and a count of 5, and a key module bound to Delete.
 */
using UnityEngine;
using debugor;
using UnityEngine.InputSystem;
public class AppQuit:DebugLayer
{
    protected override string GetTabDescription()
    {
        return "app.quitter";
    }
    protected override void create()
    {
        base.create();
	    mods.Add(new ModuleTapScreen(this
            , new Vector2(.75f,.75f)
            , Vector2.one
            , 5));
	    mods.Add(new ModuleUnlockKeys(this
            , new ModuleUnlockKeys.Keys { defaultKey = Key.Delete }));
    }
    protected override void drawContent()
    {
        base.drawContent();
        if (drawButton("quit", true))
        {
            quit();
        }
    }
    private void quit()
    {
        Debug.LogWarning("quit");
        // Application.Quit is ignored in the editor, so the warning log is the only visible sign
        // there that the button fired.
        Application.Quit();
    }
}
