using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Components of a training-manager asset that cannot be added in the editor, named by their
/// type names and added when the asset is spawned.
/// </summary>
public class TMSpecialComponents : MonoBehaviour
{
    public List<string> ComponentTypes = new List<string>();

    public void AddComponents()
    {
        foreach (var typeName in ComponentTypes)
        {
            var type = GetType().Assembly.GetType(typeName);
            if (type == null)
            {
                Debug.LogError("Unknown special component " + typeName + " in " + name);
                continue;
            }
            gameObject.AddComponent(type);
        }
    }
}
