/*
 * Stores a fixed-length array of float components and provides arithmetic on it, where each
 * operator that yields a Vector builds a new one and leaves its operands unchanged. Element access
 * in the operators goes through the uint indexer, so reads past the end give 0 and writes past the
 * end are dropped. Points convert to three components with a trailing 1, and the dot product skips
 * the last shared component, so two converted points multiply as x1*x2 + y1*y2.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace VectorLibrary
{
    public class Vector
    {
        #region Private Variables
        /// <summary>
        /// The length is fixed at construction, and no member resizes it.
        /// </summary>
        private float[] myValues;
        #endregion

        #region Constructors
        public Vector(uint dimensions)
        {
            myValues = new float[dimensions];
        }

        public Vector(int dimensions)
        {
            myValues = new float[dimensions];
        }

        public Vector(float[] values)
        {
            myValues = new float[values.Length];
            values.CopyTo(myValues, 0);
        }

        public Vector(Vector vec)
        {
            myValues = new float[vec.myValues.Length];
            vec.myValues.CopyTo(myValues, 0);
        }

        public Vector(PointF pt)
        {
            // Structure to a 3D vector
            myValues = new float[3];

            myValues[0] = pt.X;
            myValues[1] = pt.Y;
            myValues[2] = 1.0f;
        }
        #endregion
        #region Operators
        public float this[int d]
        {
            // A negative index wraps to a large uint, so it reads 0 and writes nothing.
            get { return this[(uint)d]; }
            set { this[(uint)d] = value; }
        }

        public float this[uint d]
        {
            get { return (d < myValues.Length) ? myValues[d] : 0.0f; }
            set { if (d < myValues.Length) { myValues[d] = value; } }
        }

        public static Vector operator +(Vector vec1, Vector vec2)
        {
            // Starts from a copy of the longer operand (vec2 on a tie), so its extra components
            // pass through unchanged; for example (1,2,3) + (10,20) gives (11,22,3).
            Vector ret = new Vector((vec1.myValues.Length > vec2.myValues.Length) ? (vec1) : (vec2));
            for (int i = 0; i < Math.Min(vec1.myValues.Length, vec2.myValues.Length); i++)
            {
                ret[i] = vec1[i] + vec2[i];
            }
            return ret;
        }

        public static Vector operator -(Vector vec1, Vector vec2)
        {
            return vec1 + (-vec2);
        }

        public static Vector operator -(Vector vec)
        {
            Vector ret = new Vector(vec.myValues.Length);
            for (int i = 0; i < vec.myValues.Length; i++)
            {
                ret[i] = -vec[i];
            }
            return ret;
        }

        public static Vector operator *(Vector vec, float f)
        {
            Vector ret = new Vector(vec);

            for (int i = 0; i < ret.myValues.Length; i++)
            {
                ret[i] *= f;
            }
            return ret;
        }

        public static Vector operator *(float f, Vector vec)
        {
            return vec * f;
        }

        public static Vector operator /(Vector vec, float f)
        {
            Vector ret = new Vector(vec);

            for (int i = 0; i < ret.myValues.Length; i++)
            {
                ret[i] /= f;
            }
            return ret;
        }

        public static Vector operator /(float f, Vector vec)
        {
            // Each component becomes f divided by that component, and a zero component gives
            // infinity or NaN under float rules.
            Vector ret = new Vector(vec.myValues.Length);

            for (int i = 0; i < ret.myValues.Length; i++)
            {
                ret[i] = f / vec[i];
            }
            return ret;
        }

        public static float operator *(Vector vec1, Vector vec2)
        {
            float ret = 0;
            // The bound stops one short of the shorter length, so the final shared component is
            // left out; with (1,2,1) and (3,4,1) this gives 3 + 8 = 11, and operands with no
            // components give 0.
            for (int i = 0; i < Math.Min(vec1.myValues.Length, vec2.myValues.Length) - 1; i++)
            {
                ret += vec1[i] * vec2[i];
            }
            return ret;
        }

        public static Vector operator ~(Vector vec)
        {
            // Divides by the dot product with itself; for example (2,0,1) gives a dot product of 4
            // and a result of (0.5,0,0.25).
            return vec / (vec * vec);
        }
        #endregion
        #region Explicit Definitions

        public static implicit operator Vector(PointF point)
        {
            return new Vector(point);
        }

        public static implicit operator PointF(Vector vec)
        {
            // Fewer than two components yields the origin rather than an error.
            if(vec.myValues.Length < 2)
            {
                return new PointF(0.0f, 0.0f);
            }
            return new PointF(vec[0], vec[1]);
        }

        #endregion
    }
}
