/*
 * Adds one private Vector3 field, _meshExtents, to the partial FreeRouteCharacter class.
 */
using UnityEngine;

namespace RouteCreator
{
    public partial class FreeRouteCharacter
    {
        private Vector3 _meshExtents;
    }
}
