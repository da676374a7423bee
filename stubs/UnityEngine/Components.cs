// Stand-in for the Unity engine's built-in components and assets (host program), headless: bodies
// move, animations, particles and sounds keep time, but nothing is drawn or heard.
using System;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool useGravity = true;
        public bool isKinematic;

        // A force acts for one 0.02 s physics step on a body of mass 1.
        public void AddForce(Vector3 force)
        {
            velocity += force * 0.02f;
        }

        public void AddForce(float x, float y, float z)
        {
            AddForce(new Vector3(x, y, z));
        }

        public void AddTorque(Vector3 torque)
        {
            angularVelocity += torque * 0.02f;
        }

        internal override void EngineTick(float deltaTime)
        {
            if (isKinematic)
            {
                return;
            }
            if (useGravity)
            {
                velocity += new Vector3(0, -9.81f * deltaTime, 0);
            }
            transform.position += velocity * deltaTime;
            // The engine caps the turn rate at its default 7 rad/s.
            Vector3 spin = angularVelocity.magnitude > 7 ? angularVelocity.normalized * 7 : angularVelocity;
            transform.rotation = Quaternion.Euler(spin * (Mathf.Rad2Deg * deltaTime)) * transform.rotation;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;

        public Material material
        {
            // Reading material hands back the shared material itself, so a colour change reaches
            // every renderer using it, unlike Unity, which first gives this renderer its own copy.
            get => sharedMaterial ??= new Material();
            set => sharedMaterial = value;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Material : Object
    {
        public Color color = Color.white;

        public Material()
        {
        }

        public Material(Material source)
        {
            color = source.color;
            name = source.name;
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color red => new Color(1, 0, 0);
        public static Color blue => new Color(0, 0, 1);
        public static Color white => new Color(1, 1, 1);
        public static Color black => new Color(0, 0, 0);
        public static Color grey => new Color(0.5f, 0.5f, 0.5f);

        public static Color Lerp(Color from, Color to, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
        }
    }

    public class ParticleSystem : Component
    {
        public float duration = 1;
        public bool loop;
        bool playing;
        float playedTime;

        void OnEnable()
        {
            playing = false;
            Play();
        }

        public void Play()
        {
            if (!playing)
            {
                playing = true;
                playedTime = 0;
            }
        }

        public void Stop()
        {
            playing = false;
        }

        // No particles exist headless, so there is nothing to remove.
        public void Clear()
        {
        }

        public bool IsAlive() => playing;

        internal override void EngineTick(float deltaTime)
        {
            playedTime += deltaTime;
            if (!loop && playedTime >= duration)
            {
                playing = false;
            }
        }
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public float normalizedTime;

        public bool IsName(string name) => name == state;
    }

    // Every state's clip lasts one second.
    public class Animator : Behaviour
    {
        public float speed = 1;
        AnimatorStateInfo current;

        // With no time given, a state already playing goes on from where it is, as the engine does.
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (float.IsNegativeInfinity(normalizedTime) && current.state == stateName)
                return;
            current = new AnimatorStateInfo { state = stateName, normalizedTime = Math.Max(0, normalizedTime) };
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => current;

        internal override void EngineTick(float deltaTime)
        {
            current.normalizedTime += deltaTime * speed;
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public class AudioSource : Behaviour
    {
        public bool mute;

        /// <summary>
        /// Plays nothing here, unlike Unity, which plays the clip once at the given volume scale.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1)
        {
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1;
    }

    public class Camera : Behaviour
    {
    }

    public enum LightShadows
    {
        None,
        Hard,
        Soft
    }

    public class Light : Behaviour
    {
        public LightShadows shadows;
    }

    public class Sprite : Object
    {
        /// <summary>
        /// Every sprite here is 1 by 1 unit at 100 pixels per unit, unlike Unity, where both come
        /// from the texture and its import settings.
        /// </summary>
        public Bounds bounds = new Bounds(Vector3.zero, new Vector3(1, 1, 0));
        public float pixelsPerUnit = 100;
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class RenderTexture : Texture
    {
    }

    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponentAttribute : Attribute
    {
        public RequireComponentAttribute(Type requiredComponent)
        {
        }
    }
}
