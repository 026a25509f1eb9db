// Stand-in of the Unity engine (PropertyName), written for this project: a name compared by value,
// used as a key of exposed references.
using System;

namespace UnityEngine
{
	public struct PropertyName : IEquatable<PropertyName>
	{
		readonly string name;
		public PropertyName(string name) { this.name = name ?? ""; }
		public static implicit operator PropertyName(string name) => new PropertyName(name);
		public bool Equals(PropertyName other) => (name ?? "") == (other.name ?? "");
		public override bool Equals(object other) => other is PropertyName p && Equals(p);
		public override int GetHashCode() => (name ?? "").GetHashCode();
		public static bool operator ==(PropertyName a, PropertyName b) => a.Equals(b);
		public static bool operator !=(PropertyName a, PropertyName b) => !a.Equals(b);
		public override string ToString() => name ?? "";
	}
}
