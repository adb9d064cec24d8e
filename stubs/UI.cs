// Stand-in for the Unity engine: the camera, UI graphics, animator and audio. Nothing is drawn or
// heard; a one-shot sound writes a line naming its clip.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>
        /// The first camera of the scene.
        /// </summary>
        public static Camera main => FindObjectOfType<Camera>();
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
            Console.WriteLine("[sound] " + clip.name);
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        float fill = 1f;
        public Sprite sprite;

        /// <summary>
        /// Kept within 0 and 1.
        /// </summary>
        public float fillAmount { get => fill; set => fill = Mathf.Clamp(value, 0f, 1f); }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text;
    }
}
