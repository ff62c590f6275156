using UnityEngine;

/// <summary>
/// Marks an object whose transform is shared with the other simulator stations.
/// </summary>
public class TransformSync : MonoBehaviour
{
}
