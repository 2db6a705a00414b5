/*
 * Static relay passing a pressed key's name to KeyPressedEvent subscribers; without subscribers it
 * does nothing.
 */
using System;

public static class KeyBoardEventHander
{
    /// <summary>
    /// 按键按下事件
    /// </summary>
    /// <param name="keyName"></param>
    public static event Action<string> KeyPressedEvent;
    public static void CallKeyPressedEvent(string keyName)
    {
        KeyPressedEvent?.Invoke(keyName);
    }
}
