/*
 * Binds script commands to named free routes held by an optional FreeRouteRuntimeManager. Every
 * command pops its arguments from the script stack, last declared argument first, and passes the
 * route name and values to the manager. Getters call the manager on the calling thread and push
 * the result back onto the stack. Play, Stop, Resume, Reset, Enable and SetEntity route their
 * calls through MainThread.Execute, while the other setters call the manager directly. Initialize
 * hands the manager a back-reference to this object, and Play works with the manager's
 * _waitForMainThreadMethod flag and its queue of delayed method calls.
 */
using System;
using MojoSharp.Context;
using MojoSharp.Utils;
using RouteCreator;
using TellaDor;
using Zenject;

namespace MojoSharp.Machine
{
    public class FreeRoute : Class
    {
        // FIELDS & PROPERTIES -------------------------------------------------

        [InjectOptional]
        private FreeRouteRuntimeManager _frRuntimeManager;

        /// <summary>
        /// Set by the first Initialize call whether or not a manager was present, so later calls
        /// never rewire the manager's back-reference.
        /// </summary>
        bool _initialized = false;


        // INSTALLER -------------------------------------------------
        [Inject]
        public void Initialize()
        {
            // Runs after injection. The back-reference is written only when a manager was
            // injected, and only on the first call.
            if (ObjectUtil.IsNotNull(_frRuntimeManager) && !_initialized)
            {
                _frRuntimeManager.mojoHandlerRef = this;
            }
             _initialized = true;
        }
        // CONSTRUCTION --------------------------------------------------------

        public FreeRoute(VirtualMachine vm, Stack stack, Context.Context context, MainThreadHelper mainThread)
            : base(vm, stack, context, mainThread)
        {
        }

        // OPERATIONS ----------------------------------------------------------

        // Action Methods

        [ClassMethod("void", "string routeName", "Play the free route")]
        public void Play()
        {
            // The flag is raised before anything else and lowered only inside the main-thread
            // lambda, after playRoute has run. That covers the whole window in which the route is
            // being started.
            _frRuntimeManager._waitForMainThreadMethod = true;
            // The null-conditional invoke skips the collider reset when no handler is attached to
            // resetColliderStack.
            _frRuntimeManager.resetColliderStack?.Invoke();
            // The route name is popped only after the flag is raised and the colliders are reset,
            // still on the calling thread.
            string routeName = Stack.PopString();
            MainThread.Execute(() =>
            {
                _frRuntimeManager.playRoute(routeName);
                _frRuntimeManager._waitForMainThreadMethod = false;
                // After the route starts, calls held in the manager's _delayedInvokeMethodList are
                // drained in queue order. Each pair's first and second items go to invokeMethod,
                // and Wait blocks until that call finishes before the next one is dequeued, so
                // they run one at a time.
                if (_frRuntimeManager._delayedInvokeMethodList.Count != 0)
                {
                    while (_frRuntimeManager._delayedInvokeMethodList?.Count > 0)
                    {
                       var method = _frRuntimeManager._delayedInvokeMethodList.Dequeue();
                       // method is declared inside the loop, so each Task.Run lambda captures its
                       // own dequeued pair.
                       System.Threading.Tasks.Task.Run(() => _frRuntimeManager.invokeMethod(method.Item1, method.Item2)).Wait();
                    }
                }
            });
        }

        [ClassMethod("void", "string routeName", "Stops the free route. Entity freezed")]
        public void Stop()
        {
            // Route-control commands pop the name on the calling thread, so the lambda captures a
            // plain string, then run the manager call through MainThread.Execute.
            string routeName = Stack.PopString();
            MainThread.Execute(() =>
            {
                _frRuntimeManager.stopRoute(routeName);
            });
        }
        
        [ClassMethod("void", "string routeName", "Resumes the free route. Freezed entity starts moving once again. If the route was not previously stopped it has no impact")]
        public void Resume()
        {
            string routeName = Stack.PopString();
            MainThread.Execute(() =>
            {
                _frRuntimeManager.resumeRoute(routeName);
            });
            
        }

        [ClassMethod("void", "string routeName", "Entity back to the start and set route ready to be played")]
        public void Reset()
        {
            string routeName = Stack.PopString();
            MainThread.Execute(() =>
            {
                _frRuntimeManager.resetRoute(routeName);
            });                
        }

        [ClassMethod("bool", "string routeName", "Get if free route is running")]
        public void IsPlaying()
        {
            string routeName = Stack.PopString();
            // Read directly on the calling thread, so the value is ready to push before the method
            // returns.
            bool res = _frRuntimeManager.isPlaying(routeName);
            Stack.Push(res);
        }

