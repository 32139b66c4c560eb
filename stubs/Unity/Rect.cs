// Stand-in for UnityEngine.Rect and Ray: a 2D rectangle and a half-line.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Rect : IEquatable<Rect>
    {
        private float m_x;
        private float m_y;
        private float m_width;
        private float m_height;

        public Rect(float x, float y, float width, float height)
        {
            m_x = x;
            m_y = y;
            m_width = width;
            m_height = height;
        }

        public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y) { }

        public static Rect zero => new Rect(0f, 0f, 0f, 0f);

        public void Set(float x, float y, float width, float height)
        {
            m_x = x;
            m_y = y;
            m_width = width;
            m_height = height;
        }

        public float x { get => m_x; set => m_x = value; }
        public float y { get => m_y; set => m_y = value; }
        public float width { get => m_width; set => m_width = value; }
        public float height { get => m_height; set => m_height = value; }

        public Vector2 position
        {
            get => new Vector2(m_x, m_y);
            set
            {
                m_x = value.x;
                m_y = value.y;
            }
        }

        public Vector2 size
        {
            get => new Vector2(m_width, m_height);
            set
            {
                m_width = value.x;
                m_height = value.y;
            }
        }

        public Vector2 center
        {
            get => new Vector2(m_x + m_width / 2f, m_y + m_height / 2f);
            set
            {
                m_x = value.x - m_width / 2f;
                m_y = value.y - m_height / 2f;
            }
        }

        public Vector2 min => new Vector2(xMin, yMin);
        public Vector2 max => new Vector2(xMax, yMax);

        public float xMin
        {
            // With a negative width this is the smaller edge, but Unity's xMin is always x, so
            // xMin, xMax and Contains differ from Unity for inverted rects.
            get => Math.Min(m_x, m_x + m_width);
            set
            {
                float old = xMax;
                m_x = value;
                m_width = old - m_x;
            }
        }

        public float yMin
        {
            get => Math.Min(m_y, m_y + m_height);
            set
            {
                float old = yMax;
                m_y = value;
                m_height = old - m_y;
            }
        }

        public float xMax
        {
            get => Math.Max(m_x, m_x + m_width);
            set => m_width = value - m_x;
        }

        public float yMax
        {
            get => Math.Max(m_y, m_y + m_height);
            set => m_height = value - m_y;
        }

        public bool Contains(Vector2 point) => point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
        public bool Contains(Vector3 point) => Contains(new Vector2(point.x, point.y));

        public static bool operator ==(Rect a, Rect b) => a.Equals(b);
        public static bool operator !=(Rect a, Rect b) => !a.Equals(b);

        public bool Equals(Rect other) =>
            m_x.Equals(other.m_x) && m_y.Equals(other.m_y) && m_width.Equals(other.m_width) && m_height.Equals(other.m_height);
        public override bool Equals(object obj) => obj is Rect r && Equals(r);
        public override int GetHashCode() => HashCode.Combine(m_x, m_y, m_width, m_height);
        public override string ToString() =>
            "(x:" + m_x.ToString("F2", CultureInfo.InvariantCulture) + ", y:" + m_y.ToString("F2", CultureInfo.InvariantCulture)
            + ", width:" + m_width.ToString("F2", CultureInfo.InvariantCulture) + ", height:" + m_height.ToString("F2", CultureInfo.InvariantCulture) + ")";
    }

    public struct Ray
    {
        private Vector3 m_origin;
        private Vector3 m_direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            m_origin = origin;
            m_direction = direction.normalized;
        }

        public Vector3 origin { get => m_origin; set => m_origin = value; }
        public Vector3 direction { get => m_direction; set => m_direction = value.normalized; }

        public Vector3 GetPoint(float distance) => m_origin + m_direction * distance;

        public override string ToString() => "Origin: " + m_origin + ", Dir: " + m_direction;
    }
}
