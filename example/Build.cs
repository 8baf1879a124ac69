// The host's part: small helpers the scene loaders use to build, in code, the objects the game's
// scripts look up. Art is blank placeholders.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    public static class B
    {
        // A plain object (Transform) under parent, with an optional tag.
        public static GameObject Go(string name, GameObject parent = null, string tag = null, bool active = true)
        {
            return Make(new GameObject(name), parent, tag, active);
        }

        // A UI object (RectTransform).
        public static GameObject Ui(string name, GameObject parent = null, bool active = true)
        {
            return Make(new GameObject(name, typeof(RectTransform)), parent, null, active);
        }

        static GameObject Make(GameObject go, GameObject parent, string tag, bool active)
        {
            if (parent != null)
            {
                go.transform.SetParent(parent.transform, false);
            }
            if (tag != null)
            {
                go.tag = tag;
            }
            go.SetActive(active);
            return go;
        }

        // A prefab: an object outside every scene, for Instantiate.
        public static GameObject Prefab(string name, bool ui = false)
        {
            return ui ? Host.Prefab(name, typeof(RectTransform)) : Host.Prefab(name);
        }

        public static GameObject Text(string name, GameObject parent, string text = "", bool active = true)
        {
            GameObject go = Ui(name, parent, active);
            go.AddComponent<Text>().text = text;
            return go;
        }

        public static GameObject Image(string name, GameObject parent, bool active = true)
        {
            GameObject go = Ui(name, parent, active);
            go.AddComponent<Image>();
            return go;
        }

        // A button wired to what a player's tap calls; a label child "Text" when one is given.
        public static GameObject Button(string name, GameObject parent, UnityAction onClick = null, string label = null, bool active = true)
        {
            GameObject go = Image(name, parent, active);
            Button b = go.AddComponent<Button>();
            if (onClick != null)
            {
                b.onClick.AddListener(onClick);
            }
            if (label != null)
            {
                Text("Text", go, label);
            }
            return go;
        }

        // A world object drawn by a SpriteRenderer showing the named blank sprite.
        public static GameObject Sprite(string name, GameObject parent, string sprite, string tag = null, bool active = true)
        {
            GameObject go = Go(name, parent, tag, active);
            go.AddComponent<SpriteRenderer>().sprite = Host.MakeSprite(sprite);
            return go;
        }

        // A box collider of the given size (a trigger when asked).
        public static GameObject Box(this GameObject go, float w, float h, bool trigger = false)
        {
            BoxCollider2D c = go.AddComponent<BoxCollider2D>();
            c.size = new Vector2(w, h);
            c.isTrigger = trigger;
            return go;
        }

        public static GameObject At(this GameObject go, float x, float y, float z = 0)
        {
            go.transform.localPosition = new Vector3(x, y, z);
            return go;
        }

        public static T Add<T>(this GameObject go) where T : Component
        {
            return go.AddComponent<T>();
        }

        // Sets a script's serialized field, private ones too, as the scene file would.
        public static T Set<T>(this T target, string field, object value)
        {
            Host.Set(target, field, value);
            return target;
        }

        // The main camera with the image effects the scripts switch.
        public static GameObject Camera(float size = 5)
        {
            GameObject go = Go("Main Camera", null, "MainCamera");
            go.AddComponent<Camera>().orthographicSize = size;
            go.AddComponent<UnityStandardAssets.ImageEffects.MotionBlur>();
            go.AddComponent<UnityStandardAssets.ImageEffects.BloomAndFlares>();
            go.AddComponent<UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration>();
            return go;
        }

        // The object named and tagged Canvas that the scripts look up.
        public static GameObject Canvas()
        {
            GameObject go = Ui("Canvas");
            go.tag = "Canvas";
            go.AddComponent<Canvas>();
            go.AddComponent<AudioSource>();
            go.GetComponent<RectTransform>().sizeDelta = new Vector2(1920, 1080);
            return go;
        }

        // A popup parked off screen (y 1610) as in the scenes; children named as the scripts find them.
        public static GameObject Popup(string name, GameObject parent, params string[] children)
        {
            GameObject go = Image(name, parent);
            go.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 1610);
            foreach (string c in children)
            {
                Text(c, go);
            }
            return go;
        }

        // A music player tagged Music.
        public static GameObject Music(string name, GameObject parent = null)
        {
            GameObject go = Go(name, parent, "Music");
            go.AddComponent<AudioSource>();
            return go;
        }
    }
}
