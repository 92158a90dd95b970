/*
 * Provides BinaryFormatter byte-array extension methods, plus [Serializable] wrappers for Vector4,
 * 4x4 matrices and float arrays, so that these values can be serialized. The implicit operators
 * convert between each engine type and its wrapper, so callers can assign one to the other
 * directly.
 */
using UnityEngine;
using UnityEngine.XR.iOS;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System;

namespace Utils 
{
	public static class ObjectSerializationExtension
	{
		/// <summary>
		/// A null object gives null rather than an empty array. Any other object is written fully
		/// into memory and then copied out as an array.
		/// </summary>
		public static byte[] SerializeToByteArray(this object obj)
		{
			if (obj == null)
			{
				return null;
			}
			BinaryFormatter bf = new BinaryFormatter();
			using (var ms = new MemoryStream())
			{
				bf.Serialize(ms, obj);
				return ms.ToArray();
			}
		}

		/// <summary>
		/// A null array gives null. If the stored object is not a T, the cast throws
		/// InvalidCastException.
		/// </summary>
		public static T Deserialize<T>(this byte[] byteArray) where T : class
		{
			if (byteArray == null)
			{
				return null;
			}
			using (var memStream = new MemoryStream())
			{
				var binForm = new BinaryFormatter();
				memStream.Write(byteArray, 0, byteArray.Length);
				// Writing leaves the stream position at the end, so it is rewound before reading,
				// or Deserialize would find no data.
				memStream.Seek(0, SeekOrigin.Begin);
				var obj = (T)binForm.Deserialize(memStream); 
				return obj;
			}
		}
	}

	[Serializable]
	public class SerializableVector4 
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public SerializableVector4(float rX, float rY, float rZ, float rW)
		{
			x = rX;
			y = rY;
			z = rZ;
			w = rW;
		}

		override public string ToString()
		{
			return String.Format("[{0}, {1}, {2}, {3}]", x, y, z, w);
		}
		/// <summary>
		/// Converting a null wrapper throws NullReferenceException, because its fields are read
		/// directly.
		/// </summary>
		public static implicit operator Vector4(SerializableVector4 rValue)
		{
			return new Vector4(rValue.x, rValue.y, rValue.z, rValue.w);
		}

		public static implicit operator SerializableVector4(Vector4 rValue)
		{
			return new SerializableVector4(rValue.x, rValue.y, rValue.z, rValue.w);
		}
	}

	/// <summary>
	/// Stores a matrix as four column vectors. Both the UnityARMatrix4x4 and Matrix4x4 conversions
	/// keep columns 0 to 3 in order.
	/// </summary>
	[Serializable]
	public class serializableUnityARMatrix4x4
	{
		public SerializableVector4 column0;
		public SerializableVector4 column1;
		public SerializableVector4 column2;
		public SerializableVector4 column3;

		public serializableUnityARMatrix4x4(SerializableVector4 v0, SerializableVector4 v1, SerializableVector4 v2, SerializableVector4 v3)
		{
			column0 = v0;
			column1 = v1;
			column2 = v2;
			column3 = v3;
		}


		public static implicit operator serializableUnityARMatrix4x4(UnityARMatrix4x4 rValue)
		{
			return new serializableUnityARMatrix4x4((SerializableVector4)rValue.column0, (SerializableVector4)rValue.column1, (SerializableVector4)rValue.column2, (SerializableVector4)rValue.column3);
		}

		public static implicit operator UnityARMatrix4x4(serializableUnityARMatrix4x4 rValue)
		{
			return new UnityARMatrix4x4((Vector4)rValue.column0, (Vector4)rValue.column1, (Vector4)rValue.column2, (Vector4)rValue.column3);
		}

		public static implicit operator serializableUnityARMatrix4x4(Matrix4x4 rValue)
		{
			return new serializableUnityARMatrix4x4((SerializableVector4)rValue.GetColumn(0), (SerializableVector4)rValue.GetColumn(1), (SerializableVector4)rValue.GetColumn(2), (SerializableVector4)rValue.GetColumn(3));
		}

		public static implicit operator Matrix4x4(serializableUnityARMatrix4x4 rValue)
		{
			return new Matrix4x4((Vector4)rValue.column0, (Vector4)rValue.column1, (Vector4)rValue.column2, (Vector4)rValue.column3);
		}
	}


	[Serializable]
	public class serializableSHC
	{
		public byte[] shcData;

		public serializableSHC (byte[] inputSHCData)
		{
			shcData = inputSHCData;
		}

		/// <summary>
		/// Packs each float into 4 bytes in the byte order BitConverter uses on this machine. For
		/// example, 3 floats give 12 bytes, and float i sits at offset i * 4. A null array becomes
		/// a wrapper with null data, which converts back to null.
		/// </summary>
		public static implicit operator serializableSHC (float[] floatsSHC)
		{
			if (floatsSHC != null) {
				byte[] output = new byte[floatsSHC.Length * 4];
				for (int i = 0; i < floatsSHC.Length; i++) 
				{
					Buffer.BlockCopy(BitConverter.GetBytes(floatsSHC[i]), 0, output, i * 4, 4);
				}
				return new serializableSHC (output);
			}
			return new serializableSHC(null);
		}

		/// <summary>
		/// Integer division drops any trailing partial float. For example, 10 bytes give 2 floats,
		/// and the last 2 bytes are ignored. A null wrapper throws NullReferenceException.
		/// </summary>
		public static implicit operator float[] (serializableSHC spc)
		{
			if (spc.shcData != null) {
				int inCount = spc.shcData.Length / 4;
				float[] output = new float[inCount];

				for (int i = 0; i < inCount; i++) 
				{
					output [i] = BitConverter.ToSingle (spc.shcData, i * 4);
				}
				return output;
			}
			return null;
		}
	}
}
