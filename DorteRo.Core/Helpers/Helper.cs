/*
 * Gives one shared instance per type argument: each closed Helper<T> has its own dictionary, keyed
 * only by typeof(T) and filled on first access.
 */
using System;
using System.Collections.Concurrent;

// ReSharper disable once CheckNamespace
namespace DorteRo.Core.Helpers
{
    public static class Helper<T> where T:new()
    {
        private static readonly ConcurrentDictionary<Type, T> _instances = new ConcurrentDictionary<Type, T>();

        public static T Instance => _instances.GetOrAdd(typeof(T), a => new T());
    }
}
