/// <summary>
/// A grid cell and a rotation, compared by value; SameLocation ignores rot. The hash puts y at bit
/// 8 and rot at bit 16, so (1, 2, 3) gives 1 ^ 512 ^ 196608.
/// </summary>
public struct PosRot {
	public int x;
	public int y;
	public int rot;

	public static bool SameLocation (PosRot a, PosRot b) {
		return a.x == b.x && a.y == b.y;
	}

	public static bool operator == (PosRot a, PosRot b) {
		return SameLocation (a, b) && a.rot == b.rot;
	}

	public static bool operator != (PosRot a, PosRot b) {
		return !(a == b);
	}

	public override bool Equals (object o) {
		return o is PosRot && this == (PosRot)o;
	}

	public override int GetHashCode () {
		return x ^ (y << 8) ^ (rot << 16);
	}
}
