namespace TellaDor.Services
{
    /// <summary>
    /// A value on the data bus with its key.
    /// </summary>
    public class DataBusObject
    {
        public DataBusKey Id { get; }
        public object Value { get; }

        public DataBusObject(DataBusKey id, object value)
        {
            Id = id;
            Value = value;
        }
    }
}
