// Stand-in for the Unity engine (not Unity): the host's side. The example program and the tests
// drive the engine through this class: frames, scenes, prefabs, input, physics contacts, sprites.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        public static float FrameTime { get; set; } = 0.02f;
        public static List<string> Log { get; } = new List<string>();
        public static List<string> Errors { get; } = new List<string>();
        public static event Action AfterCoroutines;
        public static event Action Resetting;

        public static string DataPath
        {
            get { return Application.persistentDataPath; }
            set { Application.SetDataPath(value); }
        }

        internal static void RaiseAfterCoroutines()
        {
            foreach (Action a in AfterCoroutines?.GetInvocationList().Cast<Action>() ?? Enumerable.Empty<Action>())
            {
                try
                {
                    a();
                }
                catch (Exception e)
                {
                    Engine.Report(e);
                }
            }
        }

        public static void Frame()
        {
            Engine.Frame(FrameTime);
        }

        public static void Wait(float seconds)
        {
            double end = Engine.unscaledTime + seconds - 1e-6;
            do
            {
                Frame();
            }
            while (Engine.unscaledTime < end);
        }

        public static void RegisterScene(string name, Action loader)
        {
            SceneData s = Engine.FindScene(name);
            if (s is null)
            {
                Engine.scenes.Add(new SceneData { name = name, buildIndex = Engine.scenes.Count, loader = loader });
            }
            else
            {
                s.loader = loader;
            }
        }

        public static void Load(string name)
        {
            Engine.RequestLoad(() => Engine.LoadNow(name, false));
        }

        public static GameObject Prefab(string name, params Type[] components)
        {
            bool was = Engine.makingPrefab;
            Engine.makingPrefab = true;
            try
            {
                return new GameObject(name, components);
            }
            finally
            {
                Engine.makingPrefab = was;
            }
        }

        public static void Reset()
        {
            Engine.ResetState();
            Time.Reset();
            Input.Reset();
            FrameTime = 0.02f;
            Log.Clear();
            Errors.Clear();
            Screen.width = 1920;
            Screen.height = 1080;
            Physics2D.ignored.Clear();
            PlayerPrefs.Unload();
            EventSystem.current.currentSelectedGameObject = null;
            Resetting?.Invoke();
        }

        public static void PressKey(KeyCode key)
        {
            Input.nextKeys.Add(key);
        }

        public static void Touch(bool overUI = false)
        {
            Input.nextTouch = true;
            Input.nextOverUI = overUI;
        }

        public static bool Click(GameObject button)
        {
            if (!button || !button.activeInHierarchy || !Engine.InScene(button))
            {
                return false;
            }
            Button b = button.GetComponent<Button>();
            Toggle t = button.GetComponent<Toggle>();
            Selectable s = (Selectable)b ?? t;
            if (!s || !s.enabled || !s.interactable)
            {
                return false;
            }
            EventSystem.current.currentSelectedGameObject = button;
            Engine.HostCall(() =>
            {
                try
                {
                    if (b)
                    {
                        b.onClick.Invoke();
                    }
                    else
                    {
                        t.isOn = !t.isOn;
                    }
                }
                catch (Exception e)
                {
                    Engine.Report(e);
                }
            });
            return true;
        }

        public static GameObject FindAny(string name)
        {
            return Engine.Live(false, g => Engine.PathMatches(g, name)).FirstOrDefault();
        }

        public static IEnumerable<GameObject> SceneObjects()
        {
            return Engine.Live(false);
        }

        public static void Collide(GameObject a, GameObject b)
        {
            Contact(a, b, "OnCollisionEnter2D", false);
        }

        public static void Uncollide(GameObject a, GameObject b)
        {
            Contact(a, b, "OnCollisionExit2D", false);
        }

        public static void Trigger(GameObject a, GameObject b)
        {
            Contact(a, b, "OnTriggerEnter2D", true);
        }

        public static void Untrigger(GameObject a, GameObject b)
        {
            Contact(a, b, "OnTriggerExit2D", true);
        }

        static void Contact(GameObject a, GameObject b, string message, bool trigger)
        {
            // Neither object is checked for a Rigidbody2D, or even for a Collider2D. Unity raises
            // 2D collision and trigger messages only when at least one of the two objects has a
            // Rigidbody2D. Here any pair gets the messages, and ca or cb may be null.
            Collider2D ca = a.GetComponent<Collider2D>(), cb = b.GetComponent<Collider2D>();
            if (!trigger && Physics2D.Ignores(ca, cb))
            {
                return;
            }
            Engine.HostCall(() =>
            {
                Deliver(a, message, trigger ? cb : new Collision2D(b, cb), trigger);
                Deliver(b, message, trigger ? ca : new Collision2D(a, ca), trigger);
            });
        }

        static void Deliver(GameObject to, string message, object arg, bool trigger)
        {
            if (!to || !Engine.InScene(to) || !to.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour mb in to.GetComponents<MonoBehaviour>())
            {
                if (mb && mb.awoken)
                {
                    Engine.Send(mb, message, arg, trigger ? typeof(Collider2D) : typeof(Collision2D));
                }
            }
        }

        public static Sprite MakeSprite(string name)
        {
            Sprite s = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
            s.name = name;
            return s;
        }

        public static void SetSprite(GameObject go, string spriteName)
        {
            SpriteRenderer r = go.GetComponent<SpriteRenderer>();
            if (!r)
            {
                throw new ArgumentException(go.name + " has no SpriteRenderer");
            }
            r.sprite = MakeSprite(spriteName);
        }

        // ---- wiring serialized fields ----

        public static void Set(object target, string field, object value)
        {
            Member(target, field, out FieldInfo f, out PropertyInfo p);
            object v = ConvertTo(value, f?.FieldType ?? p.PropertyType, field);
            if (f is not null)
            {
                f.SetValue(target, v);
            }
            else
            {
                p.SetValue(target, v);
            }
        }

        static void Member(object target, string name, out FieldInfo f, out PropertyInfo p)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            f = null;
            p = null;
            for (Type k = target.GetType(); k is not null && f is null && p is null; k = k.BaseType)
            {
                f = k.GetField(name, flags);
                p = f is null ? k.GetProperty(name, flags) : null;
            }
            if (f is null && p is null)
            {
                throw new MissingFieldException("Host.Set/Get: " + target.GetType().FullName + " has no field '" + name + "'");
            }
        }

        static object ConvertTo(object v, Type type, string field)
        {
            if (v is null || type.IsInstanceOfType(v))
            {
                return v;
            }
            if (v is GameObject g && typeof(Component).IsAssignableFrom(type))
            {
                return g.GetComponent(type) ?? throw new ArgumentException(field + ": " + g.name + " has no " + type.Name);
            }
            if (v is Component c && type == typeof(GameObject))
            {
                return c.gameObject;
            }
            if (v is IEnumerable items && !(v is string))
            {
                if (type.IsArray)
                {
                    List<object> list = items.Cast<object>().ToList();
                    Array arr = Array.CreateInstance(type.GetElementType(), list.Count);
                    for (int i = 0; i < list.Count; i++)
                    {
                        arr.SetValue(ConvertTo(list[i], type.GetElementType(), field), i);
                    }
                    return arr;
                }
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    IList list = (IList)Activator.CreateInstance(type);
                    foreach (object item in items)
                    {
                        list.Add(ConvertTo(item, type.GetGenericArguments()[0], field));
                    }
                    return list;
                }
            }
            if (type.IsEnum)
            {
                return Enum.ToObject(type, v);
            }
            if (v is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
            {
                return Convert.ChangeType(v, type, System.Globalization.CultureInfo.InvariantCulture);
            }
            throw new ArgumentException(field + ": cannot put a " + v.GetType().Name + " into a " + type.Name);
        }
    }
}
