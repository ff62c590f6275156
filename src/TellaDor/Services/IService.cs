using System;

namespace TellaDor.Services
{
    /// <summary>
    /// A service that may become ready after it is created.
    /// </summary>
    public interface IService
    {
        bool IsServiceReady { get; }

        event Action<IService> OnServiceReady;
    }
}
