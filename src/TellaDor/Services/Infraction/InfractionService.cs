/*
 * Counts committed infractions per id in memory; each CommitInfraction raises the count, then
 * calls every subscribed handler, then writes the event to the data bus under
 * DataBusKey.Infraction.
 */
using System;
using System.Collections.Generic;
using Zenject;

namespace TellaDor.Services.Infraction
{
    /// <summary>
    /// Counts the committed infractions, tells its subscribers of each one and writes it to the
    /// data bus.
    /// </summary>
    public class InfractionService : IInfractionService
    {
        [Inject]
        private IDataBusService _databus;

        private readonly Dictionary<InfractionId, int> _counts = new Dictionary<InfractionId, int>();

        private event Action<InfractionEventData> AnyInfraction;

        public void CommitInfraction(InfractionEventData infraction)
        {
            // Count gives 0 for an unseen id, so the first commit stores 1.
            _counts[infraction.Id] = Count(infraction.Id) + 1;
            // Handlers run before the bus write; an exception from one propagates and skips the
            // write.
            AnyInfraction?.Invoke(infraction);
            _databus.Write(DataBusKey.Infraction, infraction);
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
