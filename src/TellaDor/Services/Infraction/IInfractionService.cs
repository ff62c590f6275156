using System;

namespace TellaDor.Services.Infraction
{
    /// <summary>
    /// Counts the committed infractions and tells its subscribers of each one.
    /// </summary>
    public interface IInfractionService
    {
        void CommitInfraction(InfractionEventData infraction);
        int Count(InfractionId id);
        void SubscribeAnyInfraction(Action<InfractionEventData> handler);
        void UnSubscribeAnyInfraction(Action<InfractionEventData> handler);
    }
}
