/*
 * A view whose enter and exit both return 0 without running the base View behavior.
 */
using UnityEngine;

/// <summary>
/// 空置界面（用于一个GameView下单纯只有背景的情况）
/// </summary>
public class Empty_View : View
{
    public Empty_View()
        : base()
    {
    }

    public override float OnEnter()
    {
        return 0;
    }

    public override float OnExit()
    {
        return 0;
    }
}
