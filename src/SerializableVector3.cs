using System;
using UnityEngine;

// A Vector3 that BinaryFormatter and XmlSerializer can write; it converts to and from Vector3 freely.
[Serializable]
public struct SerializableVector3
{
	public float x;
	public float y;
	public float z;

	public SerializableVector3(float x, float y, float z)
	{
		this.x = x;
		this.y = y;
		this.z = z;
	}

	public static implicit operator Vector3(SerializableVector3 v) => new Vector3(v.x, v.y, v.z);

	public static implicit operator SerializableVector3(Vector3 v) => new SerializableVector3(v.x, v.y, v.z);

	public override string ToString() => string.Format("[{0}, {1}, {2}]", x, y, z);
}
