using System;
using UnityEngine;

// A Quaternion that BinaryFormatter and XmlSerializer can write; it converts to and from Quaternion freely.
[Serializable]
public struct SerializableQuaternion
{
	public float x;
	public float y;
	public float z;
	public float w;

	public SerializableQuaternion(float x, float y, float z, float w)
	{
		this.x = x;
		this.y = y;
		this.z = z;
		this.w = w;
	}

	public static implicit operator Quaternion(SerializableQuaternion q) => new Quaternion(q.x, q.y, q.z, q.w);

	public static implicit operator SerializableQuaternion(Quaternion q) => new SerializableQuaternion(q.x, q.y, q.z, q.w);

	public override string ToString() => string.Format("[{0}, {1}, {2}, {3}]", x, y, z, w);
}
