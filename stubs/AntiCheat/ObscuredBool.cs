// Stand-in for CodeStage AntiCheat's ObscuredBool (anti-cheat plug-in, not available here):
// holds a plain bool with no encryption and converts to and from bool both ways.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[Serializable]
	public struct ObscuredBool : IEquatable<ObscuredBool>
	{
		private bool value;

		private ObscuredBool(bool value) { this.value = value; }

		public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
		public static implicit operator bool(ObscuredBool obscured) { return obscured.value; }

		public bool Equals(ObscuredBool other) { return value == other.value; }
		public override bool Equals(object obj) { return obj is ObscuredBool o && Equals(o); }
		public override int GetHashCode() { return value.GetHashCode(); }
		public override string ToString() { return value.ToString(); }
	}
}
