// Stand-in for Unity's components (not Unity): Material, SpriteRenderer, ParticleSystem, Gradient, and the small
// CharacterController that the ball moves with, refused by solid BoxColliders and told of the triggers it enters.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color;
        readonly Dictionary<string, Color> colores = new Dictionary<string, Color>();
        public void SetColor(string name, Color value) => colores[name] = value;
    }

    public class SpriteRenderer : Component
    {
        public Color color;
    }

    public class ParticleSystem : Component
    {
        Gradient colorInicial;
        public MainModule main => new MainModule(this);

        public struct MainModule
        {
            readonly ParticleSystem sistema;
            internal MainModule(ParticleSystem sistema) { this.sistema = sistema; }
            public Gradient startColor { get => sistema.colorInicial; set => sistema.colorInicial = value; }
        }
    }

    public class Gradient
    {
        public GradientColorKey[] colorKeys { get; private set; }
        public GradientMode mode;
        /// <summary>
        /// The alphaKeys argument is ignored in this stub, unlike Unity, which stores it in the
        /// gradient's alphaKeys.
        /// </summary>
        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) => this.colorKeys = colorKeys;
    }

    public enum GradientMode { Blend, Fixed }

    public struct GradientColorKey
    {
        public Color color;
        public float time;
    }

    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size;

        // Does a sphere overlap the axis-aligned bounds of this box as it is rotated in the world?
        internal bool Overlaps(Vector3 c, float radio)
        {
            var q = transform.rotation;
            var centro = transform.position + q * center;
            var ex = q * new Vector3(size.x / 2, 0, 0);
            var ey = q * new Vector3(0, size.y / 2, 0);
            var ez = q * new Vector3(0, 0, size.z / 2);
            float d2 = Fuera(c.x - centro.x, Math.Abs(ex.x) + Math.Abs(ey.x) + Math.Abs(ez.x))
                + Fuera(c.y - centro.y, Math.Abs(ex.y) + Math.Abs(ey.y) + Math.Abs(ez.y))
                + Fuera(c.z - centro.z, Math.Abs(ex.z) + Math.Abs(ey.z) + Math.Abs(ez.z));
            return d2 < radio * radio;
        }

        static float Fuera(float d, float mitad)
        {
            float e = Math.Max(Math.Abs(d) - mitad, 0);
            return e * e;
        }
    }

    public class CharacterController : Collider
    {
        public float radius = 0.5f;
        HashSet<BoxCollider> tocando = new HashSet<BoxCollider>();

        public void Move(Vector3 motion)
        {
            var desde = transform.position;
            var hasta = desde + motion;
            // A move that would newly enter a solid box is dropped whole here, unlike Unity, whose
            // CharacterController moves as far as it can and slides along the collider.
            if (Engine.Active<BoxCollider>().Any(b => !b.isTrigger && b.Overlaps(hasta, radius) && !b.Overlaps(desde, radius)))
            {
                return;
            }
            transform.position = hasta;
        }

        // After FixedUpdate: OnTriggerEnter for each trigger newly overlapped.
        internal void Triggers()
        {
            var ahora = Engine.Active<BoxCollider>().Where(b => b.isTrigger && b.Overlaps(transform.position, radius)).ToHashSet();
            foreach (var caja in ahora.Where(b => !tocando.Contains(b)))
            {
                foreach (var m in caja.gameObject.components.OfType<MonoBehaviour>().Where(m => m.enabled))
                {
                    m.Call("OnTriggerEnter", this);
                }
            }
            tocando = ahora;
        }
    }
}
