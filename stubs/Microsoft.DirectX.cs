// Stand-in for Managed DirectX (Microsoft.DirectX and Microsoft.DirectX.Direct3D), a renderer's
// library that no registry serves. It holds only what this project calls. The vector and matrix
// math is real (left-handed, row vectors); nothing is rendered: a drawn sphere and a drawn text
// each write one line to the console.
using System;
using System.Drawing;
using Microsoft.DirectX.Direct3D;

namespace Microsoft.DirectX
{
	public struct Vector3
	{
		public float X, Y, Z;

		public Vector3(float x, float y, float z)
		{
			X = x;
			Y = y;
			Z = z;
		}

		public static Vector3 Add(Vector3 left, Vector3 right)
		{
			return new Vector3(left.X + right.X, left.Y + right.Y, left.Z + right.Z);
		}

		/// <summary>
		/// Takes the point through world, view and projection to the viewport's pixels.
		/// </summary>
		public static Vector3 Project(Vector3 v, Viewport viewport, Matrix projection, Matrix view, Matrix world)
		{
			float[] clip = Matrix.Multiply(Matrix.Multiply(world, view), projection).Transform(v);
			return new Vector3(viewport.X + (1 + clip[0] / clip[3]) * viewport.Width / 2,
				viewport.Y + (1 - clip[1] / clip[3]) * viewport.Height / 2, clip[2] / clip[3]);
		}

		internal static Vector3 Normalize(Vector3 v)
		{
			float length = (float)Math.Sqrt(Dot(v, v));
			return new Vector3(v.X / length, v.Y / length, v.Z / length);
		}

		internal static Vector3 Cross(Vector3 left, Vector3 right)
		{
			return new Vector3(left.Y * right.Z - left.Z * right.Y, left.Z * right.X - left.X * right.Z, left.X * right.Y - left.Y * right.X);
		}

		internal static float Dot(Vector3 left, Vector3 right)
		{
			return left.X * right.X + left.Y * right.Y + left.Z * right.Z;
		}
	}

	public struct Matrix
	{
		/// <summary>
		/// Unlike the Managed DirectX Matrix, whose sixteen float fields are copied with the
		/// struct, copies of this struct share one array.
		/// </summary>
		private float[,] m;

		private Matrix(float[,] m)
		{
			this.m = m;
		}

		public static Matrix Identity
		{
			get { return new Matrix(new float[,] { { 1, 0, 0, 0 }, { 0, 1, 0, 0 }, { 0, 0, 1, 0 }, { 0, 0, 0, 1 } }); }
		}

		public static Matrix Multiply(Matrix left, Matrix right)
		{
			float[,] product = new float[4, 4];
			for (int row = 0; row < 4; row++)
				for (int column = 0; column < 4; column++)
					for (int k = 0; k < 4; k++)
						product[row, column] += left.m[row, k] * right.m[k, column];
			return new Matrix(product);
		}

		/// <summary>
		/// Roll about Z, then pitch about X, then yaw about Y.
		/// </summary>
		public static Matrix RotationYawPitchRoll(float yaw, float pitch, float roll)
		{
			return Multiply(Multiply(Rotation(0, 1, roll), Rotation(1, 2, pitch)), Rotation(2, 0, yaw));
		}

		// Turns the axis 'from' towards the axis 'to' by the angle.
		private static Matrix Rotation(int from, int to, float angle)
		{
			Matrix rotation = Identity;
			rotation.m[from, from] = rotation.m[to, to] = (float)Math.Cos(angle);
			rotation.m[from, to] = (float)Math.Sin(angle);
			rotation.m[to, from] = -(float)Math.Sin(angle);
			return rotation;
		}

		public static Matrix Translation(Vector3 offset)
		{
			Matrix translation = Identity;
			translation.m[3, 0] = offset.X;
			translation.m[3, 1] = offset.Y;
			translation.m[3, 2] = offset.Z;
			return translation;
		}

