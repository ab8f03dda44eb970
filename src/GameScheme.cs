/*
 * Serializable value pairing a top and bottom color with a background name.
 */
using System;
using UnityEngine;

namespace net.priririx.dotdouble
{
	[Serializable]
	public struct GameScheme
	{
		public Color32 topColor;
		public Color32 bottomColor;
		public string bgName;
	}
}
