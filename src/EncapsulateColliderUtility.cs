/*
 * Recomputes the box on every read. It transforms the eight corners of each box collider, on the
 * object and its children, into this object's space and keeps the smallest box that holds them
 * all.
 */
using UnityEngine;

/// <summary>
/// The bounds, in this object's space, that encapsulate the box colliders of the object and its
/// children.
/// </summary>
public class EncapsulateColliderUtility : MonoBehaviour
{
    public Bounds localBounds
    {
        get
        {
            // Starting min at MaxValue and max at MinValue lets the first corner set both. With no
            // box colliders the centre comes out as zero and the size as negative infinity.
            var min = Vector3.one * float.MaxValue;
            var max = Vector3.one * float.MinValue;
            foreach (var box in GetComponentsInChildren<BoxCollider>())
            {
                for (var corner = 0; corner < 8; corner++)
                {
                    // Bit 0 of corner picks x, bit 1 picks y, and values of 4 and above pick z.
                    // For example, corner 5 gives (+0.5, -0.5, +0.5).
                    var offset = new Vector3(corner % 2 == 0 ? -0.5f : 0.5f, corner / 2 % 2 == 0 ? -0.5f : 0.5f, corner < 4 ? -0.5f : 0.5f);
                    // The corner goes from collider space to world space and then into this
                    // object's space, so each child's rotation and scale are taken into account.
                    var point = transform.InverseTransformPoint(box.transform.TransformPoint(box.center + Vector3.Scale(box.size, offset)));
                    min = new Vector3(Mathf.Min(min.x, point.x), Mathf.Min(min.y, point.y), Mathf.Min(min.z, point.z));
                    max = new Vector3(Mathf.Max(max.x, point.x), Mathf.Max(max.y, point.y), Mathf.Max(max.z, point.z));
                }
            }
            return new Bounds((min + max) * 0.5f, max - min);
        }
    }
}
