/*
 * Pairs a component type with its information as a value key, ordered by type then information and
 * equal only when both fields match.
 */
using System;

using CylaTec.TimeSeries.SimpleTS.Data;

namespace CylaTec.SeasonalAdjustment
{
	internal struct SaId : IComparable<SaId>, IEquatable<SaId>, IComparable {
		internal ComponentType Type;
		internal ComponentInformation Info;
		public int CompareTo(SaId other) {
			// Information is compared only when the types tie.
			int c = Type.CompareTo(other.Type);
			if (c != 0) {
				return c;
			}
			return Info.CompareTo(other.Info);
		}
		public bool Equals(SaId other) {
			return Type == other.Type && Info == other.Info;
		}

		public override int GetHashCode() {
			return Type.GetHashCode() + Info.GetHashCode();
		}

		public override bool Equals(object obj) {
			// Null or a non-SaId object fails this test and is unequal.
			if(!(obj is SaId)) {
				return false;
			}
			return Equals((SaId)obj);
		}

		public static bool operator==(SaId l, SaId r) {
			return l.Type == r.Type && l.Info == r.Info;
		}

		public static bool operator!=(SaId l, SaId r) {
			return l.Type != r.Type || l.Info != r.Info;
		}

		internal SaId(ComponentType type , ComponentInformation info ) {
			Type = type;
			Info = info;
		}

		public int CompareTo(object obj) {
			// A null or non-SaId argument throws here instead of comparing.
			return CompareTo((SaId)obj);
		}
	}
}
