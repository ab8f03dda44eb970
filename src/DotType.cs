/*
 * Two dot kinds, Bottom and Top, with implicit values zero and one.
 */
using UnityEngine;

namespace net.priririx.dotdouble
{
	public enum DotType
	{
		Bottom,
		Top
	}
}
