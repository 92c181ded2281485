// Stand-in for the Unity engine: the components, assets and immediate-mode GUI the game's scripts use.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Component
    {
        #region fields

        public bool orthographic;
        public float orthographicSize = 5;

        public static Camera main
        {
            get
            {
                var gameObject = Engine.Objects.FirstOrDefault(o => o.tag == "MainCamera" && o.activeInHierarchy);
                return gameObject == null ? null : gameObject.GetComponent<Camera>();
            }
        }

        public bool isOrthoGraphic
        {
            get { return this.orthographic; }
        }

        #endregion fields

        #region methods

        /// <summary>
        /// Maps as an orthographic camera with no rotation, whatever orthographic holds, with 2 ×
        /// orthographicSize world units spanning Screen.height; Unity's version applies the
        /// camera's real projection and rotation.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var unit = 2 * this.orthographicSize / Screen.height;
            var center = this.transform.position;
            return new Vector3(center.x + (position.x - Screen.width / 2f) * unit, center.y + (position.y - Screen.height / 2f) * unit, center.z + position.z);
        }

        #endregion methods
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class Sprite : Object
    {
        public Rect rect;
        public Bounds bounds;
    }

    public class Texture : Object
    {
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public class Animator : Component
    {
        #region fields

        public readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();

        #endregion fields

        #region methods

        public void SetBool(string name, bool value)
        {
            this.parameters[name] = value;
        }

        #endregion methods
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        #region fields

        public bool ignoreListenerVolume;
        public bool isPlaying;

        #endregion fields

        #region methods

        public void Play()
        {
            this.isPlaying = true;
        }

        public void Pause()
        {
            this.isPlaying = false;
        }

        // No sound device here: a one-shot is not played.
        public void PlayOneShot(AudioClip clip)
        {
        }

        #endregion methods
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public class GUITexture : Component
    {
        #region fields

        public Rect pixelInset;

        #endregion fields

        #region methods

        /// <summary>
        /// Tests the point against pixelInset alone, dropping z; Unity's GUITexture offsets
        /// pixelInset by the object's position on the screen.
        /// </summary>
        public bool HitTest(Vector3 screenPosition)
        {
            return this.pixelInset.Contains(screenPosition);
        }

        #endregion methods
    }

    public class HideInInspector : Attribute
    {
    }

    public class GUIStyle
    {
    }

    public class GUIContent
    {
        #region fields

        public string text;

        #endregion fields

        #region methods

        public GUIContent()
        {
        }

        /// <summary>
        /// The tooltip is dropped here; Unity's GUIContent keeps it.
        /// </summary>
        public GUIContent(string text, string tooltip)
        {
            this.text = text;
        }

        #endregion methods
    }

    // Records what OnGUI draws in a frame; a button is pressed when its text is the one the host pressed.
    public static class GUI
    {
        #region fields

        public static Matrix4x4 matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1, 1, 1));

        #endregion fields

        #region methods

        /// <summary>
        /// Unlike Unity, a group here neither offsets nor clips the controls inside it, so Button
        /// sees their own positions.
        /// </summary>
        public static void BeginGroup(Rect position)
        {
        }

        public static void EndGroup()
        {
        }

        public static void DrawTexture(Rect position, Texture image)
        {
        }

        public static void Label(Rect position, string text)
        {
            Engine.Labels.Add(text);
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            Label(position, text);
        }

        // A button whose corner the matrix puts off the screen is neither shown nor pressed.
        public static bool Button(Rect position, string text)
        {
            if (position.x * matrix.scale.x >= Screen.width || position.y * matrix.scale.y >= Screen.height)
            {
                return false;
            }

            Engine.Buttons.Add(text);

            if (text != Engine.Pressed)
            {
                return false;
            }

            Engine.Pressed = null;
            return true;
        }

        public static bool Button(Rect position, string text, GUIStyle style)
        {
            return Button(position, text);
        }

        public static bool Button(Rect position, GUIContent content, GUIStyle style)
        {
            return Button(position, content.text);
        }

        #endregion methods
    }

    public static class GUILayout
    {
        public static void BeginArea(Rect screenRect, GUIContent content)
        {
        }

        public static void EndArea()
        {
        }
    }
}
