// Plain stand-in for Unity's 2D physics, not the real Box2D: a body that is not frozen gets
// gravity and moves by its velocity; falling, it stops exactly on the top of the highest collider
// beneath it that overlaps it sideways. Only this vertical behaviour is modelled.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Only None and FreezeAll exist here; Unity also defines separate position and rotation
    /// freezes.
    /// </summary>
    public enum RigidbodyConstraints2D { None = 0, FreezeAll = 7 }

    public class Rigidbody2D : Component
    {
        public RigidbodyConstraints2D constraints;
        public bool freezeRotation;
        public float gravityScale = 1;
        public float mass = 1;
        public Vector2 velocity;
    }

    public class BoxCollider2D : Component
    {
        public Vector2 size = new Vector2(1, 1);

        /// <summary>The two boxes overlap or touch within 0.01.</summary>
        public bool IsTouching(BoxCollider2D other)
        {
            // Decides by comparing positions and sizes alone, ignoring rotation, scale and offset,
            // while Unity answers from the contacts found in the last physics step.
            if (!gameObject.activeInHierarchy || !other.gameObject.activeInHierarchy) return false;
            Vector3 a = transform.position, b = other.transform.position;
            return Math.Abs(a.x - b.x) <= (size.x + other.size.x) / 2 + 0.01f
                && Math.Abs(a.y - b.y) <= (size.y + other.size.y) / 2 + 0.01f;
        }
    }

    /// <summary>
    /// Carries no data here; Unity's Collision2D describes the other collider and the contact
    /// points.
    /// </summary>
    public class Collision2D
    {
    }

    public static class Physics2D
    {
        internal static HashSet<(BoxCollider2D, BoxCollider2D)> contacts = new HashSet<(BoxCollider2D, BoxCollider2D)>();

        /// <summary>Moves the bodies, then sends OnCollisionEnter2D for each contact that began.</summary>
        internal static void Step(float dt)
        {
            var boxes = Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<BoxCollider2D>()).Where(b => b != null).ToList();
            foreach (var body in Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Rigidbody2D>()))
            {
                if (body == null || body.constraints == RigidbodyConstraints2D.FreezeAll) continue;
                var box = body.GetComponent<BoxCollider2D>();
                body.velocity = new Vector2(body.velocity.x, body.velocity.y - 9.81f * body.gravityScale * dt);
                Vector3 from = body.transform.position;
                var to = new Vector3(from.x + body.velocity.x * dt, from.y + body.velocity.y * dt, from.z);
                if (box != null && body.velocity.y < 0)
                {
                    foreach (var other in boxes.Where(b => b != box))
                    {
                        Vector3 under = other.transform.position;
                        float top = under.y + other.size.y / 2;
                        if (top <= from.y - box.size.y / 2 + 0.01f && to.y - box.size.y / 2 < top
                            && Math.Abs(under.x - to.x) < (box.size.x + other.size.x) / 2)
                        {
                            to.y = top + box.size.y / 2;
                            body.velocity = new Vector2(body.velocity.x, 0);
                        }
                    }
                }
                body.transform.position = to;
            }

            var touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < boxes.Count; i++)
            {
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    var (a, b) = (boxes[i], boxes[j]);
                    if ((a.GetComponent<Rigidbody2D>() == null && b.GetComponent<Rigidbody2D>() == null) || !a.IsTouching(b)) continue;
                    touching.Add((a, b));
                    if (contacts.Contains((a, b))) continue;
                    foreach (var script in a.gameObject.components.Concat(b.gameObject.components).OfType<MonoBehaviour>())
                    {
                        Engine.Send(script, "OnCollisionEnter2D", new Collision2D());
                    }
                }
            }
            contacts = touching;
        }
    }
}
