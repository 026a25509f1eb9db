using System.Collections.Generic;
using UnityEngine;

namespace DalteLix.Newton
{
    /// <summary>
    /// A rope hung between two anchors: a chain of particles moved by verlet integration under
    /// gravity, each link kept to its rest length, the two ends pinned to the anchors.
    /// </summary>
    public class Rope
    {
        public class Particle
        {
            public Vector2 position;
            public Vector2 previous;
            public bool pinned;
        }

        const int constraint_iterations = 20;
        const float damping = 0.98f;
        const float rest_epsilon = 1e-4f;
        const int rest_max_steps = 2000;

        public readonly List<Particle> particles = new List<Particle>();

        /// <summary>
        /// Steps on each fixedUpdate only while set.
        /// </summary>
        public bool simulate;

        readonly float gravityScale;
        float linkLength;

        public Rope(float gravityScale)
        {
            this.gravityScale = gravityScale;
        }

        public int getNumParticles() => particles.Count;

        public float getRopeLength() => linkLength * (particles.Count - 1);

        /// <summary>
        /// A new chain of that length from start to end, its links as close to averageDistance as
        /// the length allows, laid straight between them.
        /// </summary>
        public void initWithLength(float length, float averageDistance, Vector2 start, Vector2 end)
        {
            int links = Mathf.Max(1, Mathf.RoundToInt(length / averageDistance));
            linkLength = length / links;
            particles.Clear();
            for (int i = 0; i <= links; i++)
            {
                var p = Vector2.Lerp(start, end, (float)i / links);
                particles.Add(new Particle { position = p, previous = p, pinned = i == 0 || i == links });
            }
        }

        /// <summary>
        /// Steps until the rope hangs still.
        /// </summary>
        public void simulateToReachRestPosition(float dt)
        {
            for (int i = 0; i < rest_max_steps; i++)
            {
                if (step(dt) < rest_epsilon)
                {
                    return;
                }
            }
        }

        public void fixedUpdate(float dt)
        {
            step(dt);
        }

        /// <summary>
        /// One step; returns how far the particles moved at most.
        /// </summary>
        float step(float dt)
        {
            var gravity = Physics2D.gravity * gravityScale * dt * dt;
            foreach (var p in particles)
            {
                if (p.pinned) continue;
                var velocity = (p.position - p.previous) * damping;
                p.previous = p.position;
                p.position += velocity + gravity;
            }
            for (int k = 0; k < constraint_iterations; k++)
            {
                for (int i = 0; i < particles.Count - 1; i++)
                {
                    constrain(particles[i], particles[i + 1]);
                }
            }
            float moved = 0f;
            foreach (var p in particles)
            {
                moved = Mathf.Max(moved, (p.position - p.previous).magnitude);
            }
            return moved;
        }

        void constrain(Particle a, Particle b)
        {
            var delta = b.position - a.position;
            float distance = delta.magnitude;
            if (distance == 0f) return;
            var correction = delta * ((distance - linkLength) / distance);
            if (a.pinned && b.pinned) return;
            if (a.pinned) b.position -= correction;
            else if (b.pinned) a.position += correction;
            else
            {
                a.position += correction * 0.5f;
                b.position -= correction * 0.5f;
            }
        }
    }
}
