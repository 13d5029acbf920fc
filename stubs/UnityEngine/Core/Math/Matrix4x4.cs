// Stand-in for Unity's UnityEngine.Matrix4x4: a 4x4 float matrix (TRS, inverse, point transform).
using System;

namespace UnityEngine
{
    [Serializable]
    public partial struct Matrix4x4
    {
        // m{row}{column}
        public float m00, m01, m02, m03;
        public float m10, m11, m12, m13;
        public float m20, m21, m22, m23;
        public float m30, m31, m32, m33;

        /// <summary>Translation * rotation * scale.</summary>
        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            Vector3 r = q * new Vector3(s.x, 0f, 0f), u = q * new Vector3(0f, s.y, 0f), f = q * new Vector3(0f, 0f, s.z);
            Matrix4x4 m = new Matrix4x4();
            m.m00 = r.x; m.m01 = u.x; m.m02 = f.x; m.m03 = pos.x;
            m.m10 = r.y; m.m11 = u.y; m.m12 = f.y; m.m13 = pos.y;
            m.m20 = r.z; m.m21 = u.z; m.m22 = f.z; m.m23 = pos.z;
            m.m33 = 1f;
            return m;
        }

        /// <summary>The inverse matrix (Gauss-Jordan); all zeros when the matrix is singular.</summary>
        public Matrix4x4 inverse
        {
            get
            {
                float[] a = { m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33 };
                float[] r = { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };
                for (int c = 0; c < 4; c++)
                {
                    int pivot = c;
                    for (int i = c + 1; i < 4; i++) if (Math.Abs(a[i * 4 + c]) > Math.Abs(a[pivot * 4 + c])) pivot = i;
                    if (Math.Abs(a[pivot * 4 + c]) < 1E-12f) return new Matrix4x4();
                    for (int k = 0; k < 4; k++)
                    {
                        (a[c * 4 + k], a[pivot * 4 + k]) = (a[pivot * 4 + k], a[c * 4 + k]);
                        (r[c * 4 + k], r[pivot * 4 + k]) = (r[pivot * 4 + k], r[c * 4 + k]);
                    }
                    float d = a[c * 4 + c];
                    for (int k = 0; k < 4; k++)
                    {
                        a[c * 4 + k] /= d;
                        r[c * 4 + k] /= d;
                    }
                    for (int i = 0; i < 4; i++)
                    {
                        if (i == c) continue;
                        float f = a[i * 4 + c];
                        for (int k = 0; k < 4; k++)
                        {
                            a[i * 4 + k] -= f * a[c * 4 + k];
                            r[i * 4 + k] -= f * r[c * 4 + k];
                        }
                    }
                }
                Matrix4x4 m = new Matrix4x4();
                m.m00 = r[0]; m.m01 = r[1]; m.m02 = r[2]; m.m03 = r[3];
                m.m10 = r[4]; m.m11 = r[5]; m.m12 = r[6]; m.m13 = r[7];
                m.m20 = r[8]; m.m21 = r[9]; m.m22 = r[10]; m.m23 = r[11];
                m.m30 = r[12]; m.m31 = r[13]; m.m32 = r[14]; m.m33 = r[15];
                return m;
            }
        }

        public Vector3 MultiplyPoint3x4(Vector3 p)
        {
            return new Vector3(
                m00 * p.x + m01 * p.y + m02 * p.z + m03,
                m10 * p.x + m11 * p.y + m12 * p.z + m13,
                m20 * p.x + m21 * p.y + m22 * p.z + m23);
        }

    }
}
