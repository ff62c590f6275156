// Stand-in for the AGX Dynamics physics engine: contact event listeners and a plain simulation
// that holds them and delivers the contact events the host reports, by each listener's mask and
// filter.
using System;
using System.Collections.Generic;
using agxCollide;

namespace agxSDK
{
    public class GeometryFilter
    {
        private readonly Geometry _geometry;

        public GeometryFilter(Geometry geometry)
        {
            _geometry = geometry;
        }

        internal bool Matches(GeometryPair pair) => pair.geometry(0) == _geometry || pair.geometry(1) == _geometry;
    }

    public class ContactEventListener
    {
        public enum KeepContactPolicy
        {
            KEEP_CONTACT,
            REMOVE_CONTACT
        }

        [Flags]
        public enum ActivationMask
        {
            IMPACT = 1,
            CONTACT = 2,
            SEPARATION = 4,
            ALL = IMPACT | CONTACT | SEPARATION
        }

        internal int mask = (int)ActivationMask.ALL;
        internal GeometryFilter filter;

        public void setMask(int value) => mask = value;

        public void setFilter(GeometryFilter value) => filter = value;

        public virtual KeepContactPolicy impact(double time, GeometryContact contact) => KeepContactPolicy.KEEP_CONTACT;

        public virtual KeepContactPolicy contact(double time, GeometryContact contact) => KeepContactPolicy.KEEP_CONTACT;

        public virtual void separation(double time, GeometryPair pair)
        {
        }
    }

    public class Simulation
    {
        private readonly List<ContactEventListener> _listeners = new List<ContactEventListener>();

        public void add(ContactEventListener listener) => _listeners.Add(listener);

        /// <summary>
        /// The policy each listener returns is dropped here, so REMOVE_CONTACT changes nothing,
        /// whereas AGX removes that contact before the solver.
        /// </summary>
        public void ReportImpact(double time, GeometryContact contact) => Deliver(ContactEventListener.ActivationMask.IMPACT, contact, l => l.impact(time, contact));

        public void ReportContact(double time, GeometryContact contact) => Deliver(ContactEventListener.ActivationMask.CONTACT, contact, l => l.contact(time, contact));

        public void ReportSeparation(double time, GeometryPair pair) => Deliver(ContactEventListener.ActivationMask.SEPARATION, pair, l => l.separation(time, pair));

        private void Deliver(ContactEventListener.ActivationMask kind, GeometryPair pair, Action<ContactEventListener> send)
        {
            foreach (var listener in _listeners)
            {
                if ((listener.mask & (int)kind) != 0 && (listener.filter == null || listener.filter.Matches(pair)))
                    send(listener);
            }
        }
    }
}
