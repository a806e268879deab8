// Stand-in for the host: Il2CppSystem, the game's own copy of the .NET base types (objects,
// types, delegates, collections) as Il2CppInterop shows them.
using Il2CppInterop.Runtime.InteropTypes;

namespace Il2CppSystem
{
    /// <summary>
    /// Managed classes with no native object behind them; the pointer constructors ignore the
    /// pointer.
    /// </summary>
    public class Object : Il2CppObjectBase
    {
        private readonly object boxed;

        public Object() { }

        public Object(IntPtr pointer) : base(pointer) { }

        private Object(object boxed) => this.boxed = boxed;

        public static implicit operator Object(string value) => value == null ? null : new Object(value);

        public override string ToString() => boxed?.ToString() ?? base.ToString();
    }

    public class Type : Object
    {
        public readonly System.Type type;

        public Type(System.Type type) => this.type = type;

        public override string ToString() => type.ToString();
    }

    /// <summary>An IL2CPP delegate: here it holds the managed delegate that it calls.</summary>
    public class Delegate : Object
    {
        public System.Delegate method;

        public static Delegate Combine(Delegate a, Delegate b)
        {
            if (a == null)
                return b;
            if (b == null)
                return a;
            var combined = (Delegate)a.MemberwiseClone();
            combined.method = System.Delegate.Combine(a.method, b.method);
            return combined;
        }

        public object DynamicInvoke(params object[] args) => method?.DynamicInvoke(args);
    }

    public class MulticastDelegate : Delegate { }

    public class Action : MulticastDelegate
    {
        public void Invoke() => DynamicInvoke();

        public static implicit operator Action(System.Action action) => action == null ? null : new Action { method = action };

        public static Action operator +(Action a, Action b) => (Action)Combine(a, b);
    }
}

namespace Il2CppSystem.Collections.Generic
{
    /// <summary>
    /// A managed List itself here; the interop type instead wraps a list living in the game's
    /// memory.
    /// </summary>
    public class List<T> : System.Collections.Generic.List<T> { }
}

namespace Il2CppSystem.Linq
{
    public static class Enumerable { }
}

namespace Il2CppSystem.Runtime.Remoting.Messaging
{
    public class AsyncResult : Object { }
}
