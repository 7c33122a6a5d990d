// Stand-in for Unity's built-in components and assets: Renderer, Material, SpriteRenderer, Sprite,
// Texture2D, TextMesh, Animator, AudioSource, AudioClip, AudioListener, Rigidbody2D, Collider2D and
// BoxCollider2D. Nothing is drawn, heard or simulated: each keeps the state the game sets and reads.
namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Renderer : Component
    {
        Material m_material = new Material();

        public Material material
        {
            get { return m_material; }
            set { m_material = value; }
        }

        internal override Component CloneComponent()
        {
            var copy = (Renderer)base.CloneComponent();
            copy.m_material = new Material { color = m_material.color };
            return copy;
        }
    }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; private set; }
        public int height { get; private set; }

        /// <summary>
        /// Empty here, unlike Unity, which copies that screen rectangle into the texture; Apply
        /// below is empty too.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply()
        {
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        /// <summary>
        /// Rect and pivot are ignored; only the texture is kept.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture };
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
    }

    public class TextMesh : Component
    {
        public string text = string.Empty;
    }

    public struct AnimatorStateInfo
    {
        internal string m_name;

        public bool IsName(string name) { return m_name == name; }
    }

    public class Animator : Behaviour
    {
        string m_state = string.Empty;

        public void Play(string stateName)
        {
            m_state = stateName;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { m_name = m_state };
        }
    }

    public class AudioClip : Object
    {
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Debug.Log("AudioSource " + name + ": Play" + (AudioListener.volume <= 0 ? " (muted)" : string.Empty));
        }

        public void Stop()
        {
            isPlaying = false;
            Debug.Log("AudioSource " + name + ": Stop");
        }
    }

    public class Rigidbody2D : Component
    {
        public float gravityScale = 1;
        public Vector2 force;

        public void AddForce(Vector2 force)
        {
            this.force = this.force + force;
        }
    }

    public class Collider2D : Behaviour
    {
        /// <summary>
        /// Always false here, where Unity tests the point against the collider's shape.
        /// </summary>
        public virtual bool OverlapPoint(Vector2 point)
        {
            return false;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        public override bool OverlapPoint(Vector2 point)
        {
            // Ignores the collider's offset and any rotation, both of which Unity's test applies.
            Vector3 center = transform.position;
            Vector3 scale = transform.lossyScale;
            return System.Math.Abs(point.x - center.x) <= size.x * System.Math.Abs(scale.x) / 2
                && System.Math.Abs(point.y - center.y) <= size.y * System.Math.Abs(scale.y) / 2;
        }
    }
}
