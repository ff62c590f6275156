/*
 * Tracks whether each infraction id chosen by a script has been committed since checking began. On
 * injection every instance subscribes OnInfraction to all infractions from IInfractionService. The
 * handler marks an id true only if StartChecking has already put it in the dictionary.
 * StartChecking adds an id or resets it to false, StopChecking removes it, HasBeenCommitted reads
 * the flag, and Count asks the service for its total regardless of checking. The finalizer removes
 * the subscription made at injection.
 */
using MojoSharp.Context;
using TellaDor.Services.Infraction;
using System;
using System.Collections.Concurrent;
using Zenject;

namespace MojoSharp.Machine
{
    public class Infractions : Class
    {
        // FIELDS & PROPERTIES -------------------------------------------------

        static ConcurrentDictionary<InfractionId, bool> checkingInfraction = new ConcurrentDictionary<InfractionId, bool>();
        /// <summary>
        /// The dictionary above is static, so the flags are shared by every Infractions instance,
        /// while this service reference belongs to each instance. It is set by Initialize and used
        /// again by the finalizer to unsubscribe.
        /// </summary>
        IInfractionService infractionService;

        // CONSTRUCTION --------------------------------------------------------

        public Infractions(VirtualMachine vm, Stack stack, Context.Context context, MainThreadHelper mainThread)
            : base(vm, stack, context, mainThread)
        {
        }

        /// <summary>
        /// Undoes the SubscribeAnyInfraction made in Initialize, using the same OnInfraction
        /// delegate.
        /// </summary>
        ~Infractions()
        {
            infractionService.UnSubscribeAnyInfraction(OnInfraction);
        }

        [Inject]
        void Initialize(IInfractionService infractionService)
        {
            this.infractionService = infractionService;
            infractionService.SubscribeAnyInfraction(OnInfraction);
        }

        /// <summary>
        /// Infractions raised for ids that are not being checked are ignored, so anything committed
        /// before StartChecking is not recorded.
        /// </summary>
        void OnInfraction(InfractionEventData infractionData)
        {
            if (checkingInfraction.ContainsKey(infractionData.Id))
            {
                checkingInfraction[infractionData.Id] = true;
            }
        }

        // OPERATIONS ----------------------------------------------------------

