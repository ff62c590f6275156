/*
 * Plays a free route by moving its character along the route's nodes, frame by frame, as the
 * caller runs Step. Play, Stop, Resume and Reset decide whether Step moves the entity and where it
 * starts. _section is the index of the node the current section starts at, and _along is the
 * metres travelled from that node. Settings is a copy of the governing node's saved settings, so
 * changing it leaves the route data as it is. The route needs at least two nodes, since a
 * direction is always taken towards the next node.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace RouteCreator
{
    /// <summary>
    /// One free route being played: its entity, where the entity is along the nodes and the
    /// settings of the section it is in. Each node's settings rule its section, except a passive
    /// node's, which keeps the previous ones. The settings' speeds are in km/h and accelerations in
    /// m/s2; the brake intensity is the deceleration in m/s2 used while above the max speed. The
    /// entity turns towards each section's heading a tenth of the way each 0.02 s.
    /// </summary>
    public class FreeRoutePlayer
    {
        /// <summary>
        /// Times the frame length, this gives the share of the remaining turn done in one frame: 5
        /// × 0.02 s = 0.1. It is capped at 1, so a long frame snaps straight to the heading.
        /// </summary>
        private const float TurnRate = 5f;

        /// <summary>
        /// MemberwiseClone is protected, so it is reached by reflection to make shallow copies of
        /// the saved node settings.
        /// </summary>
        private static readonly MethodInfo CloneMethod = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        private readonly FreeRouteData _data;
        private int _section;
        private float _along;
        private bool _stopped;

        public FreeRoutePlayer(FreeRouteData data)
        {
            _data = data;
            ResetToSavedSettings();
        }

        public FreeRouteCharacter Character { get; set; }
        public string Entity { get; set; }
        public NodeDefaultSettings Settings { get; private set; }
        public float InitialSpeedInKmh { get; set; }
        public bool Loop { get; set; }
        public bool IsPlaying { get; private set; }
        public bool HasCollided { get; set; }

        /// <summary>Speed in m/s.</summary>
        public float Speed { get; private set; }

        /// <summary>
        /// Reads the flag of the node the current section starts at, not the flag held in Settings.
        /// </summary>
        public bool IsPassive => _data.Nodes[_section].Settings.isPasiveNode;

        public void Play()
        {
            Rewind();
            Animate();
        }

        public void Stop()
        {
            if (IsPlaying)
            {
                IsPlaying = false;
                // Marks the freeze so that Resume can continue from here; Reset clears the mark.
                _stopped = true;
                Character.stopAnimation();
            }
        }

        /// <summary>
        /// Goes on from where Stop froze the entity; does nothing otherwise.
        /// </summary>
        public void Resume()
        {
            if (_stopped)
            {
                Animate();
            }
        }

        public void Reset()
        {
            Rewind();
            IsPlaying = false;
            _stopped = false;
            Character.stopAnimation();
        }

        public void ResetToSavedSettings()
        {
            InitialSpeedInKmh = _data.InitialSpeedInKmh;
            Loop = _data.Loop;
            Settings = SavedSettings(_section);
        }

        /// <summary>
        /// Runs one frame: the lights, a contact with the user vehicle and, while playing, the move.
        /// </summary>
        public void Step(float deltaTime, Transform userVehicle)
        {
            if (Character.isVehicle && Character.lights != Settings.lights)
            {
                Character.lights = Settings.lights;
            }
            if (ObjectUtil.IsNotNull(userVehicle) && Character.gameObject.activeSelf)
            {
                // The position is the rear axle, PivotZTranslation along forward from the chassis's
                // centre, which the extents surround.
                var gap = userVehicle.position - (Character.transform.position - Character.transform.forward * Character.PivotZTranslation);
                var reach = Character.meshExtents + (userVehicle.GetComponentInChildren<Renderer>()?.bounds.extents ?? Vector3.zero);
                // Tests two boxes in world axes: a hit is when the centre gap on every axis is
                // within the sum of both half-extents. This line only ever sets the flag true, so
                // a contact stays reported until the caller clears it.
                HasCollided |= Mathf.Abs(gap.x) <= reach.x && Mathf.Abs(gap.y) <= reach.y && Mathf.Abs(gap.z) <= reach.z;
            }
            if (!IsPlaying)
            {
                return;
            }

            var accel = Accelerate(deltaTime);
            _along += Speed * deltaTime;
            // Short sections can be passed several in one frame. The last section starts at node
            // Count - 2. There, a looping route restarts at node 0 with its initial speed and
            // skips the rest of the frame; otherwise the entity is clamped at the end node and
            // play stops.
            while (_along >= SectionLength())
            {
                if (_section == _data.Nodes.Count - 2)
                {
                    if (Loop)
                    {
                        Rewind();
                        return;
                    }
                    _along = SectionLength();
                    IsPlaying = false;
                    break;
                }
                _along -= SectionLength();
                _section++;
                // A passive node keeps the settings already in use.
                if (!IsPassive)
                {
                    Settings = SavedSettings(_section);
                }
            }

            var direction = Direction();
            Character.speed = direction * Speed;
            Character.accel = direction * accel;
            if (accel < 0)
            {
                Character.brakingLightsOn();
            }
            else
            {
                Character.brakingLightsOff();
            }
            Place(_data.Nodes[_section].Position + direction * _along, direction, Mathf.Min(1f, TurnRate * deltaTime));
            if (!IsPlaying)
            {
                // IsPlaying was cleared above when the end was reached.
                Character.stopAnimation();
            }
        }

        /// <summary>
        /// Returns the acceleration actually applied, in m/s². For example, with a max of 72 km/h
        /// (20 m/s), a speed of 10 m/s, 2 m/s² and a 0.02 s frame, the speed becomes 10.04 m/s and
        /// 2 is returned. A forced speed is taken at once, so the value returned is the whole jump
        /// divided by the frame time.
        /// </summary>
        private float Accelerate(float deltaTime)
        {
            var before = Speed;
            if (Settings.forceVehicleSpeed)
            {
                Speed = Settings.forcedSpeedinKmh / 3.6f;
            }
            else if (Speed < Settings.maxSpeedInKmh / 3.6f)
            {
                Speed = Mathf.Min(Settings.maxSpeedInKmh / 3.6f, Speed + Settings.accelerationInms2 * deltaTime);
            }
            else
            {
                Speed = Mathf.Max(Settings.maxSpeedInKmh / 3.6f, Speed - Settings.brakeIntensity * deltaTime);
            }
            return (Speed - before) / deltaTime;
        }

        private void Rewind()
        {
            _section = 0;
            _along = 0;
            Speed = InitialSpeedInKmh / 3.6f;
            Settings = SavedSettings(0);
            Place(_data.Nodes[0].Position, Direction(), 1f);
        }

        private void Animate()
        {
            IsPlaying = true;
            _stopped = false;
            if (Character.isPedestrian)
            {
                Character.animator.enabled = true;
            }
            if (Character.isBicycle)
            {
                Character.animator.SetBool("StopWalking", false);
            }
        }

        private void Place(Vector3 position, Vector3 direction, float turn)
        {
            // A direction of (1,0,0) gives 90 degrees; a backwards entity faces 180 degrees
            // against its travel.
            var heading = (float)Math.Atan2(direction.x, direction.z) * Mathf.Rad2Deg + (Settings.backwards ? 180f : 0f);
            var yaw = Character.eulerAngles.y;
            // Wraps the difference into [-180, 180) so the turn goes the short way. With heading
            // 10 and yaw 350, (-340 + 540) % 360 - 180 gives 20 degrees. The +540 is needed
            // because C# % keeps the sign of a negative value.
            yaw += (((heading - yaw) % 360f + 540f) % 360f - 180f) * turn;
            Character.eulerAngles = new Vector3(0, yaw, 0);
            Character.move(position, Settings.backwards);
        }

        private Vector3 Direction() => (_data.Nodes[_section + 1].Position - _data.Nodes[_section].Position).normalized;

        private float SectionLength() => Vector3.Distance(_data.Nodes[_section].Position, _data.Nodes[_section + 1].Position);

        private NodeDefaultSettings SavedSettings(int node)
        {
            // Walks back to the nearest non-passive node, or to node 0 whatever its flag.
            while (node > 0 && _data.Nodes[node].Settings.isPasiveNode)
            {
                node--;
            }
            return (NodeDefaultSettings)CloneMethod.Invoke(_data.Nodes[node].Settings, null);
        }
    }
}
