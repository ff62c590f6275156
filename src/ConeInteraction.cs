using UnityEngine;

/// <summary>
/// A traffic cone of the exercise, with the place it was set at.
/// </summary>
public class ConeInteraction : MonoBehaviour
{
    public Vector3 OriginalPosition;
}
