/*
 * Bobs this object vertically around its parent with a sine wave whose amplitude fades linearly to
 * zero over _length seconds. At 50 radians per second that is about 8 swings per second.
 */
using UnityEngine;

public class ShakeCamera : MonoBehaviour
{
		private bool _doUpdate = false;
		private float _elpasedTime = 0.0f;
		
		public float _freqency = 50.0f, _amplify = 1.0f, _length = 1.0f;
		
		private void Update()
		{
				if (_doUpdate == false)
						return;
			
				_elpasedTime += Time.deltaTime;

				float amplify = Mathf.Lerp(1.0f, 0.0f, _elpasedTime * (1.0f / _length));

				float offset = Mathf.Sin(_elpasedTime * _freqency) * (_amplify * amplify);

				transform.position = transform.parent.position + new Vector3(0, offset, 0);

				// Lerp clamps at _length, so the offset becomes exactly zero and the shake stops.
				if (offset == 0.0f)
						_doUpdate = false;
		}
		
		public void DoShake()
		{
				_doUpdate = true;
				_elpasedTime = 0.0f;
		}
}
