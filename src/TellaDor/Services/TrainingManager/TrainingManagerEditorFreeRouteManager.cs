using UnityEngine;

namespace TellaDor.Services.TrainingManager
{
    /// <summary>
    /// The exercise editor's manager of the free routes.
    /// </summary>
    public class TrainingManagerEditorFreeRouteManager : MonoBehaviour
    {
    }
}
