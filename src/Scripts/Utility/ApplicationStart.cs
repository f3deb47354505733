/*
 * Fire runs first-install handling at most once per process. A static flag makes later calls
 * return at once, and Game.isFirstInstall is cleared after the OnFirstInstall hook.
 */
using UnityEngine;

public class ApplicationStart : MonoBehaviour 
{
    private static bool _started = false;
    public static void Fire()
    {
        if (_started)
        {
            return;
        }
        _started = true;

        if (Game.isFirstInstall)
        {
                OnFirstInstall();
                Game.isFirstInstall = false;
        }
    }

    public static void OnFirstInstall()
    {
    }
}
