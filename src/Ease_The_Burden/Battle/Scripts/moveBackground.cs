using UnityEngine;

// A background layer of the tower terrain that drifts sideways for ever: width x speed units a second, wrapping every loopWidth.
public class moveBackground : MonoBehaviour
{
	private float _width;
	private float _loopWidth;
	private int _direction;
	private float _speed;
	private float _startX;
	private float _offset;

	public void Mystart(float width, float loopWidth, int direction, float speed)
	{
		_width = width;
		_loopWidth = loopWidth;
		_direction = direction;
		_speed = speed;
		_startX = transform.localPosition.x;
		_offset = 0f;
	}

	private void Update()
	{
		_offset = Mathf.Repeat(_offset + _width * _speed * Time.deltaTime, _loopWidth);
		transform.localPosition = new Vector3(_startX + _direction * _offset, transform.localPosition.y, transform.localPosition.z);
	}
}
