// Stand-in for the Unity engine (not Unity): built-in components and assets as plain data holders
// (camera, animator, audio, sprites, textures, colliders, rigidbodies), coroutine yield types and
// WWW (a real download on a background thread).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0);

        public static Camera main
        {
            get
            {
                foreach (GameObject g in Engine.Live(true, g => g.tag == "MainCamera"))
                {
                    Camera c = g.GetComponent<Camera>();
                    if (c is not null && c._enabled)
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Treats the camera as orthographic and unrotated whatever its settings, unlike Unity,
        /// which uses the camera's projection and rotation; z is only the world z offset from the
        /// camera.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 d = p - transform.position;
            float aspect = Screen.height == 0 ? 1 : (float)Screen.width / Screen.height;
            return new Vector3(d.x / (2 * orthographicSize * aspect) + 0.5f, d.y / (2 * orthographicSize) + 0.5f, d.z);
        }
    }

    public class Animator : Behaviour
    {
        public float speed = 1;

        public string CurrentState { get; private set; }

        public void Play(string stateName)
        {
            CurrentState = stateName;
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1, pitch = 1;
        public bool loop;
        public AudioClip clip;

        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying is set here and never cleared, and no clip is needed, unlike Unity, where it
        /// turns false once a non-looping clip ends.
        /// </summary>
        public void Play()
        {
            isPlaying = true;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public class Texture2D : Texture
    {
        byte[] bytes;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Returns a copy of whatever bytes LoadImage last took, or of ScreenCapture.BlankPng,
        /// instead of encoding the pixels to JPEG as Unity does.
        /// </summary>
        public byte[] EncodeToJPG()
        {
            return (byte[])(bytes ?? ScreenCapture.BlankPng).Clone();
        }

        /// <summary>
        /// Any non-empty array is accepted unchecked and width and height stay as constructed,
        /// unlike Unity, which decodes the image, resizes the texture to it and returns false on
        /// bad data.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            if (data is null || data.Length == 0)
            {
                return false;
            }
            bytes = (byte[])data.Clone();
            return true;
        }
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }
        public Texture2D texture { get; private set; }

        /// <summary>
        /// The pivot is ignored, unlike Unity, which keeps it on the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public class Mesh : Object
    {
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        Func<bool> ready;

        internal void Step()
        {
            if (done || (ready is not null && !ready()))
            {
                return;
            }
            ready = null;
            try
            {
                if (!routine.MoveNext())
                {
                    done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                done = true;
                Engine.Report(e);
                return;
            }
            int frame = Engine.frameCount;
            switch (routine.Current)
            {
                case WaitForSeconds w:
                    double until = Engine.time + w.seconds;
                    ready = () => Engine.time >= until - 1e-5;
                    break;
                case WWW w:
                    ready = w.WaitDone;
                    break;
                // Any other value, including null, a nested Coroutine or an AsyncOperation, waits
                // one frame, unlike Unity, which waits for a nested coroutine or operation to
                // finish.
                default:
                    ready = () => Engine.frameCount > frame;
                    break;
            }
        }
    }

    public class WWW : IDisposable
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
        readonly Task task;
        Texture2D tex;

        public string error { get; private set; }
        public byte[] bytes { get; private set; } = new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);

        public WWW(string url)
        {
            task = Task.Run(async () =>
            {
                try
                {
                    Uri uri = new Uri(url);
                    if (uri.IsFile)
                    {
                        bytes = File.ReadAllBytes(uri.LocalPath);
                    }
                    else if (uri.Scheme == "http" || uri.Scheme == "https")
                    {
                        using HttpResponseMessage r = await http.GetAsync(uri);
                        byte[] body = await r.Content.ReadAsByteArrayAsync();
                        if (!r.IsSuccessStatusCode)
                        {
                            error = (int)r.StatusCode + " " + r.ReasonPhrase;
                        }
                        bytes = body;
                    }
                    else
                    {
                        error = "unsupported URL";
                    }
                }
                catch (Exception e)
                {
                    error = e is TaskCanceledException ? "Request timeout" : e.Message;
                }
            });
        }

        // The engine waits for a download at the coroutine step that follows the yield, so a
        // download takes one frame whatever its real time (at most the 5 s timeout).
        internal bool WaitDone()
        {
            task.Wait(TimeSpan.FromSeconds(6));
            return true;
        }

        public Texture2D texture
        {
            get
            {
                if (tex is null)
                {
                    tex = new Texture2D(8, 8);
                    if (error is null)
                    {
                        tex.LoadImage(bytes);
                    }
                }
                return tex;
            }
        }

        // Lets the downloaded bytes go; a texture already taken stays usable.
        public void Dispose()
        {
            bytes = new byte[0];
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        internal virtual Vector2 Size => Vector2.zero;

        public Bounds bounds => new Bounds(transform.position, Size);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Vector2 Size => size;
    }

    public class Collision2D
    {
        public Collision2D(GameObject other, Collider2D collider)
        {
            gameObject = other;
            this.collider = collider;
        }

        public GameObject gameObject { get; }
        public Collider2D collider { get; }
    }

    [Flags]
    public enum RigidbodyConstraints2D
    {
        FreezePositionX = 1,
        FreezeRotation = 4
    }

    public enum RigidbodyInterpolation2D
    {
        Interpolate
    }

    public class Rigidbody2D : Component
    {
        public float gravityScale = 1, angularVelocity;
        public Vector2 velocity;
        public RigidbodyConstraints2D constraints;
        public RigidbodyInterpolation2D interpolation;

        /// <summary>
        /// The force is added straight to velocity, ignoring mass and time step, unlike Unity's
        /// default ForceMode2D.Force.
        /// </summary>
        public void AddForce(Vector2 force)
        {
            velocity += force;
        }
    }

    public static class Physics2D
    {
        internal static readonly HashSet<(Collider2D, Collider2D)> ignored = new HashSet<(Collider2D, Collider2D)>();

        public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore = true)
        {
            if (ignore)
            {
                ignored.Add((a, b));
            }
            else
            {
                ignored.Remove((a, b));
                ignored.Remove((b, a));
            }
        }

        internal static bool Ignores(Collider2D a, Collider2D b)
        {
            return a is not null && b is not null && (ignored.Contains((a, b)) || ignored.Contains((b, a)));
        }
    }

    public class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases()
        {
        }
    }

    public class UnityException : Exception
    {

        public UnityException(string message) : base(message)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }
}
