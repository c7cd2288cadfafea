// Stand-in for Managed DirectX 9 (Microsoft.DirectX), which no registry serves: the matrix and
// vector types that RendererControl uses, with the maths handed on to SharpDX.Mathematics.
using System.IO;

namespace Microsoft.DirectX
{
    public struct Vector3
    {
        public float X;
        public float Y;
        public float Z;

        public Vector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        internal SharpDX.Vector3 V
        {
            get { return new SharpDX.Vector3(X, Y, Z); }
        }
    }

    /// <summary>
    /// Unlike Managed DirectX, whose Matrix shows its sixteen elements as public fields M11 to M44,
    /// this stub keeps them out of reach in an internal SharpDX matrix.
    /// </summary>
    public struct Matrix
    {
        internal SharpDX.Matrix M;

        private Matrix(SharpDX.Matrix m)
        {
            M = m;
        }

        public static Matrix PerspectiveFovLH(float fieldOfViewY, float aspectRatio, float znearPlane, float zfarPlane)
        {
            return new Matrix(SharpDX.Matrix.PerspectiveFovLH(fieldOfViewY, aspectRatio, znearPlane, zfarPlane));
        }

        public static Matrix LookAtLH(Vector3 cameraPosition, Vector3 cameraTarget, Vector3 cameraUpVector)
        {
            return new Matrix(SharpDX.Matrix.LookAtLH(cameraPosition.V, cameraTarget.V, cameraUpVector.V));
        }

        public static Matrix Translation(float offsetX, float offsetY, float offsetZ)
        {
            return new Matrix(SharpDX.Matrix.Translation(offsetX, offsetY, offsetZ));
        }

        public static Matrix RotationYawPitchRoll(float yaw, float pitch, float roll)
        {
            return new Matrix(SharpDX.Matrix.RotationYawPitchRoll(yaw, pitch, roll));
        }

        public static Matrix operator *(Matrix left, Matrix right)
        {
            return new Matrix(left.M * right.M);
        }
    }

    /// <summary>An image file in memory, as SurfaceLoader.SaveToStream hands it out.</summary>
    public class GraphicsStream : MemoryStream
    {
    }
}
