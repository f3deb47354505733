/*
 * Holds a step's start flag and two delegates, all public fields set once by the constructor.
 */
using UnityEngine;

/// <summary>
/// 每个步骤指引的需要执行的动作，自动播放，或者按了之后的跳过执行
/// </summary>
public class StepAction
{
    public bool _isPressToStart;

    public IEnumeratorDelegate _autoPlayAction;

    public IEnumeratorDelegate _pressSkipAction;

    /// <summary>
    /// Stores each argument as passed with no checks, so a null delegate stays null.
    /// </summary>
    public StepAction(bool isPressToStart, IEnumeratorDelegate autoPlayAction, IEnumeratorDelegate pressSkipAction)
    {
        _isPressToStart = isPressToStart;
        _autoPlayAction = autoPlayAction;
        _pressSkipAction = pressSkipAction;
    }
}
