using UnityEngine;

/// <summary>
/// This class adds VFX to the room that are not necessarily tied to the tree itself
/// like tree bubbles!
/// </summary>

[System.Serializable]
public class RoomAmbientVFX
{
    public TreeType tType;
    public GameObject vfxGO;
}
