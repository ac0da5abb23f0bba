/*
 * Defines a mutable 2D point asset, serialized as a protobuf message with X and Y fields. The
 * setters mark the asset dirty only on a change. Points are equal when both coordinates match
 * exactly, and the hash comes from the same two values. The scale and add operators return new
 * points, and a point converts implicitly to a Unity Vector2.
 */
using UnityEngine; 
using ProtoBuf; 

namespace Behave.Assets
{
	[ProtoContract(Name = @"Point")]
	internal partial class Point 
	: Asset
	{ 
		// this exists to serialize protobuf as a class instead of x/y floats
		[ProtoMember(1, Name = @"X")]
		internal float m_X = 0;
		
		[ProtoMember(2, Name = @"Y")]
		internal float m_Y = 0;

        public Point() : base()
		{
		}

        public Point(float x, float y) : base()
		{
			m_X = x;
			m_Y = y;
		}

        public Point(Point point) : base()
		{
			m_X = point.X;
			m_Y = point.Y;
		}
        
        public float X
        {
            get { return m_X; }
            set
            {
				if(m_X == value) return;
                m_X = value;
                IsDirty = true;
            }
        }
        
        public float Y
        {
            get { return m_Y; }
            set
            {
				if(m_Y == value) return;
                m_Y = value;
                IsDirty = true;
            } 
        }

		public override bool Equals(object other) 
		{
			// Null and objects that are not Points compare unequal.
			Point p = other as Point;
			if(p == null) return false;
			return m_X == p.X && m_Y == p.Y;
		}
		
		public override int GetHashCode()
		{
			// Equal points always hash alike, though swapped coordinates such as (1,2) and (2,1)
			// also collide.
			return m_X.GetHashCode() ^ m_Y.GetHashCode();
		}

		/// <summary>
		/// Scales both coordinates: (2,3) * 0.5 gives (1,1.5).
		/// </summary>
		public static Point operator*(Point p, float f)
		{
			return new Point(p.m_X * f, p.m_Y * f);
		}

		public static Point operator*(float f, Point p)
		{
			return new Point(p.m_X * f, p.m_Y * f);
		}
		
		public static Point operator+(Point x, Point y)
		{
			return new Point(x.m_X + y.m_X, x.m_Y + y.m_Y);
		}
		
		public static implicit operator Vector2(Point point)
		{
			return new Vector2(point.X, point.Y);
		}
    }
}
