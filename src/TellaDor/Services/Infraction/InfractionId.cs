/*
 * Lists every kind of infraction that InfractionService counts and that InfractionEventData
 * carries; a member's name, through ToString, is the event's LocutionKey, so renaming a member
 * changes the key its text is looked up under.
 */
namespace TellaDor.Services.Infraction
{
    /// <summary>
    /// The infractions a trainee can commit.
    /// </summary>
    public enum InfractionId
    {
        /// <summary>
        /// Members take implicit values from 0 in declaration order, so WrongGearShift is 0,
        /// SecurityBelt 1 and Stalled 2; inserting or reordering members shifts every later value,
        /// while the names used as locution keys stay the same.
        /// </summary>
        WrongGearShift, SecurityBelt, Stalled, Wiper, HandBrake, SkipBusStop, BusPark, OpenDoor, Clutch,
        Collision, TrafficVehicleCollision, AnimalCollision, PedestrianCollision, BikeCollision,
        DrivingLaneReserved, DrivingInOppositeDirection, BadRetarder, OpenTrailer, BusBadPosition,
        FifthWheelError, BreakDown, PourSnowDown, DrivingOnSnowWithoutShovel, LaneChange,
        HittingExpansionJoints, RemoveSnowWithoutEmergencyLights, SpreadSaltWithoutEmergencyLights,
        ExcessSpeedRemovingSnowToPlow, PourSnowToAdjacentLanes, PourSnowOnVehicles, FreeAcceleration,
        GearShiftAcceleration, IgnitionWithKickstand, DrivingWithoutSnowWithShovel,
        PriorityNoRespectedInPedestrianCrossing, PriorityNoRespected, SpeedLimit, TooSlow, Offroad,
        ConeCollision, LightsInfractionBadSituation, LightsInfractionMandatorySituation,
        ExcessSpeedRemovingSnowToWedge, RotaryLights, Traction, TransferBox, Differential, Chains,
        Inclination, RespectCyclist, CollisionWithTrain, DistanceExceededAtBusStop, AggressiveDriving,
        UnboardHandicappedNotDone, BoardHandicappedNotDone, UnboardPassengersNotDone, BoardPassengersNotDone,
        ToRunARedLight, InstructorCollision, ToRunAStop, ObstructionToEmergencyVehicles, SettedSpeedLimit,
        NeutralGearDriving, OperatorsSecurityDistance, Overturn, WrongApproachToCrusher, UnloadWhileMoving,
        OperatorCollision, DumperBucketCollision, PowerLineCollisionInfraction, NotUseRetarderDownhill,
        DrivingWithBucketRaised, ParkWithBucketRaised, ToRunAStopWithTrigger, UnloadInWrongPlace,
        DrivingWithForkRaised, DamagedFurniture, DamagedLoad, WrongGearShiftMX, ToRunARailway,
        StoppedInRailway, ParkedInRailway, ClimbRampBackwards, DownRampForwards,
        StoppedEngineWithElevatedFork, StartingEngineWithActivatedTransmission, ForkliftOperationsWithCargo,
        DirectionChangeOnSlope, DirectionChangeWithElevatedForks, DriveWithLifterShifted, ForbiddenEntry,
        /// <summary>
        /// An infraction's text is looked up by this exact name, and Localization.Get returns the
        /// key itself when no line has that name.
        /// </summary>
        AggresiveDrivingAGX, DrivingWithOverturnRisk
    }
}
