// Stand-in for the game engine's Instantiate: clones a whole hierarchy with its components and
// their serialized fields (public or [SerializeField]), and points every reference into the
// original hierarchy at its clone. Written for this project; not the engine's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static T Clone<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
        {
            // Only a GameObject or a Component can be cloned in this stub: any other Object, such
            // as a Material, fails this cast, whereas the engine's Instantiate copies it.
            GameObject source = original is GameObject g ? g : ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            bool wasLoading = World.loading;
            World.loading = true;
            GameObject copy;
            try
            {
                copy = Copy(source, null, map);
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component from && !(from is Transform))
                        CopyFields(from, (Component)pair.Value, map);
            }
            finally { World.loading = wasLoading; }
            if (position is Vector3 p) copy.transform.position = p;
            if (rotation is Quaternion r) copy.transform.rotation = r;
            if (!World.loading && copy.activeInHierarchy)
                foreach (var go in copy.transform.Walk().ToArray())
                    foreach (var b in go.components.OfType<Behaviour>().ToArray())
                        World.ComponentAdded(b);
            return (T)map[original];
        }

        static GameObject Copy(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(parent == null ? src.name + "(Clone)" : src.name)
            {
                tag = src.tag, layer = src.layer, selfActive = src.selfActive
            };
            map[src] = go;
            map[src.transform] = go.transform;
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            if (parent == null)
            {
                go.transform.position = src.transform.position;
                go.transform.rotation = src.transform.rotation;
            }
            foreach (var c in src.components)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType());
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (var child in src.transform.children.ToArray())
                Copy(child.gameObject, go.transform, map);
            return go;
        }

        static IEnumerable<FieldInfo> Fields(Type t)
        {
            for (; t != null && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool engineState = f.DeclaringType.Assembly == typeof(Object).Assembly;
                    if (engineState || f.IsPublic || f.GetCustomAttribute<SerializeField>() != null)
                        if (!f.IsNotSerialized && !f.FieldType.IsSubclassOf(typeof(Delegate)) && !f.Name.EndsWith("k__BackingField"))
                            yield return f;
                }
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(from.GetType()))
            {
                if (f.DeclaringType == typeof(Behaviour) && f.Name != "_enabled") continue;
                if (f.DeclaringType == typeof(MonoBehaviour)) continue;
                if (f.DeclaringType == typeof(Animator) || f.DeclaringType == typeof(AudioSource) && f.Name == "played") continue;
                f.SetValue(to, Remap(f.GetValue(from), map));
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o when map.TryGetValue(o, out var mapped):
                    return mapped;
                case Array a:
                    var arr = (Array)a.Clone();
                    if (!a.GetType().GetElementType().IsValueType)
                        for (int i = 0; i < arr.Length; i++) arr.SetValue(Remap(arr.GetValue(i), map), i);
                    return arr;
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) copy.Add(Remap(item, map));
                    return copy;
                // Any other reference, including an instance of a [Serializable] class or a list
                // type other than List<T>, is passed through as is, so the original and the clone
                // share it; the engine gives the clone its own copy of a serializable class.
                default:
                    return value;
            }
        }
    }
}
