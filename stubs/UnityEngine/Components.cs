// Stand-in for Unity's built-in components and assets: state holders for audio, animation, particles, rendering and cameras.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic, Linear }
    public enum WrapMode { Default, Once, Loop }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public static class AudioListener
    {
        public static bool pause;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public float spatialBlend;
        public float reverbZoneMix = 1f;
        public AudioRolloffMode rolloffMode;
        public bool isPlaying { get; private set; }
        public AudioClip lastOneShot { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip oneShot) { lastOneShot = oneShot; }
    }

    public class AnimationClip : Object
    {
        public WrapMode wrapMode;
        public float length = 1f;
        public AnimationClip(string name) { this.name = name; }
    }

    public class AnimationState
    {
        public string name;
        public float length;
        public float normalizedTime;
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
        public bool isPlaying { get; private set; }
        public string lastPlayed { get; private set; }

        public AnimationState this[string name]
        {
            get { return new AnimationState { name = name, length = clip != null && clip.name == name ? clip.length : 1f }; }
        }

        public bool Play() { return Play(clip != null ? clip.name : ""); }
        public bool Play(string animation) { lastPlayed = animation; isPlaying = true; return true; }
        public void Stop() { isPlaying = false; }
        public void Sample() { }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        public string lastPlayed { get; private set; }

        // Host-facing: what the controller's clips do to the hierarchy when a state plays.
        public Action<Animator, string> clips;

        public void Play(string stateName) { lastPlayed = stateName; clips?.Invoke(this, stateName); }
        public void Play(string stateName, int layer, float normalizedTime) { Play(stateName); }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission = true;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Simulate(float t) { }
    }

    public class Light : Behaviour { }

    public class Camera : Behaviour
    {
        public float depth;
        public float fieldOfView = 60f;
        public float aspect = 16f / 9f;

        public static Camera main
        {
            get
            {
                foreach (Object o in Engine.FindObjects(typeof(Camera)))
                    if (((Camera)o).gameObject.tag == "MainCamera" && ((Camera)o).enabled) return (Camera)o;
                return null;
            }
        }

        float Tan { get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f); } }

        // A plain perspective mapping.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float z = Math.Abs(p.z) < 1e-5f ? 1e-5f : p.z;
            return new Vector3(0.5f + p.x / (z * Tan * aspect) / 2f, 0.5f + p.y / (z * Tan) / 2f, p.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float z = position.z;
            Vector3 local = new Vector3((position.x - 0.5f) * 2f * z * Tan * aspect, (position.y - 0.5f) * 2f * z * Tan, z);
            return transform.position + transform.rotation * local;
        }
    }

    public class Material : Object
    {
        public Material(string name) { this.name = name; }
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class MeshRenderer : Renderer { }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect }; }
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
    }
}
