// Stand-in for the AGX Dynamics physics engine (licensed): the runtime and the native licence
// handler. Without a licence here, every check and unlock is refused.
namespace agx
{
    public class Runtime
    {
        private static readonly Runtime Instance = new Runtime();

        public static Runtime instance() => Instance;

        public bool isValid() => false;
    }

    public class RigidBody
    {
    }
}

namespace AGXUnity
{
    public class NativeHandler
    {
        public static NativeHandler Instance { get; } = new NativeHandler();

        public bool HasValidLicense => false;

        public bool VerifyAndUnlock(string license) => false;
    }
}
