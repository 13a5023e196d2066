/*
 * Animates falling confetti on a WinForms control. A 16 ms timer advances every particle and then
 * invalidates the surface. The host's Paint handler must call Draw with its Graphics to render the
 * current positions, because the engine never subscribes to Paint itself. Start builds a fresh set
 * of random particles above the top edge and starts the timer, while Stop halts the timer and
 * empties the list. Particles that fall past the bottom are recycled to above the top rather than
 * removed, so the count stays fixed until Stop.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DalriZo.Common.Effects
{
    internal class ConfettiEngine
    {
        /// <summary>
        /// This is a Windows Forms timer, so Tick runs on the UI thread, the same thread that
        /// paints; Tick and Draw therefore never touch the list at the same time.
        /// </summary>
        private readonly Timer _animationTimer;
        private readonly Control _surface;
        private readonly List<ConfettiParticle> _particles = new List<ConfettiParticle>();
        private readonly Random _random = new Random();

        public ConfettiEngine(Control surface)
        {
            _surface = surface ?? throw new ArgumentNullException(nameof(surface));
            // An interval of 16 ms aims at roughly 60 updates a second; the timer stays stopped
            // until Start.
            _animationTimer = new Timer
            {
                Interval = 16
            };
            _animationTimer.Tick += AnimationTimer_Tick;
        }

        private void AnimationTimer_Tick(object sender, EventArgs e)
        {
            // Positions are updated before Invalidate so that the repaint it requests shows the
            // positions just computed.
            UpdateParticles();
            _surface.Invalidate();
        }

        /// <summary>
        /// Moves each particle by its per-tick velocities in pixels, with no scaling by elapsed
        /// time, so slower ticks make the confetti fall more slowly.
        /// </summary>
        private void UpdateParticles()
        {
            foreach (ConfettiParticle particle in _particles)
            {
                if (!particle.IsActive)
                {
                    continue;
                }

                particle.Y += particle.Speed;
                particle.X += particle.HorizontalSpeed;
                particle.Rotation += particle.RotationSpeed;

                // A particle is recycled once its whole box is below the bottom edge; with Height
                // 400 and Size 10, that happens when Y passes 410. It reappears 20 to 199 pixels
                // above the top at a random X with fresh speeds, while Size, Color and Shape are
                // kept.
                if (particle.Y > _surface.Height + particle.Size)
                {
                    particle.Y = -_random.Next(20, 200);
                    particle.X = _random.Next(_surface.Width);
                    // NextDouble in [0,1) gives a fall of 2 up to 5 pixels per tick and a drift of
                    // -1 up to 1, the same ranges CreateParticles uses.
                    particle.Speed = (float)(_random.NextDouble() * 3 + 2);
                    particle.HorizontalSpeed = (float)(_random.NextDouble() * 2 - 1);
                    particle.Rotation = _random.Next(360);
                    particle.RotationSpeed = (float)(_random.NextDouble() * 8 - 4);
                }

                // Horizontal wrap: a particle leaving on the left re-enters at the right, and one
                // leaving on the right re-enters at the left. Because the checks run in order, a
                // particle just set to X = Width fails the next test (it is not greater than
                // Width) and stays there this tick.
                if (particle.X < -particle.Size)
                {
                    particle.X = _surface.Width;
                }

                if (particle.X > _surface.Width)
                {
                    particle.X = -particle.Size;
                }
            }
        }

        /// <summary>
        /// Clears before creating, so a second call replaces the confetti instead of adding to it.
        /// Spawn positions use the surface width at the moment of the call; a width of 0 puts every
        /// particle at X = 0, since Random.Next(0) returns 0. A count of 0 or less creates no
        /// particles, but the timer still runs.
        /// </summary>
        public void Start(int particleCount = 150)
        {
            _particles.Clear();
            CreateParticles(particleCount);
            _animationTimer.Start();
            _surface.Invalidate();
        }

        /// <summary>
        /// The timer is stopped first, then the list is cleared and the surface invalidated, so the
        /// next paint calls Draw on an empty list and erases the last frame.
        /// </summary>
        public void Stop()
        {
            _animationTimer.Stop();
            _particles.Clear();
            _surface.Invalidate();
        }

        /// <summary>
        /// Call this from the surface's Paint handler with the event's Graphics. Each particle's X
        /// and Y are the top-left corner of its Size-by-Size box.
        /// </summary>
        public void Draw(Graphics graphics)
        {
            foreach (ConfettiParticle particle in _particles)
            {
                if (particle.IsActive)
                {
                    DrawParticle(graphics, particle);
                }
            }
        }

        /// <summary>
        /// A shape with no case here draws nothing, so a new ConfettiShape member needs its own
        /// case.
        /// </summary>
        private void DrawParticle(Graphics graphics, ConfettiParticle particle)
        {
            switch (particle.Shape)
            {
                case ConfettiShape.Square:
                    DrawSquare(graphics, particle);
                    break;
                case ConfettiShape.Circle:
                    DrawCircle(graphics, particle);
                    break;
                case ConfettiShape.Triangle:
                    DrawTriangle(graphics, particle);
                    break;
                case ConfettiShape.Star:
                    DrawStar(graphics, particle);
                    break;
            }
        }

        private void DrawSquare(Graphics graphics, ConfettiParticle particle)
        {
            // A new brush is created and disposed for every particle every frame, so 150 particles
            // mean 150 brushes per tick.
            using (SolidBrush brush = new SolidBrush(particle.Color))
            {
                graphics.FillRectangle(
                    brush,
                    particle.X,
                    particle.Y,
                    particle.Size,
                    particle.Size);
            }
        }

        private void DrawCircle(Graphics graphics, ConfettiParticle particle)
        {
            using (SolidBrush brush = new SolidBrush(particle.Color))
            {
                graphics.FillEllipse(
                    brush,
                    particle.X,
                    particle.Y,
                    particle.Size,
                    particle.Size);
            }
        }

        private void DrawTriangle(Graphics graphics, ConfettiParticle particle)
        {
            using (SolidBrush brush = new SolidBrush(particle.Color))
            {
                // The apex is at the top middle of the box and the base lies along its bottom
                // edge.
                PointF[] points =
                {
                    new PointF(particle.X + particle.Size / 2, particle.Y),
                    new PointF(particle.X, particle.Y + particle.Size),
                    new PointF(particle.X + particle.Size, particle.Y + particle.Size)
                };

                graphics.FillPolygon(brush, points);
            }
        }

        private void DrawStar(Graphics graphics, ConfettiParticle particle)
        {
            using (SolidBrush brush = new SolidBrush(particle.Color))
            {
                // The four points sit at the midpoints of the box's sides, which fills a diamond.
                PointF[] points =
                {
                    new PointF(particle.X + particle.Size / 2, particle.Y),
                    new PointF(particle.X + particle.Size, particle.Y + particle.Size / 2),
                    new PointF(particle.X + particle.Size / 2, particle.Y + particle.Size),
                    new PointF(particle.X, particle.Y + particle.Size / 2)
                };

                graphics.FillPolygon(brush, points);
            }
        }

        private void CreateParticles(int count)
        {
            Color[] colours =
            {
                Color.Red,
                Color.Blue,
                Color.Gold,
                Color.LimeGreen,
                Color.DeepPink,
                Color.Orange,
                Color.Purple,
                Color.Cyan
            };

            ConfettiShape[] shapes =
            {
                ConfettiShape.Square,
                ConfettiShape.Circle,
                ConfettiShape.Triangle,
                ConfettiShape.Star
            };

            for (int i = 0; i < count; i++)
            {
                // A starting Y from -20 to -399 staggers arrival so the confetti does not enter as
                // one row. Size is a whole number from 6 to 13, since Next's upper bound is
                // exclusive. Colour and shape are picked uniformly from the arrays above.
                ConfettiParticle particle = new ConfettiParticle
                {
                    X = _random.Next(_surface.Width),
                    Y = -_random.Next(20, 400),
                    Size = _random.Next(6, 14),
                    Speed = (float)(_random.NextDouble() * 3 + 2),
                    HorizontalSpeed = (float)(_random.NextDouble() * 2 - 1),
                    Rotation = _random.Next(360),
                    RotationSpeed = (float)(_random.NextDouble() * 8 - 4),
                    Color = colours[_random.Next(colours.Length)],
                    Shape = shapes[_random.Next(shapes.Length)],
                    IsActive = true
                };

                _particles.Add(particle);
            }
        }
    }

    /// <summary>
    /// A mutable reference type, so UpdateParticles can change particles in place while iterating
    /// the list.
    /// </summary>
    internal class ConfettiParticle
    {
        public float X { get; set; }

        public float Y { get; set; }

        public float Size { get; set; }

        /// <summary>
        /// Pixels added to Y each tick; HorizontalSpeed does the same for X.
        /// </summary>
        public float Speed { get; set; }

        public float HorizontalSpeed { get; set; }

        public float Rotation { get; set; }

        public float RotationSpeed { get; set; }

        public Color Color { get; set; }

        public ConfettiShape Shape { get; set; }

        public bool IsActive { get; set; }
    }

    /// <summary>
    /// DrawParticle dispatches on these values, and CreateParticles picks among all four.
    /// </summary>
    internal enum ConfettiShape
    {
        Square,
        Circle,
        Triangle,
        Star
    }
}
