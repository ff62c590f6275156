/*
 * Tests whether the main vehicle and all its trailers lie inside a named scene trigger, ignoring
 * height. Initialisation reads every SmartTrigger from the script context with its box-collider
 * size, and caches the local bounds centre and extents of the vehicle and each trailer. On each
 * query, four horizontal corners per vehicle body are recomputed in world space. The trigger's
 * four sides become inward-facing planes, and the answer is true only if every corner is on the
 * inner side of every plane. IsInsideTriggerInit must run before any query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MojoSharp.Context;
using UnityEngine;
using VehicleDynamics;
using Zenject;
using MojoSharp.SmartObjects;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Vehicles;

/// <summary>
/// Helper class to detect if the main vehicle and all trailers are inside a trigger.
/// </summary>
public class IsInsideTriggerHelper : MonoBehaviour
{
    [Inject]
    private IVehicleService vehicleService;

    [Inject]
    private IOrchestrator orchestrator;

    [Inject]
    private IConfiguration configuration;

    /*** TRIGGERS CORNERS ***/
    private Dictionary<string, SmartTrigger> _sceneTriggers = new Dictionary<string, SmartTrigger>();
    /// <summary>
    /// Sizes are the unscaled BoxCollider sizes, keyed by the same trigger names as _sceneTriggers.
    /// </summary>
    private Dictionary<string, Vector3> _sceneTriggerSizes = new Dictionary<string, Vector3>();

    // Bounds of the main vehicle
    private Vector3 _uvBoundsCentre;
    /// <summary>
    /// Centre and extents are in the main vehicle's local space, taken from its encapsulating
    /// collider bounds.
    /// </summary>
    private Vector3 _uvMeshExtents;

    // Bounds of all IUserVehicles
    private IUserVehicle[] _trailers;
    /// <summary>
    /// Set to true when trailers are found during initialisation and never reset to false.
    /// </summary>
    private bool _hasTrailers;
    private int _trailerCount;

    // Bounds centre and extents for trailer i.
    private Vector3[] _trailerCentres;
    /// <summary>
    /// Index i matches _trailers[i] and _trailerCentres[i].
    /// </summary>
    private Vector3[] _trailerMeshExtents;

    // World and local position of the corners
    private readonly Vector3[] _localCornersPos = new Vector3[4];
    /// <summary>
    /// Slots 0-3 hold the main vehicle's corners and each trailer adds four more, so two trailers
    /// give 12 slots.
    /// </summary>
    private Vector3[] _uvWorldCorners;

    public void IsInsideTriggerInit(Context context)
    {
        // For this product key, initialisation stops here and the trigger dictionary stays empty,
        // so a later IsInsideTrigger lookup throws, is logged and returns false.
        if (configuration.ProductModel.ProductKey.Equals("LOGSIM", StringComparison.OrdinalIgnoreCase))
            return;

        // Only context objects that are SmartTriggers are kept, under their context keys.
        _sceneTriggers = context.getSceneObjects.Where(element => element.Value is SmartTrigger)
            .ToDictionary(dict => dict.Key, dict => (SmartTrigger)dict.Value);

        // We only need the sizes of the triggers not the corners
        foreach (var triggerName in _sceneTriggers.Keys)
        {
            // Each trigger object must carry a BoxCollider, because only its size is used to build
            // the side planes.
            _sceneTriggerSizes[triggerName] = _sceneTriggers[triggerName].gameObject.GetComponent<BoxCollider>().size;
        }

        _uvBoundsCentre =
            vehicleService.MainVehicle.GetComponentInVehicle<EncapsulateColliderUtility>().localBounds.center;
        _uvMeshExtents = vehicleService.MainVehicle.GetComponentInVehicle<EncapsulateColliderUtility>().localBounds
            .extents;

        if (ObjectUtil.IsNotNull(vehicleService.Trailers) && vehicleService.Trailers.Count() > 0)
        {
            _trailers     = vehicleService.Trailers;
            _trailerCount = _trailers.Length;

            // The corner array is sized once here, so trailers added after initialisation are not
            // covered.
            _uvWorldCorners = new Vector3[4 + 4 * _trailerCount];

            _hasTrailers = true;
        }
        else //there is no trailers
        {
            _uvWorldCorners = new Vector3[4];
        }

        if (_hasTrailers)
        {
            /*----------------------------
             * TRAILERS LOCAL BOUND
             * AND CORNERS CALCULATION
             *--------------------------*/
            var trailerCentres   = new List<Vector3>();
            var trailerMeshBounds = new List<Vector3>();

            foreach (var trailer in _trailers)
            {
                var trailerBound = trailer.GetComponentInVehicle<EncapsulateColliderUtility>();

                trailerCentres.Add(trailerBound.localBounds.center);
                trailerMeshBounds.Add(trailerBound.localBounds.extents);
            }

            _trailerCentres     = trailerCentres.ToArray();
            _trailerMeshExtents = trailerMeshBounds.ToArray();
        }
    }

    // We need the 4 indices of the vertices of the array
    // that corresponds to the trailer i.
    private int[] GetVertexIndices(int trailerIndex)
    {
        var result = new int[4];
        for (int i = 0; i < 4; i++)
        {
            // Trailer 0 maps to slots 4-7 and trailer 1 to slots 8-11, after the main vehicle's
            // 0-3.
            result[i] = (trailerIndex + 1) * 4 + i;
        }

        return result;
    }

    // Now that we are doing the operations for each trailer, we need to put it on a separate method.
    private void UvWorldCornersUpdate()
    {
        // The bounds centre is transformed to world space, including rotation and scale, and added
        // to the model's position.
        var uvWorldTransformPos = vehicleService.MainVehicle.Model3D.transform.position +
                                  vehicleService.MainVehicle.Model3D.transform.TransformVector(_uvBoundsCentre);

        // Corners lie at the centre's height (local y = 0), in the order front-left, rear-left,
        // rear-right, front-right.
        _localCornersPos[0] = new Vector3(-_uvMeshExtents.x, 0f, _uvMeshExtents.z);
        _localCornersPos[1] = new Vector3(-_uvMeshExtents.x, 0f, -_uvMeshExtents.z);
        _localCornersPos[2] = new Vector3(_uvMeshExtents.x, 0f, -_uvMeshExtents.z);
        _localCornersPos[3] = new Vector3(_uvMeshExtents.x, 0f, _uvMeshExtents.z);

        var uvForward = vehicleService.MainVehicle.Model3D.transform.forward;
        var uvRight = vehicleService.MainVehicle.Model3D.transform.right;

        for (int i = 0; i < 4; i++)
        {
            // Extents are laid along the model's forward and right unit vectors, so they are not
            // multiplied by the transform's scale.
            _uvWorldCorners[i] =
                uvWorldTransformPos + uvForward * _localCornersPos[i].z + uvRight * _localCornersPos[i].x;
        }

        if (_hasTrailers)
        {
            for (int i = 0; i < _trailerCount; i++)
            {
                uvWorldTransformPos = _trailers[i].Model3D.transform.position +
                                      _trailers[i].Model3D.transform.TransformVector(_trailerCentres[i]);

                uvForward = _trailers[i].Model3D.transform.forward;
                uvRight   = _trailers[i].Model3D.transform.right;
                // The indices give the slots this trailer writes. localPosIndex walks the four
                // local corners alongside them.
                var indices = GetVertexIndices(i);

                _localCornersPos[0] = new Vector3(-_trailerMeshExtents[i].x, 0f, _trailerMeshExtents[i].z);
                _localCornersPos[1] = new Vector3(-_trailerMeshExtents[i].x, 0f, -_trailerMeshExtents[i].z);
                _localCornersPos[2] = new Vector3(_trailerMeshExtents[i].x,  0f, -_trailerMeshExtents[i].z);
                _localCornersPos[3] = new Vector3(_trailerMeshExtents[i].x, 0f, _trailerMeshExtents[i].z);
                
                var localPosIndex = 0;
                for (var j = indices[0]; j <= indices[3]; j++)
                {
                    try
                    {
                        _uvWorldCorners[j] = uvWorldTransformPos +
                                             uvForward * _localCornersPos[localPosIndex].z + uvRight *
                                             _localCornersPos[localPosIndex].x;
                    
                        localPosIndex++;
                        
                    }
                    catch (Exception exception)
                    {
                        Debug.LogError(exception);
                    }

                }
            }
        }
    }

    /// <summary>
    /// Returns false if any single corner is outside any side. Any exception, such as an unknown
    /// trigger name, is logged and also yields false.
    /// </summary>
    public bool IsInsideTrigger(string triggerName)
    {
        try
        {
            var trigger = _sceneTriggers[triggerName].ParentObject;
            var planes = new Plane[4];

            // World position corners identification
            var sizes = _sceneTriggerSizes[triggerName];

            var pos = trigger.transform.position;
            // Each side's reference point sits half the collider size from the trigger's position.
            // For size z = 10, the front point is 5 units ahead.
            var frontCornerPosCentre = pos + trigger.transform.forward * sizes.z / 2;
            var rearCornerPosCentre = pos - trigger.transform.forward * sizes.z / 2;
            var leftCornerPosCentre = pos + trigger.transform.right * sizes.x / 2;
            var rightCornerPosCentre = pos - trigger.transform.right * sizes.x / 2;

            // For all the sides of the trigger we use their right and forward as their plane normal,
            // pointing towards the inside of the trigger.
            planes[0] = new Plane(-trigger.transform.forward, frontCornerPosCentre);
            planes[1] = new Plane(-trigger.transform.right,   leftCornerPosCentre);
            planes[2] = new Plane(trigger.transform.forward,  rearCornerPosCentre);
            planes[3] = new Plane(trigger.transform.right,    rightCornerPosCentre);

            // Corners are recomputed on every call, so the result follows the current vehicle
            // pose.
            UvWorldCornersUpdate();

            foreach (var plane in planes)
            {
                foreach (var worldCorner in _uvWorldCorners)
                {
                    // Plane.GetSide is true on the side the normal points to, which is inside the
                    // trigger.
                    if (!plane.GetSide(worldCorner))
                    {
                        return false;
                    }
                }
            }

            return true;
        }
        catch (Exception exception)
        {
            Debug.LogError("Could not finish IsInsideTrigger calculations. Exception:\n" + exception);
            return false;
        }
    }

    private void DrawRaysAndLines(Vector3 northPoint, Vector3 southPoint, Vector3 eastPoint, Vector3 westPoint,
        Vector3 dir1, Vector3 dir2)
    {
        // Rays stay visible for 0.2 seconds; lines last one frame.
        Debug.DrawRay(northPoint, dir1, Color.red, 0.2f);
        Debug.DrawRay(eastPoint, dir2, Color.blue, 0.2f);
        Debug.DrawLine(northPoint, southPoint, Color.red);
        Debug.DrawLine(eastPoint,  westPoint, Color.blue);
    }

    // We draw the four corners of the PerimeterCube
    private void PerimeterPointsDrawGizmosDebug()
    {
        // Gizmos draw only when called from a gizmo-drawing callback; each corner gets a green
        // sphere of radius 0.2.
        foreach (var worldCorner in _uvWorldCorners)
        {
            Gizmos.color = Color.green;
            Gizmos.DrawSphere(worldCorner, 0.2f);
        }
    }
}
