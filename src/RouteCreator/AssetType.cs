namespace RouteCreator
{
    /// <summary>
    /// The kinds of entity a free route can move.
    /// </summary>
    public enum AssetType
    {
        vehicle,
        pedrestrian,
        ball,
        logsimVehicle
    }
}
