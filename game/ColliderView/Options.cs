/*
 * Bit flags for collider view settings, combinable with bitwise OR.
 */
using UnityEngine;

namespace ColliderView {
	[System.Flags] public enum Options
	{
		None				= 0,
		NoDepthTest			= 1 << 0,

	};
}