        // Basic Methods

        [ClassMethod("HideMethod", "string routeName, bool enable", "Set entity enabled")]
        public void Enable()
        {
            // Arguments are declared as routeName then enable, so enable is on top of the stack
            // and comes off first.
            bool enable = Stack.PopBoolean();
            string routeName = Stack.PopString();
            MainThread.Execute(() =>
            {
                _frRuntimeManager.Enable(routeName, enable);
            });
        }

        [ClassMethod("string", "string routeName", "Get the character of the free route")]
        public void GetEntity()
        {
            string routeName = Stack.PopString();
            string res = _frRuntimeManager.getEntity(routeName);
            Stack.Push(res);
        }

        [ClassMethod("void", "string routeName, string entity", "Set an entity to a free route")]
        public void SetEntity()
        {
            // For a call SetEntity('route1', 'car'), 'car' is popped first into entity and
            // 'route1' second into routeName.
            string entity = Stack.PopString();
            string routeName = Stack.PopString();
            MainThread.Execute(() =>
            {
                _frRuntimeManager.setEntity(routeName, entity);
            });
        }
        [ClassMethod("float", "string routeName", "Get entity's initial speed")]
        public void GetInitialSpeed()
        {
            string routeName = Stack.PopString();
            // Speeds read back by the getters are floats pushed straight onto the stack, with no
            // unit conversion here.
            float res = _frRuntimeManager.getInitialSpeed(routeName);
            Stack.Push(res);
        }

        [ClassMethod("void", "string routeName, float initialSpeed", "Set entity's initial speed. Need forced speed mode set to false for the initial speed to take place.")]
        public void SetInitialSpeed()
        {
            // Unlike the route-control commands above, this setter and the ones after it call the
            // manager directly on the calling thread rather than through MainThread.Execute.
            float initialSpeed = Stack.PopNumber();
            string routeName = Stack.PopString();
            _frRuntimeManager.setInitialSpeed(routeName, initialSpeed);
        }

        [ClassMethod("bool", "string routeName", "Get if route loops")]
        public void GetLoop()
        {
            string routeName = Stack.PopString();
            bool res = _frRuntimeManager.getLoop(routeName);
            Stack.Push(res);
        }

        [ClassMethod("void", "string routeName, bool loop", "Set if route loops")]
        public void SetLoop()
        {
            // SetLoop, SetRouteLights, SetRouteBackwards and SetRouteIsForcedSpeed each pop a bool
            // from the top of the stack, then the route name beneath it.
            bool loop = Stack.PopBoolean();
            string routeName = Stack.PopString();
            _frRuntimeManager.setLoop(routeName, loop);
        }

        [ClassMethod("void", "string routeName, bool light", "Set the lights status to the entity")]
        public void SetRouteLights()
        {
            bool light = Stack.PopBoolean();
            string routeName = Stack.PopString();
            _frRuntimeManager.setRouteLights(routeName, light);
            
        }

        [ClassMethod("void", "string routeName, bool light", "Set if the entity is moving backwards")]
        public void SetRouteBackwards()
        {
            bool backwards = Stack.PopBoolean();
            string routeName = Stack.PopString();
            _frRuntimeManager.setRouteBackwards(routeName, backwards);
        }

        [ClassMethod("void", "string routeName, bool isForcedSpeed", "Set if the entity is moving with forced speed")]
        public void SetRouteIsForcedSpeed()
        {
            bool isForcedSpeed = Stack.PopBoolean();
            string routeName = Stack.PopString();
            _frRuntimeManager.setRouteIsForcedSpeed(routeName, isForcedSpeed);
        }

        [ClassMethod("void", "string routeName, float speed", "Set the forced speed value. Entity will move to this speed if forcedSpeed is set to true")]
        public void SetRouteForcedSpeed()
        {
            // The speed value and the forced speed flag are set by separate commands,
            // SetRouteForcedSpeed and SetRouteIsForcedSpeed.
            float speed = Stack.PopNumber();
            string routeName = Stack.PopString();
            _frRuntimeManager.setRouteToForcedSpeed(routeName, speed);
        }       

        [ClassMethod("void", "string routeName, float speed", "Set the entity's maximum speed can reach. Need forced speed mode set to false for the maximum speed limitation to take place")]
        public void SetRouteMaxSpeed()
        {
            float maxSpeed = Stack.PopNumber();
            string routeName = Stack.PopString();
            _frRuntimeManager.setRouteMaxSpeed(routeName, maxSpeed);

        }

