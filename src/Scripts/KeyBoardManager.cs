/*
 * Each frame, unless IgnoreInput is set, tests every KeyCode value for a press this frame. It
 * broadcasts the name of each pressed key through KeyBoardEventHander, so listeners compare
 * strings.
 */
using System;
using UnityEngine;

/// <summary>
/// 键盘输入：每帧把按下的按键广播出去
/// </summary>
public class KeyBoardManager : Singleton<KeyBoardManager>
{
    //打开面板时忽略键盘输入
    public bool IgnoreInput { get; set; }

    void Update()
    {
        if (IgnoreInput)
        {
            return;
        }
        foreach (KeyCode keyCode in Enum.GetValues(typeof(KeyCode)))
        {
            if (Input.GetKeyDown(keyCode))
            {
                KeyBoardEventHander.CallKeyPressedEvent(keyCode.ToString());
            }
        }
    }
}
