// Stand-in for Unity's Resolution: a screen mode with value equality.
using System;

namespace UnityEngine
{
    public struct Resolution : IEquatable<Resolution>
    {
        private int m_Width;
        private int m_Height;
        private int m_RefreshRate;

        public int width
        {
            get { return m_Width; }
            set { m_Width = value; }
        }

        public int height
        {
            get { return m_Height; }
            set { m_Height = value; }
        }

        public int refreshRate
        {
            get { return m_RefreshRate; }
            set { m_RefreshRate = value; }
        }

        public bool Equals(Resolution other)
        {
            return m_Width == other.m_Width && m_Height == other.m_Height && m_RefreshRate == other.m_RefreshRate;
        }

        public override bool Equals(object obj) => obj is Resolution r && Equals(r);

        public override int GetHashCode() => HashCode.Combine(m_Width, m_Height, m_RefreshRate);

        public override string ToString() => m_Width + " x " + m_Height + " @ " + m_RefreshRate + "Hz";
    }
}
