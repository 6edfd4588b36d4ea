// Stand-in for CodeStage AntiCheat's ObscuredInt (anti-cheat plug-in, not available here):
// holds a plain int with no encryption and converts to and from int both ways.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[Serializable]
	public struct ObscuredInt : IEquatable<ObscuredInt>
	{
		private int value;

		private ObscuredInt(int value) { this.value = value; }

		public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
		public static implicit operator int(ObscuredInt obscured) { return obscured.value; }

		public bool Equals(ObscuredInt other) { return value == other.value; }
		public override bool Equals(object obj) { return obj is ObscuredInt o && Equals(o); }
		public override int GetHashCode() { return value.GetHashCode(); }
		public override string ToString() { return value.ToString(); }
		public string ToString(string format) { return value.ToString(format); }
	}
}
