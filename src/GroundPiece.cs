using UnityEngine;

/// <summary>
/// Marks a tile's ground piece so the loader can pool it by name.
/// </summary>
public class GroundPiece : MonoBehaviour {
}
