/*
 * Sways the object along x every frame by speed world units and reverses when a tick counter
 * passes plus or minus moveTime.
 */
using UnityEngine;

public class MenuBlock : MonoBehaviour {

    int _tick = 0;
    int _increment = 1;
    public bool rightFirst = true;
    public float speed = 0.04f;
    public int moveTime = 120;
    private Vector3 _oldPosition;
    private Vector3 _newPosition;
    private float _totalIncrement = 0;

    // Use this for initialization
    void Start()
    {
        // rightFirst only picks the first direction.
        _increment = rightFirst ? 1 : -1;
    }

    // Update is called once per frame
    void Update()
    {
        moveRightAndLeft();
    }

    private void moveRightAndLeft()
    {
        // Reversal happens one step past the bound. With moveTime 120 the counter reaches 121 and
        // then -121, so each sweep is 242 frames, or 9.68 units at speed 0.04.
        if (_tick > moveTime)
        {
            _increment = -1;
        }
        else if (_tick < moveTime * -1)
        {
            _increment = 1;
        }
        _tick = _tick + _increment;
        _totalIncrement = _increment * speed;
        _oldPosition = transform.position;
        _newPosition = new Vector3(_oldPosition.x + _totalIncrement, _oldPosition.y, _oldPosition.z);
        transform.position = _newPosition;
    }
}