        [ClassMethod(
            "void",
            "string infractionId",
            "Starts checking an infraction. " +
            "Possible Values: WrongGearShift, SecurityBelt, " +
            "Stalled, Wiper, HandBrake, SkipBusStop, " +
            "BusPark, OpenDoor, Clutch, " +
            "Collision, TrafficVehicleCollision, " +
            "AnimalCollision, PedestrianCollision, " +
            "BikeCollision, DrivingLaneReserved, DrivingInOppositeDirection, " +
            "BadRetarder, OpenTrailer, BusBadPosition, " +
            "FifthWheelError, BreakDown, PourSnowDown, " +
            "DrivingOnSnowWithoutShovel, LaneChange, HittingExpansionJoints, " +
            "RemoveSnowWithoutEmergencyLights, SpreadSaltWithoutEmergencyLights, ExcessSpeedRemovingSnowToPlow, " +
            "PourSnowToAdjacentLanes, PourSnowOnVehicles, FreeAcceleration, " +
            "GearShiftAcceleration, IgnitionWithKickstand, DrivingWithoutSnowWithShovel, " +
            "PriorityNoRespectedInPedestrianCrossing, PriorityNoRespected, SpeedLimit, " +
            "TooSlow, Offroad, ConeCollision, " +
            "LightsInfractionBadSituation, LightsInfractionMandatorySituation, ExcessSpeedRemovingSnowToWedge, " +
            "RotaryLights, Traction, TransferBox, " +
            "Differential, Chains, Inclination, " +
            "RespectCyclist, CollisionWithTrain, DistanceExceededAtBusStop, " +
            "AggressiveDriving, UnboardHandicappedNotDone, BoardHandicappedNotDone, " +
            "UnboardPassengersNotDone, BoardPassengersNotDone, ToRunARedLight, " +
            "InstructorCollision, ToRunAStop, ObstructionToEmergencyVehicles, " +
            "SettedSpeedLimit, NeutralGearDriving, OperatorsSecurityDistance, " +
            "Overturn, WrongApproachToCrusher, UnloadWhileMoving, " +
            "OperatorCollision, DumperBucketCollision, PowerLineCollisionInfraction, " +
            "NotUseRetarderDownhill, DrivingWithBucketRaised, ParkWithBucketRaised, " +
            "ToRunAStopWithTrigger, UnloadInWrongPlace, DrivingWithForkRaised, " +
            "DamagedFurniture, DamagedLoad, WrongGearShiftMX, " +
            "ToRunARailway, StoppedInRailway, ParkedInRailway, " +
            "ClimbRampBackwards, DownRampForwards, StoppedEngineWithElevatedFork, " +
            "StartingEngineWithActivatedTransmission, ForkliftOperationsWithCargo, DirectionChangeOnSlope, " +
            "DirectionChangeWithElevatedForks, DriveWithLifterShifted, ForbiddenEntry, AggresiveDrivingAGX, DrivingWithOverturnRisk")]
        public void StartChecking()
        {
            var infractionIdString = Stack.PopString();
            // Enum.TryParse here is case-sensitive, so the name must match an InfractionId member
            // exactly, such as 'SpeedLimit'.
            if (Enum.TryParse(infractionIdString, out InfractionId id))
            {
                // The indexer adds or overwrites. Calling StartChecking on an id that is already
                // being checked resets it to false and restarts the watch.
                checkingInfraction[id] = false;
            }
            else
            {
                UnityEngine.Debug.LogError("Can't convert '" + infractionIdString + "' to InfractionNames enum");
            }
        }

        [ClassMethod(
            "void",
            "string infractionId",
            "Stops checking an infraction. Possible Values: Same as previous method.")]
        public void StopChecking()
        {
            var infractionIdString = Stack.PopString();
            if (Enum.TryParse(infractionIdString, out InfractionId id))
            {
                // TryRemove on an id that is not being checked does nothing. Afterwards
                // HasBeenCommitted reports false for that id.
                checkingInfraction.TryRemove(id, out _);
            }
            else
            {
                UnityEngine.Debug.LogError("Can't convert '" + infractionIdString + "' to InfractionNames enum");
            }
        }

        [ClassMethod(
            "bool",
            "string infractionId",
            "Returns a value indicating if an infraction thas is being checked has been committed." +
            "Possible Values: Same as previous method.")]
        public void HasBeenCommitted()
        {
            var infractionIdString = Stack.PopString();
            if (Enum.TryParse(infractionIdString, out InfractionId id))
            {
                // Trace: StartChecking('SpeedLimit') stores false, then a SpeedLimit infraction
                // makes OnInfraction store true. This call then pushes true until StartChecking
                // resets the id or StopChecking removes it. An id that was never started pushes
                // false.
                if (checkingInfraction.ContainsKey(id))
                {
                    Stack.Push(checkingInfraction[id]);
                }
                else
                {
                    Stack.Push(false);
                }
            }
            else
            {
                UnityEngine.Debug.LogError("Can't convert '" + infractionIdString + "' to InfractionNames enum");
            }
        }

        [ClassMethod(
            "int",
            "string infractionId",
            "Returns the number of times an infraction has been committed since the beginning of the exercise." +
            "Possible Values: Same as previous method")]
        public void Count()
        {
            var infractionIdString = Stack.PopString();
            if (Enum.TryParse(infractionIdString, out InfractionId id))
            {
                // The count comes from the service, not the dictionary, so it includes infractions
                // committed while the id was not being checked.
                int count = infractionService.Count(id);
                Stack.Push(count);
            }
            else
            {
                UnityEngine.Debug.LogError("Can't convert '" + infractionIdString + "' to InfractionNames enum");
            }
        }
    }
}
