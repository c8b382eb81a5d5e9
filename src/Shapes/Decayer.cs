/*
 * Decaying value: Update lowers t toward 0 at decaySpeed per second, shapes 1 - t through the
 * curve when it has keys or uses t itself otherwise, and scales both the result and its complement
 * by magnitude.
 */
using UnityEngine;
using System;

namespace Shapes {
	[Serializable]
	public class Decayer {
		public float decaySpeed, magnitude;
		public AnimationCurve curve; // you probably want it to be ease in cubic
		[NonSerialized] public float value;
		[NonSerialized] public float valueInv;
		[NonSerialized] public float t;

		public void SetT( float v ) {
			t = v;
		}
		public void Update() {
			t = Mathf.Max( 0, t - decaySpeed * Time.deltaTime );
			float cInv = 1 - t;
			float curve = this.curve.keys.Length > 0 ? this.curve.Evaluate( cInv ) : t;
			value    = curve * magnitude;
			valueInv = ( 1f - curve ) * magnitude;
		}
	}
}
