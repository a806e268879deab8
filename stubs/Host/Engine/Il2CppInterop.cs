// Stand-in for the host: Il2CppInterop, the bridge between the game's IL2CPP objects and managed
// code. Here every object is managed already: casts are plain casts, arrays wrap managed arrays,
// and registering a type only records it.
using System.Collections;

namespace Il2CppInterop.Runtime.InteropTypes
{
    public class Il2CppObjectBase
    {
        public Il2CppObjectBase() { }

        public Il2CppObjectBase(IntPtr pointer) { }

        /// <summary>This object as T, or null when it is not one.</summary>
        public T TryCast<T>() where T : class => this as T;

        public T Cast<T>() where T : class => (T)(object)this;
    }
}

namespace Il2CppInterop.Runtime.InteropTypes.Arrays
{
    /// <summary>An IL2CPP array: here a view over a managed array.</summary>
    public class Il2CppArrayBase<T> : IEnumerable<T>
    {
        private readonly T[] items;

        public Il2CppArrayBase(T[] items) => this.items = items;

        public int Length => items.Length;

        public T this[int index]
        {
            get => items[index];
            set => items[index] = value;
        }

        public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)items).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    public class Il2CppReferenceArray<T> : Il2CppArrayBase<T>
    {
        public Il2CppReferenceArray(long size) : base(new T[size]) { }

        public Il2CppReferenceArray(T[] items) : base(items) { }
    }
}

namespace Il2CppInterop.Runtime.Attributes
{
    /// <summary>Keeps a member of an injected type out of IL2CPP.</summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
    public class HideFromIl2CppAttribute : Attribute { }
}

namespace Il2CppInterop.Runtime.Injection
{
    public static class ClassInjector
    {
        /// <summary>The types registered with IL2CPP, in order.</summary>
        public static readonly List<Type> RegisteredTypes = new();

        public static void RegisterTypeInIl2Cpp<T>() where T : class
        {
            if (!RegisteredTypes.Contains(typeof(T)))
                RegisteredTypes.Add(typeof(T));
        }
    }
}

namespace Il2CppInterop.Runtime.Runtime
{
    public static class Il2CppClassPointerStore<T>
    {
        public static IntPtr NativeClassPtr;
    }
}

namespace Il2CppInterop.Runtime
{
    public static class Il2CppType
    {
        public static Il2CppSystem.Type From(Type type) => new(type);

        public static Il2CppSystem.Type Of<T>() => new(typeof(T));
    }

    public static class DelegateSupport
    {
        /// <summary>Wraps the managed delegate in the IL2CPP delegate type T.</summary>
        public static T ConvertDelegate<T>(Delegate @delegate) where T : Il2CppSystem.Delegate
        {
            var converted = (T)Activator.CreateInstance(typeof(T));
            converted.method = @delegate;
            return converted;
        }
    }
}
