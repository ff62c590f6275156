/*
 * Builds one FreeRoutePlayer per configured route, keyed by route name, and spawns each route's
 * entity when Zenject injects the component. Update then advances every player each frame against
 * the user vehicle's transform. The lower-case methods serve the route scripts: commands and
 * getters act at once, while setters go through Set, which queues the method name and arguments
 * whenever _waitForMainThreadMethod is true. invokeMethod can later replay those queued entries by
 * reflection. All lookups need LoadRoutes to have run first.
 */
using System;
using System.Collections.Generic;
using MojoSharp.Machine;
using TellaDor;
using TellaDor.Services;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace RouteCreator
{
    /// <summary>
    /// Plays the exercise's free routes: each route's entity waits at the first node and, once
    /// played, follows the nodes frame by frame. The FreeRoute script commands drive it; the
    /// setters that arrive while a Play waits for the main thread are queued and run after it.
    /// </summary>
    public class FreeRouteRuntimeManager : MonoBehaviour
    {
        /// <summary>
        /// Read once in LoadRoutes for the list of routes.
        /// </summary>
        [Inject]
        private IExerciseConfiguration _exerciseConfiguration;
        /// <summary>
        /// Its characterOptions map an entity key to what gets spawned, and it is handed to every
        /// FreeRouteCharacter.
        /// </summary>
        [Inject]
        private FreeRoutesInstaller.FreeRouteSettings _settings;
        /// <summary>
        /// Loads entity prefabs and creates instances, handing results back through callbacks.
        /// </summary>
        [Inject]
        private IGameObjectCreationService _goCreationService;
        /// <summary>
        /// MainVehicle supplies the user vehicle transform used by Update and the distance getters.
        /// </summary>
        [Inject]
        private IVehicleService _vehicleService;

        /// <summary>
        /// A later route with the same name replaces the earlier one in LoadRoutes, and a lookup of
        /// an unknown name throws KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<string, FreeRoutePlayer> _routes = new Dictionary<string, FreeRoutePlayer>();

        public FreeRoute mojoHandlerRef;
        /// <summary>
        /// While true, Set enqueues setter calls instead of applying them; volatile, so every read
        /// sees the latest write from any thread.
        /// </summary>
        public volatile bool _waitForMainThreadMethod;
        /// <summary>
        /// Each entry's name and argument array match invokeMethod's parameters, so an entry is
        /// replayed as invokeMethod(item.Item1, item.Item2), in arrival order.
        /// </summary>
        public Queue<Tuple<string, object[]>> _delayedInvokeMethodList = new Queue<Tuple<string, object[]>>();
        /// <summary>
        /// Assigned in LoadRoutes; it clears HasCollided on every route.
        /// </summary>
        public Action resetColliderStack;

        /// <summary>
        /// Zenject calls an [Inject] method after field injection, so the injected services are
        /// ready here; any command sent earlier finds an empty dictionary.
        /// </summary>
        [Inject]
        private void LoadRoutes()
        {
            resetColliderStack = () =>
            {
                foreach (var route in _routes.Values)
                {
                    route.HasCollided = false;
                }
            };
            foreach (var data in _exerciseConfiguration.ExerciseTemplate.TrainingManagerExercise.FreeRoutes)
            {
                _routes[data.Name] = new FreeRoutePlayer(data);
                // The player must already be in _routes, because setEntity looks it up by name.
                setEntity(data.Name, data.Entity);
            }
        }

        private void Update()
        {
            foreach (var route in _routes.Values)
            {
                // Players advance by the frame time; with no main vehicle, the null-conditional
                // passes null as the user transform.
                route.Step(Time.deltaTime, _vehicleService.MainVehicle?.Model3D.transform);
            }
        }

        /// <summary>
        /// Looks up a public instance method by its exact name; an unknown name gives null from
        /// GetMethod, and the Invoke call then throws.
        /// </summary>
        public void invokeMethod(string methodName, object[] args) => GetType().GetMethod(methodName).Invoke(this, args);

        /// <summary>
        /// Commands go straight to the player and are never queued, unlike the setters below.
        /// </summary>
        public void playRoute(string routeName) => _routes[routeName].Play();
        public void stopRoute(string routeName) => _routes[routeName].Stop();
        public void resumeRoute(string routeName) => _routes[routeName].Resume();
        public void resetRoute(string routeName) => _routes[routeName].Reset();
        /// <summary>
        /// Character is assigned only in setEntity's creation callback, so it must already exist.
        /// </summary>
        public void Enable(string routeName, bool enable) => _routes[routeName].Character.gameObject.SetActive(enable);

        /// <summary>
        /// Puts a new entity on the route, waiting at the first node.
        /// </summary>
        public void setEntity(string routeName, string entity)
        {
            // The old object is destroyed at once, but Character is replaced only when NetCreate
            // calls back, so until then it still wraps the destroyed object.
            var route = _routes[routeName];
            if (ObjectUtil.IsNotNull(route.Character))
            {
                Destroy(route.Character.gameObject);
            }
            route.Entity = entity;
            // The entity key must exist in characterOptions; its Item1 names what GetEntity loads,
            // and the spawned copy is wrapped and reset on the route.
            _goCreationService.GetEntity(_settings.characterOptions[entity].Item1, prefab => _goCreationService.NetCreate(prefab, spawned =>
            {
                route.Character = new FreeRouteCharacter(spawned.transform, _settings);
                route.Reset();
            }));
        }

        /// <summary>
        /// Each setter passes its own name and its arguments to Set; for example, setLoop("A",
        /// true) queues ("setLoop", ["A", true]) while the flag is set.
        /// </summary>
        public void setInitialSpeed(string routeName, float speed) => Set(nameof(setInitialSpeed), route => route.InitialSpeedInKmh = speed, routeName, speed);
        public void setLoop(string routeName, bool loop) => Set(nameof(setLoop), route => route.Loop = loop, routeName, loop);
        public void setRouteLights(string routeName, bool lights) => Set(nameof(setRouteLights), route => route.Settings.lights = lights, routeName, lights);
        public void setRouteBackwards(string routeName, bool backwards) => Set(nameof(setRouteBackwards), route => route.Settings.backwards = backwards, routeName, backwards);
        public void setRouteIsForcedSpeed(string routeName, bool forced) => Set(nameof(setRouteIsForcedSpeed), route => route.Settings.forceVehicleSpeed = forced, routeName, forced);
        public void setRouteToForcedSpeed(string routeName, float speed) => Set(nameof(setRouteToForcedSpeed), route => route.Settings.forcedSpeedinKmh = speed, routeName, speed);
        public void setRouteMaxSpeed(string routeName, float speed) => Set(nameof(setRouteMaxSpeed), route => route.Settings.maxSpeedInKmh = speed, routeName, speed);
        public void setRouteAcceleration(string routeName, float accel) => Set(nameof(setRouteAcceleration), route => route.Settings.accelerationInms2 = accel, routeName, accel);
        public void setRouteBrakeIntensity(string routeName, int intensity) => Set(nameof(setRouteBrakeIntensity), route => route.Settings.brakeIntensity = intensity, routeName, intensity);
        /// <summary>
        /// Passes only the route name, so the queued argument array holds just that name.
        /// </summary>
        public void resetRouteToSavedSettings(string routeName) => Set(nameof(resetRouteToSavedSettings), route => route.ResetToSavedSettings(), routeName);

        /// <summary>
        /// Getters are never queued, so while the flag is set they can return values that queued
        /// setters have not yet changed.
        /// </summary>
        public bool isPlaying(string routeName) => _routes[routeName].IsPlaying;
        public string getEntity(string routeName) => _routes[routeName].Entity;
        public float getInitialSpeed(string routeName) => _routes[routeName].InitialSpeedInKmh;
        public bool getLoop(string routeName) => _routes[routeName].Loop;
        public bool getEntityLights(string routeName) => _routes[routeName].Settings.lights;
        public bool getEntityBackwards(string routeName) => _routes[routeName].Settings.backwards;
        public bool getEntityIsForcedSpeed(string routeName) => _routes[routeName].Settings.forceVehicleSpeed;
        /// <summary>
        /// The factor 3.6 turns metres per second into km/h; a Speed of 10 gives 36.
        /// </summary>
        public float getEntitySpeed(string routeName) => _routes[routeName].Speed * 3.6f;
        public float getEntityMaxSpeed(string routeName) => _routes[routeName].Settings.maxSpeedInKmh;
        public float getEntityAccel(string routeName) => _routes[routeName].Settings.accelerationInms2;
        public float getEntityBrakeIntensity(string routeName) => _routes[routeName].Settings.brakeIntensity;
        public bool getEntityIsPassive(string routeName) => _routes[routeName].IsPassive;
        public bool getEntityHasCollided(string routeName) => _routes[routeName].HasCollided;

        /// <summary>
        /// Both distance getters need a spawned character and a main vehicle, since UserVehicle
        /// dereferences MainVehicle directly. The overtake distance is signed along the unit
        /// forward vector: an entity 5 m ahead and 2 m to the side gives 5, and one behind gives a
        /// negative value.
        /// </summary>
        public float getDistanceToUserVehicle(string routeName) => Vector3.Distance(EntityPosition(routeName), UserVehicle.position);

        /// <summary>
        /// How far ahead of the user vehicle the entity is, along the user vehicle's forward.
        /// </summary>
        public float getOvertakeDistance(string routeName) => Vector3.Dot(EntityPosition(routeName) - UserVehicle.position, UserVehicle.forward);

        private Transform UserVehicle => _vehicleService.MainVehicle.Model3D.transform;

        private Vector3 EntityPosition(string routeName) => _routes[routeName].Character.transform.position;

        /// <summary>
        /// The first argument must be the route name, because apply runs on
        /// _routes[(string)args[0]].
        /// </summary>
        private void Set(string methodName, Action<FreeRoutePlayer> apply, params object[] args)
        {
            // When the flag is false, apply runs at once. Otherwise only the name and arguments
            // are kept and apply is dropped, so the change takes effect only if the entry is
            // replayed through invokeMethod.
            if (_waitForMainThreadMethod)
            {
                _delayedInvokeMethodList.Enqueue(Tuple.Create(methodName, args));
            }
            else
            {
                apply(_routes[(string)args[0]]);
            }
        }
    }
}
