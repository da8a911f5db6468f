// Stand-in for the plug-ins' Singleton<T>: one shared instance of each plug-in class.
using System;
using System.Collections.Generic;

public class Singleton<T> where T : class, new()
{
    public static T Instance { get { return (T)Singletons.Get(typeof(T)); } }
}

internal static class Singletons
{
    static readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

    internal static object Get(Type type)
    {
        if (!instances.TryGetValue(type, out object instance))
            instances[type] = instance = Activator.CreateInstance(type);
        return instance;
    }
}
