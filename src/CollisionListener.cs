/*
 * Forwards AGX impact, contact and separation events to delegates supplied at construction, gated
 * by the public CanInvokeCallback flag. Impact and contact events reach their delegates only when
 * both sides of the contact have a rigid body. Otherwise, or when the flag is off or a delegate is
 * null, the contact is kept.
 */
using agx;
using System;
using UnityEngine;
using agxSDK;
using agxCollide;

public class CollisionListener : ContactEventListener
{

    public bool CanInvokeCallback;
    private System.Func<double, GeometryContact, KeepContactPolicy> _impactCallback;
    private System.Func<double, GeometryPair, bool> _separationCallback;
    private System.Func<double, GeometryContact, KeepContactPolicy> _contactCallback;
    /// <summary>
    /// Indices 0 and 1 select the two sides of a GeometryContact.
    /// </summary>
    private const int objectA = 0;
    private const int objectB = 1;

    public CollisionListener(System.Func<double, GeometryContact, KeepContactPolicy> impactCallback, System.Func<double, GeometryPair, bool> separationCallback,
                             Func<double, GeometryContact, KeepContactPolicy> contactCallback)
    {
        this._impactCallback = impactCallback;
        this._separationCallback = separationCallback;
        _contactCallback = contactCallback;
    }

    public override KeepContactPolicy impact(double arg0, GeometryContact contactInfo)
    {
        if (contactInfo.rigidBody(objectA) == null || contactInfo.rigidBody(objectB) == null)
        {
            return KeepContactPolicy.KEEP_CONTACT;
        }

        if (!CanInvokeCallback)
        {
            return KeepContactPolicy.KEEP_CONTACT;
        }

        // A null delegate falls through the null-conditional call to KEEP_CONTACT.
        return _impactCallback?.Invoke(arg0, contactInfo) ?? KeepContactPolicy.KEEP_CONTACT;
    }

    public override KeepContactPolicy contact(double arg0, GeometryContact contactInfo)
    {
        if (contactInfo.rigidBody(objectA) == null || contactInfo.rigidBody(objectB) == null)
        {
            return KeepContactPolicy.KEEP_CONTACT;
        }

        if (!CanInvokeCallback)
        {
            return KeepContactPolicy.KEEP_CONTACT;
        }

        return _contactCallback?.Invoke(arg0, contactInfo) ?? KeepContactPolicy.KEEP_CONTACT;
    }

    public override void separation(double arg0, GeometryPair geometryPairInfo)
    {
        if (!CanInvokeCallback)
        {
            return;
        }
        // Separation skips the rigid-body check, and the delegate's bool result is discarded.
        _separationCallback?.Invoke(arg0, geometryPairInfo);
    }
}
