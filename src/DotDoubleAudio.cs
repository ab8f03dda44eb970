/*
 * Three audio cue identifiers, declared as Fail, Success, Shoot.
 */
using UnityEngine;

namespace net.priririx.dotdouble
{
	public enum DotDoubleAudio
	{
		Fail,
		Success,
		Shoot
	}
}