        [ClassMethod("void", "string routeName, float accel", "Set the entity's acceleration. Need forced speed mode set to false for the acceleration to take place")]
        public void SetRouteAcceleration()
        {
            float accel = Stack.PopNumber();
            string routeName = Stack.PopString();
            _frRuntimeManager.setRouteAcceleration(routeName, accel);
        }

        [ClassMethod("void", "string routeName, int breakIntensity", "Set the entity's brake intensity. Need forced speed mode set to false for the brake effect to take place")]
        public void SetRouteBrakeIntensity()
        {
            // The cast truncates toward zero, so 2.7 becomes 2 and -1.5 becomes -1 before reaching
            // the manager.
            int brakeIntensity = (int)Stack.PopNumber();
            string routeName = Stack.PopString();
            _frRuntimeManager.setRouteBrakeIntensity(routeName, brakeIntensity);
        }

        [ClassMethod("void", "string routeName", "Set route settings to initial loaded values")]
        public void ResetRouteToSavedSettings()
        {
            string routeName = Stack.PopString();
            _frRuntimeManager.resetRouteToSavedSettings(routeName);
        }

        [ClassMethod("bool", "string routeName", "Get if entity's instant lights are set")]
        public void GetEntityLights()
        {
            string routeName = Stack.PopString();
            bool res = _frRuntimeManager.getEntityLights(routeName);
            Stack.Push(res);
        }

        [ClassMethod("bool", "string routeName", "Get if entity's is backwards")]
        public void GetEntityBackwards()
        {
            string routeName = Stack.PopString();
            bool res = _frRuntimeManager.getEntityBackwards(routeName);
            Stack.Push(res);
        }

        [ClassMethod("bool", "string routeName", "Get if entity's is in forced speed mode")]
        public void GetEntityIsForcedSpeed()
        {
            string routeName = Stack.PopString();
            bool res = _frRuntimeManager.getEntityIsForcedSpeed(routeName);
            Stack.Push(res);
        }        

        [ClassMethod("float", "string routeName", "Get entity's instant speed")]
        public void GetEntitySpeed()
        {
            string routeName = Stack.PopString();
            float res = _frRuntimeManager.getEntitySpeed(routeName);
            Stack.Push(res);
        }

        [ClassMethod("float", "string routeName", "Get entity's max speed for the current section")]
        public void GetEntityMaxSpeed()
        {
            string routeName = Stack.PopString();
            // Reads the entity's value for its current section through getEntityMaxSpeed, a
            // separate manager call from the route setting written by SetRouteMaxSpeed.
            float res = _frRuntimeManager.getEntityMaxSpeed(routeName);
            Stack.Push(res);
        }

        [ClassMethod("float", "string routeName", "Get entity's instant acceleration")]
        public void GetEntityAccel()
        {
            string routeName = Stack.PopString();
            float res = _frRuntimeManager.getEntityAccel(routeName);
            Stack.Push(res);
        }

        [ClassMethod("float", "string routeName", "Get entity's instant brake intensity")]
        public void GetEntityBrakeIntensity()
        {
            string routeName = Stack.PopString();
            // Pushed as a float, unlike the argument of SetRouteBrakeIntensity, which is truncated
            // to int.
            float res = _frRuntimeManager.getEntityBrakeIntensity(routeName);
            Stack.Push(res);
        }

        [ClassMethod("bool", "string routeName", "Get entity's instant acceleration")]
        public void GetEntityIsPassive()
        {
            string routeName = Stack.PopString();
            bool res = _frRuntimeManager.getEntityIsPassive(routeName);
            Stack.Push(res);
        }

        [ClassMethod("bool", "string routeName", "Get if entity's has Collided")]
        public void GetEntityHasCollided()
        {
            string routeName = Stack.PopString();
            bool res = _frRuntimeManager.getEntityHasCollided(routeName);
            Stack.Push(res);
        }

        [ClassMethod("float", "string routeName", "Get the distance to the user vehicle")]
        public void GetDistanceToUserVehicle()
        {
            string routeName = Stack.PopString();
            float res = _frRuntimeManager.getDistanceToUserVehicle(routeName);
            Stack.Push(res);
        }

        [ClassMethod("float", "string routeName", "Get the forward distance to the user vehicle")]
        public void GetOvertakeDistance()
        {
            string routeName = Stack.PopString();
            // Uses getOvertakeDistance, a separate manager query from the one behind
            // GetDistanceToUserVehicle; its attribute describes it as the forward distance only.
            float res = _frRuntimeManager.getOvertakeDistance(routeName);
            Stack.Push(res);
        }
    }
}
