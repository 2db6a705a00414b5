/*
 * Tests that KeyBoardManager raises KeyPressedEvent with the key's name for a held key, and raises
 * nothing while IgnoreInput is set. The handler is removed in finally so the static event does not
 * leak into other tests.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class KeyBoardTests
{
    [Fact]
    public void APressedKeyIsRaisedByNameUnlessInputIsIgnored()
    {
        Engine.Reset();
        KeyBoardManager manager = new GameObject("KeyBoardManager").AddComponent<KeyBoardManager>();
        List<string> keys = new List<string>();
        Action<string> pressed = keys.Add;
        KeyBoardEventHander.KeyPressedEvent += pressed;
        try
        {
            Input.SetKey(KeyCode.Escape, true);
            Engine.Step();
            Input.SetKey(KeyCode.Escape, false);
            // Escape is released first, then input is ignored, so the Alpha1 press on the next
            // step must raise nothing.
            manager.IgnoreInput = true;
            Engine.Step();
            Input.SetKey(KeyCode.Alpha1, true);
            Engine.Step();
        }
        finally
        {
            KeyBoardEventHander.KeyPressedEvent -= pressed;
        }

        Assert.Equal(new[] { "Escape" }, keys);
    }
}
