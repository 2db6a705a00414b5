// The host's part: the list of a scene's root objects, as Unity's scene file would hold them.
using System.Collections.Generic;
using UnityEngine;

public class SceneRoots : ScriptableObject
{
    public List<string> roots = new List<string>();
}
