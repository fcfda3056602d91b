/*
 * Bobs the object around its starting local position along _direction, offset by sin(Time.time ×
 * _speed) × _power.
 */
using UnityEngine;

public class HoverMovement : MonoBehaviour
{
  [SerializeField] float _speed = 1;
  [SerializeField] float _power = 0.3f;
  [SerializeField] Vector3 _direction;

  Vector3 _basePos;

  void Start()
  {
    _basePos = transform.localPosition;
  }

  void Update()
  {
    transform.localPosition = _basePos + _direction * (Mathf.Sin(Time.time * _speed)) * _power;
  }
}
