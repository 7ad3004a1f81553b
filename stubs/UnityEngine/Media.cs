// Stand-in for the game engine's graphics, sound and animation: no renderer and no audio output,
// only state that can be read back (Camera, Light, Skybox, RenderSettings, Material, Shader,
// Texture, Sprite, Renderer, ParticleSystem, Animator, AudioSource, AudioClip). Written for this
// project; not the engine's code.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
        public Shader shader;
        public Material() { }
        public Material(string name) { this.name = name; }
        public Material(Material source) { name = source.name + " (Instance)"; color = source.color; shader = source.shader; }
    }

    public class Shader : Object { }
    public class Texture : Object { }
    public class Sprite : Object { }

    public class AudioClip : Object
    {
        public AudioClip() { }
        public AudioClip(string name) { this.name = name; }
    }

    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();
    }

    public class Light : Behaviour { }

    public class Skybox : Behaviour
    {
        public Material material;
    }

    public static class RenderSettings
    {
        public static Color ambientLight, ambientSkyColor, ambientEquatorColor, ambientGroundColor;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        [System.NonSerialized] bool own;

        // The renderer's own copy: a clone of the shared material made on first use, so that
        // changing it (a fade) changes this object only, not its clones.
        public Material material
        {
            get
            {
                if (!own && sharedMaterial != null) sharedMaterial = new Material(sharedMaterial);
                own = true;
                return sharedMaterial;
            }
            set { sharedMaterial = value; own = true; }
        }
    }

    public class MeshRenderer : Renderer { }

    public enum ParticleSystemSimulationSpace { Local, World, Custom }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public ParticleSystemSimulationSpace simulationSpace;
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, (float length, string method)> events = new Dictionary<string, (float, string)>();
        public void SetBool(string name, bool value) => bools[name] = value;

        public void SetTrigger(string name)
        {
            if (events.TryGetValue(name, out var e) && gameObject.activeInHierarchy)
                World.AddTimer(this, e.method, e.length);
        }

        // Host data from the scene: the clip that a trigger plays ends with an animation event
        // that calls a method by name on this object's scripts.
        public void AddEvent(string trigger, float clipLength, string method) => events[trigger] = (clipLength, method);
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool isPlaying { get; private set; }

        // What was played, for reading back: every Play and PlayOneShot clip, oldest first.
        public readonly List<AudioClip> played = new List<AudioClip>();

        public void Play()
        {
            isPlaying = true;
            played.Add(clip);
        }

        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip c) => played.Add(c);
        public void PlayOneShot(AudioClip c, float volumeScale) => played.Add(c);
    }

    public class Rigidbody2D : Component { }
}
