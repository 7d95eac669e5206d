using System;
using UnityEngine;

namespace Evrerel.Lib
{
    /// <summary>
    /// Represents a 3D vector with 3 doubles.
    /// </summary>
    public struct Vector3D
    {
        /// <summary>
        /// X value of the vector.
        /// </summary>
        public double x;

        /// <summary>
        /// Y value of the vector.
        /// </summary>
        public double y;

        /// <summary>
        /// Z value of the vector.
        /// </summary>
        public double z;

        /// <summary>
        /// Initializes a new instance of the <see cref="Evrerel.Vector3D"/> struct.
        /// </summary>
        /// <param name='x'>
        /// X value of the vector.
        /// </param>
        /// <param name='y'>
        /// Y value of the vector.
        /// </param>
        /// <param name='z'>
        /// Z value of the vector.
        /// </param>
        public Vector3D(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        // Precalculated products used for QuaternionD * Vector3D, one per thread.
        [ThreadStatic] private static Vector3D QVProduct = Vector3D.zero;
        // For conversion to Vector3 ( no instantiation required ), one per thread
        [ThreadStatic] private static Vector3 vector3 = Vector3.zero;
        // For conversion to Vector3D ( no instantiation required ), one per thread
        [ThreadStatic] private static Vector3D vector3D = Vector3D.zero;

        /// <summary>
        /// Gets the magnitude of this vector.
        /// </summary>
        public double magnitude
        {
            get
            {
                return Magnitude(this);
            }
        }

        /// <summary>
        /// Gets the squared magnitude of this vector.
        /// </summary>
        public double sqrMagnitude
        {
            get
            {
                return SqrMagnitude(this);
            }
        }

        /// <summary>
        /// Gets a normalized copy of this vector.
        /// </summary>
        public Vector3D normalized
        {
            get
            {
                // Recomputes the length inline instead of calling Magnitude; a zero vector comes
                // back unchanged rather than divided by zero.
                double mag = Math.Sqrt(x * x + y * y + z * z); // Magnitude

                if (mag > 0)
                    return new Vector3D(x / mag, y / mag, z / mag);
                return this;
            }
        }

        /// <summary>
        /// Gets a vector which is orthogonal to this one.
        /// </summary>
        public Vector3D orthogonal
        {
            get
            {
                // Dotting this result with (x, y, z) gives xy + xz - xy + yz - xz - yz = 0, so it
                // is always perpendicular. It is not normalized, and for inputs like (1, -1, 1) it
                // is the zero vector, so callers needing a direction must check its length.
                return new Vector3D(y + z, -x + z, -x - y);
            }
        }

        /// <summary>
        /// Returns the dot product of a and b.
        /// </summary>
        /// <param name='lhs'>
        /// The vector on the left hand side.
        /// </param>
        /// <param name='rhs'>
        /// The vector on the right hand side.
        /// </param>
        /// <returns>
        /// The dot product of <paramref name="lhs"/> and <paramref name="rhs"/>.
        /// </returns>
        public static double Dot(Vector3D lhs, Vector3D rhs)
        {
            return lhs.x * rhs.x + lhs.y * rhs.y + lhs.z * rhs.z;
        }

        /// <summary>
        /// Returns the cross product of a and b (a x b).
        /// </summary>
        /// <param name='lhs'>
        /// The vector on the left hand side.
        /// </param>
        /// <param name='rhs'>
        /// The vector on the right hand side.
        /// </param>
        /// <returns>
        /// The cross product of <paramref name="lhs"/> and <paramref name="rhs"/>.
        /// </returns>
        public static Vector3D Cross(Vector3D lhs, Vector3D rhs)
        {
            return new Vector3D(
                lhs.y * rhs.z - lhs.z * rhs.y,
                lhs.z * rhs.x - lhs.x * rhs.z,
                lhs.x * rhs.y - lhs.y * rhs.x);
        }
        
        /// <summary>
        /// Normalize the specified value.
        /// </summary>
        /// <param name='value'>
        /// The vector to normalize.
        /// </param>
        /// <returns>
        /// The normalized vector.
        /// </returns>
        public static Vector3D Normalize(Vector3D value)
        {
            // Zero length returns the input unchanged, so Normalize(zero) is zero and not NaN.
            double mag = Magnitude(value);
            return mag > 0 ? value / mag : value;
        }
        
        /// <summary>
        /// Returns the length of this vector.
        /// </summary>
        /// <param name='a'>
        /// The vector for which to return the length.
        /// </param>
        /// <returns>
        /// The length of the vector.
        /// </returns>
        public static double Magnitude(Vector3D a)
        {
            return Math.Sqrt(Dot(a, a));
        }
        
        /// <summary>
        /// Returns the squared length of this vector.
        /// </summary>
        /// <param name='a'>
        /// The vector for which to return the squared length.
        /// </param>
        /// <returns>
        /// The squared length of the vector.
        /// </returns>
        public static double SqrMagnitude(Vector3D a)
        {
            return Dot(a, a);
        }
        
        /// <summary>
        /// Returns the squared distance between a and b.
        /// </summary>
        /// <param name='a'>
        /// A Vector3D by reference.
        /// </param>
        /// <param name='b'>
        /// A Vector3D by reference.
        /// </param>
        /// <returns>
        /// The squared distance between <paramref name="a"/> and <paramref name="b"/>.
        /// </returns>
        public static double SqrDistance(ref Vector3D a, ref Vector3D b)
        {
            double diff_x = a.x - b.x;
            double diff_y = a.y - b.y;
            double diff_z = a.z - b.z;
            return diff_x * diff_x + diff_y * diff_y + diff_z * diff_z;
        }

        /// <summary>
        /// Returns the squared distance between a and b.
        /// </summary>
        /// <param name='a'>
        /// A Vector3D.
        /// </param>
        /// <param name='b'>
        /// A Vector3D.
        /// </param>
        /// <returns>
        /// The squared distance between <paramref name="a"/> and <paramref name="b"/>.
        /// </returns>
        public static double SqrDistance(Vector3D a, Vector3D b)
        {
            return SqrDistance(ref a, ref b);
        }

        /// <summary>
        /// Returns the distance between a and b.
        /// </summary>
        /// <param name='a'>
        /// A Vector3D by reference.
        /// </param>
        /// <param name='b'>
        /// A Vector3D by reference.
        /// </param>
        /// <returns>
        /// The distance between <paramref name="a"/> and <paramref name="b"/>.
        /// </returns>
        public static double Distance(ref Vector3D a, ref Vector3D b)
        {
            return Math.Sqrt(SqrDistance(ref a, ref b));
        }

        /// <summary>
        /// Returns the distance between a and b.
        /// </summary>
        /// <param name='a'>
        /// A Vector3D.
        /// </param>
        /// <param name='b'>
        /// A Vector3D.
        /// </param>
        /// <returns>
        /// The distance between <paramref name="a"/> and <paramref name="b"/>.
        /// </returns>
        public static double Distance(Vector3D a, Vector3D b)
        {
            return Distance(ref a, ref b);
        }

        /// <summary>
        /// Returns the angle between <paramref name="from"/> and <paramref name="to"/>.
        /// </summary>
        /// <param name='from'>
        /// The first vector.
        /// </param>
        /// <param name='to'>
        /// The second vector.
        /// </param>
        /// <returns>
        /// A value, in radians, representing the angle between <paramref name="from"/> and <paramref name="to"/>.
        /// </returns>
        public static double Angle(Vector3D from, Vector3D to)
        {
            double mag1 = from.magnitude;
            double mag2 = to.magnitude;
            // A zero-length input has no direction; 0 is returned instead of NaN from dividing by
            // zero.
            if (mag1 == 0 || mag2 == 0)
                return 0d;

            Vector3D v1 = from / mag1;
            Vector3D v2 = to / mag2;
            // This is the chord length between the two unit vectors on the unit sphere. It ranges
            // from 0 to 2, and chord = 2 sin(angle / 2).
            double diff = Distance(ref v1, ref v2);
            
            // If our vectors are quite similar, calculate the angle on a small scale
            // to prevent floating point noise.
            if (diff < 0.5)
                return Math.Asin(diff / 2) * 2;
            
            // Dot of unit vectors can drift slightly past -1 through rounding, which would make
            // Acos return NaN, so it is clamped; the chord branch above covers the near-parallel
            // case.
            return Math.Acos(Math.Max(-1, Math.Min(1, Dot(v1, v2))));
        }

        /// <summary>
        /// Little helper function that calculates the shortest distance between a point and a linesegment.
        /// </summary>
        /// <param name="vert">
        /// The point to test the from.
        /// </param>
        /// <param name="vert1">
        /// The first point of the line segment.
        /// </param>
        /// <param name="vert2">
        /// The second point of the line.
        /// </param>
        /// <returns>
        /// The shortest distance between <paramref name="vert"/> and the line segment <paramref name="vert1"/>, <paramref name="vert2"/>.
        /// </returns>
        public static double DistanceToSegment(Vector3D vert, Vector3D vert1, Vector3D vert2)
        {
            // t is the projection of vert onto the segment scaled by its squared length. t <= 0
            // means vert1 is closest, t >= segmentlength2 means vert2 is closest, and anything
            // between uses the perpendicular foot.
            Vector3D line = vert2 - vert1;
            double segmentlength2 = Dot(line, line);
            Vector3D pt1 = vert - vert1;
            double t = Dot(pt1, line);
            // When vert1 == vert2, segmentlength2 is 0 and t is 0, so this branch is taken and the
            // division below is never reached.
            if (t >= segmentlength2)
                pt1 = vert - vert2;
            else if (t > 0)
                pt1 -= line * t / segmentlength2;
            return pt1.magnitude;
        }
        
        // Overridden functions.

        /// <summary>
        /// Determines whether this vector is equal to another.
        /// </summary>
        /// <param name='obj'>
        /// The other object.
        /// </param>
        /// <returns>
        /// <c>true</c> if the objects are equal; <c>false</c> otherwise.
        /// </returns>
        public override bool Equals(object obj)
        {
            // will return false if obj is no Vector3D; exact, as GetHashCode is (== allows a
            // small tolerance)
            return obj is Vector3D v && x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        public override int GetHashCode()
        {
            // XOR of the components makes permutations such as (1,2,3) and (3,2,1) hash alike, and
            // (a,a,0) hashes the same as zero.
            return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode();
        }
       
        /// <summary>
        /// String representation of this vector.
        /// </summary>
        public string ToString(string format)
        {
            return string.Format("({0}, {1}, {2})", x.ToString(format), y.ToString(format), z.ToString(format));
        }

        /// <summary>
        /// String representation of this vector.
        /// </summary>
        public override string ToString()
        {
            return string.Format("({0:F4}, {1:F4}, {2:F4})", x, y, z);
        }

        // Static properties.

        /// <summary>
        /// Backwards-pointing unit vector.
        /// </summary>
        public static Vector3D back
        {
            get { return new Vector3D(0, 0, -1); }
        }

        /// <summary>
        /// Downwards-pointing unit vector.
        /// </summary>
        public static Vector3D down
        {
            get { return new Vector3D(0, -1, 0); }
        }

        /// <summary>
        /// Forwards-pointing unit vector.
        /// </summary>
        public static Vector3D forward
        {
            get { return new Vector3D(0, 0, 1); }
        }

        /// <summary>
        /// Left-pointing unit vector.
        /// </summary>
        public static Vector3D left
        {
            get { return new Vector3D(-1, 0, 0); }
        }

        /// <summary>
        /// (1, 1, 1) vector.
        /// </summary>
        public static Vector3D one
        {
            get { return new Vector3D(1, 1, 1); }
        }

        /// <summary>
        /// Right-pointing unit vector.
        /// </summary>
        public static Vector3D right
        {
            get { return new Vector3D(1, 0, 0); }
        }

        /// <summary>
        /// Upwards-pointing unit vector.
        /// </summary>
        public static Vector3D up
        {
            get { return new Vector3D(0, 1, 0); }
        }

        /// <summary>
        /// (0, 0, 0) vector.
        /// </summary>
        public static Vector3D zero
        {
            get { return new Vector3D(0, 0, 0); }
        }

        /// <summary>
        /// Multiplies two vectors componentwise.
        /// </summary>
        /// <param name='a'>
        /// The first vector.
        /// </param>
        /// <param name='b'>
        /// The second vector.
        /// </param>
        /// <returns></returns>
        public static Vector3D Scale(Vector3D a, Vector3D b)
        {
            return new Vector3D(a.x * b.x, a.y * b.y, a.z * b.z);
        }
        
        // Overloaded operators.

        /// <summary>
        /// Adds two vectors.
        /// </summary>
        /// <param name='a'>
        /// The first vector.
        /// </param>
        /// <param name='b'>
        /// The second vector.
        /// </param>
        /// <returns>
        /// The sum of the two vectors.
        /// </returns>
        public static Vector3D operator+(Vector3D a, Vector3D b)
        {
            return new Vector3D(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        /// <summary>
        /// Multiplies a vector by a scalar.
        /// </summary>
        /// <param name='a'>
        /// The vector.
        /// </param>
        /// <param name='d'>
        /// The scalar.
        /// </param>
        public static Vector3D operator*(Vector3D a, double d)
        {
            return new Vector3D(a.x * d, a.y * d, a.z * d);
        }
        
        /// <summary>
        /// Multiplies a vector by a scalar.
        /// </summary>
        /// <param name='d'>
        /// The scalar.
        /// </param>
        /// <param name='a'>
        /// The vector.
        /// </param>
        public static Vector3D operator*(double d, Vector3D a)
        {
            return a * d;
        }

        /// <summary>
        /// Divides a vector by a scalar.
        /// </summary>
        /// <param name='a'>
        /// The vector.
        /// </param>
        /// <param name='d'>
        /// The scalar.
        /// </param>
        /// <returns>
        /// The quotient of a and d.
        /// </returns>
        public static Vector3D operator/(Vector3D a, double d)
        {
            return a * (1 / d);
        }
        
        /// <summary>
        /// Subtracts two vectors.
        /// </summary>
        /// <param name='a'>
        /// The first vector.
        /// </param>
        /// <param name='b'>
        /// The second vector.
        /// </param>
        /// <returns>
        /// The difference between the two vectors.
        /// </returns>
        public static Vector3D operator-(Vector3D a, Vector3D b)
        {
            return new Vector3D(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        /// <summary>
        /// Negate the vector.
        /// </summary>
        /// <param name='a'>
        /// A Vector3D.
        /// </param>
        /// <returns>
        /// The negated vector.
        /// </returns>
        public static Vector3D operator-(Vector3D a)
        {
            return new Vector3D(-a.x, -a.y, -a.z);
        }

        /// <summary>
        /// Transforms a vector from the rotation represented by <paramref name="q"/>.
        /// </summary>
        /// <param name='q'>
        /// The quaternion holding the rotation.
        /// </param>
        /// <param name='v'>
        /// The vector to <paramref name="q"/> represents rotation from identity with.
        /// </param>
        /// <returns>
        /// A vector representing the orientation <paramref name="q"/> addded to <paramref name="v"/>.
        /// </returns>
        public static Vector3D operator*(QuaternionD q, Vector3D v)
        {
            // Computes q * (0, v) as a quaternion product, then multiplies by the conjugate of q.
            // The rotation is only pure when q is unit length; otherwise the result is also scaled
            // by |q|².
            double pw = -q.x * v.x - q.y * v.y - q.z * v.z;
            double px = q.w * v.x + q.y * v.z - q.z * v.y;
            double py = q.w * v.y + q.z * v.x - q.x * v.z;
            double pz = q.w * v.z + q.x * v.y - q.y * v.x;
            // Writes into a per-thread static field and returns a copy of the struct, so calls from
            // several threads do not mix their writes.
            QVProduct.x = -pw * q.x + px * q.w - py * q.z + pz * q.y;
            QVProduct.y = -pw * q.y + py * q.w - pz * q.x + px * q.z;
            QVProduct.z = -pw * q.z + pz * q.w - px * q.y + py * q.x;
            return QVProduct;
        }

        /// <summary>
        /// Transforms a vector from the rotation represented by <paramref name="q"/>.
        /// </summary>
        /// <param name='q'>
        /// The quaternion holding the rotation.
        /// </param>
        /// <param name='v'>
        /// The vector to <paramref name="q"/> represents rotation from identity with.
        /// </param>
        /// <returns>
        /// A vector representing the orientation <paramref name="q"/> addded to <paramref name="v"/>.
        /// </returns>
        public static Vector3D operator*(Vector3D v, QuaternionD q)
        {
            // Rotates exactly like q * v; the operand order does not matter for this operator.
            return q * v;
        }

        /// <summary>
        /// Determines whether the specified vectors are approximately equal.
        /// </summary>
        /// <param name='lhs'>
        /// The left hand side vector.
        /// </param>
        /// <param name='rhs'>
        /// The right hand side vector.
        /// </param>
        /// <returns>
        /// <c>true</c> if the specified vectors are approximately equal; <c>false</c> otherwise.
        /// </returns>
        public static bool operator ==(Vector3D lhs, Vector3D rhs)
        {
            // Returns false in the presence of NaN values.
            return SqrDistance(ref lhs, ref rhs) < 0.00000000010f;
        }

        /// <summary>
        /// Determines whether the specified vectors aren't approximately equal.
        /// </summary>
        /// <param name='lhs'>
        /// The left hand side vector.
        /// </param>
        /// <param name='rhs'>
        /// The right hand side vector.
        /// </param>
        /// <returns>
        /// <c>true</c> if the specified vectors aren't approximately equal; <c>false</c> otherwise.
        /// </returns>
        public static bool operator !=(Vector3D lhs, Vector3D rhs)
        {
            // Returns true if there are NaNs.
            return SqrDistance(ref lhs, ref rhs) >= 0.00000000010f;
        }
        
        /// <summary>
        /// Performs explicit conversion from Vector3D to Vector3.
        /// </summary>
        /// <param name="v">The vector to convert.</param>
        /// <returns>The result of the conversion.</returns>
        public static explicit operator Vector3(Vector3D v)
        {
            // Narrows to float, which drops precision beyond roughly 7 significant digits and
            // turns values above float range into infinity.
            vector3.x = (float)v.x;
            vector3.y = (float)v.y;
            vector3.z = (float)v.z;
            return vector3;
        }

        /// <summary>
        /// Performs implicit conversion from Vector3 to Vector3D.
        /// </summary>
        /// <param name="v">The vector to convert.</param>
        /// <returns>The result of the conversion.</returns>
        public static implicit operator Vector3D(Vector3 v)
        {
            // Reuses a per-thread static field before returning a copy of it, as the quaternion
            // product does.
            vector3D.x = v.x;
            vector3D.y = v.y;
            vector3D.z = v.z;
            return vector3D;
        }

        /// <summary>
        /// Performs explicit conversion from Vector3D to Vector2.
        /// </summary>
        /// <param name="v">The vector to convert.</param>
        /// <returns>The result of the conversion.</returns>
        public static explicit operator Vector2(Vector3D v)
        {
            // Builds a Vector3 that implicitly converts to Vector2; z is dropped.
            return new Vector3((float)v.x, (float)v.y);
        }

        /// <summary>
        /// Performs explicit conversion from Vector2 to Vector3D.
        /// </summary>
        /// <param name="v">The vector to convert.</param>
        /// <returns>The result of the conversion.</returns>
        public static implicit operator Vector3D(Vector2 v)
        {
            // z is set to 0, so going to Vector2 and back loses z.
            return new Vector3D(v.x, v.y, 0);
        }
    }
}
