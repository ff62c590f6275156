using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gives an object several tags.
/// </summary>
public class MultiTag : MonoBehaviour
{
    public List<Tags> TagList = new List<Tags>();

    public bool ContainsTag(Tags tag)
    {
        return TagList.Contains(tag);
    }
}
