using UnityEngine;

/// <summary>
/// Moves its object up and down around where it started, Amplitude metres each way.
/// </summary>
public class OccilatePosition : MonoBehaviour
{
    public float Amplitude = 0.25f;
    public float Speed = 2f;

    private Vector3 _startPosition;

    private void Start()
    {
        _startPosition = transform.position;
    }

    private void Update()
    {
        transform.position = _startPosition + Vector3.up * (Amplitude * Mathf.Sin(Time.time * Speed));
    }
}
