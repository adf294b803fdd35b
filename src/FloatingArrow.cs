/*
 * Bobs the object up and down each frame by moving its world position speed units per frame,
 * reversing direction when a frame counter passes plus or minus moveTime.
 */
using UnityEngine;

public class FloatingArrow : MonoBehaviour {
    public float speed = 0.3f;

    public int moveTime = 120;

    private int _tick;

    private Vector3 _oldPosition;

    private Vector3 _newPosition;

    private int _increment = 1;

    private float _totalIncrement;

    // Update is called once per frame
    void Update() {
        MoveUpandDown();
    }


    private void MoveUpandDown() {
        // With moveTime 120 the first rise lasts 121 frames and later sweeps last 242, so at speed
        // 0.3 the object rises 36.3 units and then swings 72.6 units, centred on its start.
        if(_tick > moveTime) {
            _increment = -1;
        }
        else if(_tick < (moveTime * -1)) {
            _increment = 1;
        }

        _tick += _increment;

        _totalIncrement = _increment * speed;
        _oldPosition = transform.position;
        _newPosition = new Vector3(_oldPosition.x, _oldPosition.y + _totalIncrement, _oldPosition.z);

        transform.position = _newPosition;
    }
}
