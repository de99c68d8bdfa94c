// Stand-in for the Unity engine's built-in components: physics bodies, camera, audio, animator,
// light and renderer. Nothing is drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public class Rigidbody : Component {
        public Vector3 velocity;
        public float mass = 1f;

        public void AddForce(Vector3 force, ForceMode mode) {
            velocity += force / mass;
        }
    }

    public enum ForceMode {
        Impulse
    }

    public class Collider : Component {
        public bool isTrigger;
    }

    public class SphereCollider : Collider {
        public float radius = 0.5f;
    }

    public class Collision {
        public Collider collider { get; internal set; }
    }

    public static class Physics {
        public static void IgnoreCollision(Collider collider1, Collider collider2) {
            Engine.ignored.Add((collider1, collider2));
        }
    }

    /// <summary>
    /// A perspective camera over a fixed 800 x 600 screen.
    /// </summary>
    public class Camera : Behaviour {
        const float width = 800f, height = 600f;
        public float fieldOfView = 60f;

        public static Camera main => FindObjectOfType<Camera>();

        float HalfHeight => MathF.Tan(fieldOfView * MathF.PI / 360f);

        public Ray ScreenPointToRay(Vector3 pos) {
            var local = new Vector3((pos.x / width * 2f - 1f) * HalfHeight * width / height, (pos.y / height * 2f - 1f) * HalfHeight, 1f);
            return new Ray(transform.position, transform.rotation * local);
        }

        public Vector3 WorldToScreenPoint(Vector3 position) {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3((local.x / local.z / (HalfHeight * width / height) + 1f) * width / 2f,
                (local.y / local.z / HalfHeight + 1f) * height / 2f, local.z);
        }
    }

    public class AudioClip : Object {
    }

    public class AudioSource : Behaviour {
        public AudioClip clip;
        public float pitch = 1f;
        public float volume = 1f;

        public void Play() {
        }
    }

    public class Animator : Behaviour {
        Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) {
            bools[name] = value;
        }

        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
    }

    public class Light : Behaviour {
    }

    public class Renderer : Component {
        public bool enabled = true;
    }

    public class SkinnedMeshRenderer : Renderer {
    }
}
