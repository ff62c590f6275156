using System;

namespace TellaDor.Services
{
    /// <summary>
    /// The simulator's shared values: the vehicle's state, infractions and more, by key.
    /// </summary>
    public interface IDataBusService : IService
    {
        bool TryRead(DataBusKey id, out DataBusObject dataBusObject);
        void Write(DataBusKey id, object value);
        void SubscribeOnChangeValue(DataBusKey id, Action<DataBusObject> handler);
        void UnsubscribeOnChangeValue(DataBusKey id, Action<DataBusObject> handler);
        void SubscribeOnWriteValue(DataBusKey id, Action<DataBusObject> handler);
        void UnsubscribeOnWriteValue(DataBusKey id, Action<DataBusObject> handler);
    }
}
