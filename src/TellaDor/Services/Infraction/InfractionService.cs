using System;
using System.Collections.Generic;

namespace TellaDor.Services.Infraction
{
    /// <summary>
    /// Counts the committed infractions and tells its subscribers of each one.
    /// </summary>
    public class InfractionService : IInfractionService
    {
        private readonly Dictionary<InfractionId, int> _counts = new Dictionary<InfractionId, int>();

        private event Action<InfractionEventData> AnyInfraction;

        public void CommitInfraction(InfractionEventData infraction)
        {
            _counts[infraction.Id] = Count(infraction.Id) + 1;
            AnyInfraction?.Invoke(infraction);
        }

        public int Count(InfractionId id)
        {
            return _counts.TryGetValue(id, out var count) ? count : 0;
        }

        public void SubscribeAnyInfraction(Action<InfractionEventData> handler)
        {
            AnyInfraction += handler;
        }

        public void UnSubscribeAnyInfraction(Action<InfractionEventData> handler)
        {
            AnyInfraction -= handler;
        }
    }
}
