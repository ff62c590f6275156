/*
 * Forwards AGX events that involve one sensor geometry to supplied delegates, passing at most one
 * event per two seconds of simulation time. The constructor limits the listener to impact and
 * separation events and filters them to contacts with the sensor geometry.
 */
using agx;
using UnityEngine;
using agxSDK;
using agxCollide;
using System;


public class SensorListener : ContactEventListener
{
    private System.Func<double, GeometryContact, KeepContactPolicy> _impactCallback;
    private System.Func<double, GeometryPair, bool> _separationCallback;
    private System.Func<double, GeometryContact, KeepContactPolicy> _contactCallback;
    private const int objectA = 0;
    private const int objectB = 1;
    /// <summary>
    /// Shared by all three handlers, so an event of one kind suppresses the others for two seconds.
    /// </summary>
    private double _lastTime = 0;

    public SensorListener(System.Func<double, GeometryContact, KeepContactPolicy> impactCallback, System.Func<double, GeometryPair, bool> separationCallback, System.Func<double, GeometryContact, KeepContactPolicy> contactCallback, Geometry sensorGeometry)
    {
        _impactCallback = impactCallback;
        _separationCallback = separationCallback;
        _contactCallback = contactCallback;

        // Contact is not in this mask.
        this.setMask((int)(ContactEventListener.ActivationMask.IMPACT | ContactEventListener.ActivationMask.SEPARATION));
        base.setFilter(new GeometryFilter(sensorGeometry)); //Notifies us of contact
    }

    public override KeepContactPolicy impact(double time, GeometryContact contactInfo)
    {
        KeepContactPolicy policy = KeepContactPolicy.KEEP_CONTACT;
        if(_impactCallback == null)
        {
            return policy;
        }
        // With _lastTime at 3.0, an impact at 4.5 returns KEEP_CONTACT without a callback. An
        // impact at 5.0 sets _lastTime to 5.0 and goes on.
        if (time - _lastTime < 2.0f)
            return policy;
        _lastTime = time;

        if (contactInfo.geometry(objectA).isSensor() || contactInfo.geometry(objectB).isSensor())
        {
            // Logs the sensor geometry's name, preferring side 0 when both sides are sensors.
            Debug.Log("Is Sensor " + contactInfo.geometry((uint)(contactInfo.geometry(objectA).isSensor() ? objectA : objectB)).getName());
        }

        return _impactCallback(time, contactInfo);

    }

    public override KeepContactPolicy contact(double time, GeometryContact contactInfo)
    {
        KeepContactPolicy policy = KeepContactPolicy.KEEP_CONTACT;
        if (_contactCallback == null)
        {
            return policy;
        }

        if (time - _lastTime < 2.0f)
            return policy;
        _lastTime = time;

        // Sensor contacts are kept without the delegate, although _lastTime was already advanced.
        if (contactInfo.geometry(objectA).isSensor() || contactInfo.geometry(objectB).isSensor())
        {
            return KeepContactPolicy.KEEP_CONTACT;
        }

        return _contactCallback(time, contactInfo);
    }

    public override void separation(double time, GeometryPair geometryPairInfo)
    {
        if (time - _lastTime < 2.0f)
            return;
        // Here _lastTime advances after the delegate runs.
        _separationCallback?.Invoke(time, geometryPairInfo);
        _lastTime = time;
    }
}
