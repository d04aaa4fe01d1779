using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace ProgLinkHost
{
    /// <summary>Marks a builder of Scenes as the one for the named scene.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class SceneAttribute : Attribute
    {
        public readonly string Name;

        public SceneAttribute(string name)
        {
            Name = name;
        }
    }

    /// <summary>
    /// The scene builders, one file each: each lays out just the objects, components and
    /// references that the scene's scripts look up or bind, and the prefabs they instantiate.
    /// </summary>
    public static partial class Scenes
    {
        public static void Register()
        {
            foreach (MethodInfo m in typeof(Scenes).GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                SceneAttribute scene = m.GetCustomAttribute<SceneAttribute>();
                if (scene != null) EngineLoop.RegisterScene(scene.Name, (Action)m.CreateDelegate(typeof(Action)));
            }
        }
    }
}
