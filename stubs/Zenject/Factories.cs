// Stand-in for the Zenject dependency-injection library: factories and the lifecycle interfaces
// that the host calls (Initialize once, Tick each frame).
using System;

namespace Zenject
{
    public interface IInitializable
    {
        void Initialize();
    }

    public interface ITickable
    {
        void Tick();
    }

    public interface IFactory<TValue>
    {
        TValue Create();
    }

    public interface IFactory<P1, TValue>
    {
        TValue Create(P1 param1);
    }

    public interface IFactory<P1, P2, TValue>
    {
        TValue Create(P1 param1, P2 param2);
    }

    internal interface IPlaceholderFactory
    {
        Func<object[], object> Creator { set; }
    }

    /// <summary>
    /// A factory bound with BindFactory: Create hands its arguments to the new object's [Inject]
    /// members by type.
    /// </summary>
    public abstract class PlaceholderFactoryBase : IPlaceholderFactory
    {
        private Func<object[], object> _creator;

        Func<object[], object> IPlaceholderFactory.Creator { set { _creator = value; } }

        protected object CreateWith(params object[] args) => _creator(args);
    }

    public class PlaceholderFactory<TValue> : PlaceholderFactoryBase, IFactory<TValue>
    {
        public virtual TValue Create() => (TValue)CreateWith();
    }

    public class PlaceholderFactory<P1, TValue> : PlaceholderFactoryBase, IFactory<P1, TValue>
    {
        public virtual TValue Create(P1 param1) => (TValue)CreateWith(param1);
    }

    public class PlaceholderFactory<P1, P2, P3, TValue> : PlaceholderFactoryBase
    {
        public virtual TValue Create(P1 param1, P2 param2, P3 param3) => (TValue)CreateWith(param1, param2, param3);
    }
}