		public static Matrix LookAtLH(Vector3 cameraPosition, Vector3 cameraTarget, Vector3 cameraUpVector)
		{
			Vector3 zAxis = Vector3.Normalize(new Vector3(cameraTarget.X - cameraPosition.X, cameraTarget.Y - cameraPosition.Y, cameraTarget.Z - cameraPosition.Z));
			Vector3 xAxis = Vector3.Normalize(Vector3.Cross(cameraUpVector, zAxis));
			Vector3 yAxis = Vector3.Cross(zAxis, xAxis);
			return new Matrix(new float[,] { { xAxis.X, yAxis.X, zAxis.X, 0 }, { xAxis.Y, yAxis.Y, zAxis.Y, 0 }, { xAxis.Z, yAxis.Z, zAxis.Z, 0 },
				{ -Vector3.Dot(xAxis, cameraPosition), -Vector3.Dot(yAxis, cameraPosition), -Vector3.Dot(zAxis, cameraPosition), 1 } });
		}

		public static Matrix PerspectiveFovLH(float fieldOfViewY, float aspectRatio, float znearPlane, float zfarPlane)
		{
			float yScale = 1 / (float)Math.Tan(fieldOfViewY / 2);
			float depth = zfarPlane / (zfarPlane - znearPlane);
			return new Matrix(new float[,] { { yScale / aspectRatio, 0, 0, 0 }, { 0, yScale, 0, 0 }, { 0, 0, depth, 1 }, { 0, 0, -znearPlane * depth, 0 } });
		}

		// The row vector (x, y, z, 1) times this matrix.
		internal float[] Transform(Vector3 v)
		{
			float[] result = new float[4];
			for (int column = 0; column < 4; column++)
				result[column] = v.X * m[0, column] + v.Y * m[1, column] + v.Z * m[2, column] + m[3, column];
			return result;
		}
	}
}

namespace Microsoft.DirectX.Direct3D
{
	public struct Viewport
	{
		public int X, Y, Width, Height;
	}

	public struct Material
	{
		public Color Ambient, Diffuse, Emissive;
	}

	public class Transforms
	{
		public Matrix World = Matrix.Identity, View = Matrix.Identity, Projection = Matrix.Identity;
	}

	public class Device
	{
		public Material Material;
		public Viewport Viewport;
		public readonly Transforms Transform = new Transforms();
	}

	public class Mesh
	{
		private Device device;
		private float radius;

		/// <summary>
		/// The slices and stacks are ignored here; Managed DirectX builds a sphere mesh from them.
		/// </summary>
		public static Mesh Sphere(Device device, float radius, int slices, int stacks)
		{
			Mesh sphere = new Mesh();
			sphere.device = device;
			sphere.radius = radius;
			return sphere;
		}

		/// <summary>
		/// The attributeId is ignored.
		/// </summary>
		public void DrawSubset(int attributeId)
		{
			float[] position = device.Transform.World.Transform(new Vector3(0, 0, 0));
			Console.WriteLine("Sphere " + radius + " at (" + position[0] + ", " + position[1] + ", " + position[2] + ") ambient "
				+ device.Material.Ambient.Name + " emissive " + device.Material.Emissive.Name);
		}
	}

	public enum SpriteFlags
	{
		AlphaBlend
	}

	public class Sprite
	{
		public Matrix Transform = Matrix.Identity;

		/// <summary>
		/// The Sprite methods here do nothing; in Managed DirectX, Begin and End bracket the
		/// batched sprite drawing, and Flush sends it.
		/// </summary>
		public Sprite(Device device) { }
		public void Begin(SpriteFlags flags) { }
		public void Flush() { }
		public void End() { }
	}

	public class Font
	{
		/// <summary>
		/// Both arguments are ignored; Managed DirectX builds a Direct3D font from the GDI font.
		/// </summary>
		public Font(Device device, System.Drawing.Font font) { }

		// The sprite's transform moves the text, as it moves all that the sprite draws.
		public void DrawText(Sprite sprite, string text, Point position, Color color)
		{
			float[] at = sprite.Transform.Transform(new Vector3(position.X, position.Y, 0));
			Console.WriteLine("Text " + text + " at " + new Point((int)at[0], (int)at[1]) + " " + color.Name);
		}
	}
}
