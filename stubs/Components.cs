// A plain stand-in of Unity's API (UnityEngine, UnityEngine.Audio) and TextMesh Pro's (TMPro): the components, assets and mixer
// the scripts use; they keep their state and print what a player would see or hear.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class Light : Behaviour
    {
        public float intensity;
        public float range;
    }

    public class TextMesh : Component
    {
        string value;

        public string text
        {
            get => value;
            set
            {
                this.value = value;
                Show("text \"" + value + "\"");
            }
        }
    }

    public class Animator : Behaviour
    {
        static Dictionary<int, string> names = new Dictionary<int, string>();
        Dictionary<string, float> parameters = new Dictionary<string, float>();
        public string state;

        public static int StringToHash(string name)
        {
            int hash = -2128831035;
            foreach (char c in name)
            {
                hash = (hash ^ c) * 16777619;
            }
            names[hash] = name;
            return hash;
        }

        public void Play(string stateName)
        {
            state = stateName;
            Show("plays " + stateName);
        }

        /// <summary>
        /// Ignores layer and normalizedTime, unlike Unity, which uses them to pick the layer and
        /// the start point.
        /// </summary>
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0) => Play(names[stateNameHash]);

        public void SetBool(int id, bool value)
        {
            if (GetBool(names[id]) != value)
            {
                Show(names[id] + " = " + value);
            }
            parameters[names[id]] = value ? 1 : 0;
        }

        public void SetFloat(int id, float value) => parameters[names[id]] = value;

        public bool GetBool(string name) => GetFloat(name) != 0;

        public float GetFloat(string name) => parameters.GetValueOrDefault(name);
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public AudioMixerGroup outputAudioMixerGroup;

        public void Play()
        {
            Show("plays " + clip?.name + (loop ? " looped" : "") + " on " + outputAudioMixerGroup?.name);
        }
    }

    public enum ForceMode2D
    {
        Impulse
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;

        /// <summary>
        /// Adds the force straight to velocity whatever the mode. Unity divides an impulse by the
        /// body's mass, and this body has no mass, gravity or movement of its own.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode) => velocity += force;
    }

    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 offset;
        public Vector2 size = new Vector2(1, 1);
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        /// <summary>
        /// Only box colliders are tested, with rotation and scale ignored, unlike Unity, which
        /// tests every 2D collider shape.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D nearest = new RaycastHit2D { distance = distance };
            foreach (GameObject o in GameObject.scene)
            {
                foreach (BoxCollider2D box in o.components.OfType<BoxCollider2D>())
                {
                    Vector2 center = (Vector2)o.transform.position + box.offset;
                    float near = 0;
                    float far = nearest.distance;
                    if (o.activeInHierarchy && (layerMask & 1 << o.layer) != 0
                        && Slab(origin.x, direction.x, center.x, box.size.x / 2, ref near, ref far)
                        && Slab(origin.y, direction.y, center.y, box.size.y / 2, ref near, ref far))
                    {
                        nearest = new RaycastHit2D { collider = box, distance = near };
                    }
                }
            }
            return nearest;
        }

        static bool Slab(float origin, float direction, float center, float half, ref float near, ref float far)
        {
            if (direction == 0)
            {
                return Math.Abs(origin - center) <= half;
            }
            float t1 = (center - half - origin) / direction;
            float t2 = (center + half - origin) / direction;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return near <= far;
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        Dictionary<string, float> values = new Dictionary<string, float>();

        /// <summary>
        /// Always returns true, unlike Unity, which returns false for a parameter the mixer does
        /// not expose.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            Console.WriteLine(this.name + ": " + name + " = " + value);
            return true;
        }

        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.TextMesh
    {
    }
}
