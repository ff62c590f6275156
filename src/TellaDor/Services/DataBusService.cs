/*
 * Keeps one DataBusObject per key and one multicast delegate per key for write subscribers and for
 * change subscribers. Write stores the new object before calling any handler, so a handler that
 * calls TryRead sees the new value; write handlers run before change handlers.
 */
using System;
using System.Collections.Generic;

namespace TellaDor.Services
{
    /// <summary>
    /// Keeps the last value of each key. A write always tells the write subscribers of its key,
    /// and the change subscribers when the value differs from the last one.
    /// </summary>
    public class DataBusService : IDataBusService
    {
        /// <summary>
        /// A key is absent until its first write, and until then TryRead returns false.
        /// </summary>
        private readonly Dictionary<DataBusKey, DataBusObject> _values = new Dictionary<DataBusKey, DataBusObject>();
        private readonly Dictionary<DataBusKey, Action<DataBusObject>> _onChange = new Dictionary<DataBusKey, Action<DataBusObject>>();
        private readonly Dictionary<DataBusKey, Action<DataBusObject>> _onWrite = new Dictionary<DataBusKey, Action<DataBusObject>>();

        public bool IsServiceReady => true;

        public event Action<IService> OnServiceReady;

        public bool TryRead(DataBusKey id, out DataBusObject dataBusObject)
        {
            return _values.TryGetValue(id, out dataBusObject);
        }

        public void Write(DataBusKey id, object value)
        {
            // Values are compared with object.Equals, so boxed values compare by value: writing 3
            // twice counts as one change, but 3 followed by 3f differ in type and count as a
            // change. The first write to a key always counts as a change.
            var changed = !_values.TryGetValue(id, out var previous) || !Equals(previous.Value, value);
            var dataBusObject = new DataBusObject(id, value);
            _values[id] = dataBusObject;
            Get(_onWrite, id)?.Invoke(dataBusObject);
            if (changed)
            {
                Get(_onChange, id)?.Invoke(dataBusObject);
            }
        }

        /// <summary>
        /// Adding to a null delegate gives the handler alone. Removing the last handler stores
        /// null, which Get treats like an absent key. Removing a handler that was never added
        /// leaves the delegate unchanged.
        /// </summary>
        public void SubscribeOnChangeValue(DataBusKey id, Action<DataBusObject> handler) => _onChange[id] = Get(_onChange, id) + handler;
        public void UnsubscribeOnChangeValue(DataBusKey id, Action<DataBusObject> handler) => _onChange[id] = Get(_onChange, id) - handler;
        public void SubscribeOnWriteValue(DataBusKey id, Action<DataBusObject> handler) => _onWrite[id] = Get(_onWrite, id) + handler;
        public void UnsubscribeOnWriteValue(DataBusKey id, Action<DataBusObject> handler) => _onWrite[id] = Get(_onWrite, id) - handler;

        private static Action<DataBusObject> Get(Dictionary<DataBusKey, Action<DataBusObject>> handlers, DataBusKey id)
        {
            return handlers.TryGetValue(id, out var handler) ? handler : null;
        }
    }
}
