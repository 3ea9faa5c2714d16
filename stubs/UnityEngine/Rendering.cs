// Stand-in for the Unity engine: the rendering, animation, audio and 2D physics parts the scripts
// touch, kept as plain data: nothing is drawn or heard.
using System;
using System.Collections.Generic;
using StbImageSharp;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        /// <summary>The first active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                // A disabled camera can be returned here, unlike Unity, which gives only an
                // enabled one.
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                    if (go.GetComponent<Camera>() is Camera c) return c;
                return null;
            }
        }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>Decodes a PNG or JPEG; the texture takes the picture's size.</summary>
        public bool LoadImage(byte[] data)
        {
            try
            {
                ImageResult image = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha);
                // Only the size is kept and the pixels are dropped, while Unity stores them in the
                // texture.
                width = image.Width;
                height = image.Height;
                return true;
            }
            catch (Exception) { return false; }
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The rect and pivot are ignored, while Unity builds the sprite from them.
            return new Sprite { texture = texture };
        }
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class RuntimeAnimatorController : Object { }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;

        /// <summary>Every trigger set, in order.</summary>
        public readonly List<string> triggers = new List<string>();

        public void SetTrigger(string name) { triggers.Add(name); }
    }

    public class LineRenderer : Behaviour
    {
        public Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
    }

    public class Canvas : Behaviour { }

    public class CanvasRenderer : Component
    {
        float alpha = 1;
        public void SetAlpha(float value) { alpha = value; }
        public float GetAlpha() { return alpha; }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public static class AudioListener
    {
        public static bool pause;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        float position;
        public bool isPlaying { get; private set; }

        public float time
        {
            get { return position; }
            set { position = clip && clip.length > 0 ? value % clip.length : 0; }
        }

        public void Play() { isPlaying = clip; position = 0; }
        public void Stop() { isPlaying = false; position = 0; }

        /// <summary>Playing time goes on, unless the listener is paused; a clip that does not loop stops at its end.</summary>
        internal void Advance(float seconds)
        {
            if (!isPlaying || AudioListener.pause || !enabled) return;
            position += seconds;
            if (position < clip.length) return;
            if (loop) position %= clip.length;
            else Stop();
        }
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal bool Overlaps(BoxCollider2D other)
        {
            Vector3 a = transform.position, b = other.transform.position;
            // Sizes are not multiplied by the transform's scale, as Unity's are.
            return Math.Abs(a.x - b.x) * 2 < size.x + other.size.x && Math.Abs(a.y - b.y) * 2 < size.y + other.size.y;
        }
    }
}
