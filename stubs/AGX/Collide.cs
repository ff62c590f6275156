// Stand-in for the AGX Dynamics physics engine: geometries and the contacts between them.
using agx;

namespace agxCollide
{
    public class Geometry
    {
        private readonly string _name;
        private readonly bool _sensor;

        /// <summary>
        /// Fixed at construction here, while AGX geometries can change them later through setName
        /// and setSensor.
        /// </summary>
        public Geometry(string name, bool sensor = false, RigidBody body = null)
        {
            _name = name;
            _sensor = sensor;
            Body = body;
        }

        public RigidBody Body { get; }

        public string getName() => _name;

        public bool isSensor() => _sensor;
    }

    public class GeometryPair
    {
        private readonly Geometry[] _geometries;

        public GeometryPair(Geometry first, Geometry second)
        {
            _geometries = new[] { first, second };
        }

        public Geometry geometry(uint index) => _geometries[index];
    }

    public class GeometryContact : GeometryPair
    {
        public GeometryContact(Geometry first, Geometry second) : base(first, second)
        {
        }

        public RigidBody rigidBody(uint index) => geometry(index).Body;
    }
}
