// Stand-in for the Unity engine, not Unity itself: sprites, 2D bodies and colliders, text, the animator,
// the UI and the scene manager, with the members that the game's scripts call. Nothing is drawn.
using System;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    /// <summary>Moves by its velocity each physics step; no gravity, no collisions.</summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    /// <summary>Sizes are scaled by the object's own x and y scale.</summary>
    public abstract class Collider2D : Behaviour
    {
        internal Vector2 Center => transform.position;
        internal abstract Vector2 Half { get; }
        internal Vector2 BoxHalf(Vector2 size) => new Vector2(size.x * Math.Abs(transform.localScale.x), size.y * Math.Abs(transform.localScale.y)) * 0.5f;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Vector2 Half => new Vector2(1, 1) * (radius * Math.Abs(transform.localScale.x));
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2 Half => BoxHalf(size);
    }

    /// <summary>Overlaps as its box.</summary>
    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(0.5f, 1);
        internal override Vector2 Half => BoxHalf(size);
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

    public class Animator : Behaviour
    {
        public AnimatorUpdateMode updateMode;
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color32 color = new Color32(255, 255, 255, 255);
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color32 color = new Color32(255, 255, 255, 255);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Host.Load(sceneName);
    }
}
